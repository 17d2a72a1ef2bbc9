using System;
using SQLite;

namespace DemoProject
{
    /// <summary>
    /// The user's comment on a week of the planner.
    /// </summary>
    public class WocheClass
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public DateTime Datum { get; set; }
    }
}
