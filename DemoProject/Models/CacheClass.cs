using System;
using System.ComponentModel;
using System.IO;
using SQLite;

namespace DemoProject
{
    /// <summary>
    /// Base of the downloaded lists: one row per item, keyed on Nummer, with the local copy of its picture.
    /// </summary>
    public abstract class CacheClass : ICacheClass, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [PrimaryKey]
        public string Nummer { get; set; }

        public string ID { get; set; }

        public string Json { get; set; }

        public string Name { get; set; }

        public string Bild { get; set; }

        public string Datei { get; set; }

        public bool DateiCached => !string.IsNullOrEmpty(Datei) && File.Exists(Datei);

        public DateTime Aktualisierung { get; set; }

        public bool DateiDownloading { get; set; }

        public bool Favorit { get; set; }

        public void RaisePropertyChanged(string sProperty)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(sProperty));
        }

        /// <summary>
        /// Deletes the downloaded file; the row itself is left to the caller.
        /// </summary>
        public virtual ICacheClass ClearCache()
        {
            if (DateiCached)
            {
                File.Delete(Datei);
            }
            Datei = null;
            DateiDownloading = false;
            return this;
        }

        /// <summary>
        /// The points of the member's programme (Profil.Farbe G, B or L; B when unset).
        /// </summary>
        protected static double PunkteFarbe(double dG, double dB, double dL)
        {
            switch (ThisApp.CurrentApp?.Profil?.Farbe)
            {
                case "G": return dG;
                case "L": return dL;
                default: return dB;
            }
        }
    }
}
