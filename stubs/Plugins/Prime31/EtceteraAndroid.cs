// Stand-in for Prime31's Etcetera plug-in for Android (outside library): writes what it is asked to the log.
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void showToast(string text, bool useShortDuration) { Debug.Log("[Etcetera] toast: " + text); }
		public static void shareImageWithNativeShareIntent(string pathToImage, string chooserText) { Debug.Log("[Etcetera] share " + pathToImage + ": " + chooserText); }
	}
}
