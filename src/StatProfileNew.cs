/*
 * Holds a player's saved progress as public integer fields: powerup counts and upgrade levels with
 * their caps, high scores, goal progress, settings and completion flags, and lifetime gameplay
 * counters. The class is marked serializable so the whole profile can be written and read as one
 * object. The one derived value is crashCount, which is computed from four of the counters rather
 * than stored.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class StatProfileNew
{	
	//Powerups
	public int coins = 0;
	public int wingsuit = 0;
	public int coinDoubler = 0;
	public int llamaHorn = 0;
	
	public int helmets = 0;
	public int pickaxes = 0;
	
	public int magnetTimerLevel = 0;
	/// <summary>
	/// Each _Max field is a plain public field rather than a constant, so a loaded profile can
	/// carry a different cap. Nothing in this class clamps a level to its cap.
	/// </summary>
	public int magnetTimerLevel_Max = 6;
	public int hoverTimerLevel = 0;
	public int hoverTimerLevel_Max = 6;
	
	//Upgradable Powerups
	public int wingsuitLevel = 0;
	public int wingsuitLevel_Max = 5;
	public int llamaStampedeLevel = 0;
	public int llamaStampedeLevel_Max = 5;
	
	//High Scores
	public int score = 0;
	public int bestTotalScore = 0;
	public int bestChainScore = 0;
	public int bestChainMultiplier = 0;
	public int bestDistance = 0;

	//Goals
	public int goalListType = 0;
	public int currentGoalLevel = 0;
	public int goal1Progress = 0;
	public int goal2Progress = 0;
	public int goal3Progress = 0;
	
	//Gamecenter preference
	public int useGameCenter = 0;
	
	//Tutorial completion
	public int tutorialComplete = 0;
	public int wingsuitTutorialComplete = 0;
	
	//Stats
	public int totalPlayTime = 0;
	public int llamasSaved = 0;
	public int birdsSpooked = 0;
	public int chasmsJumped = 0;
	/// <summary>
	/// The total is summed on every read. For example, 2 rocks hit, 1 firepit hit, 3 bad landings
	/// and 0 chasms gives 6. Because it is get-only, only the four parts are kept as data.
	/// </summary>
	public int crashCount { get { return this.rocksHit + this.firepitsHit + this.badLandings + this.chasmsFallenIn; } }
	public int metersTravelled = 0;
	public int metersDecended = 0;
	public int flipsLanded = 0;
	public int mostFlipsWithoutCrashing = 0;
	public int mostFlipsInOneJump = 0;
	public int highestBoostLevel = 0;
	public int highestSpeed = 0;
	public int highestJump = 0;
	public int furthestJump = 0;
	
	//Endless stats
	public int badLandings = 0;
	public int eldersWoken = 0;
	public int eldersEscaped = 0;

	
	//Tutorial stats
	public int eldersEscapedWithSpeed = 0;
	public int timesJumped = 0;
	public int rocksJumped = 0;
	public int rocksSmashed = 0;
	/// <summary>
	/// Contributes to crashCount.
	/// </summary>
	public int rocksHit = 0;
	public int rocksBounced = 0;
	public int rocksHoveredOver = 0;
	public int firepitsJumped = 0;
	public int firepitsSmashed = 0;
	/// <summary>
	/// Contributes to crashCount.
	/// </summary>
	public int firepitsHit = 0;
	public int firepitsBounced = 0;
	public int firepitsHoveredOver = 0;
	public int zoneCount = 0;
	public int weatherCount = 0;
	public int dayCount = 0;
	public int powerupsCollected = 0;
	public int superCoinsCollected = 0;
	public int icePatchesSlid = 0;
	public int buntingLinesGrinded = 0;
	public int roofsGrinded = 0;
	public int metersGrinded	= 0;
	public int flagsRipped = 0;
	public int metersFlown = 0;
	public int metersFlownProximity = 0;
	public int wingsuitLoops = 0;
	public int wingsuitArchways = 0;
	/// <summary>
	/// Also counted in crashCount, so a fall into a chasm raises the crash total.
	/// </summary>
	public int chasmsFallenIn = 0;
	public int snowboardsStuckInSnow = 0;
	public int lightningStrikes = 0;
	public int rampsJumped = 0;
	
	//Saved character
	public int savedCharacter = 0;
	public int shownCharacterSelectPopup = 0;
}
