using UnityEngine;

/// <summary>
/// Keeps one persistent demo setup alive across scene loads and replaces the player's stats with a
/// fixed demo profile.
/// </summary>
public class DemoManager : Singleton<DemoManager> {

    static bool demoInit = false;

	void Awake() {

        // The static flag outlives scene loads, so any later copy of this object destroys itself
        // before it can reset the profile again.
        if (demoInit)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            demoInit = true;
        }

        // Disable gamesave file
        SaveManager.Instance.autoSaveLoad = false;


        // Setup gamesave stat file with desired properties
        StatProfileNew demoProfile = new StatProfileNew();
        demoProfile.coins = 12240;          // 12k coins

        demoProfile.wingsuit = 1;
        demoProfile.magnetTimerLevel = 2;   // Lvl 2 magnet
        demoProfile.hoverTimerLevel = 1;    // Lvl 1 hover craft
        demoProfile.wingsuitLevel = 1;      // Lvl 1 wingsuit

        demoProfile.bestTotalScore = 5000;
        demoProfile.bestChainScore = 3200;
        demoProfile.bestChainMultiplier = 3;
        demoProfile.bestDistance = 1650;

        demoProfile.currentGoalLevel = 28;  // Level 28 goal

        demoProfile.useGameCenter = -1;     // Not answered the Google play services popup yet
        demoProfile.tutorialComplete = 1;   // Complete tutorial
        demoProfile.wingsuitTutorialComplete = 1; // Complete wingsuit tutorial

        // Stats
        demoProfile.totalPlayTime = 200;
        demoProfile.llamasSaved = 430;
        demoProfile.birdsSpooked = 750;
        demoProfile.chasmsJumped = 25;
        demoProfile.metersTravelled = 75000;
        demoProfile.metersDecended = 40290;
        demoProfile.flipsLanded = 225;
        demoProfile.mostFlipsWithoutCrashing = 23;
        demoProfile.mostFlipsInOneJump = 3;
        demoProfile.highestJump = 50;
        demoProfile.furthestJump = 80;
        demoProfile.badLandings = 23;
        demoProfile.eldersWoken = 11;
        demoProfile.eldersEscaped = 8;
        demoProfile.timesJumped = 432;
        demoProfile.rocksJumped = 174;
        demoProfile.rocksSmashed = 48;
        demoProfile.rocksHit = 7;
        demoProfile.rocksBounced = 17;
        demoProfile.firepitsJumped = 12;
        demoProfile.firepitsSmashed = 3;
        demoProfile.firepitsHit = 2;
        demoProfile.firepitsBounced = 1;
        demoProfile.powerupsCollected = 12;
        demoProfile.superCoinsCollected = 48;
        demoProfile.icePatchesSlid = 39;
        demoProfile.buntingLinesGrinded = 101;
        demoProfile.roofsGrinded = 12;
        demoProfile.metersGrinded = 2023;
        demoProfile.metersFlown = 702;
        demoProfile.metersFlownProximity = 217;
        demoProfile.wingsuitLoops = 5;
        demoProfile.wingsuitArchways = 5;
        demoProfile.chasmsFallenIn = 6;
        demoProfile.snowboardsStuckInSnow = 12;
        demoProfile.lightningStrikes = 32;
        demoProfile.rampsJumped = 36;

        demoProfile.shownCharacterSelectPopup = 1;

        // The profile replaces the current stats object outright, and the change is then pushed
        // out to the other systems.
        StatsManager.Instance.statsProfile = demoProfile;
        SaveManager.Instance.PropigateChanges();

        // It's necessary to pre-sort goals aswell, otherwise the manager will sort it incorrectly.
        GoalLevel[] levels = GoalManager.Instance.goalLevels;
        // The goal array is rotated so that the goal level number works as an index into the
        // array.
        int levelToReachIndex = demoProfile.currentGoalLevel;

        // Nothing is rotated for goal level 0 or for one goal or fewer. A level that is a whole
        // multiple of the array length also leaves the order unchanged.
        if (levelToReachIndex == 0 || levels.Length <= 1) return;
        levelToReachIndex = levelToReachIndex % levels.Length;
        if (levelToReachIndex == 0) return;
        // Wraps a negative level around to a positive offset, so a right rotation by -1 becomes a
        // right rotation by Length-1.
        if (levelToReachIndex < 0) levelToReachIndex = levels.Length + levelToReachIndex;

        // Three reversals rotate the array right by the index. For example [0,1,2,3,4] with index
        // 2 becomes 4,3,2,1,0, then 3,4,2,1,0, then 3,4,0,1,2.
        System.Array.Reverse(levels, 0, levels.Length);
        System.Array.Reverse(levels, 0, levelToReachIndex);
        System.Array.Reverse(levels, levelToReachIndex, levels.Length - levelToReachIndex);

        // Make sure the weather is speedy as people can get tired of waiting for it to become dark
        SpeedUpWeather();
        LightingManager.Instance.previousWeatherIndex = 2; // Set a little ahead so it goes "Kerrum" straight after the Title robot pops up

        // Delete prefs
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Applied again after every scene load so that reloads keep the faster weather.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        SpeedUpWeather();
    }

    void SpeedUpWeather() {
        // Weather changes come sooner and stronger than normal so darkness arrives within a short
        // demo session.
        LightingManager.Instance.weatherInterval = new MinRangeFloat(true, 50, 30);
        LightingManager.Instance.weatherIntensity = new MinRangeFloat(true, 0.7f, 0.3f);
        LightingManager.Instance.weatherLerpSpeed = 0.07f;
    }
}
