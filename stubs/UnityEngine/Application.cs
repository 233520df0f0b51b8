// Stand-in for Unity's engine (UnityEngine), part: Application and Screen (core), PlayerPrefs, Resources, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public static partial class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        static string dataPath;
        // A full path, fixed at the first call, so it holds after the start makes it the current folder.
        public static string persistentDataPath
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("GAME_DATA");
                return dataPath ??= Path.GetFullPath(string.IsNullOrEmpty(d) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game") : d);
            }
        }
        public static void Quit() { EngineHost.quitRequested = true; }
        public static void LoadLevel(int index) { EngineHost.pendingLevel = index; }
    }

    public static partial class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 at 320 dpi here; Unity reports the real screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 320f; } }
    }

    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        /// <summary>
        /// Prefs are stored as PlayerPrefs.json under persistentDataPath, grouped by type and read
        /// once on first use; Unity keeps them in the platform's own store, such as the registry on
        /// Windows.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        internal static void Reset() { prefs = null; }
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                {
                    JsonElement e;
                    if (doc.RootElement.TryGetProperty("ints", out e)) foreach (var p in e.EnumerateObject()) prefs[p.Name] = p.Value.GetInt32();
                    if (doc.RootElement.TryGetProperty("floats", out e)) foreach (var p in e.EnumerateObject()) prefs[p.Name] = p.Value.GetSingle();
                    if (doc.RootElement.TryGetProperty("strings", out e)) foreach (var p in e.EnumerateObject()) prefs[p.Name] = p.Value.GetString();
                }
                return prefs;
            }
        }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
        public static void Save()
        {
            if (prefs == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            using (var s = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (var kind in new[] { "ints", "floats", "strings" })
                    {
                        w.WriteStartObject(kind);
                        var keys = new List<string>(prefs.Keys);
                        keys.Sort(StringComparer.Ordinal);
                        foreach (var k in keys)
                        {
                            object v = prefs[k];
                            if (kind == "ints" && v is int i) w.WriteNumber(k, i);
                            else if (kind == "floats" && v is float f) w.WriteNumber(k, f);
                            else if (kind == "strings" && v is string str) w.WriteString(k, str);
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, s.ToArray());
            }
        }
    }

    public sealed class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var o) && o) return o;
            // Files come from a Resources folder beside the running assembly, trying each
            // extension in order, unlike Unity's built-in Resources assets.
            string dir = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources");
            foreach (var ext in new[] { ".csv", ".txt", ".json", ".bytes" })
            {
                string f = Path.Combine(dir, path + ext);
                if (File.Exists(f)) return loaded[path] = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(f));
            }
            string png = Path.Combine(dir, path + ".png");
            if (!File.Exists(png)) return null;
            byte[] b = File.ReadAllBytes(png);
            // Width and height are read big-endian at offsets 16 and 20, where a PNG's IHDR chunk
            // holds them; a file too short for a value gives 1.
            int BigEndianInt(int i) { return b.Length >= i + 4 ? b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3] : 1; }
            return loaded[path] = new Texture2D(BigEndianInt(16), BigEndianInt(20)) { name = Path.GetFileName(path) };
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public sealed class Debug
    {
        static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// <summary>
        /// Unlike Unity's full stack trace, this prints one line: reflection wrappers are
        /// unwrapped, and only the first three frames outside System, InvokeStub_ and EngineHost
        /// code are kept, each cut before its " in " part.
        /// </summary>
        public static void LogException(Exception exception)
        {
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
            var frames = new List<string>();
            foreach (var l in (exception.StackTrace ?? "").Split('\n'))
            {
                string f = l.Trim();
                if (f.StartsWith("at ")) f = f.Substring(3);
                int i = f.IndexOf(" in ");
                if (i > 0) f = f.Substring(0, i);
                if (f.Length > 0 && !f.StartsWith("System.") && !f.StartsWith("InvokeStub_") && !f.StartsWith("UnityEngine.EngineHost") && frames.Count < 3) frames.Add(f);
            }
            Console.Out.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message.Replace("\n", " ") + (frames.Count > 0 ? " (at " + string.Join(", at ", frames) + ")" : ""));
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
