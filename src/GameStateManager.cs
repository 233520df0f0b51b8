/*
 * Central game-state machine: the current and previous states are static, and ChangeGameState
 * accepts a target only if the current state's permitted list is empty or contains it. It then
 * hides the previous state's registered screen, shows the new one, and runs that state's side
 * effects. Start schedules Intro after 0.1 s, and the intro camera tween finishes by moving to
 * TitleScreen through ChangeGameStateGeneric. ResetToTitle fades out, reloads scene 0, waits for
 * OnLevelWasLoaded to set levelLoaded, then forces TitleScreen. Pausing is applied through this
 * object's TimeManager request scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameStateManager : Singleton<GameStateManager>
{

    /// <summary>
    /// Static, so the state is shared by every instance and kept across scene loads.
    /// </summary>
    public static GameState currentGameState;

    static public GameState previousGameState;
    /// <summary>
    /// Indexed by (int)currentGameState, so entries must follow the enum order. An empty list
    /// permits any transition.
    /// </summary>
    public StatePath[] permittedStatePaths;
    [System.Serializable]
    public struct StatePath
    {
        public List<GameState> permittedStates;
    }
    public List<GameState> currentPermittedStates
    {
        get
        {
            return permittedStatePaths[(int)currentGameState].permittedStates;
        }
    }

    // Screens

    public static List<GuiScreen> guiScreens = new List<GuiScreen>();

    /// <summary>
    /// Screens add themselves to a static list; duplicates are ignored.
    /// </summary>
    public static void RegisterScreen(GuiScreen guiScreen)
    {
        if (!guiScreens.Contains(guiScreen))
        {
            guiScreens.Add(guiScreen);
        }
    }

    /// <summary>
    /// Returns the first screen whose associatedState matches, or null when none does. Callers
    /// check for null.
    /// </summary>
    public static GuiScreen GetScreenForState(GameState state)
    {
        for (int i = 0; i < guiScreens.Count; i++)
        {
            if (state == guiScreens[i].associatedState) return guiScreens[i];
        }
        return null;
    }

    /// <summary>
    /// Looked up again on each access, so it follows currentGameState straight after assignment.
    /// </summary>
    GuiScreen currentScreen
    {
        get
        {
            return GetScreenForState(currentGameState);
        }
    }

    GuiScreen previousScreen
    {
        get
        {
            return GetScreenForState(previousGameState);
        }
    }

    // Other systems

    public bool quickStart = false;

    // Intro
    bool introSkipped = false;

    // Intro tween
    public Vector3 introCamStartPosition = new Vector3(25, 65, 0);
    public Vector3 introCamEndPosition = new Vector3(25, 6, 0);
    /// <summary>
    /// Pitch in degrees about X, tweened back to zero during the intro.
    /// </summary>
    public float introCamStartRotation = -30;
    public float introTime = 14;
    /// <summary>
    /// Length of the catch-up tween that SkipIntro uses in place of introTime.
    /// </summary>
    public float introTimeShort = 0.5f; // for skipping
    public LeanTweenType introEaseType = LeanTweenType.easeInOutQuad;

    // Other
    public float musicPauseFadeTime = 1;
    /// <summary>
    /// Blocks a second ResetToTitle from starting while one is already running.
    /// </summary>
    bool isResetting = false;
    /// <summary>
    /// Set by OnLevelWasLoaded and polled by ResetToTitle, which clears it just before loading.
    /// </summary>
    bool levelLoaded = false;

    public GameObject snowmanLogo;

    public bool zenModeActive = false;

    // Time manager
    TimeManager.TimeRequest timeRequest;

    void Start()
    {
        // The request must exist before PauseGame runs, because PauseGame writes its scale.
        timeRequest = TimeManager.Instance.MakeRequest(gameObject);

        Init();

        if (!SaveManager.Instance.init)
        {
            SaveManager.Instance.Init();
        }

        AchievementManager.Instance.AuthenticateIfConsented();

        // Start the game by showing the intro screen as soon as PlatformSpecific and loadingScreen have finished loading
        StartCoroutine(ChangeGameStateAfterDelay(GameState.Intro, 0.1f));

        // This must be last:
        GUIManager.Instance.fadeToBlack.screenTransition.Show(0);
        // The fade screen is shown instantly just above, then hidden over 3 s after 0.3 s, so the
        // game opens from black.
        GUIManager.Instance.FadeToBlack(false, 3, 0.3f);
        // Starts silent; the Intro tween raises the ambient volume from 0 to 1 over introTime.
        LightingManager.Instance.ambientVolume = 0;
    }

    void OnLevelWasLoaded(int level)
    {
        // Re-finds the scene objects; setting levelLoaded then releases ResetToTitle's wait.
        Init();
        levelLoaded = true;
        if ((GuiGameOver.Instance != null))
        {
            GuiGameOver.Instance.usedContinuesThisRun = 0;
        }
    }

    public void Init()
    {
        // GameObject.Find returns null if the object is absent; TitleScreen checks snowmanLogo
        // before using it.
        snowmanLogo = GameObject.Find("1 Credits");
        isResetting = false;

        GameObject startScene = GameObject.Find("Start Scene");
        if (startScene != null)
        {
            GoalFlag startFlag = startScene.GetComponent<GoalFlag>();
            if (startFlag != null)
            {
                startFlag.UpdateFlag();
            }
        }

        // Reapplied on every Init, so each scene load resets gravity.
        Physics2D.gravity = new Vector2(0, -25); // Moar gravity

    }

    /// <summary>
    /// A rejected change returns with the state untouched. speed is passed as the screen transition
    /// duration, and -1 is forwarded unchanged.
    /// </summary>
    public void ChangeGameState(GameState newGameState, float speed = -1)
    {
        // Validate gamestate change
        if (newGameState == currentGameState)
        {
            Debug.LogWarning("GameState '" + newGameState + "' is already active!");
            return;
        }
        // Example: if the current state's list holds only Pause and GameOver, a request for Store
        // logs a warning and is dropped.
        bool permitted = currentPermittedStates.Count == 0 || currentPermittedStates.Contains(newGameState);
        if (!permitted)
        {
            // Help with debugging why gamestates aren't flowing as expected
            Debug.LogWarning("Not permitted to transition from " + currentGameState + " to " + newGameState);
            return;
        }

        // This redirect runs after the permission check, so EndOfRun is entered even when it is
        // not in the current state's list.
        if (newGameState == GameState.LevelUp)
        {
            GoalManager.Instance.UpdateFailedAttempts();
            // If they can't level up, ignore levelup and straight to end of run
            if (!GoalManager.Instance.updateRequired && !GoalManager.Instance.showGoalSkip)
            {
                newGameState = GameState.EndOfRun;
            }
        }

        // ignore game over if debug/tutorial/zen mode is active
        if (newGameState == GameState.GameOver)
        {
            // A suppressed GameOver returns before any state change, so play simply continues.
            if (DebugManager.Instance.disableGameOver || TutorialManager.Instance.tutorialActive || zenModeActive) return;
        }

        // Transition
        previousGameState = currentGameState;
        // Both states are assigned before the screen lookups, so previousScreen and currentScreen
        // resolve the pair being swapped.
        currentGameState = newGameState;

        // Show/hide UI
        if (previousScreen != null) GUIManager.Instance.ShowScreen(previousScreen, false, speed);
        if (currentScreen != null) GUIManager.Instance.ShowScreen(currentScreen, true, speed);

        switch (newGameState)
        {
            case GameState.Intro:

                // Slide camera to start position
                CameraScript.Instance.trackingTrans.position = introCamStartPosition;
                CameraScript.Instance.transform.rotation = Quaternion.Euler(introCamStartRotation, 0, 0);
                // The move tween's completion passes TitleScreen to ChangeGameStateGeneric, which
                // ends the intro.
                LeanTween.move(CameraScript.Instance.trackingTrans.gameObject, introCamEndPosition, introTime).setEase(introEaseType).setOnComplete(ChangeGameStateGeneric).setOnCompleteParam(GameState.TitleScreen).setUseManualTime(true);
                LeanTween.rotate(CameraScript.Instance.gameObject, Vector3.zero, introTime).setEase(introEaseType).setUseManualTime(true);
                LeanTween.value(LightingManager.Instance.gameObject, LightingManager.Instance.UpdateAmbientVolume, 0, 1, introTime).setEase(LeanTweenType.linear).setUseManualTime(true);
                
                // Intro Music
                AudioManager.Instance.PlayMusic("IntroMusic");
                break;

            case GameState.TitleScreen:
                LightingManager.Instance.components.starsTop.SetActive(false);
                if (snowmanLogo != null) snowmanLogo.SetActive(false);
                AudioManager.Instance.musicStarted = false;
                // Consumables are set up unless zen mode is active.
                Player.Instance.SetUpConsumables(!zenModeActive, true);
                break;

            case GameState.Store:
                // Don't care atm
                break;

            case GameState.CharacterSelect:
                // Don't care atm
                break;

            // What happens depends on the prior state. From TitleScreen the full run setup runs;
            // from Pause, Debug or PhotoMode a countdown starts; after GameOver the music flag is
            // reset.
            case GameState.Gameplay:

                LightingManager.Instance.components.backgroundFollow.enabled = true;

                if (previousGameState == GameState.TitleScreen)
                {

                    if (!TutorialManager.Instance.tutorialComplete)
                    {
                        TutorialManager.Instance.TutorialStart();
                    }
                    else
                    {
                        // The starting hills are inserted only when the tutorial is already
                        // complete; otherwise TutorialStart runs instead.
                        TerrainManager.Instance.InsertKeypoints(ref TerrainManager.Instance.startingHills, false);
                    }

                    if (!zenModeActive)
                    {
                        WaypointManager.Instance.CreateBestDistanceWaypoint();
                    }
                    else
                    {
                        WaypointManager.Instance.ClearAllWaypoints();
                    }

                    // Started by name so ResetToTitle can stop it with
                    // StopCoroutine("PlayerStart").
                    StartCoroutine("PlayerStart");
                    Player.Instance.wingsuitAvailable = StatsManager.Instance.statsProfile.wingsuit == 1;

                    PlayerScarfs.Instance.coinDoublerScarf.SetActive(StatsManager.Instance.statsProfile.coinDoubler == 1);
                    // Whether the llama horn terrain item auto-spawns follows the profile's
                    // llamaHorn flag.
                    ItemManager.Instance.terrainItems[ItemManager.Instance.llamaHornItem.index].autoSpawn = StatsManager.Instance.statsProfile.llamaHorn == 1;

                    // The wingsuit tutorial starts only when the main tutorial is not running, the
                    // wingsuit tutorial is not done, and the wingsuit is owned.
                    if (!TutorialManager.Instance.tutorialActive && !TutorialManager.Instance.wingsuitTutorialComplete && Player.Instance.wingsuitAvailable)
                    {
                        TutorialManager.Instance.wingsuitTutorialActive = true;
                    }

                    if (!zenModeActive)
                    {
                        StatsManager.Instance.BeginLoggingStats();
                    }

                    if (AudioManager.Instance.musicVolume > 0)
                    {
                        AudioController.StopMusic();
                    }

                    GuiGameplay.Instance.countdownTimer.text = string.Empty;
                }
                else if (previousGameState == GameState.Pause || previousGameState == GameState.Debug || previousGameState == GameState.PhotoMode)
                {
                    // Resuming from Pause, Debug or PhotoMode starts a countdown instead of
                    // unpausing directly.
                    GuiGameplay.Instance.BeginCountdown(0, false);
                }
                else if (previousGameState == GameState.GameOver)
                {
                    AudioManager.Instance.musicStarted = false;
                }
                break;

            case GameState.Pause:
                PauseGame(true);
                // Achievement progress is refreshed on each pause.
                AchievementManager.Instance.UpdateAchievementProgress();
                break;

            case GameState.PhotoMode:
                PauseGame(true);
                break;

            case GameState.GameOver:

                if (AudioManager.Instance.musicVolume > 0)
                {
                    AudioController.PauseMusic(2f);
                }

                // Restores sound and sets time scale 1, after Pause or Debug may have set it to 0.
                PauseGame(false);
                AudioManager.Instance.PlaySound("GameOver");
                // Every timed power-up timer is stopped so none keeps running on the game-over
                // screen.
                foreach (TimedPowerUp timedPowerUp in CollectableManager.Instance.timedPowerUps)
                {
                    timedPowerUp.StopTimer();
                }

                break;

            case GameState.LevelUp:

                if (AudioManager.Instance.musicVolume > 0)
                {
                    AudioController.PauseMusic(2f);
                }

                break;

            case GameState.EndOfRun:

                // Back from the workshop or the character screen, the run's totals are already counted.
                if (previousGameState != GameState.StoreEnd && previousGameState != GameState.CharacterSelectEnd)
                    StatsManager.Instance.EndOfRun();

                break;

            case GameState.Debug:

                // Debug pauses only when entered from Gameplay, and records the state it came from
                // in DebugManager.
                DebugManager.Instance.enabled = true;

                if (previousGameState == GameState.Gameplay)
                {
                    PauseGame(true);
                }

                DebugManager.Instance.previousGameState = previousGameState;

                break;
        }
    }

    void ChangeGameStateGeneric(object obj)
    {
        // The completion parameter arrives boxed as object; the boxed enum is unboxed to int, then
        // cast back to GameState.
        ChangeGameState((GameState)(int)obj);
    }

    public IEnumerator ChangeGameStateAfterDelay(GameState newGameState, float delay)
    {
        float wait = Time.unscaledTime + delay;
        while (Time.unscaledTime < wait) { yield return 0; }
        ChangeGameState(newGameState);
    }

    /// <summary>
    /// Each guard must pass: not already skipped, at least 2 s since startup, still in Intro, and
    /// tutorial complete.
    /// </summary>
    public void SkipIntro()
    {
        if (introSkipped) return;
        if (Time.realtimeSinceStartup < 2) return;
        if (currentGameState != GameState.Intro) return;
        if (!TutorialManager.Instance.tutorialComplete) return;

        introSkipped = true;
        // Cancels every tween on the camera, its tracking transform and the lighting object before
        // starting shorter tweens from their current values.
        LeanTween.cancel(CameraScript.Instance.trackingTrans.gameObject);
        LeanTween.cancel(CameraScript.Instance.gameObject);
        LeanTween.cancel(LightingManager.Instance.gameObject);
        LeanTween.move(CameraScript.Instance.trackingTrans.gameObject, introCamEndPosition, introTimeShort).setEase(LeanTweenType.easeOutQuad).setOnComplete(ChangeGameStateGeneric).setOnCompleteParam(GameState.TitleScreen);
        LeanTween.rotate(CameraScript.Instance.gameObject, Vector3.zero, introTimeShort).setEase(LeanTweenType.easeOutQuad);
        // Ambient volume continues from its current value to 1 rather than restarting at 0.
        LeanTween.value(LightingManager.Instance.gameObject, LightingManager.Instance.UpdateAmbientVolume, LightingManager.Instance.ambientVolume, 1, introTimeShort).setEase(LeanTweenType.linear);
    }

    IEnumerator PlayerStart()
    {

        // Spook llama
        if (!zenModeActive)
        {
            // In normal play the llamas are spooked; in zen mode they are collected.
            Llamas.SpookAll();
        }
        else
        {
            Llamas.CollectAll();
        }

        // Start the boarder off and track them (this can't be called in .5 secs because it may not be in position yet (I know, naughty))
        Player.Instance.snowboard.preventJump = 100;
        // Both waits use scaled Time.time, 1.5 s in total, while preventJump stays at 100.
        float wait = Time.time + 1.2f;
        while (Time.time < wait) { yield return 0; }

        wait = Time.time + 0.3f;
        while (Time.time < wait) { yield return 0; }

        Player.Instance.snowboard.preventJump = 0;
        Player.Instance.TouchDown();
        Player.Instance.snowboard.doubleJumped = true; // So that the player can't double-jump off the text/figure

        CameraScript.Instance.TrackPlayer(true, 2f);

        AudioManager.Instance.PlaySound(zenModeActive ? "ZenStart" : "StartGame");
    }

    /// <summary>
    /// Losing focus pauses the game only from Gameplay; other states are left as they are.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
        }

        if (paused && currentGameState == GameState.Gameplay)
        {
            ChangeGameState(GameState.Pause);
        }
    }

    /// <summary>
    /// true stops the gameplay countdown, pauses sound, dims the music to 0.3 and sets time scale
    /// 0. false reverses those, restoring music to 1 and time scale to 1.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if (pause)
        {
            if ((GuiGameplay.Instance != null))
            {
                GuiGameplay.Instance.StopCoroutine("Countdown");
            }

            AudioManager.Instance.PauseSound(true);
            AudioManager.Instance.DimMusicVolume(0.3f, 0.5f);
            timeRequest.scale = 0f;
        }
        else
        {
            AudioManager.Instance.PauseSound(false);
            AudioManager.Instance.DimMusicVolume(1f, 0.5f);
            timeRequest.scale = 1f;
        }
    }

    /// <summary>
    /// After a run ends with useGameCenter at 0, the consent dialog is shown first, and the reset
    /// waits until a choice is made.
    /// </summary>
    public IEnumerator ResetToTitle(float delay, GameState nextState)
    {
        if (currentGameState == GameState.EndOfRun)
        {
            if (StatsManager.Instance.statsProfile.useGameCenter == 0)
            {
                AchievementManager.Instance.StartCoroutine(AchievementManager.Instance.ShowConsentDialog());
                while (!AchievementManager.Instance.consentChoiceMade)
                {
                    yield return 0;
                }
            }
        }

        // A call made while a reset is in progress falls through and does nothing.
        if (!isResetting)
        {
            isResetting = true;
            // Registering as a transition disables UI input until the matching Remove near the
            // end.
            GUIManager.Instance.currentTransitions.Add(gameObject);
            StopCoroutine("PlayerStart");
            if (AudioManager.Instance.musicVolume > 0)
            {
                AudioController.StopMusic(delay);
            }
            LeanTween.value(LightingManager.Instance.gameObject, LightingManager.Instance.UpdateAmbientVolume, LightingManager.Instance.ambientVolume, 0, delay).setEase(LeanTweenType.linear);
            // Audio objects are returned to the pool before the scene is reloaded.
            AudioManager.Instance.RepoolAudioObjects();

            GUIManager.Instance.FadeToBlack(true, delay);

            // Wait for a bit before pausing game
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            // Waits in real time, so a time scale of 0 cannot stall the fade.
            while (Time.realtimeSinceStartup < pauseEndTime) { yield return 0; }

            // Reset level
            TimeManager.Instance.deltaSamplingIsPaused = true;
            // Cleared just before loading, so the wait below ends only on this load's
            // OnLevelWasLoaded.
            levelLoaded = false;
            Application.LoadLevel(0);
			
            while (!levelLoaded) { yield return null; }

            TimeManager.Instance.deltaSamplingIsPaused = false;
            PauseGame(false);
            GUIManager.Instance.ShowScreen(currentScreen, false, 0);
            // Setting None first means TitleScreen never fails the same-state check. Its
            // permission is then checked against None's entry.
            currentGameState = GameState.None;
            ChangeGameState(GameState.TitleScreen, 0);

            if (nextState != GameState.TitleScreen)
            {
                yield return 0; // Important for title screen to have one frame to survive initiation
                ChangeGameState(nextState, 0);
            }

            // Fades back in over 1 s after a 0.8 s delay, once the title screen or the next state
            // is set up.
            GUIManager.Instance.FadeToBlack(false, 1, 0.8f);

            AudioController.UnpauseCategory("SFX");
            LeanTween.value(LightingManager.Instance.gameObject, LightingManager.Instance.UpdateAmbientVolume, LightingManager.Instance.ambientVolume, 1, delay).setEase(LeanTweenType.linear);

            GUIManager.Instance.currentTransitions.Remove(gameObject);
            isResetting = false;
        }
    }
}
