// Stand-in for the Open-Meteo web service (archive and geocoding API), which cannot be reached
// here: an HttpListener on loopback that computes its answers from the request.
// Start: dotnet run --project stubs/OpenMeteo -- http://localhost:8080/  (base URL then .../v1)
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text.Json;

namespace OpenMeteoStub;

public static class Program
{
    // A few real places: name, region, country, latitude, longitude.
    static readonly (string Name, string Admin1, string Country, double Latitude, double Longitude)[] Orte =
    {
        ("Berlin", "Land Berlin", "Deutschland", 52.52437, 13.41053),
        ("Hamburg", "Hamburg", "Deutschland", 53.55073, 9.99302),
        ("München", "Bayern", "Deutschland", 48.13743, 11.57549),
        ("Köln", "Nordrhein-Westfalen", "Deutschland", 50.93333, 6.95),
        ("Frankfurt am Main", "Hessen", "Deutschland", 50.11552, 8.68417),
        ("Dresden", "Sachsen", "Deutschland", 51.05089, 13.73832),
        ("Wien", "Wien", "Österreich", 48.20849, 16.37208),
        ("Graz", "Steiermark", "Österreich", 47.06667, 15.45),
        ("Zürich", "Zürich", "Schweiz", 47.36667, 8.55),
        ("Bern", "Bern", "Schweiz", 46.94809, 7.44744),
    };

    public static void Main(string[] args)
    {
        var prefix = args.Length > 0 ? args[0] : "http://localhost:8080/";
        Start(prefix);
        Console.WriteLine($"Open-Meteo stand-in at {prefix}v1, Ctrl+C stops it.");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Serves requests one after another in the background until the listener is stopped.
    /// </summary>
    public static HttpListener Start(string prefix)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
                Beantworte(await listener.GetContextAsync());
        });
        return listener;
    }

    static void Beantworte(HttpListenerContext context)
    {
        var query = context.Request.QueryString;
        var path = context.Request.Url!.AbsolutePath;
        object antwort;
        try
        {
            antwort = path.EndsWith("/archive") ? Archiv(query)
                : path.EndsWith("/search") ? Suche(query)
                : throw new ArgumentException("Unknown path " + path);
        }
        catch (Exception ex)
        {
            // The real service answers a bad request like this.
            context.Response.StatusCode = 400;
            antwort = new { error = true, reason = ex.Message };
        }

        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(antwort));
        context.Response.Close();
    }

    static object Archiv(NameValueCollection query)
    {
        var latitude = double.Parse(query["latitude"]!, CultureInfo.InvariantCulture);
        var longitude = double.Parse(query["longitude"]!, CultureInfo.InvariantCulture);
        var start = DateOnly.ParseExact(query["start_date"]!, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        var end = DateOnly.ParseExact(query["end_date"]!, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (end < start)
            throw new ArgumentException("End-date must be larger or equal than start-date");
        if (query["daily"] != "temperature_2m_max" || string.IsNullOrEmpty(query["timezone"]))
            throw new ArgumentException("Parameter daily=temperature_2m_max and a timezone are required");

        var tage = Enumerable.Range(0, end.DayNumber - start.DayNumber + 1).Select(start.AddDays).ToList();
        return new
        {
            latitude,
            longitude,
            daily = new
            {
                time = tage.Select(tag => tag.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                temperature_2m_max = tage.Select(tag => Hoechsttemperatur(tag, latitude))
            }
        };
    }

    /// <summary>
    /// Colder and with stronger seasons further from the equator, summer in July in the north and
    /// in January in the south, and a few degrees up or down from day to day.
    /// </summary>
    static double Hoechsttemperatur(DateOnly tag, double latitude)
    {
        var breite = Math.Abs(latitude);
        var jahreszeit = Math.Cos(2 * Math.PI * (tag.DayOfYear - 196) / 365.25) * Math.Sign(latitude);
        var schwankung = new Random(tag.DayNumber + (int)(latitude * 100)).NextDouble() * 8 - 4;
        return Math.Round(28 - 0.3 * breite + 0.2 * breite * jahreszeit + schwankung, 1);
    }

    static object Suche(NameValueCollection query)
    {
        var name = query["name"] ?? "";
        var count = int.Parse(query["count"] ?? "10", CultureInfo.InvariantCulture);
        var treffer = Orte
            .Where(ort => name.Length > 0 && ort.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase))
            .Take(count)
            .Select(ort => new { name = ort.Name, latitude = ort.Latitude, longitude = ort.Longitude, admin1 = ort.Admin1, country = ort.Country })
            .ToList();
        // Without a hit the real service leaves "results" out.
        return treffer.Count > 0 ? new { results = treffer } : new { };
    }
}
