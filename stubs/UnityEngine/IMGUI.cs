// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, styles): calls return their inputs; labels and buttons of each frame are recorded for `screen` and `click`.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's immediate-mode GUI without drawing anything. Layout, group and texture
    /// calls do nothing or hand back their input. Only labels and buttons leave a trace, as text
    /// lines in the current pass.
    /// </summary>
    public sealed class GUILayoutOption { }

    public sealed class GUIStyleState
    {
        public Texture2D background;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        /// <summary>
        /// Unity looks the name up as a style in the current skin; here any string, known or not,
        /// gives a new empty style.
        /// </summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle();
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
    }

    public class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public class GUI
    {
        public static Color color = Color.white, contentColor = Color.white;
        public static bool enabled = true;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        static GUISkin current, builtin;
        public static GUISkin skin
        {
            get { return current ?? (builtin ?? (builtin = new GUISkin())); }
            set { current = value; }
        }

        static List<string> drawing = new List<string>(), shown = new List<string>();
        static readonly HashSet<string> armed = new HashSet<string>(), pressed = new HashSet<string>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            // A click arms a button text that the last finished pass showed. The next BeginGUI
            // moves it into `pressed` and the following EndGUI clears it, so the press lasts one
            // pass only.
            EngineHost.BeginGUI = () => { drawing = new List<string>(); pressed.Clear(); pressed.UnionWith(armed); armed.Clear(); };
            EngineHost.EndGUI = () => { shown = drawing; pressed.Clear(); };
            EngineHost.ImguiClick = text =>
            {
                if (!shown.Contains("imgui button: " + text)) return false;
                armed.Add(text);
                return true;
            };
            EngineHost.ImguiScreen = sb => { foreach (string line in shown) sb.AppendLine(line); };
        }

        internal static void Label(string text) { drawing.Add("imgui label: " + Flat(text)); }

        // Records a button; true once in the pass after `click TEXT`.
        internal static bool Button(string text)
        {
            drawing.Add("imgui button: " + Flat(text));
            return enabled && pressed.Remove(Flat(text));
        }

        static string Flat(string text) { return (text ?? "").Replace("\r", "").Replace('\n', ' '); }

        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void Box(Rect position, GUIContent content) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Button(text) ? !value : value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++) if (GUI.Button(texts[i])) selected = i;
            return selected;
        }
    }
}
