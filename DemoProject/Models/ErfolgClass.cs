using System;
using SQLite;

namespace DemoProject
{
    /// <summary>
    /// One weighing: the weight of a day and the stars and 10 percent mark it earned.
    /// </summary>
    public class ErfolgClass
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public DateTime Datum { get; set; }

        public double Gewicht { get; set; }

        public int Sterne { get; set; }

        public bool Stern { get; set; }

        public bool Prozent { get; set; }

        public string DatumEx => Datum.ToString("d");

        public string SterneEx => Sterne > 0 ? "Stern.png" : null;

        public string ProzentEx => Prozent ? "10%" : "";

        public double Abnahme => ThisApp.CurrentApp.Profil.Startgewicht - Gewicht;

        /// <summary>
        /// One line under the header "Datum;Sterne;10 Prozent;Gewicht".
        /// </summary>
        public string Export => DatumEx + ";" + Sterne + ";" + (Prozent ? "Ja" : "Nein") + ";" + Gewicht.ToString("0.0");
    }
}
