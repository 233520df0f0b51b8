// Stand-in for Unity's engine (UnityEngine), part: Input, Touch, TouchPhase, KeyCode (fed by the typed commands).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Input from queued commands. Each BeginFrame clears the one-frame key and
    /// mouse edges, turns a Began or Moved touch into Stationary and ends an Ended one. It then
    /// runs at most one queued action, so every press, release, key or pinch step shows up in a
    /// later frame.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Comma = 44, Minus = 45, Period = 46, Equals = 61,
        LeftBracket = 91, RightBracket = 93, C = 99, I = 105, O = 111, P = 112, R = 114, T = 116, U = 117, Y = 121,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304
    }

    public static class Input
    {
        static readonly Queue<Action> pending = new Queue<Action>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool touching, mouseHeld, mouseDown, mouseUp;
        static Touch touch;
        static Touch[] pair;
        static Vector2 pointer = new Vector2(Screen.width / 2f, Screen.height / 2f);

        public static Vector3 mousePosition { get { return pointer; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch[] touches { get { return pair ?? (touching ? new[] { touch } : new Touch[0]); } }
        /// <summary>
        /// Only button 0 is ever held, pressed or released here; the right and middle buttons,
        /// which Unity reports, always read false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool anyKey { get { return held.Count > 0 || mouseHeld; } }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(Key(name)); }
        public static bool GetKeyDown(string name) { return down.Contains(Key(name)); }
        public static bool GetKeyUp(string name) { return up.Contains(Key(name)); }

        internal static KeyCode Key(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "=": return KeyCode.Equals;
                case "-": return KeyCode.Minus;
                case ",": return KeyCode.Comma;
                case ".": return KeyCode.Period;
                case "[": return KeyCode.LeftBracket;
                case "]": return KeyCode.RightBracket;
            }
            KeyCode k;
            if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void Reset()
        {
            pending.Clear(); held.Clear(); down.Clear(); up.Clear();
            touching = mouseHeld = mouseDown = mouseUp = false;
            pair = null;
            pointer = new Vector2(Screen.width / 2f, Screen.height / 2f);
        }
        internal static void QueuePress(Vector2 p) { pending.Enqueue(() => Press(p)); }
        internal static void QueueRelease() { pending.Enqueue(Release); }
        // Two fingers 100 px left and right of the centre, put down, spread to `scale` times that in 5 frames, lifted.
        internal static void QueuePinch(float scale)
        {
            var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
            for (int i = 0; i < 8; i++)
            {
                var d = new Vector2(100f * (1f + (scale - 1f) * Math.Min(i, 5) / 5f), 0f);
                var phase = i == 0 ? TouchPhase.Began : i < 6 ? TouchPhase.Moved : TouchPhase.Ended;
                bool lifted = i == 7;
                pending.Enqueue(() => pair = lifted ? null : new[] { new Touch { fingerId = 1, position = c - d, phase = phase }, new Touch { fingerId = 2, position = c + d, phase = phase } });
            }
        }
        internal static void QueueKey(KeyCode k, bool press)
        {
            pending.Enqueue(() => { if (press) { held.Add(k); down.Add(k); } else if (held.Remove(k)) up.Add(k); });
        }
        static void Press(Vector2 p)
        {
            if (touching && touch.phase != TouchPhase.Ended)
            {
                touch = new Touch { position = p, phase = p == touch.position ? TouchPhase.Stationary : TouchPhase.Moved };
            }
            else
            {
                touching = true;
                touch = new Touch { position = p, phase = TouchPhase.Began };
                mouseHeld = mouseDown = true;
            }
            pointer = p;
        }
        static void Release()
        {
            if (!touching || touch.phase == TouchPhase.Ended) return;
            touch = new Touch { position = touch.position, phase = TouchPhase.Ended };
            mouseHeld = false;
            mouseUp = true;
        }
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            mouseDown = mouseUp = false;
            if (touching)
            {
                if (touch.phase == TouchPhase.Ended) touching = false;
                else touch = new Touch { position = touch.position, phase = TouchPhase.Stationary };
            }
            if (pending.Count > 0) pending.Dequeue()();
        }
    }
}
