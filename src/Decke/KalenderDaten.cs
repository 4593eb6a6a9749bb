using System;
using System.Windows.Media;

namespace Temperaturdecke.Decke
{
    /// <summary>
    /// KalenderEintraege is [row, column]: row 0 the day numbers, then one row a month of the
    /// period with its name in column 0 and each day in the column of its day number.
    /// </summary>
    public class KalenderDaten
    {
        public DateTime StartDatum { get; set; }
        public KalenderEintrag[,] KalenderEintraege { get; set; }
    }

    public class KalenderEintrag
    {
        public string Anzeige { get; set; }
        public Color Farbe { get; set; }
    }
}
