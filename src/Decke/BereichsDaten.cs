using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Media;
using Newtonsoft.Json;

namespace Temperaturdecke.Decke
{
    public class BereichsDaten : ObservableCollection<Bereich>
    {
        /// <summary>
        /// Steps of 5 °C from -5 to 30 °C, dark blue to red; the outer ranges take all colder and
        /// warmer days.
        /// </summary>
        public void SetzeStandardBereichsDaten()
        {
            var farben = new[] { Colors.DarkBlue, Colors.Blue, Colors.LightBlue, Colors.Turquoise, Colors.Green, Colors.YellowGreen, Colors.Yellow, Colors.Orange, Colors.Red };
            var infos = new[] { "Dunkelblau", "Blau", "Hellblau", "Türkis", "Grün", "Gelbgrün", "Gelb", "Orange", "Rot" };
            Clear();
            for (var i = 0; i < farben.Length; i++)
            {
                Add(new Bereich
                {
                    Von = i == 0 ? -50 : i * 5 - 10,
                    Bis = i == farben.Length - 1 ? 50 : i * 5 - 5,
                    Farbe = farben[i],
                    Info = infos[i]
                });
            }
        }

        /// <summary>
        /// Splits the range: the new one after it takes the upper half, so no gap opens.
        /// </summary>
        public void EinfuegenNach(Bereich bereich)
        {
            var mitte = (bereich.Von + bereich.Bis) / 2;
            Insert(IndexOf(bereich) + 1, new Bereich { Von = mitte, Bis = bereich.Bis, Farbe = bereich.Farbe, Info = bereich.Info });
            bereich.Bis = mitte;
            AktualiesiereAnzeige();
        }

        /// <summary>
        /// The range before it takes over the span; for the first range, the next one does.
        /// </summary>
        public void Entfernen(Bereich bereich)
        {
            var index = IndexOf(bereich);
            if (index > 0)
                this[index - 1].Bis = bereich.Bis;
            else if (Count > 1)
                this[1].Von = bereich.Von;
            RemoveAt(index);
            AktualiesiereAnzeige();
        }

        public void ClearCount()
        {
            foreach (var bereich in this)
                bereich.Anzahl = 0;
            AktualiesiereAnzeige();
        }

        /// <summary>
        /// A Bereich does not report its changes, so the list is told to draw all rows anew.
        /// </summary>
        public void AktualiesiereAnzeige()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Colours are written as "#AARRGGBB" text by their type converter.
        /// </summary>
        public void Save(string filename)
        {
            var jsonString = JsonConvert.SerializeObject(this);
            File.WriteAllText(filename, jsonString);
        }

        public void Load(string filename)
        {
            var jsonString = File.ReadAllText(filename);
            var bereiche = JsonConvert.DeserializeObject<List<Bereich>>(jsonString);
            Clear();
            foreach (var bereich in bereiche)
                Add(bereich);
        }
    }
}
