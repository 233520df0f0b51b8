/*
 * Saves the StatProfileNew held by StatsManager to PlayerPrefs, optionally also to Google Play
 * cloud saves, and pushes the active profile into the game's managers. Init runs once and calls
 * LoadProfile, which reads the local copy, installs it in StatsManager and calls PropigateChanges.
 * Saves happen on pause and quit or on demand, and are refused until some profile has been loaded.
 * Local storage uses reflection: each public int field of StatProfileNew whose name lacks _Max
 * gets its own PlayerPrefs key. A cloud load replaces the local profile only when its play time is
 * greater, and every step appends a line to the log text.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class SaveManager : Singleton<SaveManager>
{
	/// <summary>
	/// Prefix for each per-field key, and on its own the marker key that is set to 1 after a save.
	/// With this default, a field X is stored under Save.StatProfile.X.
	/// </summary>
	public string profileKey = "Save.StatProfile";
	public bool autoSaveLoad = true;
	public bool useCloud = false;
	/// <summary>
	/// Set by Init; together with autoSaveLoad it gates the saves on pause and quit.
	/// </summary>
	[NonSerialized] public bool init = false;
	/// <summary>
	/// Guards SaveProfile. LoadProfile or a cloud load sets it, and ClearProfiles clears it.
	/// </summary>
	[NonSerialized] public bool profilesHaveBeenLoaded = false;
	/// <summary>
	/// Always false in this code.
	/// </summary>
	public bool cloudAvailable {get{return false;}}
	
	public string icloud_unavailable_title;
	public string icloud_unavailable_string;
	public string icloud_unavailable_ok;
	
	/// <summary>
	/// Assigning appends to _log rather than replacing it, so each log = ... line adds to a running
	/// transcript; reading returns the whole text.
	/// </summary>
	public string log
	{
		get{return _log.ToString();}
		set{_log.Append(value);}
	}
	public StringBuilder _log = new System.Text.StringBuilder();

	private bool googlePlayCloudSaveLoadedListenerIsAttached = false;
	
	
	
	//====================== Init ======================//

	private void OnEnable()
	{
		CreateEventListeners(true);
	}
	
	private void OnDisable()
	{
		CreateEventListeners(false);
	}
	
	public void Awake()
	{
		// Empties the transcript when the component wakes.
		_log.Length = 0;
	}

	public void Init()
	{
		// Runs only once; ClearProfiles clears init to force another run.
		if (init) return;
		
		if (!useCloud)
			log = "Player has chosen to disable cloud on this device\n\n";
		else
			log = "Player has not chosen to disable cloud on this device \n\n";
		
		// With autoSaveLoad off, nothing is loaded here and profilesHaveBeenLoaded stays false, so
		// saves are refused until LoadProfile or a cloud load runs.
		if (autoSaveLoad) LoadProfile();
		
		init = true;
	}
	
	
	
	//====================== Save & Load ======================//

	private void OnApplicationPause()
	{
		if (init && autoSaveLoad)
		{
			// Passing false skips the Google Play upload, so only PlayerPrefs are written here.
			SaveProfile(false);
		}
	}
	
	private void OnApplicationQuit()
	{
		if (init && autoSaveLoad)
		{
			SaveProfile(false);
		}
	}

	public void EnableCloud(bool enable)
	{
	}

	public void LoadProfile()
	{
		log = "========== Loading Profile ==========\n\n";

		// load local if it exists
		StatProfileNew localProfile;			
		// SaveProfileToPrefs writes the bare profileKey after all the fields, so its presence
		// shows that a complete local save has happened.
		if (PlayerPrefs.HasKey(profileKey))
		{
			log = "Local profile found in PlayerPrefs.\n";
			localProfile = LoadProfileFromPrefs();
		}
		else
		{
			log = "No local profile found in PlayerPrefs, assuming first time on this device.\n";
			localProfile = new StatProfileNew();
		}

		// Only the log line differs between these branches; both go on to use the local profile.
		if (!useCloud)
		{
			log = "Player has chosen not to use cloud.\n";
		}
		else
		{
			log = "No cloud profile found in Key Value Store.\n";
		}

		log = string.Format("Making profile active (coins: {0})\n",localProfile.coins);
		// Assigned before DoRetroActiveLogs runs, because that method reads its totals from this
		// profile.
		Singleton<StatsManager>.Instance.statsProfile = localProfile;
		profilesHaveBeenLoaded = true;
        NoodleFlurryManager.Instance.DoRetroActiveLogs();

		// Pushes the newly installed profile into Player, the tutorials, the goals and any open
		// menu.
		PropigateChanges();

		log = "\n========== Load Complete ==========\n\n";
	}

	public void SaveProfile(bool saveGoogleCloud=true)
	{
		log = "========== Saving Profile ==========\n\n";
		// Prevents a blank default profile from being written over stored data before anything has
		// been loaded.
		if (!profilesHaveBeenLoaded) 
		{
			log = "No profiles have been loaded! Push aborted to prevent data loss \n";
		}
		else
		{
			// GetActiveProfile first has GoalManager copy goal progress into the profile, so the
			// saved fields are current.
			StatProfileNew activeProfile = GetActiveProfile();
			SaveProfileToPrefs(activeProfile);
			if(saveGoogleCloud)
			{
				SaveProfileToGooglePlay(activeProfile);
			}
		}
		log = "\n========== Save Complete ==========\n\n";
	}

	public StatProfileNew GetActiveProfile()
	{
		Singleton<GoalManager>.Instance.SaveProgressToStatProfile();

		log = "Fetching active profile...\n";

		return Singleton<StatsManager>.Instance.statsProfile;
	}

	private void SaveProfileToPrefs(StatProfileNew profile)
	{
		log = string.Format("Saving profile (coins {0}) to PlayerPrefs {1}\n",profile.coins,useCloud?"and iCloud Key Value store":"only");

		// GetFields with no flags returns only public fields. Only int fields are stored, so
		// fields of any other type do not carry over between sessions.
		var fields = typeof(StatProfileNew).GetFields();
		foreach (var field in fields)
		{
			if (field.FieldType != typeof(int)) continue;
			if (field.Name.Contains("_Max")) continue;
			
			// SAVE LOCAL
			string key = string.Format("{0}.{1}",profileKey,field.Name);
			// The cast is guaranteed to hold because non-int fields were skipped above.
			int val = (int)field.GetValue(profile);
			PlayerPrefs.SetInt(key,val);
		}
		
		// Written last, so the marker exists only after a full pass over the fields.
		PlayerPrefs.SetInt(profileKey,1);
	}

	private StatProfileNew LoadProfileFromPrefs(bool local = true)
	{
		log = string.Format("Loading profile from {0}... \n",local?"PlayerPrefs":"iCloud Key Value Store");
		
		var profile = new StatProfileNew();

		var fields = typeof(StatProfileNew).GetFields();
		foreach (var field in fields)
		{
			if (field.FieldType != typeof(int)) continue;
			if (field.Name.Contains("_Max")) continue;
			
			// Load local if it exists
			string key = string.Format("{0}.{1}",profileKey,field.Name);
			// A field with no saved key keeps its StatProfileNew default. With local set to false,
			// no key is read at all and the result is a fresh profile.
			if (local && PlayerPrefs.HasKey(key))
			{
				field.SetValue(profile, PlayerPrefs.GetInt(key));
			}	
		}
		
		log = string.Format ("Successfully loaded profile with coins {0}\n",profile.coins);
		
		return profile;
	}
	
	public void SaveProfileToGooglePlay(StatProfileNew statProfile)
	{
		Debug.Log("[SaveManager] SaveProfileToGooglePlay");
		// totalPlayTime is passed as seconds: TimeSpan(0,0,3725) is 1 hour, 2 minutes and 5
		// seconds.
		NoodlePlayGamesCloudSave.Instance.SaveToCloud(statProfile, new TimeSpan(0,0,statProfile.totalPlayTime));
	}
	
	public void LoadProfileFromGooglePlay()
	{
		if(!googlePlayCloudSaveLoadedListenerIsAttached) 
		{
			AttachLoadListener();
		}
		Debug.Log("[SaveManager] LoadProfileFromGooglePlay");
		// The result arrives later through SavedObjectLoadedFromCloud and is handled by
		// ProfileFromGooglePlayWasLoaded.
		NoodlePlayGamesCloudSave.Instance.LoadFromCloud();
	}
	
	public void ProfileFromGooglePlayWasLoaded(object cloudObject)
	{
		Debug.Log("[SaveManager] ProfileFromGooglePlayWasLoaded");
		// The event payload must be a StatProfileNew, or the cast throws.
		StatProfileNew loadedProfile = (StatProfileNew)cloudObject;
		
		StatProfileNew localProfile = Singleton<StatsManager>.Instance.statsProfile;
		
		// Only strictly greater play time wins, so a tie keeps the local profile: a cloud time of
		// 500 against a local 500 keeps local.
		StatProfileNew bestProfile = (loadedProfile.totalPlayTime > localProfile.totalPlayTime) ? loadedProfile : localProfile;

		Singleton<StatsManager>.Instance.statsProfile = bestProfile;
		
		PropigateChanges();
		
		// Set after propagation, which enables later saves even if no local load ever ran.
		profilesHaveBeenLoaded = true;
	}
	
	private void AttachLoadListener()
	{
		// Removing the handler before adding it keeps it subscribed exactly once, however often
		// this runs.
		NoodlePlayGamesCloudSave.Instance.SavedObjectLoadedFromCloud -= ProfileFromGooglePlayWasLoaded;
		NoodlePlayGamesCloudSave.Instance.SavedObjectLoadedFromCloud += ProfileFromGooglePlayWasLoaded;
	}
	
	/// <summary>
	/// Call this method needs to be called when ever external scenes are loaded that rely on the StatProfile
	/// </summary>
	public void PropigateChanges()
	{
		
		log = "Propigating profile changes into game\n\n";

		// Profile flags are stored as ints, and only the value 1 counts as true.
		Singleton<Player>.Instance.wingsuitAvailable = Singleton<StatsManager>.Instance.statsProfile.wingsuit == 1;
		Singleton<TutorialManager>.Instance.tutorialComplete = Singleton<StatsManager>.Instance.statsProfile.tutorialComplete == 1;
		Singleton<TutorialManager>.Instance.wingsuitTutorialComplete = Singleton<StatsManager>.Instance.statsProfile.wingsuitTutorialComplete == 1;

		Singleton<GoalManager>.Instance.LoadProgressFromStatProfile();
	
		// grab score info from last run
		if (Singleton<WaypointManager>.Instance != null
            && Singleton<GameStateManager>.Instance.zenModeActive == false
            && Singleton<TutorialManager>.Instance.tutorialActive == false)
        {
            Singleton<WaypointManager>.Instance.CreateBestDistanceWaypoint();
        }

        // Refreshes only the menu that matches the current game state; other states get no refresh
        // here.
        if (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.Menu)
        {
			Singleton<GuiPauseMenu>.Instance.UpdateGoalList();
			Singleton<GuiPauseMenu>.Instance.UpdateStatList();
        }
        else if (GameStateManager.currentGameState == GameState.Store || GameStateManager.currentGameState == GameState.StoreEnd)
        {
            Singleton<GuiShop>.Instance.UpdateProductModules();
        }
		else if (GameStateManager.currentGameState == GameState.CharacterSelect || GameStateManager.currentGameState == GameState.CharacterSelectEnd)
		{
			Singleton<GuiCharacterSelect>.Instance.UpdateModules();
		}
	}

	public void ClearProfiles()
	{
		// With autoSaveLoad on, the Init call below reloads from PlayerPrefs, so this blank
		// profile is replaced by the stored one if a save exists.
		Singleton<StatsManager>.Instance.statsProfile = new StatProfileNew();
		profilesHaveBeenLoaded = false;
		init = false;
		Init();
	}
	
	public void ResetProgress()
	{
		StartCoroutine(ResetProgressDialog());
	}
	
	private IEnumerator ResetProgressDialog()
	{
		// First step of a two-step confirmation. The coroutine polls DialogBox every frame instead
		// of using callbacks.
		Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Confirm,Localization.Get("settings_reset_progress_button",true),Localization.Get("reset_dialog_message",true), Localization.Get("reset_dialog_confirm",true),Localization.Get("dialog_dismiss_cancel",true));
		yield return 0;
		
		// With a controller, focus starts on the Cancel button.
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
			UICamera.hoveredObject = Singleton<DialogBox>.Instance.buttonCancelObj;
		
		// Polls once per frame until the player answers; a dialogResponse of true means confirm.
		while (Singleton<DialogBox>.Instance.dialogClicked == false)
			yield return 0;
		
		if (Singleton<DialogBox>.Instance.dialogResponse == true)
		{
			Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Verify, Localization.Get("reset_verify_title",true), Localization.Get("reset_verify_message",true), Localization.Get("dialog_dismiss_cancel",true), Localization.Get("dialog_dismiss_cancel",true));
			yield return 0;

			if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
				UICamera.hoveredObject = Singleton<DialogBox>.Instance.verifyButtonCancelObj;
			
			while (Singleton<DialogBox>.Instance.dialogClicked == false)
				yield return 0;
			
			if (Singleton<DialogBox>.Instance.dialogResponse == true)
			{
				// Reset to NEW Profile
				Singleton<StatsManager>.Instance.statsProfile = new StatProfileNew();
				// Wipes every PlayerPrefs key, including the saved profile and the retroactive
				// analytics flag.
				PlayerPrefs.DeleteAll();
				
				NoodlePlayGamesCloudSave.Instance.DeleteGameData();

                PropigateChanges();
                // Writes the blank profile back to PlayerPrefs, which recreates the marker key.
                // This write happens only if a profile had been loaded earlier.
                SaveProfile(false);

				Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Dismiss,Localization.Get("reset_success_title",true), Localization.Get("reset_success_message",true),Localization.Get("dialog_dismiss_ok",true),"Cancel");

				while (Singleton<DialogBox>.Instance.dialogClicked == false)
					yield return 0;

				// From the menu, the state changes at once. From any other state, ResetToTitle
				// runs as a coroutine on GameStateManager with a 0.5 delay.
				if (GameStateManager.currentGameState == GameState.Menu)
				{
					Singleton<GameStateManager>.Instance.ChangeGameState(GameState.TitleScreen);
				}
				else
				{
					Singleton<GameStateManager>.Instance.StartCoroutine(Singleton<GameStateManager>.Instance.ResetToTitle(0.5f, GameState.TitleScreen));
				}
			}
		}

        // Reached after a cancel, after a declined verify and after a reset, so the dialog is
        // always hidden at the end.
        Singleton<DialogBox>.Instance.Show(false);
    }

	private StatProfileNew GetBestProfile(StatProfileNew profileA, StatProfileNew profileB)
	{
		// Ties go to profileA, because ProfileIsBetter returns true for equal profiles.
		if (ProfileIsBetter(profileA,profileB))
			return profileA;
		else
			return profileB;
	}
	
	/// <summary>
	/// Performs an arduous comparison between two StatProfiles to determine which is the better one based on progress, currency, and distance.
	/// </summary>
	/// <param name="profileA">First profile.</param>
	/// <param name="profileB">Second profile.</param>
	private bool ProfileIsBetter(StatProfileNew profileA, StatProfileNew profileB)
	{
		int result = 0; // if result is -1, profileA is better, if result is 1, profileB is better
		
		log = "Comparing profileA with profileB:\n\n";
		string a = string.Format("ProfileA:\n - level: {0}\n --- goal 1: {1}\n --- goal 2: {2}\n --- goal 3: {3}\n - distance: {4}\n - coins: {5}\n\n",profileA.currentGoalLevel,profileA.goal1Progress,profileA.goal2Progress,profileA.goal3Progress,profileA.metersTravelled,profileA.coins);
		string b = string.Format("ProfileB:\n - level: {0}\n --- goal 1: {1}\n --- goal 2: {2}\n --- goal 3: {3}\n - distance: {4}\n - coins: {5}\n\n",profileB.currentGoalLevel,profileB.goal1Progress,profileB.goal2Progress,profileB.goal3Progress,profileB.metersTravelled,profileB.coins);
		log = a; log = b; 

		// Determine which may be the higher
		int goalAPoints = 0;
		int goalBPoints = 0;
		
		// Goal points add up the magnitude of each negative progress value: progress values of -1,
		// 3 and -2 give 3 points.
		if (profileA.goal1Progress < 0) goalAPoints+=Mathf.Abs(profileA.goal1Progress);
		if (profileA.goal2Progress < 0) goalAPoints+=Mathf.Abs(profileA.goal2Progress);
		if (profileA.goal3Progress < 0) goalAPoints+=Mathf.Abs(profileA.goal3Progress);
		
		if (profileB.goal1Progress < 0) goalBPoints+=Mathf.Abs(profileB.goal1Progress);
		if (profileB.goal2Progress < 0) goalBPoints+=Mathf.Abs(profileB.goal2Progress);
		if (profileB.goal3Progress < 0) goalBPoints+=Mathf.Abs(profileB.goal3Progress);
		
		// Criteria are checked in order: higher goal level, more goal points, more distance, then
		// fewer coins. The first difference decides.
		if (profileA.currentGoalLevel > profileB.currentGoalLevel)
		{
			log = "profileA is on a higher level\n";
			result = -1;
		}
		else if (profileB.currentGoalLevel > profileA.currentGoalLevel)
		{
			log = "profileB is on a higher level\n";
			result = 1;
		}
		else if (goalAPoints > goalBPoints)
		{
			log = "profileA has more completed goals\n";
			result = -1;
		}
		else if (goalBPoints > goalAPoints)
		{
			log = "profileB has more or equal completed goals\n";
			result = 1;
		}
		else if (profileA.metersTravelled > profileB.metersTravelled)
		{
			log = "profileA has more distance logged\n";
			result = -1;
		}
		else if (profileB.metersTravelled > profileA.metersTravelled)
		{
			log = "profileB has more distance logged\n";
			result = 1;
		}
		else if (profileA.coins < profileB.coins)
		{
			log = "profileA has fewer coins\n";
			result = -1;
		}
		else if (profileB.coins < profileA.coins)
		{
			log = "profileB has fewer coins\n";
			result = 1;
		}

		if (result == -1)
		{
			log = "profileA is better\n";
			return true;
		}
		else if (result == 1)
		{
			log = "profileB is better\n";
			return false;
		}
		else 
		{
			// Profiles that match on every criterion count as profileA being better.
			log = "Both profiles are the same\n";
			return true;
		}
	}
	
	
	
	//====================== Event Listenters ======================//

	public void CreateEventListeners(bool create)
	{

	}
}
