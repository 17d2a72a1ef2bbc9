using System;
using SQLite;

namespace DemoProject
{
    /// <summary>
    /// A food of the user's own with its calculated SmartPoints (Number).
    /// </summary>
    public class SmartPointClass
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Name { get; set; }

        public int Number { get; set; }

        public bool Direkt { get; set; }

        public double Basis { get; set; }

        public double Kalorien { get; set; }

        public double Zucker { get; set; }

        public double Fett { get; set; }

        public double Eiweiss { get; set; }

        public double Portion { get; set; }

        public DateTime Creation { get; set; }

        /// <summary>
        /// One line under the header "Name;SmartPoints;Kalorien;Zucker;Fett;Eiweiss;Portion".
        /// </summary>
        public string Export => Name + ";" + Number + ";" + Kalorien + ";" + Zucker + ";" + Fett + ";" + Eiweiss + ";" + Portion;
    }
}
