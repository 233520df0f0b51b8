// Stand-in for Unity's engine (UnityEngine), part: Instantiate's deep copy of a GameObject hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject tree for Instantiate. CopyTree builds the new objects and components and
    /// maps each original to its copy. CopyFields then fills the copied fields, so references
    /// inside the tree point at the copies and references outside it stay shared.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.m_GameObject;
            if (go == null) { var o = original.Copy(); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(go, null, map, pairs);
            root.name = go.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.m_Transform.position = position ?? go.m_Transform.position;
            root.m_Transform.rotation = rotation ?? go.m_Transform.rotation;
            EngineHost.Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name) { m_Active = src.m_Active, layer = src.layer, tag = src.tag };
            Transform st = src.m_Transform, t = g.m_Transform;
            map[src] = g;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
            foreach (var c in src.components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var d = EngineHost.Create(c.GetType(), g);
                g.components.Add(d);
                if (d is MonoBehaviour b) EngineHost.behaviours.Add(b);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (var ch in st.children.ToArray()) CopyTree(ch.m_GameObject, t, map, pairs);
            return g;
        }

        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (s is Behaviour sb) ((Behaviour)d).m_Enabled = sb.m_Enabled;
            for (Type k = s.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
            {
                bool engine = Engine(k);
                foreach (var f in k.GetFields(Fields))
                    if (!f.IsInitOnly && (engine ? f.FieldType.IsValueType || Serializable(f.FieldType) : Serialized(f)))
                        f.SetValue(d, Copy(f.GetValue(s), map, 0));
            }
        }

        static bool Engine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
        }

        // The types Unity would serialize in a field: primitives, strings, enums, engine structs, Object references,
        // [Serializable] classes and structs of the project, and one-level arrays and List<T> of those.
        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }

        static bool Element(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (Engine(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList l)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in l) r.Add(Copy(e, map, depth + 1));
                return r;
            }
            if (t.IsValueType && Engine(t)) return v;
            // Nested plain objects deeper than 7 levels become null here, a shallower cutoff than
            // Unity's serializer, which goes ten levels deep.
            if (depth > 7) return null;
            object c = t.IsValueType ? v : t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (Type k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
                foreach (var f in k.GetFields(Fields))
                    if (Serialized(f)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
            return c;
        }
    }
}
