using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Temperaturdecke.Decke
{
    /// <summary>
    /// All that a saved blanket holds, so that loading it shows it again without a new data fetch.
    /// </summary>
    public class DeckenDaten
    {
        public bool Erzeugt { get; set; }
        public StandortDaten StandortDaten { get; set; }
        public KalenderDaten KalenderDaten { get; set; }
        public VorschauDaten VorschauDaten { get; set; }
        public BereichsDaten BereichsDaten { get; set; }
    }

    public class StandortDaten
    {
        public string Standort { get; set; }
        public string DetailInfo { get; set; }
    }

    /// <summary>
    /// Each day's yarn colour in date order, one stripe a day in the preview.
    /// </summary>
    public class VorschauDaten : SortedDictionary<DateTime, Color>
    {
    }
}
