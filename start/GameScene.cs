using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// Builds scene 0 in code: the GameManager with its persistent manager prefabs (GameScene.Managers.cs, the GUI in
// GameScene.Gui.cs) and the scene objects (GameScene.World.cs). Creation order is Awake order. A script's empty
// [Localize] text fields hold their own names as localisation keys.
public static partial class GameScene
{
	// Prefabs live outside the scene and survive scene reloads, so each is built once per process.
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static void Build()
	{
		Add<GameManager>(Go("GameManager"), g => g.managerPrefabs = Managers());
		BuildWorld();
	}

	// A prefab built once by `build` and marked as an asset (with a path, one that Resources.Load finds); later builds
	// reuse it.
	static GameObject Prefab(string name, Action<GameObject> build, string resourcePath = null)
	{
		GameObject p;
		if (prefabs.TryGetValue(name, out p) && p != null) return p;
		p = Go(name);
		build(p);
		return prefabs[name] = EngineHost.MakePrefab(p, resourcePath);
	}

	static GameObject Go(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = position;
		return g;
	}

	static T Add<T>(GameObject g, Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		Defaults(c, new HashSet<Type>());
		foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.IsDefined(typeof(LocalizeAttribute), true) && "".Equals(f.GetValue(c))) f.SetValue(c, f.Name);
		if (set != null) set(c);
		Defaults(c, new HashSet<Type>());
		return c;
	}

	// A child object holding one component, which is returned.
	static T Make<T>(string name, Transform parent, Action<T> set = null, Vector3 position = default(Vector3)) where T : Component
	{
		return Add(Go(name, parent, position), set);
	}

	static T Disabled<T>(T b) where T : Behaviour
	{
		b.enabled = false;
		return b;
	}

	static T[] Arr<T>(params T[] items) { return items; }

	// A call of target's method; with an argument, its one parameter is arg (or arg's member named field).
	static EventDelegate Call(MonoBehaviour target, string method, Object arg = null, string field = null)
	{
		var d = new EventDelegate(target, method);
		if (arg != null)
		{
			d.parameters[0].obj = arg;
			d.parameters[0].field = field;
		}
		return d;
	}

	// What the inspector gives a new component: null strings, arrays, lists and [Serializable] objects become empty
	// values, so the code finds them as the scene file would hold them. A type that contains itself stays null.
	static void Defaults(object o, HashSet<Type> open)
	{
		open.Add(o.GetType());
		for (Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					f.SetValue(o, Fill(f.GetValue(o), f.FieldType, open));
		open.Remove(o.GetType());
	}

	static object Fill(object v, Type t, HashSet<Type> open)
	{
		if (t == typeof(string)) return v ?? "";
		if (t.IsArray)
		{
			var a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
			for (int i = 0; i < a.Length; i++) a.SetValue(Fill(a.GetValue(i), t.GetElementType(), open), i);
			return a;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
		{
			var l = (IList)(v ?? Activator.CreateInstance(t));
			for (int i = 0; i < l.Count; i++) l[i] = Fill(l[i], t.GetGenericArguments()[0], open);
			return l;
		}
		if (t == typeof(AnimationCurve)) return v ?? new AnimationCurve();
		if (t == typeof(Gradient)) return v ?? new Gradient();
		if (t.IsPrimitive || t.IsEnum || t.IsAbstract || open.Contains(t) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly
			|| t.Assembly == typeof(object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
		if (v == null) v = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		Defaults(v, open);
		return v;
	}
}
