// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo, not served here). Not the real library:
// it reports the stand-in device.
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Unknown, Android }

    public interface IDeviceInfo
    {
        Platform Platform { get; }
        string Version { get; }
        string Manufacturer { get; }
        string Model { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public class CrossDeviceInfo : IDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new CrossDeviceInfo();

        public Platform Platform => Platform.Android;
        public string Version => "10";
        public string Manufacturer => "DemoProject";
        public string Model => "Stand-in device";
    }
}
