// Stand-in for Unity's UnityEngine.iOS.DeviceGeneration: the type of GraphicsSettings' device lists.
namespace UnityEngine.iOS
{
    public enum DeviceGeneration { }
}
