/*
 * Sends gameplay, shop, ad and purchase events to Flurry analytics through the Prime31 plugin, as
 * one persistent singleton. Start opens the Flurry session once per process. After that, each Log
 * method builds a string-to-string parameter dictionary and passes it to FlurryAnalytics.logEvent.
 * DoRetroActiveLogs reports lifetime totals from the StatsManager profile once per device, but
 * only once the session is open: if it is called before Start, it just sets a flag, and Start
 * sends the report. The retroactive counts are first rounded down into coarse buckets by
 * AnalyticsRound or BigAnalyticsRound.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class NoodleFlurryManager : UnitySingletonPersistent<NoodleFlurryManager> 
{
    private const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
    private const string FLURRY_EVENT_VIDEOWATCH = "VideoWatch";
    private const string FLURRY_PARAM_VIDEOWATCH_CONTEXT = "VideoWatchContext";
    private const string FLURRY_PARAM_VIDEOWATCH_CONTEXT_CONTINUERUN = "ContinueRun";
    private const string FLURRY_PARAM_VIDEOWATCH_CONTEXT_GAINCOINS = "GainCoins";
    private const string FLURRY_EVENT_SHOPPURCHASE = "ShopPurchase";
    private const string FLURRY_EVENT_SKIPGOAL = "SkipGoal";
    private const string FLURRY_EVENT_INAPPPURCHSE = "InAppPurchase";
    private const string FLURRY_EVENT_VIDEOFAILED = "VideoFailedToShow";
    private const string FLURRY_PARAM_VIDEOFAILED_ONWHAT = "FailedOn";
    private const string FLURRY_PARAM_VIDEOFAILED_ONSHOW = "Show";
    private const string FLURRY_PARAM_VIDEOFAILED_ONFETCH = "Fetch";
    private const string FLURRY_RETROACTIVE_PLAYER_PREF = "RetroActiveFlurryReporting";

    /// <summary>
    /// Static, so every instance shares it and startSession runs at most once per process,
    /// whichever instance starts first.
    /// </summary>
    private static bool isInitialized = false;
    /// <summary>
    /// Set by DoRetroActiveLogs to tell Start that a retroactive report was requested before the
    /// session existed and must be sent now.
    /// </summary>
    private bool readyToRetroActivelyLog = false;

    void Start()
    {
        if(isInitialized)
        {
            return;
        }
        isInitialized = true;

        Debug.Log("[NoodleFlurryManager] init");
        FlurryAnalytics.startSession( FLURRY_API_KEY, false );

        // Covers the order where SaveManager.LoadProfile called DoRetroActiveLogs before this
        // Start ran; that earlier call only set the flag.
        if(readyToRetroActivelyLog)
        {
            DoRetroActiveLogs();
        }
    }

    public void DoRetroActiveLogs()
    {
        // Recorded even when the send below is skipped, so a later Start can still send the
        // report.
        readyToRetroActivelyLog = true;
        // Sends nothing until the session is open, and nothing once the PlayerPrefs flag is 1. A
        // missing key reads as 0, so a fresh install reports once. The progress reset in
        // SaveManager calls PlayerPrefs.DeleteAll, which clears this flag as well.
        if(isInitialized && PlayerPrefs.GetInt(FLURRY_RETROACTIVE_PLAYER_PREF, 0) == 0)
        {
            // Reads the live StatsManager profile, so the caller must already have assigned the
            // loaded profile. Example: 37 elders are sent as 35, and 7 as 0.
            LogRetroActiveEldersEscaped(AnalyticsRound(Singleton<StatsManager>.Instance.statsProfile.eldersEscaped));
            LogRetroActiveCoins(AnalyticsRound(Singleton<StatsManager>.Instance.statsProfile.coins));
            LogRetroActiveLlamas(AnalyticsRound(Singleton<StatsManager>.Instance.statsProfile.llamasSaved));
            LogRetroActiveDistance(BigAnalyticsRound(Singleton<StatsManager>.Instance.statsProfile.metersTravelled));
            Debug.Log("[NoodleFlurryManager] DoRetroActiveLogs");
            // Written only after all four events are sent, marking the report done for this
            // device.
            PlayerPrefs.SetInt(FLURRY_RETROACTIVE_PLAYER_PREF, 1);
        }
    }

    /// <summary>
    /// Ad fetch failures and ad show failures share one event name and differ only in the FailedOn
    /// parameter value.
    /// </summary>
    public void LogAdFetchFailed()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(FLURRY_PARAM_VIDEOFAILED_ONWHAT, FLURRY_PARAM_VIDEOFAILED_ONFETCH);
        FlurryAnalytics.logEvent(FLURRY_EVENT_VIDEOFAILED, param);
    }
    public void LogAdShowFailed()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(FLURRY_PARAM_VIDEOFAILED_ONWHAT, FLURRY_PARAM_VIDEOFAILED_ONSHOW);
        FlurryAnalytics.logEvent(FLURRY_EVENT_VIDEOFAILED, param);
    }

    /// <summary>
    /// Both video-watch methods log the same event, and the VideoWatchContext parameter tells a run
    /// continuation apart from a coin reward.
    /// </summary>
    public void LogVideoWatchContinueRun()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(FLURRY_PARAM_VIDEOWATCH_CONTEXT, FLURRY_PARAM_VIDEOWATCH_CONTEXT_CONTINUERUN);
        FlurryAnalytics.logEvent(FLURRY_EVENT_VIDEOWATCH, param);
    }
	
	public void LogVideoWatchForCoins(string fromWhichGui,int coinsGained)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(FLURRY_PARAM_VIDEOWATCH_CONTEXT, FLURRY_PARAM_VIDEOWATCH_CONTEXT_GAINCOINS);
		param.Add("fromWhichGui", fromWhichGui);
		// Flurry parameters are strings, so numbers are sent in their ToString form.
		param.Add("coinsGained", coinsGained.ToString());
        FlurryAnalytics.logEvent(FLURRY_EVENT_VIDEOWATCH, param);
    }

    public void LogGoalSkip(string goalName, int coinCost)
    {
        Dictionary<string, string> param = new Dictionary<string, string>(); 
        param.Add("goalName", goalName);
        param.Add("coinCost", coinCost.ToString());
        FlurryAnalytics.logEvent(FLURRY_EVENT_SKIPGOAL, param);
    }

    public void LogShopPurchase(string onWhat, int coinCost)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("productName", onWhat);
        param.Add("coinCost", coinCost.ToString());
        FlurryAnalytics.logEvent(FLURRY_EVENT_SHOPPURCHASE, param);
    }

    public void LogInAppPurchase(string productId)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("productId", productId);
        FlurryAnalytics.logEvent(FLURRY_EVENT_INAPPPURCHSE, param);
    }

    /// <summary>
    /// Each of the four retroactive methods takes an already-rounded value from DoRetroActiveLogs
    /// and sends one event with a single count parameter.
    /// </summary>
    public void LogRetroActiveLlamas(int numLlamasCollected)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("numLlamas", numLlamasCollected.ToString());
        FlurryAnalytics.logEvent("RetroActiveLlamas", param);
    }

    public void LogRetroActiveCoins(int numCoins)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("numCoins", numCoins.ToString());
        FlurryAnalytics.logEvent("RetroActiveCoinsCollected", param);
    }

    public void LogRetroActiveEldersEscaped(int numElders)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("numElders", numElders.ToString());
        FlurryAnalytics.logEvent("RetroActiveEldersEscaped", param);
    }

    public void LogRetroActiveDistance(int distance)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("distance", distance.ToString());
        FlurryAnalytics.logEvent("RetroActiveMetersTravelled", param);
    }

    public void LogRunFinished(int metersTravelled)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("distance", metersTravelled.ToString());
        FlurryAnalytics.logEvent("RunCompleted", param);
    }

    /// <summary>
    /// These per-occurrence events carry no parameters; each call logs one event.
    /// </summary>
    public void LogLlammaCollected()
    {
        FlurryAnalytics.logEvent("LlamaCollected");
    }

    public void LogElderEscaped()
    {
        FlurryAnalytics.logEvent("ElderEscaped");
    }

    public void LogCoinsCollected(int numCoins)
    {
        FlurryAnalytics.logEvent("CoinsCollected");
    }

    /// <summary>
    /// Rounds toward zero to a multiple of 100 by integer division: 1249 becomes 1200 and 99
    /// becomes 0.
    /// </summary>
    public int BigAnalyticsRound(int input)
    {
        return 100*(input/100);
    }

    /// <summary>
    /// Values under 10, negatives included, are reported as 0. Anything else drops to the multiple
    /// of 5 at or below it: 10 stays 10 and 23 becomes 20.
    /// </summary>
    public int AnalyticsRound(int input)
    {
        int rData = 0;
        if(input >= 10)
        {
            rData = 5*(input/5);
	    }
        return rData;
    }
}
