using System;
using SQLite;

namespace DemoProject
{
    /// <summary>
    /// A server answer kept per URL until Refresh.
    /// </summary>
    public class ApiCacheClass
    {
        [PrimaryKey]
        public string URL { get; set; }

        public string Method { get; set; }

        public string Json { get; set; }

        public DateTime Refresh { get; set; }
    }
}
