// Stand-in for Unity's engine (UnityEngine), part: EngineHost, the player loop, messages, coroutines, scenes and typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
        internal float rate;
        internal bool dead;
    }

    public static class EngineHost
    {
        const int Frame = 0, Seconds = 1, EndOfFrame = 2, Fixed = 3, Wait = 4;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static GameObject constructing;
        internal static bool building, quitRequested;
        internal static int pendingLevel = -1;
        static bool quitDone, afterEndOfFrame = true;
        static int fixedSteps;
        static Action sceneBuilder;

        internal static Action<float> PhysicsStep;
        internal static Action BeginGUI, EndGUI;
        internal static Func<string, bool> ImguiClick;
        internal static Action<StringBuilder> ImguiScreen;

        public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);
        public static readonly List<Action<StringBuilder>> ScreenParts = new List<Action<StringBuilder>>();

        static EngineHost()
        {
            Commands["frames"] = a => RunFrames(a.Length > 0 ? int.Parse(a[0], CultureInfo.InvariantCulture) : 1);
            Commands["seconds"] = a => RunFrames((int)Math.Round(float.Parse(a[0], CultureInfo.InvariantCulture) / Time.Step));
            Commands["tap"] = a => { Input.QueuePress(Point(a)); Input.QueueRelease(); };
            Commands["press"] = a => Input.QueuePress(Point(a));
            Commands["release"] = a => Input.QueueRelease();
            Commands["pinch"] = a => Input.QueuePinch(float.Parse(a[0], CultureInfo.InvariantCulture));
            Commands["key"] = a => { var k = Input.Key(string.Join(" ", a)); Input.QueueKey(k, true); Input.QueueKey(k, false); };
            Commands["keydown"] = a => Input.QueueKey(Input.Key(string.Join(" ", a)), true);
            Commands["keyup"] = a => Input.QueueKey(Input.Key(string.Join(" ", a)), false);
            Commands["click"] = a =>
            {
                string name = string.Join(" ", a);
                if (ImguiClick == null || !ImguiClick(name)) Console.Out.WriteLine("Nothing to click: " + name);
            };
            Commands["screen"] = a =>
            {
                var sb = new StringBuilder();
                sb.AppendLine("--- screen ---");
                foreach (var part in ScreenParts) part(sb);
                ImguiScreen?.Invoke(sb);
                sb.AppendLine("--- end ---");
                Console.Out.Write(sb.ToString());
            };
            Commands["pause"] = a => SendToAll("OnApplicationPause", a.Length == 0 || a[0] != "off");
            Commands["quit"] = a => Application.Quit();
        }

        static Vector2 Point(string[] a)
        {
            return a.Length >= 2 ? new Vector2(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture))
                : new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        public static void Boot(Action buildScene)
        {
            foreach (var g in objects) { g.m_Destroyed = true; foreach (var c in g.components) c.m_Destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Time.Reset(); Input.Reset(); Random.Reset(); PlayerPrefs.Reset();
            quitRequested = quitDone = false;
            pendingLevel = -1;
            afterEndOfFrame = true;
            fixedSteps = 0;
            sceneBuilder = buildScene;
            BuildScene();
        }

        public static bool Execute(string line)
        {
            if (quitRequested) return false;
            var words = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            Action<string[]> command;
            if (!Commands.TryGetValue(words[0], out command)) Console.Out.WriteLine("Unknown command: " + words[0]);
            else
            {
                try { command(words[1..]); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.Out.WriteLine("Bad command: " + line.Trim()); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (quitRequested) Quit();
            return !quitRequested;
        }

        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null) if (!Execute(line)) break;
            Application.Quit();
            Quit();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) Step();
            if (quitRequested) Quit();
        }

        // A prefab kept out of the scene; with a path, Resources.Load finds it there, as a prefab under Resources/.
        public static GameObject MakePrefab(GameObject go, string resourcePath = null)
        {
            foreach (var g in Tree(go)) g.isPrefab = true;
            Refresh(go);
            if (resourcePath != null) Resources.loaded[resourcePath] = go;
            return go;
        }

        static void Quit()
        {
            if (quitDone) return;
            quitDone = true;
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void BuildScene()
        {
            building = true;
            try { sceneBuilder?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = false; }
            foreach (var b in behaviours.ToArray()) RefreshBehaviour(b);
            RunDestroys();
        }

        static void LoadLevel()
        {
            int level = pendingLevel;
            pendingLevel = -1;
            foreach (var g in objects.ToArray())
                if (!g.m_Destroyed && !g.isPrefab && ReferenceEquals(g.m_Transform.m_Parent, null) && !g.dontDestroyOnLoad) DestroyNow(g);
            BuildScene();
            Time.m_LevelLoad = Time.m_Time;
            SendToAll("OnLevelWasLoaded", level);
        }

        static void SendToAll(string message, object arg)
        {
            foreach (var b in behaviours.ToArray()) if (!b.m_Destroyed && b.m_GameObject.live) Call(b, message, arg, arg != null ? 1 : 0);
        }

        static void Step()
        {
            Time.m_Frame++;
            afterEndOfFrame = false;
            // Each frame here adds exactly Time.Step of unscaled time, however long the frame took
            // to run, whereas Unity measures the real time between frames.
            Time.m_Unscaled += Time.Step;
            Time.m_Delta = (Time.captureFramerate > 0 ? 1f / Time.captureFramerate : Time.Step) * Time.timeScale;
            Time.m_Time += Time.m_Delta;
            Input.BeginFrame();
            RunStarts();
            if (Time.m_Time - Time.m_FixedTime > Time.maximumDeltaTime) Time.m_FixedTime = Time.m_Time - Time.maximumDeltaTime;
            while (Time.fixedDeltaTime > 0f && Time.m_FixedTime + Time.fixedDeltaTime <= Time.m_Time + 1e-6)
            {
                Time.m_FixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    Broadcast("FixedUpdate");
                    try { PhysicsStep?.Invoke(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
                    fixedSteps++;
                    RunCoroutines(Fixed);
                }
                finally { Time.inFixed = false; }
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(Frame);
            Broadcast("LateUpdate");
            try { BeginGUI?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            // OnGUI runs once per frame here. Unity calls it at least once per frame for layout
            // and repaint, and again for each input event.
            Broadcast("OnGUI");
            try { EndGUI?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            RunCoroutines(EndOfFrame);
            afterEndOfFrame = true;
            // Objects passed to Destroy stay alive here through OnGUI and WaitForEndOfFrame
            // coroutines. Unity removes them after the Update loop and before rendering, which is
            // earlier.
            RunDestroys();
            if (pendingLevel >= 0) LoadLevel();
        }

        static void RunDestroys()
        {
            for (int i = 0; i < destroys.Count; i++)
                if (destroys[i].Value <= Time.m_Time + 1e-6) { var o = destroys[i].Key; destroys.RemoveAt(i--); DestroyNow(o); }
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.m_Destroyed && b.onEnabled && !b.started) { b.started = true; Call(b, "Start", null, 0); }
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.m_Destroyed && b.onEnabled && b.started) Call(b, message, null, 0);
        }

        internal static Component Create(Type type, GameObject g)
        {
            var prev = constructing;
            constructing = g;
            try { return (Component)Activator.CreateInstance(type, true); }
            finally { constructing = prev; }
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.m_Transform.children.ToArray()) foreach (var x in Tree(c.m_GameObject)) yield return x;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var g in objects.ToArray())
            {
                if (g.m_Destroyed || !g.live) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Refresh(GameObject g)
        {
            // Unity runs Awake and OnEnable inside AddComponent or Instantiate. Here, while the
            // scene builder runs, they wait until BuildScene refreshes every behaviour after the
            // builder returns.
            if (building) return;
            foreach (var x in Tree(g)) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour b) RefreshBehaviour(b);
        }

        // Awake the first time the object is active, then OnEnable/OnDisable as the behaviour comes in or out of play.
        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (building || b.m_Destroyed) return;
            var g = b.m_GameObject;
            if (!b.awoken)
            {
                if (!g.live) return;
                b.awoken = true;
                // Start and the updates follow the order of the Awakes.
                behaviours.Remove(b);
                behaviours.Add(b);
                Call(b, "Awake", null, 0);
                if (b.m_Destroyed) return;
            }
            bool want = b.m_Enabled && g.live;
            if (want && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable", null, 0); }
            else if (!want && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable", null, 0); }
            if (!g.live) StopCoroutines(b, c => true);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            MethodInfo[] found;
            if (!methods.TryGetValue((type, name), out found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var list = new List<MethodInfo>();
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                    if (list.Count > 0) { found = list.ToArray(); break; }
                }
                methods[(type, name)] = found;
            }
            MethodInfo parameterless = null;
            foreach (var m in found)
            {
                int n = m.GetParameters().Length;
                if (n == argc) return m;
                if (n == 0) parameterless = m;
            }
            return parameterless;
        }

        internal static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
        {
            try { return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static bool Call(MonoBehaviour b, string name, object arg, int argc)
        {
            var m = FindMethod(b.GetType(), name, argc);
            if (m == null) return false;
            if (Invoke(b, m, arg) is IEnumerator r) StartCoroutine(b, r, null);
            return true;
        }

        internal static bool Send(GameObject g, string name, object arg)
        {
            if (!g || !g.live) return false;
            bool received = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed) received |= Call(b, name, arg, arg != null ? 1 : 0);
            return received;
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj) destroys.Add(new KeyValuePair<Object, double>(obj, Time.m_Time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (!o || o.m_Dying) return;
            o.m_Dying = true;
            if (o is GameObject go)
            {
                var tree = new List<GameObject>(Tree(go));
                foreach (var g in tree) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) Retire(b);
                go.m_Transform.m_Parent?.children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                foreach (var g in tree) { g.m_Destroyed = true; foreach (var c in g.components) c.m_Destroyed = true; }
                objects.RemoveAll(g => g.m_Destroyed);
            }
            else if (o is Transform) { o.m_Dying = false; Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); return; }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) Retire(b);
                c.m_GameObject.components.Remove(c);
            }
            o.m_Destroyed = true;
            behaviours.RemoveAll(b => b.m_Destroyed);
        }

        static void Retire(MonoBehaviour b)
        {
            if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable", null, 0); }
            if (b.awoken) Call(b, "OnDestroy", null, 0);
            StopCoroutines(b, c => true);
            CancelInvokes(b, null);
            b.m_Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.m_GameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = name };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.root.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                foreach (var w in coroutines.ToArray()) if (!w.done && w.kind == Wait && w.waitFor == c) Resume(w);
                return;
            }
            object y = c.root.Current;
            c.frame = Time.m_Frame;
            c.waitFor = null;
            if (y is WaitForSeconds s) { c.kind = Seconds; c.until = (float)(Time.m_Time + s.m_Seconds); }
            else if (y is WaitForEndOfFrame) { c.kind = EndOfFrame; c.frame = afterEndOfFrame ? Time.m_Frame + 1 : Time.m_Frame; }
            else if (y is WaitForFixedUpdate) { c.kind = Fixed; c.frame = fixedSteps; }
            else if (y is Coroutine w) { c.kind = Wait; c.waitFor = w; }
            else if (y is IEnumerator e) { c.kind = Wait; c.waitFor = StartCoroutine(c.owner, e, null); }
            else c.kind = Frame;
            if (c.kind == Wait && (c.waitFor == null || c.waitFor.done)) c.kind = Frame;
        }

        static void RunCoroutines(int phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                bool ready;
                if (phase == Fixed) ready = c.kind == Fixed && fixedSteps > c.frame;
                else if (phase == EndOfFrame) ready = c.kind == EndOfFrame && Time.m_Frame >= c.frame;
                else ready = Time.m_Frame > c.frame && (c.kind == Frame || c.kind == Seconds && Time.m_Time + 1e-5 >= c.until);
                if (ready) Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.m_Time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (var i in invokes) if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) i.dead = true;
            invokes.RemoveAll(i => i.dead);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.dead || i.due > Time.m_Time + 1e-5) continue;
                if (i.owner.m_Destroyed) { i.dead = true; continue; }
                if (i.rate > 0f) i.due += i.rate; else i.dead = true;
                if (!Call(i.owner, i.method, null, 0))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.dead);
        }
    }
}
