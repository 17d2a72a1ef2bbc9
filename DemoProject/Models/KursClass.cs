/*
 * Cached course whose coordinates place one map pin.
 */
namespace DemoProject
{
    public class KursClass : CacheClass
    {
        public string Adresse { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
