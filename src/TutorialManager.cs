/*
 * Runs the in-game tutorial as a sequence of zones. TutorialStart forces easy daytime weather,
 * subscribes to the landing and trick events, resets every zone and builds the first one. Each
 * TutorialUpdate call checks the current zone's popups and, once the camera reaches the zone's
 * end, advances, rebuilds the zone or sends the player back. After the last zone, TutorialEnd
 * restores weather timing and moves the run start to the player. The RecoverPlayer coroutine
 * handles crashes, and a separate wingsuit tutorial checks its popups in FixedUpdate while the
 * main tutorial is off.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class TutorialManager : Singleton<TutorialManager> {

	public bool tutorialComplete;
	public bool tutorialActive;
	/// <summary>
	/// Indexes tutorialZones; currentZone does no bounds check, so this must stay below
	/// tutorialZones.Length, which TutorialUpdate respects by advancing only while index+1 is in
	/// range.
	/// </summary>
	public int currentZoneIndex;
	public TutorialZone[] tutorialZones;

	public bool wingsuitTutorialComplete;
	public bool wingsuitTutorialActive;
	public PopupTrigger[] wingsuitTutorialPopups;

	public PopupNotification.Settings resetPopupChasm;
	public PopupNotification.Settings resetPopupCrash;
	/// <summary>
	/// Cleared by TutorialEnd and EnableJump.
	/// </summary>
	public bool preventJump;

	[Localize]public string resetDialogTitle;
	[Localize]public string resetDialogMessage;
	[Localize]public string resetDialogConfirm;
	[Localize]public string resetDialogMessageReset;
	[Localize]public string resetDialogConfirmReset;
	[Localize]public string resetDialogCancel;

	/// <summary>
	/// Stops TutorialUpdate from starting a second RecoverPlayer while one runs; it is set back to
	/// false only once the player is boarding again.
	/// </summary>
	private bool recoveringPlayer;
	/// <summary>
	/// The popup RecoverPlayer waits on, filled either by the crash branch there or by
	/// TeleportComplete after a chasm teleport.
	/// </summary>
	private PopupNotification retryPopup;


	public TutorialZone currentZone {
		get {
			return tutorialZones[currentZoneIndex];
		}
	}

	private bool skipContinueWait {
		get {
			// Recovery stops waiting once the player sits crashed clear of a chasm.
			if (Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.sitting && !TerrainManager.InChasm(Singleton<Player>.Instance.currentPosition.x, 10)) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The handlers are static events, so they are removed on level load to keep this instance from
	/// receiving events from the new scene; running recovery and dialog coroutines are stopped too.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		Player.landingCheckEvent -= PlayerLand;
		ScoreManager.trickPerformed -= TrickPerformed;
		StopAllCoroutines();
	}

	public void TutorialStart() {
		tutorialActive = true;
		//Make sure the weather is easy
		Singleton<LightingManager>.Instance.currentWeatherIndex = 0;
		// Pushes the next weather change far out so weather stays at index 0 for the whole
		// tutorial; TutorialEnd replaces this value.
		Singleton<LightingManager>.Instance.nextWeatherTime = 10000;
		//Make sure it's day
		if (Singleton<LightingManager>.Instance.currentTime > 300 || Singleton<LightingManager>.Instance.currentTime < 270) {
			Singleton<LightingManager>.Instance.AnimateToTime(300, 5);
		}

		Singleton<LightingManager>.Instance.AnimateToWeather(0, 1, 5);

		Singleton<WaypointManager>.Instance.ClearAllWaypoints();

		// Pairs with the removals in TutorialEnd and OnLevelWasLoaded; calling TutorialStart again
		// before either adds the handlers a second time, so each event would run them twice.
		Player.landingCheckEvent += PlayerLand;
		ScoreManager.trickPerformed += TrickPerformed;

		// Zones are reset before the first is built so goals from an earlier attempt do not carry
		// over.
		for (int i=0; i<tutorialZones.Length; i++) {
			tutorialZones[i].ResetZone();
		}
		currentZoneIndex = 0;
		currentZone.CreateZone();

		Singleton<GuiGameplay>.Instance.ShowDistance(false);

		Singleton<ItemZoneManager>.Instance.zoneSwitchingEnabled = false;
	}


	public void TutorialEnd() {
		// Restarts the weather cycle, with the next change at a random point in weatherInterval
		// instead of the far-off value set at start.
		Singleton<LightingManager>.Instance.weatherTimer = 0;
		Singleton<LightingManager>.Instance.nextWeatherTime = Singleton<LightingManager>.Instance.weatherInterval.random;
		tutorialComplete = true;
		tutorialActive = false;
		Singleton<StatsManager>.Instance.statsProfile.tutorialComplete = 1;
		// Only during gameplay does the run start move to the player's x, so distance is measured
		// from the end of the tutorial and metersTravelled starts again from 0.
		if (GameStateManager.currentGameState == GameState.Gameplay) {
			Singleton<TerrainManager>.Instance.gameStart = Singleton<Player>.Instance.thisTrans.position.x;
			Singleton<TerrainManager>.Instance.SetInitialSpacing(Singleton<TerrainManager>.Instance.gameStart);
			Singleton<StatsManager>.Instance.currentRun.metersTravelled = 0;
			//Add distance start clearance
			for (int i=0; i<Singleton<ItemManager>.Instance.terrainItems.Length; i++) {
				// Flagged items have their clearance shifted by the new start, so 50 with
				// gameStart 400 becomes 450.
				if (Singleton<ItemManager>.Instance.terrainItems[i].addTutorialToStartClearance) {
					Singleton<ItemManager>.Instance.terrainItems[i].startClearance += Singleton<TerrainManager>.Instance.gameStart;
				}
			}
			Singleton<AudioManager>.Instance.StartMusic();
		}


		Singleton<GuiGameplay>.Instance.ShowDistance(true);
		Player.landingCheckEvent -= PlayerLand;
		ScoreManager.trickPerformed -= TrickPerformed;

		Singleton<ItemZoneManager>.Instance.zoneSwitchingEnabled = true;

		preventJump = false;
	}

	/// <summary>
	/// Enabling clears the completion flags and every popup's trigger state, step and goal so the
	/// wingsuit tutorial replays; disabling marks it complete.
	/// </summary>
	public void WingsuitTutorialToggle(bool enable) {
		if (enable) {
			wingsuitTutorialComplete = false;
			wingsuitTutorialActive = true;
			Singleton<StatsManager>.Instance.statsProfile.wingsuitTutorialComplete = 0;
			for (int i=0; i<wingsuitTutorialPopups.Length; i++) {
				wingsuitTutorialPopups[i].triggered = false;
				wingsuitTutorialPopups[i].currentStep = 0;
				wingsuitTutorialPopups[i].goal.ResetGoal();
			}
		} else {
			WingsuitTutorialEnd();
		}
	}


	public void WingsuitTutorialEnd() {
		wingsuitTutorialComplete = true;
		wingsuitTutorialActive = false;
		Singleton<StatsManager>.Instance.statsProfile.wingsuitTutorialComplete = 1;
	}


	public void TutorialUpdate() {
		for (int i=0; i<currentZone.popupTriggers.Length; i++) {
			currentZone.popupTriggers[i].CheckTrigger();
		}
		// A zone is judged when the camera's item bounds reach its end, e.g. endPosition.x 120
		// against bounds max 125. On failure, Loop zones are built again and other zones send the
		// player to startPosition.
		if (currentZone.endPosition.x <= Singleton<CameraScript>.Instance.cameraBoundsItems.max.x) {
			if (Goal.GoalsComplete(currentZone.goals, true)) {
				if (currentZoneIndex+1 < tutorialZones.Length) {
					currentZoneIndex++;
					currentZone.CreateZone();
				} else {
					TutorialEnd();
				}
			} else {
				if (currentZone.failType == TutorialZone.FailType.Loop) {
					currentZone.CreateZone();
				} else {
					Singleton<Player>.Instance.TeleportToPoint(currentZone.startPosition);
				}
			}
		}
		// Recovery starts only past x 10, when no recovery is running, and only once the player is
		// falling or sitting.
		if (Singleton<Player>.Instance.thisTrans.position.x > 10 && !recoveringPlayer) {
			if (Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.falling || Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.sitting) {
				StartCoroutine(RecoverPlayer());
			}
		}
	}

	public void FixedUpdate() {
		// Wingsuit popups are checked only while that tutorial is active and the main tutorial is
		// not.
		if (wingsuitTutorialActive && !tutorialActive) {
			for (int i=0; i<wingsuitTutorialPopups.Length; i++) {
				wingsuitTutorialPopups[i].CheckTrigger();
			}
		}
	}

	public void TeleportComplete() {
		// Storing the chasm popup in retryPopup is what lets RecoverPlayer continue after a chasm
		// teleport.
		retryPopup = Singleton<PopupNotificationManager>.Instance.SpawnPopup(resetPopupChasm, false);
	}

	/// <summary>
	/// Passes the trick index to the zone's unfinished trick goals and to the unfinished trick
	/// goals of popups that fire on goal completion.
	/// </summary>
	public void TrickPerformed(int index) {
		for (int i=0; i<currentZone.goals.Length; i++) {
			if (!currentZone.goals[i].complete) {
				if (currentZone.goals[i].type == Goal.Type.TrickPerformed) {
					currentZone.goals[i].TrickPerformed(index);
				}
			}
		}
		for (int i=0; i<currentZone.popupTriggers.Length; i++) {
			if (currentZone.popupTriggers[i].triggerType == PopupTrigger.TriggerType.GoalComplete && !currentZone.popupTriggers[i].goal.complete) {
				if (currentZone.popupTriggers[i].goal.type == Goal.Type.TrickPerformed) {
					currentZone.popupTriggers[i].goal.TrickPerformed(index);
				}
			}
		}
	}

	/// <summary>
	/// Unfinished trick goals get the landing result, and a failed landing also resets them so the
	/// trick must be done again; popup goals get the result but are not reset.
	/// </summary>
	public void PlayerLand(bool success) {
		for (int i=0; i<currentZone.goals.Length; i++) {
			if (!currentZone.goals[i].complete) {
				if (currentZone.goals[i].type == Goal.Type.TrickPerformed) {
					currentZone.goals[i].TrickLanded(success,0,0);
					if (!success) {
						currentZone.goals[i].ResetGoal();
					}
				}
			}
		}
		for (int i=0; i<currentZone.popupTriggers.Length; i++) {
			if (currentZone.popupTriggers[i].triggerType == PopupTrigger.TriggerType.GoalComplete && !currentZone.popupTriggers[i].goal.complete) {
				if (currentZone.popupTriggers[i].goal.type == Goal.Type.TrickPerformed) {
					currentZone.popupTriggers[i].goal.TrickLanded(success,0,0);
				}
			}
		}
	}


	IEnumerator RecoverPlayer() {
		recoveringPlayer = true;

		// Jumping stays blocked until the retry popup is showing.
		Singleton<Player>.Instance.snowboard.preventJump = 100;
		float wait = 0.5f;
		// Counts down only while crashed in a chasm or sitting below speed 6. Any faster movement
		// resets the wait to 0.7 s, so the player settles before recovery.
		while (!skipContinueWait && wait > 0) {
			if (Singleton<Player>.Instance.snowboard.crashedInChasm ||
				(Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.sitting && Singleton<Player>.Instance.currentMagnitude < 6)) {
				// Unscaled delta keeps a slowed timeScale from stretching the wait.
				wait -= Time.unscaledDeltaTime;
			} else {
				wait = 0.7f;
			}
			yield return 0;
		}
		// In a chasm, the player is moved 5 units right of the keypoint containing their x;
		// otherwise a crash popup is spawned that is dismissed with SendClick.
		if (Singleton<Player>.Instance.inChasm) {
			int index = TerrainManager.InKeypoint(Singleton<Player>.Instance.transform.position.x);
			Singleton<Player>.Instance.TeleportToPoint(TerrainManager.keypoints.list[index].position + (Vector2.right*5));
		} else if (!Singleton<Player>.Instance.inChasm) {
			retryPopup = Singleton<PopupNotificationManager>.Instance.SpawnPopup(resetPopupCrash, false);
			retryPopup.dismissType = PopupNotification.DismissType.SendClick;
		}
		// Waits until a retry popup exists and its scale is no longer zero.
		while (retryPopup == null || retryPopup.transform.localScale == Vector3.zero) {
			yield return 0;
		}

		Singleton<Player>.Instance.snowboard.preventJump = 0;

		// Holding recoveringPlayer until the player boards again keeps TutorialUpdate from
		// starting another recovery while they still sit.
		while (Singleton<Player>.Instance.currentPlayerState != Player.PlayerState.boarding) {
			yield return 0;
		}
		recoveringPlayer = false;
	}

	public void ResetToTutorial() {
		StartCoroutine(ResetToTutorialDialog());
	}

	IEnumerator ResetToTutorialDialog() {
		// The menu and in-game cases show different message and confirm texts.
		if (GameStateManager.currentGameState == GameState.Menu) {
			Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Confirm, Localization.Get(resetDialogTitle, true), Localization.Get(resetDialogMessage, true), Localization.Get(resetDialogConfirm, true), Localization.Get(resetDialogCancel, true), false);
		} else {
			Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Confirm, Localization.Get(resetDialogTitle, true), Localization.Get(resetDialogMessageReset, true), Localization.Get(resetDialogConfirmReset, true), Localization.Get(resetDialogCancel, true), false);
		}
		while (!Singleton<DialogBox>.Instance.dialogClicked) {
			yield return null;
		}
		// Confirming resets the tutorial flag, the character to Alto with saved index 0, and zen
		// mode before leaving for the title screen.
		if (Singleton<DialogBox>.Instance.dialogResponse) {
			tutorialComplete = false;
			Singleton<CharacterManager>.Instance.currentCharacter = Character.Type.Alto;
			Singleton<StatsManager>.Instance.statsProfile.savedCharacter = 0;

			Singleton<GameStateManager>.Instance.zenModeActive = false;
			if (GameStateManager.currentGameState == GameState.Menu) {
				//Return to title screen
				Singleton<GameStateManager>.Instance.ChangeGameState(GameState.TitleScreen, -1f);
			} else {
				//Restart and go back to the title screen
				Singleton<GameStateManager>.Instance.StartCoroutine(Singleton<GameStateManager>.Instance.ResetToTitle(0.5f, GameState.TitleScreen));
			}
		}
		// The dialog is hidden whichever button was pressed.
		Singleton<DialogBox>.Instance.Show(false);
	}

	public void ShowScore() {
		Singleton<GuiGameplay>.Instance.ShowScore();
	}

	/// <summary>
	/// Lets the player jump again after a tutorial step held jumping back.
	/// </summary>
	public void EnableJump() {
		preventJump = false;
	}





}
