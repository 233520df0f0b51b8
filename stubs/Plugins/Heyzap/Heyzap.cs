// Stand-in for the Heyzap ads SDK (outside library): a rewarded video with no network, reported to the listener on later frames.
using System.Collections;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherID, int options) { }
		public static void ShowMediationTestSuite() { }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener;
		static bool available;
		static Reporter reporter;

		public static void SetDisplayListener(AdDisplayListener listener) { HZIncentivizedAd.listener = listener; }
		public static bool IsAvailable() { return available; }

		public static void Fetch()
		{
			available = true;
			Report("available");
		}

		// The ad plays to its end: "show", then "incentivized_result_complete", one frame apart.
		public static void Show()
		{
			if (!available)
			{
				Report("failed");
				return;
			}
			available = false;
			Report("show", "incentivized_result_complete");
		}

		static void Report(params string[] states)
		{
			if (reporter == null)
			{
				var go = new GameObject("~Heyzap");
				Object.DontDestroyOnLoad(go);
				reporter = go.AddComponent<Reporter>();
			}
			reporter.StartCoroutine(Later(states));
		}

		static IEnumerator Later(string[] states)
		{
			foreach (var state in states)
			{
				yield return null;
				if (listener != null) listener(state, "default");
			}
		}

		class Reporter : MonoBehaviour { }
	}
}
