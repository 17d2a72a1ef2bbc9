/*
 * Cached model that adds display-ready text to its raw fields: a unit phrase, details with HTML
 * breaks turned into newlines, and a formatted point total.
 */
namespace DemoProject
{
    public class AktuellClass : CacheClass
    {
        public string Konditionen { get; set; }

        public string Einheit { get; set; }

        public string Details { get; set; }

        public double PunkteG { get; set; }

        public double PunkteB { get; set; }

        public double PunkteL { get; set; }

        /// <summary>
        /// An empty or null Einheit gives an empty string rather than a bare "pro ".
        /// </summary>
        public string EinheitEx => string.IsNullOrEmpty(Einheit) ? "" : "pro " + Einheit;

        public string DetailsEx => Details?.Replace("<br>", "\n");

        /// <summary>
        /// "#,0.0" keeps one decimal and the current culture's group separator; 1234.56 shows as
        /// "1,234.6 Punkte" in English.
        /// </summary>
        public string PunkteEx => PunkteFarbe(PunkteG, PunkteB, PunkteL).ToString("#,0.0") + " Punkte";
    }
}
