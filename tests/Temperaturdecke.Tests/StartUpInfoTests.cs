using System;
using System.IO;
using Xunit;

namespace Temperaturdecke.Tests
{
    public class StartUpInfoTests
    {
        [Fact]
        public void OhneDateiInfoAnzeigenDannGespeichertesLaden()
        {
            // LocalApplicationData follows XDG_DATA_HOME on Linux, so no real user folder is touched;
            // the folder must exist, or .NET gives an empty path.
            var ordner = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", ordner);

            Assert.True(StartUpInfo.Load().ShowInfo);

            var start = new DateTime(2026, 12, 1, 8, 30, 0);
            StartUpInfo.Save(new StartUpSettings { ShowInfo = false, StartCounter = 3, LastStartDate = start });
            var settings = StartUpInfo.Load();

            Assert.False(settings.ShowInfo);
            Assert.Equal(3, settings.StartCounter);
            Assert.Equal(start, settings.LastStartDate);
            Directory.Delete(ordner, true);
        }
    }
}
