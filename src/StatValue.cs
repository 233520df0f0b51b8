/*
 * Serializable selector that names one game statistic (a Type plus a Scope, with indices for zone,
 * weather and power-up stats) and reads or writes it in the live singletons. Reads go through
 * currentValue, which dispatches on scope to currentRunValue (the run record on StatsManager, or
 * ScoreManager for score and chain multiplier) or to profileValue (the profile record, or
 * GoalManager for the goal count). Add and Set write the same change to both scopes unless zen
 * mode is active. hasChanged, Difference and PreCache share one cached previousValue, so a caller
 * can poll the value for changes or take its delta since the last read.
 */
using UnityEngine;

/// <summary>
/// Unity serializes the public fields (scope, type and the three indices) but not the computed
/// properties, so each instance stores only which stat to reach and holds no counts itself.
/// </summary>
[System.Serializable]
public class StatValue
{
	/// <summary>
	/// Picks which record currentValue reads: the stats of the run in progress or the accumulated
	/// profile.
	/// </summary>
	public enum Scope
	{
		CurrentRun,
		AllTime
	};

	/// <summary>
	/// Unity stores serialized enums by their integer value, so inserting or reordering members
	/// here changes which stat existing saved instances point to; add new members at the end.
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// No getter or setter has a branch for None, so it always reads 0 and writes to it are
		/// ignored.
		/// </summary>
		None,
		Distance,
		Score,
		Coins,
		Llamas,
		/// <summary>
		/// Only the current-run getter and setter handle ChainMultiplier, reading ScoreManager; the
		/// profile getter has no branch and returns 0 for it.
		/// </summary>
		ChainMultiplier,
		Chasms,
		EldersWoken,
		EldersEscaped,
		EldersEscapedWithSpeed,
		Backflips,
		Jumps,
		RockJumps,
		RockSmashes,
		RockCrashes,
		RockBounces,
		RocksHoveredOver,
		FirepitJumps,
		FirePitSmashes,
		FirePitCrashes,
		FirePitBounces,
		FirePitsHoveredOver,
		BuntingLinesGrinded,
		RoofsGrinded,
		IcePatchesSlid,
		SuperCoinsCollected,
		/// <summary>
		/// In the current run this reads runTime truncated to an int, so 12.9 reads as 12; the
		/// profile reads totalPlayTime.
		/// </summary>
		Time,
		DistanceDecended,
		/// <summary>
		/// ItemZones, Weather and Powerups count per index in the current run
		/// (zoneCount[itemZoneIndex] and so on) but read a single total field in the profile,
		/// whatever the index.
		/// </summary>
		ItemZones,
		Weather,
		Days,
		Powerups,
		/// <summary>
		/// The current run reads totalScore while the profile reads bestTotalScore, so an AllTime
		/// TotalScore reports a best value rather than a running sum.
		/// </summary>
		TotalScore,
		BestChainScore,
		BestChainMultiplier,
		/// <summary>
		/// The profile value comes from GoalManager.completedGoalCount rather than from the stats
		/// profile, and the profile setter has no branch for it.
		/// </summary>
		GoalsCompleted,
		BirdsSpooked,
		/// <summary>
		/// The five Obstacle types and ObjectsGrinded are derived sums of the rock and fire-pit
		/// counters (or bunting plus roofs); no setter branch handles them, so Add and Set leave
		/// them unchanged.
		/// </summary>
		ObstacleJumps,
		ObstacleSmashes,
		ObstacleCrashes,
		ObstacleBounces,
		ObstaclesHoveredOver,
		ObjectsGrinded,
		/// <summary>
		/// Read and written only through the profile; the current-run getter has no branch for it
		/// and returns 0.
		/// </summary>
		HighestBoostLevel,
		MetersGrinded,
		FlagsRipped,
		MetersFlown,
		MetersFlownProximity,
		WingsuitLoops,
		WingsuitArchways,
		ChasmsFallenIn,
		SnowboardsStuckInSnow,
		LightningStrikes,
		RampsJumped,
		/// <summary>
		/// RocksPassedOver, FirePitsPassedOver and RockSmashesWithIceBoost are handled only in the
		/// current-run getter and setter; their profile value reads 0.
		/// </summary>
		RocksPassedOver,
		FirePitsPassedOver,
		/// <summary>
		/// Helmets and Pickaxes read and write statsProfile in both scopes, so CurrentRun and
		/// AllTime see the same number for them.
		/// </summary>
		Helmets,
		Pickaxes,
		RockSmashesWithIceBoost,
	};

	/// <summary>
	/// Chooses the branch of currentValue; a value outside the two members makes currentValue
	/// return 0.
	/// </summary>
	public Scope scope;
	/// <summary>
	/// Selects the field that each getter and setter reaches through its if-chain.
	/// </summary>
	public Type type;

	/// <summary>
	/// Indexes both ItemZoneManager.itemZones (for itemZone) and currentRun.zoneCount (for
	/// ItemZones reads and writes), so it has to be a valid index into both.
	/// </summary>
	[ItemZoneAttribute]
	public int itemZoneIndex;
	public ItemZone itemZone
	{
		// Looks the object up on each access from the manager's collection; an index outside it
		// throws rather than returning null.
		get { return ItemZoneManager.Instance.itemZones[itemZoneIndex]; }
	}

	[WeatherAttribute]
	public int weatherIndex;
	/// <summary>
	/// Like itemZone, this resolves weatherIndex against LightingManager on every access, and the
	/// same index selects the slot in currentRun.weatherCount.
	/// </summary>
	public WeatherSystem weather
	{
		get { return LightingManager.Instance.weatherSystems[weatherIndex]; }
	}

	[PowerupAttribute]
	public int powerupIndex;
	/// <summary>
	/// Resolves powerupIndex against CollectableManager's timed power-ups; the same index selects
	/// the slot in currentRun.powerupsCollected.
	/// </summary>
	public TimedPowerUp powerup
	{
		get { return CollectableManager.Instance.timedPowerUps[powerupIndex]; }
	}

	/// <summary>
	/// Read-only value that scope resolves to; hasChanged, Difference and PreCache all compare
	/// against this, not against either scope directly.
	/// </summary>
	public int currentValue
	{
		get
		{
			if (scope == Scope.AllTime)
				return profileValue;

			if (scope == Scope.CurrentRun)
				return currentRunValue;

			return 0;
		}
	}

	/// <summary>
	/// Reads and writes the counter for type in the run in progress; the getter and setter each
	/// test the types in turn and stop at the first match.
	/// </summary>
	public int currentRunValue
	{
		get
		{
			{
				// Without StatsManager the getter reports 0 for every type instead of throwing;
				// the setter below has no such check.
				if (StatsManager.Instance == null)
					return 0;

				if (type == Type.Distance)
					return StatsManager.Instance.currentRun.metersTravelled;

				// Score comes from ScoreManager, whose instance is not checked here, so reading a
				// Score stat needs ScoreManager present even when StatsManager exists.
				if (type == Type.Score)
					return ScoreManager.Instance.currentScore;

				if (type == Type.Coins)
					return StatsManager.Instance.currentRun.coinsCollected;

				if (type == Type.Llamas)
					return StatsManager.Instance.currentRun.llamasSaved;

				if (type == Type.ChainMultiplier)
					return ScoreManager.Instance.currentChainMultiplier;

				if (type == Type.Chasms)
					return StatsManager.Instance.currentRun.chasmsJumped;

				if (type == Type.EldersWoken)
					return StatsManager.Instance.currentRun.eldersWoken;

				if (type == Type.EldersEscaped)
					return StatsManager.Instance.currentRun.eldersEscaped;

				if (type == Type.EldersEscapedWithSpeed)
					return StatsManager.Instance.currentRun.eldersEscapedWithSpeed;

				if (type == Type.Backflips)
					return StatsManager.Instance.currentRun.flipsLanded;

				if (type == Type.Jumps)
					return StatsManager.Instance.currentRun.timesJumped;

				if (type == Type.RockJumps)
					return StatsManager.Instance.currentRun.rocksJumped;

				if (type == Type.RockSmashes)
					return StatsManager.Instance.currentRun.rocksSmashed;

				if (type == Type.RockCrashes)
					return StatsManager.Instance.currentRun.rocksHit;

				if (type == Type.RockBounces)
					return StatsManager.Instance.currentRun.rocksBounced;

				if (type == Type.RocksHoveredOver)
					return StatsManager.Instance.currentRun.rocksHoveredOver;

				if (type == Type.FirepitJumps)
					return StatsManager.Instance.currentRun.firepitsJumped;

				if (type == Type.FirePitSmashes)
					return StatsManager.Instance.currentRun.firepitsSmashed;

				if (type == Type.FirePitCrashes)
					return StatsManager.Instance.currentRun.firepitsHit;

				if (type == Type.FirePitBounces)
					return StatsManager.Instance.currentRun.firepitsBounced;

				if (type == Type.FirePitsHoveredOver)
					return StatsManager.Instance.currentRun.firepitsHoveredOver;

				if (type == Type.BuntingLinesGrinded)
					return StatsManager.Instance.currentRun.buntingLinesGrinded;

				if (type == Type.RoofsGrinded)
					return StatsManager.Instance.currentRun.roofsGrinded;

				if (type == Type.IcePatchesSlid)
					return StatsManager.Instance.currentRun.icePatchesSlid;

				if (type == Type.SuperCoinsCollected)
					return StatsManager.Instance.currentRun.superCoinsCollected;

				// The int cast drops the fraction rather than rounding: a runTime of 59.99 yields
				// 59.
				if (type == Type.Time)
					return (int)StatsManager.Instance.currentRun.runTime;

				if (type == Type.DistanceDecended)
					return StatsManager.Instance.currentRun.metersDecended;

				// Indexes the run's per-zone array with itemZoneIndex; an index beyond the array's
				// length throws.
				if (type == Type.ItemZones)
					return StatsManager.Instance.currentRun.zoneCount[itemZoneIndex];

				if (type == Type.Weather)
					return StatsManager.Instance.currentRun.weatherCount[weatherIndex];

				if (type == Type.Days)
					return StatsManager.Instance.currentRun.dayCount;

				// Same pattern as zones and weather: the run keeps one count per power-up,
				// selected by powerupIndex.
				if (type == Type.Powerups)
					return StatsManager.Instance.currentRun.powerupsCollected[powerupIndex];

				if (type == Type.TotalScore)
					return StatsManager.Instance.currentRun.totalScore;

				if (type == Type.BestChainScore)
					return StatsManager.Instance.currentRun.bestChainScore;

				if (type == Type.BestChainMultiplier)
					return StatsManager.Instance.currentRun.bestChainMultiplier;

				if (type == Type.GoalsCompleted)
					return StatsManager.Instance.currentRun.goalsCompleted;

				if (type == Type.BirdsSpooked)
					return StatsManager.Instance.currentRun.birdsSpooked;

				// Computed on each read: with 3 rocks jumped and 2 fire pits jumped this returns
				// 5.
				if (type == Type.ObstacleJumps)
					return(StatsManager.Instance.currentRun.rocksJumped + StatsManager.Instance.currentRun.firepitsJumped);

				if (type == Type.ObstacleSmashes)
					return(StatsManager.Instance.currentRun.rocksSmashed + StatsManager.Instance.currentRun.firepitsSmashed);

				if (type == Type.ObstacleCrashes)
					return(StatsManager.Instance.currentRun.rocksHit + StatsManager.Instance.currentRun.firepitsHit);

				if (type == Type.ObstacleBounces)
					return(StatsManager.Instance.currentRun.rocksBounced + StatsManager.Instance.currentRun.firepitsBounced);

				if (type == Type.ObstaclesHoveredOver)
					return(StatsManager.Instance.currentRun.rocksHoveredOver + StatsManager.Instance.currentRun.firepitsHoveredOver);

				if (type == Type.ObjectsGrinded)
					return(StatsManager.Instance.currentRun.buntingLinesGrinded + StatsManager.Instance.currentRun.roofsGrinded);

				if (type == Type.MetersGrinded)
					return StatsManager.Instance.currentRun.metersGrinded;

				if (type == Type.FlagsRipped)
					return StatsManager.Instance.currentRun.flagsRipped;

				if (type == Type.MetersFlown)
					return StatsManager.Instance.currentRun.metersFlown;

				if (type == Type.MetersFlownProximity)
					return StatsManager.Instance.currentRun.metersFlownProximity;

				if (type == Type.WingsuitLoops)
					return StatsManager.Instance.currentRun.wingsuitLoops;

				if (type == Type.WingsuitArchways)
					return StatsManager.Instance.currentRun.wingsuitArchways;

				if (type == Type.ChasmsFallenIn)
					return StatsManager.Instance.currentRun.chasmsFallenIn;

				if (type == Type.SnowboardsStuckInSnow)
					return StatsManager.Instance.currentRun.snowboardsStuckInSnow;

				if (type == Type.LightningStrikes)
					return StatsManager.Instance.currentRun.lightningStrikes;

				if (type == Type.RampsJumped)
					return StatsManager.Instance.currentRun.rampsJumped;

				if (type == Type.RocksPassedOver)
					return StatsManager.Instance.currentRun.rocksPassedOver;

				if (type == Type.FirePitsPassedOver)
					return StatsManager.Instance.currentRun.firepitsPassedOver;

				// Reads the profile field even though this is the current-run getter, which is why
				// Add skips the current-run write for these two types.
				if (type == Type.Helmets)
					return StatsManager.Instance.statsProfile.helmets;

				if (type == Type.Pickaxes)
					return StatsManager.Instance.statsProfile.pickaxes;

				if (type == Type.RockSmashesWithIceBoost)
					return StatsManager.Instance.currentRun.rockSmashesWithIceBoost;
			}

			// Reached for None, HighestBoostLevel and any type without a branch above.
			return 0;

		} // get

			// Writes value to the run field chosen by type, reaching StatsManager.Instance without
			// a null check, so it needs StatsManager present. Types without a branch, including
			// None, TotalScore, HighestBoostLevel and the derived sums, are ignored. Time stores
			// the int into runTime, so any fraction of the current run time is replaced by a whole
			// number.
			set
			{
				{
					if (type == Type.Distance)
						StatsManager.Instance.currentRun.metersTravelled = value;

					else if (type == Type.Score)
						ScoreManager.Instance.currentScore = value;

					else if (type == Type.Coins)
						StatsManager.Instance.currentRun.coinsCollected = value;

					else if (type == Type.Llamas)
						StatsManager.Instance.currentRun.llamasSaved = value;

					else if (type == Type.ChainMultiplier)
						ScoreManager.Instance.currentChainMultiplier = value;

					else if (type == Type.Chasms)
						StatsManager.Instance.currentRun.chasmsJumped = value;

					else if (type == Type.EldersWoken)
						StatsManager.Instance.currentRun.eldersWoken = value;

					else if (type == Type.EldersEscaped)
						StatsManager.Instance.currentRun.eldersEscaped = value;

					else if (type == Type.EldersEscapedWithSpeed)
						StatsManager.Instance.currentRun.eldersEscapedWithSpeed = value;

				else if (type == Type.Backflips)
					StatsManager.Instance.currentRun.flipsLanded = value;

				else if (type == Type.Jumps)
					StatsManager.Instance.currentRun.timesJumped = value;

				else if (type == Type.RockJumps)
					StatsManager.Instance.currentRun.rocksJumped = value;

				else if (type == Type.RockSmashes)
					StatsManager.Instance.currentRun.rocksSmashed = value;

				else if (type == Type.RockCrashes)
					StatsManager.Instance.currentRun.rocksHit = value;

				else if (type == Type.RockBounces)
					StatsManager.Instance.currentRun.rocksBounced = value;

				else if (type == Type.RocksHoveredOver)
					StatsManager.Instance.currentRun.rocksHoveredOver = value;

				else if (type == Type.FirepitJumps)
					StatsManager.Instance.currentRun.firepitsJumped = value;

				else if (type == Type.FirePitSmashes)
					StatsManager.Instance.currentRun.firepitsSmashed = value;

				else if (type == Type.FirePitCrashes)
					StatsManager.Instance.currentRun.firepitsHit = value;

				else if (type == Type.FirePitBounces)
					StatsManager.Instance.currentRun.firepitsBounced = value;

				else if (type == Type.FirePitsHoveredOver)
					StatsManager.Instance.currentRun.firepitsHoveredOver = value;

				else if (type == Type.BuntingLinesGrinded)
					StatsManager.Instance.currentRun.buntingLinesGrinded = value;

				else if (type == Type.RoofsGrinded)
					StatsManager.Instance.currentRun.roofsGrinded = value;

				else if (type == Type.IcePatchesSlid)
					StatsManager.Instance.currentRun.icePatchesSlid = value;

				else if (type == Type.SuperCoinsCollected)
					StatsManager.Instance.currentRun.superCoinsCollected = value;

				else if (type == Type.Time)
					StatsManager.Instance.currentRun.runTime = value;

				else if (type == Type.DistanceDecended)
						StatsManager.Instance.currentRun.metersDecended = value;

					else if (type == Type.ItemZones)
						StatsManager.Instance.currentRun.zoneCount[itemZoneIndex] = value;

					else if (type == Type.Weather)
						StatsManager.Instance.currentRun.weatherCount[weatherIndex] = value;

					else if (type == Type.Days)
						StatsManager.Instance.currentRun.dayCount = value;

					else if (type == Type.Powerups)
						StatsManager.Instance.currentRun.powerupsCollected[powerupIndex] = value;

					else if (type == Type.BestChainScore)
						StatsManager.Instance.currentRun.bestChainScore = value;

					else if (type == Type.BestChainMultiplier)
						StatsManager.Instance.currentRun.bestChainMultiplier = value;

					else if (type == Type.GoalsCompleted)
						StatsManager.Instance.currentRun.goalsCompleted = value;

					else if (type == Type.BirdsSpooked)
						StatsManager.Instance.currentRun.birdsSpooked = value;
					else if (type == Type.MetersGrinded)
						StatsManager.Instance.currentRun.metersGrinded = value;
					
					else if (type == Type.FlagsRipped)
						StatsManager.Instance.currentRun.flagsRipped = value;

					else if (type == Type.MetersFlown)
						StatsManager.Instance.currentRun.metersFlown = value;

					else if (type == Type.MetersFlownProximity)
						StatsManager.Instance.currentRun.metersFlownProximity = value;

					else if (type == Type.WingsuitLoops)
						StatsManager.Instance.currentRun.wingsuitLoops = value;

					else if (type == Type.WingsuitArchways)
						StatsManager.Instance.currentRun.wingsuitArchways = value;

					else if (type == Type.ChasmsFallenIn)
						StatsManager.Instance.currentRun.chasmsFallenIn = value;

					else if (type == Type.SnowboardsStuckInSnow)
						StatsManager.Instance.currentRun.snowboardsStuckInSnow = value;

					else if (type == Type.LightningStrikes)
						StatsManager.Instance.currentRun.lightningStrikes = value;

					else if (type == Type.RampsJumped)
						StatsManager.Instance.currentRun.rampsJumped = value;

					else if (type == Type.RocksPassedOver)
						StatsManager.Instance.currentRun.rocksPassedOver = value;

					else if (type == Type.FirePitsPassedOver)
						StatsManager.Instance.currentRun.firepitsPassedOver = value;

					else if (type == Type.Helmets)
						StatsManager.Instance.statsProfile.helmets = value;

					else if (type == Type.Pickaxes)
						StatsManager.Instance.statsProfile.pickaxes = value;

					else if (type == Type.RockSmashesWithIceBoost)
						StatsManager.Instance.currentRun.rockSmashesWithIceBoost = value;
				}
			}
	}

	/// <summary>
	/// Reads and writes the accumulated profile counter for type using the same first-match
	/// if-chain as currentRunValue, with the profile-only differences noted on the Type members.
	/// </summary>
	public int profileValue
	{
		get
		{
			{
				// As in the run getter, a missing StatsManager yields 0 instead of an exception;
				// the profile setter does not check.
				if (StatsManager.Instance == null)
					return 0;

				if (type == Type.Distance)
					return StatsManager.Instance.statsProfile.metersTravelled;

				if (type == Type.Score)
					return StatsManager.Instance.statsProfile.score;

				if (type == Type.Coins)
					return StatsManager.Instance.statsProfile.coins;

				if (type == Type.Llamas)
					return StatsManager.Instance.statsProfile.llamasSaved;

				if (type == Type.Chasms)
					return StatsManager.Instance.statsProfile.chasmsJumped;

				if (type == Type.EldersWoken)
					return StatsManager.Instance.statsProfile.eldersWoken;

				if (type == Type.EldersEscaped)
					return StatsManager.Instance.statsProfile.eldersEscaped;

				if (type == Type.EldersEscapedWithSpeed)
					return StatsManager.Instance.statsProfile.eldersEscapedWithSpeed;

				if (type == Type.Backflips)
					return StatsManager.Instance.statsProfile.flipsLanded;

				if (type == Type.Jumps)
					return StatsManager.Instance.statsProfile.timesJumped;

				if (type == Type.RockJumps)
					return StatsManager.Instance.statsProfile.rocksJumped;

				if (type == Type.RockSmashes)
					return StatsManager.Instance.statsProfile.rocksSmashed;

				if (type == Type.RockCrashes)
					return StatsManager.Instance.statsProfile.rocksHit;

				if (type == Type.RockBounces)
					return StatsManager.Instance.statsProfile.rocksBounced;

				if (type == Type.RocksHoveredOver)
					return StatsManager.Instance.statsProfile.rocksHoveredOver;

				if (type == Type.FirepitJumps)
					return StatsManager.Instance.statsProfile.firepitsJumped;

				if (type == Type.FirePitSmashes)
					return StatsManager.Instance.statsProfile.firepitsSmashed;

				if (type == Type.FirePitCrashes)
					return StatsManager.Instance.statsProfile.firepitsHit;

				if (type == Type.FirePitBounces)
					return StatsManager.Instance.statsProfile.firepitsBounced;

				if (type == Type.FirePitsHoveredOver)
					return StatsManager.Instance.statsProfile.firepitsHoveredOver;

				if (type == Type.BuntingLinesGrinded)
					return StatsManager.Instance.statsProfile.buntingLinesGrinded;

				if (type == Type.RoofsGrinded)
					return StatsManager.Instance.statsProfile.roofsGrinded;

				if (type == Type.IcePatchesSlid)
					return StatsManager.Instance.statsProfile.icePatchesSlid;

				if (type == Type.SuperCoinsCollected)
					return StatsManager.Instance.statsProfile.superCoinsCollected;

				// The profile keeps total play time as its own field, read here without the cast
				// the run getter needs.
				if (type == Type.Time)
					return StatsManager.Instance.statsProfile.totalPlayTime;

				if (type == Type.DistanceDecended)
					return StatsManager.Instance.statsProfile.metersDecended;

				// One profile field covers every zone, so two StatValues that differ only in
				// itemZoneIndex read the same profile number.
				if (type == Type.ItemZones)
					return StatsManager.Instance.statsProfile.zoneCount;

				if (type == Type.Weather)
					return StatsManager.Instance.statsProfile.weatherCount;

				if (type == Type.Days)
					return StatsManager.Instance.statsProfile.dayCount;

				if (type == Type.Powerups)
					return StatsManager.Instance.statsProfile.powerupsCollected;

				// Returns the best total score kept in the profile, while the run getter returns
				// that run's totalScore.
				if (type == Type.TotalScore)
					return StatsManager.Instance.statsProfile.bestTotalScore;

				if (type == Type.BestChainScore)
					return StatsManager.Instance.statsProfile.bestChainScore;

				if (type == Type.BestChainMultiplier)
					return StatsManager.Instance.statsProfile.bestChainMultiplier;

				// Goes to GoalManager rather than the stats profile, so this line also needs
				// GoalManager.Instance to exist.
				if (type == Type.GoalsCompleted)
					return GoalManager.Instance.completedGoalCount;

				if (type == Type.BirdsSpooked)
					return StatsManager.Instance.statsProfile.birdsSpooked;

				// Sum of the profile's rock and fire-pit jump counters, recomputed on each read
				// like the run version.
				if (type == Type.ObstacleJumps)
					return(StatsManager.Instance.statsProfile.rocksJumped + StatsManager.Instance.statsProfile.firepitsJumped);

				if (type == Type.ObstacleSmashes)
					return(StatsManager.Instance.statsProfile.rocksSmashed + StatsManager.Instance.statsProfile.firepitsSmashed);

				if (type == Type.ObstacleCrashes)
					return(StatsManager.Instance.statsProfile.rocksHit + StatsManager.Instance.statsProfile.firepitsHit);

				if (type == Type.ObstacleBounces)
					return(StatsManager.Instance.statsProfile.rocksBounced + StatsManager.Instance.statsProfile.firepitsBounced);

				if (type == Type.ObstaclesHoveredOver)
					return(StatsManager.Instance.statsProfile.rocksHoveredOver + StatsManager.Instance.statsProfile.firepitsHoveredOver);

				if (type == Type.ObjectsGrinded)
					return(StatsManager.Instance.statsProfile.buntingLinesGrinded + StatsManager.Instance.statsProfile.roofsGrinded);

				// The only source of HighestBoostLevel: neither the run getter nor the run setter
				// handles it.
				if (type == Type.HighestBoostLevel)
					return(StatsManager.Instance.statsProfile.highestBoostLevel);

				if (type == Type.MetersGrinded)
					return StatsManager.Instance.statsProfile.metersGrinded;

				if (type == Type.FlagsRipped)
					return StatsManager.Instance.statsProfile.flagsRipped;

				if (type == Type.MetersFlown)
					return StatsManager.Instance.statsProfile.metersFlown;

				if (type == Type.MetersFlownProximity)
					return StatsManager.Instance.statsProfile.metersFlownProximity;

				if (type == Type.WingsuitLoops)
					return StatsManager.Instance.statsProfile.wingsuitLoops;

				if (type == Type.WingsuitArchways)
					return StatsManager.Instance.statsProfile.wingsuitArchways;

				if (type == Type.ChasmsFallenIn)
					return StatsManager.Instance.statsProfile.chasmsFallenIn;

				if (type == Type.SnowboardsStuckInSnow)
					return StatsManager.Instance.statsProfile.snowboardsStuckInSnow;

				if (type == Type.LightningStrikes)
					return StatsManager.Instance.statsProfile.lightningStrikes;

				if (type == Type.RampsJumped)
					return StatsManager.Instance.statsProfile.rampsJumped;

				if (type == Type.Helmets)
					return StatsManager.Instance.statsProfile.helmets;

				if (type == Type.Pickaxes)
					return StatsManager.Instance.statsProfile.pickaxes;
			}

			// Reached for None, ChainMultiplier, GoalsCompleted on write paths aside, and the
			// run-only types RocksPassedOver, FirePitsPassedOver and RockSmashesWithIceBoost.
			return 0;
	
		} // get

		// Writes value to the profile field chosen by type without checking StatsManager.
		// GoalsCompleted, ChainMultiplier, the run-only types and the derived sums have no branch
		// and are ignored.
		set
		{
			{
				if (type == Type.Distance)
					StatsManager.Instance.statsProfile.metersTravelled = value;

				else if (type == Type.Score)
					StatsManager.Instance.statsProfile.score = value;

				else if (type == Type.Coins)
					StatsManager.Instance.statsProfile.coins = value;

				else if (type == Type.Llamas)
					StatsManager.Instance.statsProfile.llamasSaved = value;

				else if (type == Type.Chasms)
					StatsManager.Instance.statsProfile.chasmsJumped = value;
			
				else if (type == Type.EldersWoken)
					StatsManager.Instance.statsProfile.eldersWoken = value;

				else if (type == Type.EldersEscaped)
					StatsManager.Instance.statsProfile.eldersEscaped = value;

				else if (type == Type.EldersEscapedWithSpeed)
					StatsManager.Instance.statsProfile.eldersEscapedWithSpeed = value;

				else if (type == Type.Backflips)
					StatsManager.Instance.statsProfile.flipsLanded = value;

				else if (type == Type.Jumps)
					StatsManager.Instance.statsProfile.timesJumped = value;

				else if (type == Type.RockJumps)
					StatsManager.Instance.statsProfile.rocksJumped = value;

				else if (type == Type.RockSmashes)
					StatsManager.Instance.statsProfile.rocksSmashed = value;

				else if (type == Type.RockCrashes)
					StatsManager.Instance.statsProfile.rocksHit = value;

				else if (type == Type.RockBounces)
					StatsManager.Instance.statsProfile.rocksBounced = value;

				else if (type == Type.RocksHoveredOver)
					StatsManager.Instance.statsProfile.rocksHoveredOver = value;

				else if (type == Type.FirepitJumps)
					StatsManager.Instance.statsProfile.firepitsJumped = value;

				else if (type == Type.FirePitSmashes)
					StatsManager.Instance.statsProfile.firepitsSmashed = value;

				else if (type == Type.FirePitCrashes)
					StatsManager.Instance.statsProfile.firepitsHit = value;

				else if (type == Type.FirePitBounces)
					StatsManager.Instance.statsProfile.firepitsBounced = value;

				else if (type == Type.FirePitsHoveredOver)
					StatsManager.Instance.statsProfile.firepitsHoveredOver = value;

				else if (type == Type.BuntingLinesGrinded)
					StatsManager.Instance.statsProfile.buntingLinesGrinded = value;

				else if (type == Type.RoofsGrinded)
					StatsManager.Instance.statsProfile.roofsGrinded = value;

				else if (type == Type.IcePatchesSlid)
					StatsManager.Instance.statsProfile.icePatchesSlid = value;

				else if (type == Type.SuperCoinsCollected)
					StatsManager.Instance.statsProfile.superCoinsCollected = value;

				else if (type == Type.Time)
						StatsManager.Instance.statsProfile.totalPlayTime = value;

				else if (type == Type.DistanceDecended)
						StatsManager.Instance.statsProfile.metersDecended = value;

				else if (type == Type.ItemZones)
						StatsManager.Instance.statsProfile.zoneCount = value;

				else if (type == Type.Weather)
						StatsManager.Instance.statsProfile.weatherCount = value;

					else if (type == Type.Days)
						StatsManager.Instance.statsProfile.dayCount = value;

					else if (type == Type.Powerups)
						StatsManager.Instance.statsProfile.powerupsCollected = value;

					else if (type == Type.TotalScore)
						StatsManager.Instance.statsProfile.bestTotalScore = value;

					else if (type == Type.BestChainScore)
						StatsManager.Instance.statsProfile.bestChainScore = value;

					else if (type == Type.BestChainMultiplier)
						StatsManager.Instance.statsProfile.bestChainMultiplier = value;

					else if (type == Type.BirdsSpooked)
						StatsManager.Instance.statsProfile.birdsSpooked = value;

					else if (type == Type.HighestBoostLevel)
						StatsManager.Instance.statsProfile.highestBoostLevel = value;

					else if (type == Type.MetersGrinded)
						StatsManager.Instance.statsProfile.metersGrinded = value;

					else if (type == Type.FlagsRipped)
						StatsManager.Instance.statsProfile.flagsRipped = value;

					else if (type == Type.MetersFlown)
						StatsManager.Instance.statsProfile.metersFlown = value;

					else if (type == Type.MetersFlownProximity)
						StatsManager.Instance.statsProfile.metersFlownProximity = value;

					else if (type == Type.WingsuitLoops)
						StatsManager.Instance.statsProfile.wingsuitLoops = value;

					else if (type == Type.WingsuitArchways)
						StatsManager.Instance.statsProfile.wingsuitArchways = value;

					else if (type == Type.ChasmsFallenIn)
						StatsManager.Instance.statsProfile.chasmsFallenIn = value;

					else if (type == Type.SnowboardsStuckInSnow)
						StatsManager.Instance.statsProfile.snowboardsStuckInSnow = value;

					else if (type == Type.LightningStrikes)
						StatsManager.Instance.statsProfile.lightningStrikes = value;

					else if (type == Type.RampsJumped)
						StatsManager.Instance.statsProfile.rampsJumped = value;

					else if (type == Type.Helmets)
						StatsManager.Instance.statsProfile.helmets = value;

					else if (type == Type.Pickaxes)
						StatsManager.Instance.statsProfile.pickaxes = value;
				}
			}
	}

	/// <summary>
	/// Adds addValue to both scopes through their property getters and setters, so each scope's
	/// addition is a read of its current value followed by a write.
	/// </summary>
	public void Add(int addValue)
	{
		// In zen mode nothing is recorded in either scope.
		if (GameStateManager.Instance.zenModeActive)
			return;

		// Read-modify-write via profileValue: for Coins with a profile total of 100, Add(3) stores
		// 103; the run counter goes from, say, 5 to 8 on the next line.
		profileValue += addValue;

		// Helmets and Pickaxes share one profile field across both scopes, so they are added once.
		if (type != Type.Helmets && type != Type.Pickaxes)
			currentRunValue += addValue;
	}

	/// <summary>
	/// Overwrites both scopes with newValue, skipped in zen mode like Add.
	/// </summary>
	public void Set(int newValue)
	{
		if (GameStateManager.Instance.zenModeActive)
			return;

		// For types that only one scope's setter handles, just that scope changes; for Helmets and
		// Pickaxes both lines write the same profile field with the same value.
		profileValue = newValue;
		currentRunValue = newValue;
	}

	/// <summary>
	/// Starts at -1 so the first hasChanged reports a change for any value other than -1, and the
	/// first Difference before PreCache is one more than the current value (14 gives 15).
	/// </summary>
	private int previousValue = -1;

	/// <summary>
	/// A read with a side effect: when the value differs from the cache it stores the new value and
	/// returns true, so a second call with no change in between returns false.
	/// </summary>
	public bool hasChanged
	{
		get
		{
			// Shares the cache with Difference, so a change consumed here makes a following
			// Difference return 0.
			if (currentValue != previousValue)
			{
				previousValue = currentValue;
				return true;
			}

			return false;
		}
	} // get

	/// <summary>
	/// Returns how far currentValue moved since the last cache update and then moves the cache to
	/// the current value.
	/// </summary>
	public int Difference
	{
		get
		{
			// With a cached 10 and a current value of 14 this returns 4; an immediate second call
			// returns 0.
			var value = currentValue - previousValue;
			previousValue = currentValue;
			return value;
		}
	}

	/// <summary>
	/// Sets the baseline for hasChanged and Difference; calling it before the first Difference
	/// avoids the offset from the initial -1.
	/// </summary>
	public void PreCache()
	{
		// After this, hasChanged returns false and Difference returns 0 until the tracked value
		// moves.
		previousValue = currentValue;
	}
}
