using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Owns the per-run stats and the saved profile stats. Init runs on Start and on every level load,
/// so each scene begins with a fresh CurrentRun.
/// </summary>
public class StatsManager : Singleton<StatsManager> {

	[System.Serializable]
	public class CurrentRun {
		public float runTime; //The total time the player has been running

		//Moving
		public int metersTravelled; // The total distance they will have travelled in metres
		public int metersDecended; // The total amount (in metres) the player has decended on their way (also used for getting higher)

		//Collectables
		public int coinsCollected; //How many Coins the player has collected this run
		public int llamasSaved; //How many Llamas the player has collected this run
		public int chasmsJumped; //How many Chasms the player has jumped over this run
		/// <summary>
		/// Placeholder sizes only; Init replaces these three arrays with ones sized to the zone,
		/// weather and power-up lists of the loaded scene.
		/// </summary>
		public int[] zoneCount = new int[4];
		public int[] weatherCount = new int[3];
		public int[] powerupsCollected = new int[3];


		public int score; //The total score the player has
		public int bestChainScore; //The highest the player has gotten their score chain ever
		public int bestChainMultiplier; //The highest Score Multiplier the player has managed
		public int goalsCompleted;

		public int timesFlipped;
		public int rocksPassedOver;
		public int firepitsPassedOver;
		public int flipsLanded;
		public int badLandings;
		public int timesJumped;
		public int highestJump;
		public int rocksJumped;
		public int rocksSmashed;
		public int rocksHit;
		public int rocksBounced;
		public int rocksHoveredOver;
		public int rockSmashesWithIceBoost;
		public int firepitsJumped;
		public int firepitsSmashed;
		public int firepitsHit;
		public int firepitsBounced;
		public int firepitsHoveredOver;
		public int buntingLinesGrinded;
		public int roofsGrinded;
		public int icePatchesSlid;
		public int eldersWoken;
		public int eldersEscaped;
		public int eldersEscapedWithSpeed;
		public int superCoinsCollected;
		public int birdsSpooked;
		public int metersGrinded;
		public int flagsRipped;
		public int metersFlown;
		public int metersFlownProximity;
		public int wingsuitLoops;
		public int wingsuitArchways;
		public int chasmsFallenIn;
		public int snowboardsStuckInSnow;
		public int lightningStrikes;
		public int rampsJumped;
		public int dayCount;

		//Calculated
		public int totalScore { //The players current score (same as Score Manager score)
			get {
				// Worked example: 500 m, 30 coins, 1 llama, no chasms or goals and a ScoreManager
				// score of 1200 give 500 + 300 + 200 + 1200 = 2200.
				return metersTravelled + (coinsCollected * 10) + 
					(llamasSaved * 200) +
					(chasmsJumped * 1000) +
					(goalsCompleted * 2000) +
					Singleton<ScoreManager>.Instance.currentScore;
			}
		}
	}


	public CurrentRun currentRun; //Stats for the current game being played. Will often need to be checked by other scripts
	public StatProfileNew statsProfile; //Stats gathered over the course of gameplay, will be saved in the save profile


	//Time based stats
	public float updateInterval = 0.2f;
	private bool loggingStats;

	//Flipped Stats
	[HideInInspector]
	public int flipsSinceLastCrash;
	private int previousFlips;

	//References
	private Player playerScript;
	private Transform playerTrans;


	void Start() {
		Init();
	}

	void OnLevelWasLoaded(int level) {
		Init();
	}

	/// <summary>
	/// Order matters: the player references and the new CurrentRun must exist before anything is
	/// sized, and logging is stopped last so no tick runs against stale references.
	/// </summary>
	void Init() {
		playerScript = Singleton<Player>.Instance;
		playerTrans = Singleton<Player>.Instance.gameObject.transform;
		currentRun = new CurrentRun();
		Singleton<GoalManager>.Instance.Init();
		currentRun.zoneCount = new int[Singleton<ItemZoneManager>.Instance.itemZones.Length];
		currentRun.weatherCount = new int[Singleton<LightingManager>.Instance.weatherSystems.Length];
		currentRun.powerupsCollected = new int[Singleton<CollectableManager>.Instance.timedPowerUps.Length];
		StopLoggingStats();
	}

	public void BeginLoggingStats() {
		// The guard keeps repeated calls from stacking a second InvokeRepeating, which would add
		// runTime twice per interval.
		if (!loggingStats) {
			InvokeRepeating("UpdateCurrentRunStats", updateInterval, updateInterval);
			loggingStats = true;
		}
	}

	public void StopLoggingStats() {
		loggingStats = false;
		CancelInvoke("UpdateCurrentRunStats");
	}


	void UpdateCurrentRunStats() {
		// runTime grows by the fixed interval, not real elapsed time, so it matches play time only
		// while ticks fire at that interval.
		currentRun.runTime += updateInterval;

		//Distance Travelled in meters from the start
		currentRun.metersTravelled = (int)playerTrans.position.x - (int)Singleton<TerrainManager>.Instance.gameStart;
		if (currentRun.metersTravelled < 0) {
			currentRun.metersTravelled = 0;
		}
		//Distance Height on y axis
		currentRun.metersDecended = -(int)playerTrans.position.y;


		int movementMagnitude = (int)playerScript.currentMagnitude;
		//Set highest speed
		if (movementMagnitude > statsProfile.highestSpeed) {
			statsProfile.highestSpeed = movementMagnitude;
		}

		int height = (int)playerScript.heightFromTerrain;
		//Set highest jump
		if (height > statsProfile.highestJump) {
			statsProfile.highestJump = height;
		}

		//Set current highest jump
		if (height > currentRun.highestJump) {
			currentRun.highestJump = height;
		}

		// Flips landed since the previous tick count as one jump, so a jump whose flips land
		// across two ticks is split in two.
		if (currentRun.flipsLanded - previousFlips > statsProfile.mostFlipsInOneJump) {
			statsProfile.mostFlipsInOneJump = currentRun.flipsLanded - previousFlips;
		}
		previousFlips = currentRun.flipsLanded;

		if (flipsSinceLastCrash > statsProfile.mostFlipsWithoutCrashing) {
			statsProfile.mostFlipsWithoutCrashing = flipsSinceLastCrash;
		}

		
	}

	public void EndOfRun() {
		// Zen mode runs change no profile totals, scores, leaderboards or saves.
		if (Singleton<GameStateManager>.Instance.zenModeActive) return;

		statsProfile.metersTravelled += currentRun.metersTravelled;
		statsProfile.metersDecended += currentRun.metersDecended;

		UnitySingletonPersistent<NoodleFlurryManager>.Instance.LogRunFinished(currentRun.metersTravelled);

		statsProfile.totalPlayTime += (int)currentRun.runTime;

		//Check for new highscores
		int finalscore = currentRun.totalScore;
		// The final score is read once here, so the badge, the profile and the leaderboard all get
		// the same value.
		Singleton<ScoreManager>.Instance.finalScore = finalscore;

		//Check if best distance was exceeded
		if (currentRun.metersTravelled > statsProfile.bestDistance) {
			statsProfile.bestDistance = currentRun.metersTravelled;
		}

		//Check if high score
		if (finalscore > statsProfile.bestTotalScore) {
			Singleton<GuiEndOfRun>.Instance.ShowHighScoreBadge(true);
			Singleton<SocialManager>.Instance.isHighScore = true;
			statsProfile.bestTotalScore = finalscore;

		} else {
			Singleton<GuiEndOfRun>.Instance.ShowHighScoreBadge(false);
			Singleton<SocialManager>.Instance.isHighScore = false;
		}

		// Scores are reported only when signed in; runs played while signed out are never sent
		// later.
		if (Singleton<AchievementManager>.Instance.isAuthenticated) {
			Singleton<LeaderboardManager>.Instance.ReportScore("bestScore", finalscore);
			Singleton<LeaderboardManager>.Instance.ReportScore("bestDistance", currentRun.metersTravelled);			
			Singleton<LeaderboardManager>.Instance.ReportScore("bestCombo",currentRun.bestChainScore);
		}

		//Automatically call the save function
		if (Singleton<SaveManager>.Instance.autoSaveLoad) {
			Singleton<SaveManager>.Instance.SaveProfile(true);
		}
	}


}
