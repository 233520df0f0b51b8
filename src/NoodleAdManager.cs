/*
 * Runs two ad sources for the whole game: rewarded video through HZIncentivizedAd and creatives
 * through NoodleNewsClient. DisplayAd caches a context and either shows a ready video or fetches
 * one with showOnFetchComplete set. The display listener then shows the video on "available", or
 * reports failure on "fetch_failed", and raises the static events with the cached context.
 * NoodleNewsClient callbacks only set flags, and Update acts on them: it pauses time through a
 * TimeManager request and pauses audio, then releases both. Returning to the app starts a new
 * NoodleNews session unless the pause came from showing a video.
 */
using UnityEngine;
using Heyzap;
using System;

public class NoodleAdManager : UnitySingletonPersistent<NoodleAdManager> {

	 /// <summary>
	 /// The caller's reason for a rewarded ad. It is passed back unchanged with each rewarded
	 /// event.
	 /// </summary>
	 public enum AdDisplayContext {
        ContinueRun,
        EarnCoins
    }

    /// Fired when a rewarded video ad finishes
    public static event Action<AdDisplayContext> OnRewardedAdFinished;

    /// Fired when a rewarded video ad fails to display or load
    public static event Action<AdDisplayContext> OnRewardedAdFailed;

    /// Fired when a user exits a rewarded video ad without finishing
    public static event Action<AdDisplayContext> OnRewardedAdExited;

    /// Caches context passed to DisplayAd. Context is reported back with Rewarded Video events
    AdDisplayContext currentContext;
    
    float prevAudioVolume;
    
    /// <summary>
    /// Set by the NoodleNewsClient callbacks and cleared in Update. shouldMute is checked first, so
    /// if both are set on the same frame the unmute runs one frame later.
    /// </summary>
    private bool shouldUnmute;
    private bool shouldMute;
    
    /// <summary>
    /// Static so the network start and listener setup run only once per process, even if Start runs
    /// on more than one instance.
    /// </summary>
    private static bool isInitialized;
    
    // NOODLENEWS
    private TimeManager.TimeRequest timeRequest;
    
    void Update()
    {
        if (shouldMute) {
            shouldMute = false;
            // Through a time request, as the pause menu does: TimeManager sets Time.timeScale from
            // the requests every frame. The dismiss frees it, so the other requests rule again.
            timeRequest = TimeManager.Instance.MakeRequest(gameObject);
            timeRequest.scale = 0;
            AudioManager.Instance.PauseSound(true);
            AudioManager.Instance.PauseGameplayMusic(true);
        }
        else if (shouldUnmute) {
            shouldUnmute = false;
            // Needs an earlier mute to have run, because timeRequest is only assigned there.
            timeRequest.obj = null;
            AudioManager.Instance.PauseSound(false);
            AudioManager.Instance.PauseGameplayMusic(false);
        }
    }
    
    void Start() {
        Debug.Log("[NoodleAdManager] Start");
        if (!isInitialized) {
            InitializeNetwork();
			SetupAdDisplayListener();
        }
        
        isInitialized = true;
        // Clears any pending show, so a finished fetch does not show a video nobody asked for.
        showOnFetchComplete = false;
        StartCoroutine(NoodleNewsStartSession());        
        
		// These handlers only raise flags; the pause and resume work happens in Update on a later
		// frame.
		NoodleNewsClient.OnWillShowCreative += OnWillShowNoodleNews;
        NoodleNewsClient.OnDidDismissCreative += OnDidDismissCreative;
        
    }
    
    // Noodle News
    public void OnWillShowNoodleNews(bool shouldMuteAudio) {
        shouldMute = true;
    }

    public void OnDidDismissCreative(bool positiveActionTaken) {
        shouldUnmute = true;        
    }
    
    public void ShowNoodleNews() {
        Debug.Log("[NoodleAdManager] ShowCreative. Has Pending Creative " + NoodleNewsClient.HasPendingCreative());
        NoodleNewsClient.ShowCreative(); 
    }
    
    /// <summary>
    /// WaitForSeconds counts scaled time, so the wait stalls while timeScale is zero. The pending
    /// creative is shown only when ShowPushCampaign returns false.
    /// </summary>
    public System.Collections.IEnumerator NoodleNewsStartSession() {
        NoodleNewsClient.StartSession("google");
        yield return new WaitForSeconds(3);
        Debug.Log("[NoodleAdManager] ShowPushCampaign");
        if(!NoodleNewsClient.ShowPushCampaign()){            
            Debug.Log("[NoodleAdManager] ShowCreative. Has Pending Creative " + NoodleNewsClient.HasPendingCreative());
            NoodleNewsClient.ShowCreative(); 
        }
    }
    
    // Heyzap
    public void ShowTestScene() {
        HeyzapAds.ShowMediationTestSuite();
    }

    public void InitializeNetwork() {
        Debug.Log("[NoodleAdManager] InitializeNetwork");

        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);
    }


    public void ShowCantDisplayAdDialog(){
        Debug.Log("[NoodleAdManager] ShowCantDisplayAdDialog");
        Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Dismiss, Localization.Get("video_dialog_unavailable_title"), Localization.Get("video_dialog_unavailable_message"), Localization.Get("dialog_dismiss_ok"), "Cancel");
    }

	/// <summary>
	/// If no video is ready, this call sets showOnFetchComplete and returns. The listener then
	/// shows the video on "available", or on "fetch_failed" raises OnRewardedAdFailed once and
	/// clears the flag.
	/// </summary>
	public void DisplayAd (AdDisplayContext context)
    {
        currentContext = context; 

        if (!HZIncentivizedAd.IsAvailable())
        {
            Debug.Log("[NoodleAdManager] DisplayAd called. Fetching Ad.");
            showOnFetchComplete = true;
	        HZIncentivizedAd.Fetch();  
        }
        else
        {
            Debug.Log("[NoodleAdManager] DisplayAd called. Ad is already available.");
            // Marks the coming app pause as caused by the ad, so OnApplicationPause skips a new
            // session on return.
            pausedFromShowingAd = true;
            HZIncentivizedAd.Show();
        }
        
	}
    
    public bool CanDisplayAd()
    {
      	return true;    
    }

    /// <summary>
    /// Prefetches without setting showOnFetchComplete, so a later "available" only caches the video
    /// for DisplayAd.
    /// </summary>
    public void FetchAd()
	{
		if(!HZIncentivizedAd.IsAvailable())
        {
            Debug.Log("[NoodleAdManager] FETCHING AD");
            HZIncentivizedAd.Fetch();    
        }
        else
        {
            Debug.Log("[NoodleAdManager] ALREADY HAS AD - NOT FETCHING AD");
        }
        
	}
    
    bool showOnFetchComplete;
    public void SetupAdDisplayListener()
    {
       
		// States are matched by exact string, and unlisted states are ignored. Rewarded events
		// report currentContext, which is whatever the latest DisplayAd stored.
		HZIncentivizedAd.AdDisplayListener AdDisplayListener = delegate(string adState, string adTag) 
		{
            Debug.Log("[NoodleAdManager.AdDisplayListener] - adState(" + adState + ") adTag("+adTag+")");
			if(adState.Equals("show"))
            {
                Debug.Log("[NoodleAdManager.AdDisplayListener] show");
                // Clears the pending flag so a later "available" cannot show a second video.
                showOnFetchComplete = false;
			}
            else if (adState.Equals("incentivized_result_complete"))
            {
                // The user has watched the entire video and should be given a reward.
                GC.Collect();
                Debug.Log("[NoodleAdManager.AdDisplayListener] incentivized_result_complete");
                if (OnRewardedAdFinished != null)
                    OnRewardedAdFinished(currentContext);
			}
            else if (adState.Equals("incentivized_result_incomplete"))
            {
				
				// The user did not watch the entire video and should not be given
				// a reward.   
                if (OnRewardedAdExited != null)
                    OnRewardedAdExited(currentContext);
			}
            else if (adState.Equals("click"))
            {
				Debug.Log("[NoodleAdManager.AdDisplayListener] click");
			}
            else if (adState.Equals("failed"))
            {
				Debug.Log("[NoodleAdManager.AdDisplayListener] fail");
                if (OnRewardedAdFailed != null)
                    OnRewardedAdFailed(currentContext);
			}
            else if (adState.Equals("available"))
            {
				Debug.Log("[NoodleAdManager.AdDisplayListener] available");
                if (showOnFetchComplete)
                {
                    pausedFromShowingAd = true;
                    showOnFetchComplete = false;
                    HZIncentivizedAd.Show();
                }
			}
            else if (adState.Equals("fetch_failed"))
            {
				Debug.Log("[NoodleAdManager.AdDisplayListener] fetch_failed");
                // Only a fetch started by DisplayAd reports failure; a failed fetch from FetchAd
                // raises no event.
                if (showOnFetchComplete)
                {
                    showOnFetchComplete = false;
                    if (OnRewardedAdFailed != null)
                        OnRewardedAdFailed(currentContext);
                }
			}
            else if (adState.Equals("audio_starting"))
            {
				Debug.Log("[NoodleAdManager.AdDisplayListener] audio_starting");
			}
            else if (adState.Equals("audio_finished"))
            {
				Debug.Log("[NoodleAdManager.AdDisplayListener] audio_finished");
			}
		};
		
		HZIncentivizedAd.SetDisplayListener(AdDisplayListener);       
    }  
    
    
    bool pausedFromShowingAd;
    /// <summary>
    /// Example: DisplayAd shows a ready video and sets the flag. The app pauses, then resumes,
    /// which clears the flag and starts no session. The next background and resume starts one.
    /// </summary>
    public void OnApplicationPause(bool paused) 
    {
        // Only a resume with the flag clear starts a new session. A resume with the flag set
        // clears the flag.
        if (!paused && !pausedFromShowingAd)
        {
            StartCoroutine(NoodleNewsStartSession());
        }
        else if (!paused)
        {
            pausedFromShowingAd = false;
        }

    }
}
