/*
 * Cached recipe with diet flags, a meal bit mask and three point values, plus two values for
 * display: whole points and a bookmark icon chosen by Favorit.
 */
using System;
using Xamarin.Forms;

namespace DemoProject
{
    public class RezeptClass : CacheClass
    {
        public string Dauer { get; set; }

        public DateTime Erstellung { get; set; }

        public bool Vegetarisch { get; set; }

        public bool Vegan { get; set; }

        public bool Glutenfrei { get; set; }

        public bool Laktosefrei { get; set; }

        public bool Nussfrei { get; set; }

        /// <summary>
        /// Bit mask of the meals: 1 Frühstück, 2 Mittagessen, 4 Abendessen, 8 Desserts, 16 Snacks.
        /// </summary>
        public int Zeitpunkte { get; set; }

        public double PunkteG { get; set; }

        public double PunkteB { get; set; }

        public double PunkteL { get; set; }

        /// <summary>
        /// Math.Round rounds halves to even by default, so 2.5 shows as 2 and 3.5 as 4.
        /// </summary>
        public int PunkteEx => (int)Math.Round(PunkteFarbe(PunkteG, PunkteB, PunkteL));

        /// <summary>
        /// The icon is looked up in the app's resources on every read.
        /// </summary>
        public ImageSource FavoritEx => (ImageSource)ThisApp.CurrentApp.Resources[Favorit ? "xBookmarkActive" : "xBookmarkInactive"];
    }
}
