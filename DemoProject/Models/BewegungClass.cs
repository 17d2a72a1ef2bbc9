/*
 * SQLite row for one logged activity with its date, category, minutes and points; SQLite assigns
 * ID on insert.
 */
using System;
using SQLite;

namespace DemoProject
{
    public class BewegungClass
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public DateTime Datum { get; set; }

        public string Kategorie { get; set; }

        public string KategorieEx => Kategorie;

        public int Minuten { get; set; }

        public double Punkte { get; set; }
    }
}
