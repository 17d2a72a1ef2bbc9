/*
 * Cached food item with three point values and the same three flags that EssenClass rows store.
 */
namespace DemoProject
{
    public class LebensmittelClass : CacheClass
    {
        public double PunkteG { get; set; }

        public double PunkteB { get; set; }

        public double PunkteL { get; set; }

        public bool Backend { get; set; }

        public bool Nuller { get; set; }

        public bool SmartPoints { get; set; }
    }
}
