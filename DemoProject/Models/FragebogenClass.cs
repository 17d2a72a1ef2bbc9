using System;

namespace DemoProject
{
    public class FragebogenClass : CacheClass
    {
        /// <summary>
        /// The questionnaire round as a number in text; GetData copies it to Profil.Fragebogen.
        /// </summary>
        public string Abfrage { get; set; }

        public DateTime Datum { get; set; }

        public DateTime Zeitpunkt { get; set; }
    }
}
