// Stand-in for the publisher's cross-promotion client NoodleNewsClient (outside library) and its server: each session
// has one creative, fetched on the session's first ask and shown on the next; the `dismiss` command or the next `tap`
// (on the creative, not the game) closes it.
using System;
using UnityEngine;

public static class NoodleNewsClient
{
	const string MoreGamesUrl = "https://play.google.com/store/apps";
	static int asks;
	static bool showing;

	public static event WillShowCreative OnWillShowCreative;
	public static event DidDismissCreative OnDidDismissCreative;

	public static void RegisterCommands()
	{
		Action<string[]> tap = EngineHost.Commands["tap"];
		EngineHost.Commands["tap"] = a => { if (showing) Dismiss(a); else tap(a); };
		EngineHost.Commands["dismiss"] = Dismiss;
		EngineHost.ScreenParts.Add(sb => { if (showing) sb.AppendLine("creative: a cross-promotion (dismiss)"); });
	}

	public static void StartSession(string platform) { asks = 0; }
	public static bool HasPendingCreative() { return asks == 1; }

	public static void ShowCreative()
	{
		if (asks++ != 1) return;
		showing = true;
		Debug.Log("[NoodleNewsClient] Creative on screen");
		if (OnWillShowCreative != null) OnWillShowCreative(true);
	}

	static void Dismiss(string[] args)
	{
		if (!showing) { Console.Out.WriteLine("No creative to dismiss"); return; }
		showing = false;
		Debug.Log("[NoodleNewsClient] Creative dismissed");
		if (OnDidDismissCreative != null) OnDidDismissCreative(false);
	}

	public static bool ShowPushCampaign() { return false; }
	public static void ShowMoreGames() { Application.OpenURL(MoreGamesUrl); }
}
