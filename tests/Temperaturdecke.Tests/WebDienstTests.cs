using System;
using System.Data;
using System.Net;
using System.Net.Sockets;
using Geolocation;
using Temperaturdecke.Misc;
using Temperaturdecke.Properties;
using Xunit;

namespace Temperaturdecke.Tests
{
    /// <summary>
    /// The place lookup and the weather fetch, against the stand-in server on a free loopback port.
    /// </summary>
    public class WebDienstTests
    {
        static WebDienstTests()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var basis = $"http://127.0.0.1:{port}/";
            OpenMeteoStub.Program.Start(basis);
            Settings.Default["ArchivApiUrl"] = basis + "v1";
            Settings.Default["GeocodingApiUrl"] = basis + "v1";
        }

        [Fact]
        public void OrtPruefenFindetKoordinatenUndDetail()
        {
            var pos = PosHelper.GetPosFromAddress("berlin", out var detailInfo);

            Assert.Equal(52.52, pos.Latitude, 2);
            Assert.Equal(13.41, pos.Longitude, 2);
            Assert.StartsWith("Berlin, Land Berlin, Deutschland (", detailInfo);
        }

        [Fact]
        public void OrtPruefenOhneTrefferWirft()
        {
            Assert.Throws<DataException>(() => PosHelper.GetPosFromAddress("Atlantis", out _));
        }

        [Fact]
        public void TemperaturenFuerEinJahrHabenJedenTag()
        {
            var temperaturen = OpenMeteo.GetTemperaturen(new DateTime(2000, 1, 1), new DateTime(2000, 12, 31), new Coordinate(52.52, 13.41));

            // 2000 is a leap year, since it is divisible by 400, so it has 366 days.
            Assert.Equal(366, temperaturen.Count);
            Assert.True(temperaturen.ContainsKey(new DateTime(2000, 2, 29)));
            Assert.True(temperaturen.ContainsKey(new DateTime(2000, 12, 31)));
        }

        [Fact]
        public void AbgelehnteAnfrageWirdDataException()
        {
            Assert.Throws<DataException>(() => OpenMeteo.GetTemperaturen(new DateTime(2000, 12, 31), new DateTime(2000, 1, 1), new Coordinate(52.52, 13.41)));
        }
    }
}
