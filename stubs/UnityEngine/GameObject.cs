// Stand-in for Unity's engine (UnityEngine), part: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject over an in-memory component list. Each new object is registered
    /// with EngineHost and gets a Transform through AddComponent. Activity is the object's own flag
    /// and its parents' flags read up the transform chain. Component lookups, Find and messages all
    /// walk the `components` list and the Transform children.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, isPrefab, dontDestroyOnLoad;
        string m_Tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.objects.Add(this);
            m_Transform = (Transform)AddComponent(typeof(Transform));
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public int layer { get; set; }
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
                    if (!t.m_GameObject.m_Active || t.m_GameObject.m_Destroyed) return false;
                return !m_Destroyed;
            }
        }
        internal bool live { get { return !isPrefab && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = EngineHost.Create(componentType, this);
            components.Add(c);
            if (c is MonoBehaviour b) { EngineHost.behaviours.Add(b); EngineHost.RefreshBehaviour(b); }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.m_Destroyed) return t; return default(T); }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in components) if (c is T t && !c.m_Destroyed) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>() { var a = GetComponentsInChildren<T>(false, true); return a.Count > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive, false).ToArray(); }
        List<T> GetComponentsInChildren<T>(bool includeInactive, bool first)
        {
            var r = new List<T>();
            Collect(m_Transform, includeInactive, first, r);
            return r;
        }
        static void Collect<T>(Transform t, bool includeInactive, bool first, List<T> r)
        {
            var g = t.m_GameObject;
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (var c in g.components)
                if (c is T x && !c.m_Destroyed) { r.Add(x); if (first) return; }
            foreach (var ch in t.children.ToArray()) { Collect(ch, includeInactive, first, r); if (first && r.Count > 0) return; }
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
                if (t.m_GameObject.activeInHierarchy) { var c = t.m_GameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in EngineHost.objects)
            {
                if (g.m_Destroyed || !g.live || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.m_Transform.m_Parent;
                int i = parts.Length - 2;
                for (; i >= 0 && !ReferenceEquals(t, null) && t.name == parts[i]; i--) t = t.m_Parent;
                if (i < 0 && (!rooted || ReferenceEquals(t, null))) return g;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Report(EngineHost.Send(this, methodName, value), methodName, options);
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Report(Broadcast(m_Transform, methodName, parameter), methodName, options);
        }
        static bool Broadcast(Transform t, string methodName, object parameter)
        {
            bool r = EngineHost.Send(t.m_GameObject, methodName, parameter);
            foreach (var ch in t.children.ToArray()) r |= Broadcast(ch, methodName, parameter);
            return r;
        }
        void Report(bool received, string methodName, SendMessageOptions options)
        {
            if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
