// Stand-in for the publisher's cross-promotion client NoodleNewsClient (outside library): sessions start, but there is never a creative to show.
using UnityEngine;

public static class NoodleNewsClient
{
	const string MoreGamesUrl = "https://play.google.com/store/apps";

	public static event WillShowCreative OnWillShowCreative;
	public static event DidDismissCreative OnDidDismissCreative;

	public static void StartSession(string platform) { }
	public static bool HasPendingCreative() { return false; }
	public static void ShowCreative() { }
	public static bool ShowPushCampaign() { return false; }
	public static void ShowMoreGames() { Application.OpenURL(MoreGamesUrl); }
}
