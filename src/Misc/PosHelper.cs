using System.Data;
using Geolocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Temperaturdecke.Misc
{
    public static class PosHelper
    {
        /// <summary>
        /// Takes the geocoding service's best hit for the typed place; a failed request or no hit
        /// surfaces as a DataException.
        /// </summary>
        public static Coordinate GetPosFromAddress(string address, out string detailInfo)
        {
            var request = new RestRequest("/search", Method.Get);
            request.AddParameter("name", address);
            request.AddParameter("count", 1);
            request.AddParameter("language", "de");
            request.AddParameter("format", "json");

            RestResponse response;
            using (var client = new RestClient(Properties.Settings.Default.GeocodingApiUrl))
            {
                response = client.Execute(request);
            }
            // Without a hit the service answers an object with no "results".
            var results = response.IsSuccessful && JsonConvert.DeserializeObject(response.Content) is JObject jObject
                ? jObject["results"] as JArray
                : null;
            if (results == null || results.Count == 0)
                throw new DataException("Zum Ort wurden keine Koordinaten gefunden.");

            var ort = results[0];
            var pos = new Coordinate((double)ort["latitude"], (double)ort["longitude"]);
            detailInfo = $"{ort["name"]}, {ort["admin1"]}, {ort["country"]} ({pos.Latitude:0.00} / {pos.Longitude:0.00})";
            return pos;
        }
    }
}
