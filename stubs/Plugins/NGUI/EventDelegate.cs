// Stand-in for NGUI (outside library), part: EventDelegate (serialized callback lists).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public static EventDelegate current;

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		// The argument: obj, or the value of obj's field or property named `field`.
		public object value
		{
			get
			{
				if (string.IsNullOrEmpty(@field)) return obj;
				FieldInfo f = obj.GetType().GetField(@field);
				return f != null ? f.GetValue(obj) : obj.GetType().GetProperty(@field).GetValue(obj, null);
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;

	// The arguments of the target method, one a parameter, sized from its signature.
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null || mParameters.Length == 0)
				mParameters = Array.ConvertAll(mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetParameters(), p => new Parameter());
			return mParameters;
		}
	}

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool Execute()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			int n = mParameters != null ? mParameters.Length : 0;
			MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), x => x.Name == mMethodName && x.GetParameters().Length == n);
			if (m == null) continue;
			if (m.ReturnType == typeof(void) && n == 0) ((Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m))();
			else m.Invoke(mTarget, n == 0 ? null : Array.ConvertAll(mParameters, p => p.value));
			return true;
		}
		Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate prev = current;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			current = del;
			try { del.Execute(); }
			finally { current = prev; }
		}
	}

	// Runs the list with the sender's `current` set to it meanwhile, as NGUI's components do.
	internal static void Execute<T>(List<EventDelegate> list, ref T current, T sender)
	{
		T prev = current;
		current = sender;
		try { Execute(list); }
		finally { current = prev; }
	}
}
