/*
 * SQLite row for one logged food entry with its date, name, points and three flags; SQLite assigns
 * ID on insert.
 */
using System;
using SQLite;

namespace DemoProject
{
    public class EssenClass
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public DateTime Datum { get; set; }

        public string Name { get; set; }

        public double Punkte { get; set; }

        public bool Backend { get; set; }

        public bool Nuller { get; set; }

        public bool SmartPoints { get; set; }
    }
}
