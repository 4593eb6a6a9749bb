using System.Windows.Media;

namespace Temperaturdecke.Decke
{
    /// <summary>
    /// A day belongs to the range when Von &lt;= its maximum temperature &lt; Bis.
    /// </summary>
    public class Bereich
    {
        public double Von { get; set; }
        public double Bis { get; set; }
        public Color Farbe { get; set; }
        public string Info { get; set; }
        public int Anzahl { get; set; }

        // What the range list, and so the PDF legend, shows.
        public override string ToString()
        {
            return $"{Von} bis {Bis} °C  {Info}  ({Anzahl} Tage)";
        }
    }
}
