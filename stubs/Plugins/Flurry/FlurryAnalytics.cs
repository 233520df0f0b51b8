// Stand-in for the Flurry analytics plug-in (outside library): writes what it is asked to the log.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAnalytics
{
	public static void startSession(string apiKey, bool enableCrashReporting) { Debug.Log("[Flurry] startSession"); }
	public static void logEvent(string eventName) { Debug.Log("[Flurry] " + eventName); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		var pairs = new List<string>();
		foreach (var p in parameters) pairs.Add(p.Key + "=" + p.Value);
		Debug.Log("[Flurry] " + eventName + " {" + string.Join(", ", pairs) + "}");
	}
}
