// Stand-in for Unity's UnityEngine.iOS.DeviceGeneration: device model names for GraphicsSettings' device lists.
namespace UnityEngine.iOS
{
    public enum DeviceGeneration { Unknown, iPhone4, iPhone4S, iPhone5, iPhone5C, iPhone5S, iPhone6, iPhone6Plus, iPhone6S, iPhone6SPlus, iPadMini1Gen, iPadAir1, iPadAir2 }
}
