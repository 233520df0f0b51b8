// Stand-in for Unity's UnityEngine.iOS.DeviceGeneration and Device: the type of GraphicsSettings' device lists, and the
// generation of this device, which is no iOS device (Unknown, as off iOS).
namespace UnityEngine.iOS
{
    public enum DeviceGeneration { Unknown }

    public static class Device
    {
        public static DeviceGeneration generation { get { return DeviceGeneration.Unknown; } }
    }
}
