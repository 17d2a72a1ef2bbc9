// Stand-in for Plugin.Geolocator (Xam.Plugin.Geolocator, not served here). Not the real library:
// the device has a position only when the environment variable DEVICE_POSITION ("lat,lon") is
// set; otherwise every call answers none (null). As on a phone, the app gets it only once the device
// granted it location (kept in permissions.txt, see stubs/Android/AndroidX.cs). Tied to that grant rather than to
// StartListeningAsync: the app starts listening on a pool thread and asks for the position at once, which would race.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class ListenerSettings { }

    public interface IGeolocator
    {
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopListeningAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<Position> GetLastKnownLocationAsync();
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator : IGeolocator
    {
        public static IGeolocator Current { get; } = new CrossGeolocator();

        static Position DevicePosition()
        {
            var aParts = Environment.GetEnvironmentVariable("DEVICE_POSITION")?.Split(',');
            string sGranted = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "permissions.txt");
            if (aParts == null || aParts.Length != 2 || !File.Exists(sGranted) || !File.ReadAllLines(sGranted).Contains("android.permission.ACCESS_FINE_LOCATION"))
                return null;
            return new Position(double.Parse(aParts[0], CultureInfo.InvariantCulture), double.Parse(aParts[1], CultureInfo.InvariantCulture));
        }

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null) => Task.FromResult(true);
        public Task<bool> StopListeningAsync() => Task.FromResult(true);
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) => Task.FromResult(DevicePosition());
        public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(DevicePosition());
    }
}
