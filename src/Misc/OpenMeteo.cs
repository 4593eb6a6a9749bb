/*
 * Fetches daily maximum temperatures for a position and date range from a historical weather
 * archive service, and returns them keyed by date. The request goes to the configured archive URL.
 * The JSON reply carries parallel daily arrays of dates and temperatures, which are paired by
 * index. Every failure, whether from the network, the status or the parsing, ends as a
 * DataException with one fixed message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Temperaturdecke.Misc
{
    public static class OpenMeteo
    {
        public static Dictionary<DateTime, double> GetTemperaturen(DateTime start, DateTime end, Geolocation.Coordinate pos)
        {
            var retValue = new Dictionary<DateTime, double>();
            try
            {
                var request = new RestRequest("/archive", Method.Get);

                // The en-US format keeps a dot as the decimal separator and rounds to at most four
                // decimals, e.g. 13.404954 becomes "13.405".
                var latitude = pos.Latitude.ToString("0.####", CultureInfo.GetCultureInfo("en-US"));
                var longitude = pos.Longitude.ToString("0.####", CultureInfo.GetCultureInfo("en-US"));
                request.AddParameter("latitude", latitude);
                request.AddParameter("longitude", longitude);
                request.AddParameter("start_date", start.ToString("yyyy-MM-dd"));
                request.AddParameter("end_date", end.ToString("yyyy-MM-dd"));
                request.AddParameter("daily", "temperature_2m_max");
                request.AddParameter("timezone", "Europe/Berlin");

                // Ausführen der Anfrage
                RestResponse response;
                using (var client = new RestClient(Properties.Settings.Default.ArchivApiUrl))
                {
                    response = client.Execute(request);
                }

                // Prüfen, ob die Anfrage erfolgreich war
                if (response.IsSuccessful)
                {
                    var rawResponse = response.Content;
                    var deserial = JsonConvert.DeserializeObject(rawResponse);
                    // A reply that is not a JSON object returns an empty dictionary rather than an
                    // error.
                    if (deserial is JObject jObject)
                    {
                        var daily = jObject["daily"];
                        var temperatures = (JArray)daily["temperature_2m_max"];
                        var dates = (JArray)daily["time"];
                        for (var i = 0; i < dates.Count; i++)
                        {
                            var date = Convert.ToDateTime(dates[i]);
                            var temperatur = (double)temperatures[i];
                            // A date that appears twice makes Add throw, and that exception is
                            // turned into a DataException below.
                            retValue.Add(date, temperatur);
                        }
                    }
                    return retValue;
                }

                // This throw is inside the try, so the catch below replaces it with an identical
                // exception.
                throw new DataException("Temperaturen zu Datum und Position konnten nicht abgerufen werden.");
            }
            catch (Exception)
            {
                throw new DataException("Temperaturen zu Datum und Position konnten nicht abgerufen werden."); 
            }
        }

    }
}
