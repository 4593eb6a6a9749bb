/*
 * Keeps the info-dialog preference, a start counter and the last start time as JSON in a file
 * named StartUpSettings in the program's app data folder. When no file exists, Load returns fresh
 * settings with ShowInfo on; Save overwrites the file.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using Temperaturdecke.Misc;

namespace Temperaturdecke
{
    public static class StartUpInfo
    {
        public static StartUpSettings Load()
        {
            var path = FileHelper.GetLocalAppDataFolder();
            var file = Path.Combine(path, "StartUpSettings");
            var settings = new StartUpSettings { ShowInfo = true };
            if (File.Exists(file))
            {
                var jsonString = File.ReadAllText(file);
                settings = JsonConvert.DeserializeObject<StartUpSettings>(jsonString);
            }
            return settings;
        }

        public static void Save(StartUpSettings settings)
        {
            var path = FileHelper.GetLocalAppDataFolder();
            var file = Path.Combine(path, "StartUpSettings");
            var jsonString = JsonConvert.SerializeObject(settings);
            File.WriteAllText(file, jsonString);
        }
    }

    public class StartUpSettings
    {
        public bool ShowInfo { get; set; }
        public int StartCounter { get; set; }
        /// <summary>
        /// Stays at the default DateTime until the first save, which MainWindow treats as more than
        /// 30 days ago.
        /// </summary>
        public DateTime LastStartDate { get; set; }
    }
}
