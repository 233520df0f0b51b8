/*
 * Connects the game to Google Play Games: it sets up and activates the platform, signs the local
 * user in when the stored profile flag says consent was given, and after a successful sign-in
 * loads achievements, leaderboards, the score list and the cloud profile. Loaded progress is
 * copied into the local condition list by matching ids, and then a repeating timer re-evaluates
 * unfinished conditions. Progress is sent only once the user is authenticated and a non-empty
 * achievement list has arrived, with local names translated to platform ids by a switch. A
 * coroutine asks the player for consent through dialogs and stores the answer in the profile as 1
 * or -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[ExecuteInEditMode]
public class AchievementManager : Singleton<AchievementManager>
{
	/// <summary>
	/// AchievementsLoaded fills each entry's found, foundPercent and complete fields from the
	/// platform list, matching on id.
	/// </summary>
	public Achievement[] achievementConditions;
	/// <summary>
	/// Used as both the first delay and the repeat period, in seconds, of
	/// CheckForCompletedAchievements. For example, 5 means the first check runs 5 s after the load
	/// and then every 5 s.
	/// </summary>
	public float achievementCheckInterval = 5.0f;
	/// <summary>
	/// Set false when the consent dialog opens and true once it closes, so callers can poll it to
	/// wait for the player's choice.
	/// </summary>
	[NonSerialized]
	public bool consentChoiceMade;
	/// <summary>
	/// True only after a non-empty achievement list was received. ReportAchievement,
	/// CheckForCompletedAchievements and UpdateAchievementProgress all return early while it is
	/// false.
	/// </summary>
	[NonSerialized]
	bool achievementsHaveLoaded;
	public static bool overlayOpen;

	[Localize]
	public string dialogTitle;
	[Localize]
	public string dialogMsg1;
	[Localize]
	public string dialogConfirm1;
	[Localize]
	public string dialogCancel;
	[Localize]
	public string dialogMsg2;
	[Localize]
	public string dialogConfirm2;
	
	/// <summary>
	/// Raised after every sign-in attempt with the platform's success flag, once the success or
	/// failure handling below has run.
	/// </summary>
	public static event Action<bool> OnAuthenticationResult;
	
	#region Profile
	/// <summary>
	/// Only the value 1 counts as consent. The -1 written by SignOut or by declining the dialog
	/// counts as refused, as does any other value.
	/// </summary>
	public bool playerConsentGiven
	{
		get
		{
			return Singleton<StatsManager>.Instance.statsProfile.useGameCenter == 1;
		}
	}

	/// <summary>
	/// Checks that a local user exists before reading its flag, so callers need no null check of
	/// their own.
	/// </summary>
	public bool isAuthenticated {
		get {
			return Social.Active.localUser != null && Social.Active.localUser.authenticated;
		}
	}

	#endregion

	#region Initialization and setup
	void Start()
	{
		Debug.Log("[AchievementManager] Start");
	}

	/// <summary>
	/// The flag is stored before signing in, so AuthenticateIfConsented will keep trying on later
	/// launches even if this attempt fails.
	/// </summary>
	public void AuthenticateAndGiveConsent()
	{
		Debug.Log("[AchievementManager] AuthenticateAndGiveConsent");
		Singleton<StatsManager>.Instance.statsProfile.useGameCenter = 1;
		Social.Active.localUser.Authenticate(AuthenticationResult);
	}

	/// <summary>
	/// Must run before any sign-in, because it initializes and activates PlayGamesPlatform so that
	/// Social.Active refers to it. After that it signs in only when the profile flag is 1.
	/// </summary>
	public void AuthenticateIfConsented()
	{
		// Use a config to set game services to "enable save games"
		Debug.Log("[AchievementManager] activating Play Games Platform");
		var conf = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();
		PlayGamesPlatform.InitializeInstance(conf);
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		
		if (Singleton<StatsManager>.Instance.statsProfile.useGameCenter == 1) {
			Social.Active.localUser.Authenticate(AuthenticationResult);
		}
	}

	/// <summary>
	/// Requires isAuthenticated as well as success before any data is loaded. The score list is
	/// refreshed on both paths, so the menu shows either the signed-in or the signed-out state.
	/// </summary>
	private void AuthenticationResult(bool success)
	{
		if (success && isAuthenticated) {
			Social.Active.LoadAchievements(AchievementsLoaded);
			LeaderboardManager.LoadLeaderboards();
			Singleton<GuiPauseMenu>.Instance.UpdateScoreList();
			Singleton<SaveManager>.Instance.LoadProfileFromGooglePlay();
		}
		else {
			Debug.LogWarning("Player failed to authenticate");
			
			Debug.Log("[AchievementsManager] AuthenticationResult not authed updatescorelist");
			Singleton<GuiPauseMenu>.Instance.UpdateScoreList();

		}
		if (OnAuthenticationResult != null) {
			OnAuthenticationResult(success);
		}
	}

	/// <summary>
	/// Setting the flag to -1 stops AuthenticateIfConsented from signing in on later launches.
	/// Clearing scoreLeaderboard drops cached scores, and the list is redrawn only when the pause
	/// or menu screen can show it.
	/// </summary>
	public void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
		Debug.Log("[AchievementManager] useGameCenter = -1");
		Singleton<StatsManager>.Instance.statsProfile.useGameCenter = -1;

		LeaderboardManager.scoreLeaderboard = null;
		
		if (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.Menu) {
			Debug.Log("[AchievementsManager] sign out updatescorelist");
			Singleton<GuiPauseMenu>.Instance.UpdateScoreList();
		}
	}

	public void AchievementsLoaded(IAchievement[] loadedAchievements)
	{
		// An empty list leaves the gate closed and starts no timer, so no progress is reported
		// until a later load succeeds.
		if (loadedAchievements.Length == 0) {
			achievementsHaveLoaded = false;
			Debug.Log("Error: no achievements found");
			return;
		}
		Debug.Log("Got " + loadedAchievements.Length + " achievements");
		// update achievement percents in _condition list
		achievementsHaveLoaded = true;
		foreach (var g in loadedAchievements) {
			foreach (Achievement a in achievementConditions) {
				// Every condition sharing the id is updated. Conditions with no match keep found
				// false and their old percent.
				if (a.id == g.id) {
					// see if exists and check against progress
					a.found = true;
					// Truncated rather than rounded: 66.7 becomes 66.
					a.foundPercent = (int)g.percentCompleted;
					a.complete = g.completed;
				}
			}
		}
		// check for changes to current achievement progress
		UpdateCharacterAchievements();
		InvokeRepeating("CheckForCompletedAchievements", achievementCheckInterval, achievementCheckInterval);
	}
	#endregion

	#region Updating achievements progress
	/// <summary>
	/// Reports made before sign-in or before a successful load are dropped silently. Names with no
	/// mapping come back as an empty string and are skipped.
	/// </summary>
	public void ReportAchievement(string id, int percentComplete)
	{
		if (!isAuthenticated || !achievementsHaveLoaded) {
			return;
		}

		string googlePlayAchievementId = GetGooglePlayAchievementId(id);
		if (googlePlayAchievementId.Length > 0) {
			Social.Active.ReportProgress(googlePlayAchievementId, percentComplete, null);
		}
	}

	public void AchievementReported(bool success)
	{
		if (success) {
			Debug.Log("Successfully reported achievement progress");
		}
		else {
			Debug.Log("Failed to report achievement");
		}
	}

	/// <summary>
	/// Called by the repeating timer, and only during gameplay outside zen mode. It recomputes
	/// values for unfinished conditions but sends nothing; sending happens in
	/// UpdateAchievementProgress.
	/// </summary>
	void CheckForCompletedAchievements()
	{
		if (!isAuthenticated || !achievementsHaveLoaded || GameStateManager.currentGameState != GameState.Gameplay  || GameStateManager.Instance.zenModeActive)
			return;

		for (int i = 0; i < achievementConditions.Length; i++) {
			if (!achievementConditions[i].complete) {
				achievementConditions[i].UpdateValue();
			}
		}
	}

	public void UpdateAchievementProgress()
	{
		if (!isAuthenticated || !achievementsHaveLoaded)
			return;

		for (int i = 0; i < achievementConditions.Length; i++) {
			Achievement a = achievementConditions[i];
			if (a.complete) {
				continue;
			}
			a.UpdateValue();
			// A value is sent only if it is below 100, has changed since the last send, and is
			// ahead of what the platform already held. Example: with foundPercent 40 and
			// previousPercent 50, a value of 60 is sent and stored; a second 60 is skipped.
			if (a.percentComplete < 100 && a.percentComplete != a.previousPercent &&
				a.percentComplete > a.foundPercent) {
				ReportAchievement(a.id, a.percentComplete);
				a.previousPercent = a.percentComplete;
			}
		}
	}

	public void UpdateCharacterAchievements()
	{
		foreach (Character c in Singleton<CharacterManager>.Instance.characters) {
			// Compares against currentLevel + 1. For example, at currentLevel 4 a character with
			// unlockLevel 5 is reported at 100 percent.
			if (c.characterStats.unlockLevel <= Singleton<GoalManager>.Instance.currentLevel + 1) {
				ReportAchievement(c.characterStats.gcAchievementName, 100);
			}
		}
	}
	#endregion

	/// <summary>
	/// A coroutine that yields one frame at a time until the dialog is clicked. Accepting calls
	/// AuthenticateAndGiveConsent; declining stores -1 and shows a second, dismiss-only dialog and
	/// waits again. Either way the dialog is hidden and consentChoiceMade is set at the end.
	/// </summary>
	public IEnumerator ShowConsentDialog()
	{
		consentChoiceMade = false;
		Singleton<DialogBox>.Instance.ShowDialog(
			DialogBox.Type.Confirm,
			Localization.Get(dialogTitle),
			Localization.Get(dialogMsg1),
			Localization.Get(dialogConfirm1),
			Localization.Get(dialogCancel));
		while (!Singleton<DialogBox>.Instance.dialogClicked) {
			yield return null;
		}

		if (Singleton<DialogBox>.Instance.dialogResponse) {
			AuthenticateAndGiveConsent();
		} else {
			Singleton<StatsManager>.Instance.statsProfile.useGameCenter = -1;
			Singleton<DialogBox>.Instance.ShowDialog(
				DialogBox.Type.Dismiss,
				Localization.Get(dialogTitle),
				Localization.Get(dialogMsg2),
				Localization.Get(dialogConfirm2),
				"Cancel");
			while (!Singleton<DialogBox>.Instance.dialogClicked) {
				yield return null;
			}
		}

		Singleton<DialogBox>.Instance.Show(false);
		consentChoiceMade = true;
	}

	public void ShowAchievementsUI()
	{
		Social.Active.ShowAchievementsUI();
	}

	/// <summary>
	/// Unknown names are logged and return an empty string, which ReportAchievement treats as
	/// nothing to send.
	/// </summary>
	string GetGooglePlayAchievementId(string localId)
	{
		switch (localId)
		{
			case "playerMaya":
				return "YOUR_ACHIEVEMENT_ID_01";

			case "playerPaz":
				return "YOUR_ACHIEVEMENT_ID_02";

			case "playerIzel":
				return "YOUR_ACHIEVEMENT_ID_03";

			case "playerFelipe":
				return "YOUR_ACHIEVEMENT_ID_04";

			case "playerTupa":
				return "YOUR_ACHIEVEMENT_ID_05";
			case "goals10":
				return "YOUR_ACHIEVEMENT_ID_06";
				
			case "goals25":
				return "YOUR_ACHIEVEMENT_ID_07";
				
			case "goals75":
				return "YOUR_ACHIEVEMENT_ID_08";
				
			case "goals180":
				return "YOUR_ACHIEVEMENT_ID_09";
			case "distance50000":
				return "YOUR_ACHIEVEMENT_ID_10";
				
			case "distance250000":
				return "YOUR_ACHIEVEMENT_ID_11";
				
			case "distance500000":
				return "YOUR_ACHIEVEMENT_ID_12";
				
			case "distance1000000":
				return "YOUR_ACHIEVEMENT_ID_13";

			case "playerWingsuit":
				return "YOUR_ACHIEVEMENT_ID_14";

			case "chain10000":
				return "YOUR_ACHIEVEMENT_ID_16";

			case "proximityFly1000":
				return "YOUR_ACHIEVEMENT_ID_15";

			case "playerTime3days":
				return "YOUR_ACHIEVEMENT_ID_17";
			default:
				break;
		}
		Debug.Log("[AchievementManager] GetGooglePlayAchievementId(" + localId + ") has no google play achievement id");
		return string.Empty;
	}

}
