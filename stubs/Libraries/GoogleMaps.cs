// Stand-in for Xamarin.Forms.GoogleMaps (not served here). Not the real library: Position, and a
// Map holding Pins as a plain view that draws no map.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        public static void Init(object activity, object bundle, Forms.GoogleMaps.Android.PlatformConfig config = null) { }
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    public sealed class PlatformConfig { }
}

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();
    }
}
