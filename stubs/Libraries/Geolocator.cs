// Stand-in for Plugin.Geolocator (Xam.Plugin.Geolocator, not served here). Not the real library:
// the device has a position only when the environment variable DEVICE_POSITION ("lat,lon") is
// set; otherwise every call answers none (null).
using System;
using System.Globalization;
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
            if (aParts == null || aParts.Length != 2)
                return null;
            return new Position(double.Parse(aParts[0], CultureInfo.InvariantCulture), double.Parse(aParts[1], CultureInfo.InvariantCulture));
        }

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null) => Task.FromResult(true);
        public Task<bool> StopListeningAsync() => Task.FromResult(true);
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) => Task.FromResult(DevicePosition());
        public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(DevicePosition());
    }
}
