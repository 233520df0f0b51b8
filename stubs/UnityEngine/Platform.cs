// Stand-in for Unity's application/platform extras: Application (URLs, screenshots, frame rate, language, platform), SystemInfo of a headless Android device, WWW.EscapeURL.
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { English = 3, French, German, Spanish = 12 }

    public static partial class Application
    {
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        // Writes a blank PNG of the screen's size (times superSize) to `filename`, under persistentDataPath when relative.
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            int k = System.Math.Max(superSize, 1);
            string path = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, Png.Blank(Screen.width * k, Screen.height * k));
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Headless Android device"; } }
        public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
        public static int systemMemorySize { get { return 2048; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0"; } }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}
