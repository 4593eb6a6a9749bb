/*
 * Builds one year's temperature blanket: it finds the place's coordinates, fetches each day's
 * temperature, gives each day the colour of the first range that holds it, counts the days per
 * range, and lays the days out in a month-by-day grid. Everything ends up in DeckenDaten, which
 * Save writes as JSON and Load replaces wholesale from a file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Newtonsoft.Json;
using Temperaturdecke.Misc;

namespace Temperaturdecke.Decke
{
    public class Decke
    {
        // Empty until a blanket is made, so the range handlers can always reset Erzeugt.
        public DeckenDaten DeckenDaten { get; set; } = new DeckenDaten();

        /// <summary>
        /// Loads one year from the start date and colours each day by its range; the ranges get
        /// the day counts of this blanket.
        /// </summary>
        public void ErzeugeDeckenDaten(BereichsDaten bereichsDaten, DateTime startDatum, string standort)
        {
            var pos = PosHelper.GetPosFromAddress(standort, out var detailInfo);
            // The end is inclusive, so a start of 2024-03-01 gives 2025-03-01 minus one day,
            // 2025-02-28.
            var endDatum = startDatum.AddYears(1).AddDays(-1);
            var temperaturen = OpenMeteo.GetTemperaturen(startDatum, endDatum, pos);

            // Every day is matched before any count changes, so a day outside all ranges leaves
            // the counts as they were.
            var bereiche = new SortedDictionary<DateTime, Bereich>();
            foreach (var tag in temperaturen)
            {
                // Ranges are half-open and the first match wins, so with the standard ranges 0.0
                // °C falls in 0 to 5, not -5 to 0.
                bereiche[tag.Key] = bereichsDaten.FirstOrDefault(b => b.Von <= tag.Value && tag.Value < b.Bis)
                    ?? throw new DataException($"Die Temperatur {tag.Value} °C am {tag.Key:dd.MM.yyyy} liegt in keinem Bereich.");
            }

            // Counts are zeroed only after every day has found a range, so the counts show this
            // blanket alone.
            bereichsDaten.ClearCount();
            var vorschauDaten = new VorschauDaten();
            foreach (var tag in bereiche)
            {
                tag.Value.Anzahl++;
                vorschauDaten.Add(tag.Key, tag.Value.Farbe);
            }

            DeckenDaten = new DeckenDaten
            {
                Erzeugt = true,
                StandortDaten = new StandortDaten { Standort = standort, DetailInfo = detailInfo },
                KalenderDaten = ErzeugeKalenderDaten(startDatum, endDatum, temperaturen, vorschauDaten),
                VorschauDaten = vorschauDaten,
                BereichsDaten = bereichsDaten
            };
        }

        private static KalenderDaten ErzeugeKalenderDaten(DateTime startDatum, DateTime endDatum, Dictionary<DateTime, double> temperaturen, VorschauDaten vorschauDaten)
        {
            // Counts calendar months touched: a start of 2024-03-15 ends 2025-03-14, giving 12 + 0
            // + 1 = 13 rows of months.
            var monate = (endDatum.Year - startDatum.Year) * 12 + endDatum.Month - startDatum.Month + 1;
            // The extra row holds the day-number header, and column 0 holds the month names, so
            // days 1 to 31 use their own number as the column.
            var eintraege = new KalenderEintrag[monate + 1, 32];
            // Cells with no day of the period stay empty on white.
            for (var row = 0; row <= monate; row++)
            {
                for (var col = 0; col < 32; col++)
                    eintraege[row, col] = new KalenderEintrag { Anzeige = "", Farbe = Colors.White };
            }

            for (var col = 1; col < 32; col++)
                eintraege[0, col].Anzeige = col.ToString();
            var ersterMonat = new DateTime(startDatum.Year, startDatum.Month, 1);
            for (var row = 1; row <= monate; row++)
                eintraege[row, 0].Anzeige = ersterMonat.AddMonths(row - 1).ToString("MMM yyyy");

            foreach (var tag in temperaturen)
            {
                // Uses the same month count as above, plus 1 for the header row.
                var row = (tag.Key.Year - startDatum.Year) * 12 + tag.Key.Month - startDatum.Month + 1;
                // The preview has the same dates as the temperature keys, so this lookup finds
                // every day.
                eintraege[row, tag.Key.Day] = new KalenderEintrag { Anzeige = tag.Value.ToString("0.0"), Farbe = vorschauDaten[tag.Key] };
            }

            return new KalenderDaten { StartDatum = startDatum, KalenderEintraege = eintraege };
        }

        public void Save(string filename)
        {
            var jsonString = JsonConvert.SerializeObject(DeckenDaten);
            File.WriteAllText(filename, jsonString);
        }

        public void Load(string filename)
        {
            var jsonString = File.ReadAllText(filename);
            DeckenDaten = JsonConvert.DeserializeObject<DeckenDaten>(jsonString);
        }
    }
}
