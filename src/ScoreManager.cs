/*
 * Keeps the run score and the current trick chain, turning score events into points, messages,
 * sounds and player feedback. TriggerScoreEvent looks up a ScoreEvent by id. Event types add score
 * at once, while Trick types either score directly when the player is boarding or, otherwise, grow
 * the chain's points and multiplier. BankChainScore later multiplies the chain, adds it and
 * updates the run and profile bests, while LoseChainScore discards it. Both raise the static
 * trickLanded delegate, just as TriggerScoreEvent raises trickPerformed. In zen mode no score is
 * added and this class plays no sounds.
 */
#pragma warning disable 0618

using System;
using UnityEngine;

public class ScoreManager : Singleton<ScoreManager>
{
	#region Delegates
	public delegate void TrickLanded(bool success, int multiplier=0, int score=0);
	public delegate void TrickPerformed(int trickIndex);
	#endregion
	
	#region Members
	[ReadOnly] public int currentScore = 0;
	[ReadOnly] public int finalScore = 0;
	
	[ReadOnly] public int currentTrickPoints = 0;
	[ReadOnly] public int currentChainMultiplier = 0;
	
	public ScoreEvent[] scoreEvents;
	
	/// <summary>
	/// wingsuitTrick is read below as a bitmask over scoreEvents indices.
	/// </summary>
	[Trick] public int genericFlip = 0;
	[Trick] public int genericGrind = 0;
	[Trick] public int genericBounce = 0;
	[Trick] public int genericSmash = 0;
	[Trick] public int wingsuitTrick = 0;

	[Trick] public int ignoreTricks = 0;
	
	/// <summary>
	/// Static, so all instances share them; TriggerScoreEvent, BankChainScore and LoseChainScore
	/// invoke them directly.
	/// </summary>
	public static TrickPerformed trickPerformed;
	public static TrickLanded trickLanded;

	public string[] trickChainSounds;
    public string trickSingleSound;
    public string trickLandSmallSound;
    public string trickLandLargeSound;

	private bool mSoundsEnabled = true;
	
	public bool soundsEnabled
	{
		get
		{
			// The stored preference is kept, but zen mode mutes sounds regardless of it.
			return mSoundsEnabled && !Singleton<GameStateManager>.Instance.zenModeActive;
		}
		set
		{
			mSoundsEnabled = value;
		}
	}
	#endregion
	
	#region Overrides
	void Start()
	{
		Init();
	}
	
	/// <summary>
	/// Every loaded level starts with a zeroed score and chain and a reset message list.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		Init();
		Singleton<ScoreMessageManager>.Instance.Reset();
	}
	#endregion
	
	#region TriggerScoreEvents
	private void Init()
	{
		currentScore = 0;
		finalScore = 0;
		currentTrickPoints = 0;
		currentChainMultiplier = 0;
	}
	
	private void AddScore(int score)
	{
		// Zen mode discards all score, banked chains included.
		if (Singleton<GameStateManager>.Instance.zenModeActive == false)
			currentScore += score;
	}
	
	public ScoreEvent GetEvent(string searchId)
	{
		// Linear search where the first event with a matching id wins; a missing id logs an error
		// and returns null.
		for(int i = 0; i < scoreEvents.Length; ++i)
		{
			if(scoreEvents[i].id == searchId)
			{
				return scoreEvents[i];
			}
		}
		
		Debug.LogError("No score event with id " + searchId);
		return null;
	}
	
	public ScoreEvent TriggerScoreEvent(string searchId, bool forceChain=false)
	{
		ScoreEvent scoreEvent = GetEvent(searchId);
		
		int trickIndex = -1;
		// Finds the index of the returned event in scoreEvents by reference. That index is the bit
		// tested in wingsuitTrick and the value passed to trickPerformed.
		for (int i = 0; i < scoreEvents.Length; i++)
		{
			if (scoreEvent == scoreEvents[i])
				trickIndex = i;
		}
	
		// Silent events add nothing, but trickPerformed still fires below.
		if (scoreEvent.type == ScoreEvent.Type.Silent)
		{
		}
		else if (scoreEvent.type == ScoreEvent.Type.Event)
		{
			AddScore(scoreEvent.scoreValue);
			Singleton<ScoreMessageManager>.Instance.SpawnMessage(Localization.Get(scoreEvent.eventMessage),scoreEvent.scoreValue);
		}
		else if (scoreEvent.type == ScoreEvent.Type.Trick)
		{
			// Shift binds tighter than &, so this tests bit trickIndex of wingsuitTrick. With
			// wingsuitTrick set to 4, index 2 keeps the lock and index 1 releases it.
			if ((1 << trickIndex & wingsuitTrick) <= 0)
				Singleton<Player>.Instance.wingsuitTrickLock = false;

			bool chain = false;
			
			// Tricks chain unless the player is boarding, and forceChain makes them chain even
			// then.
			if (Singleton<Player>.Instance.currentPlayerState != Player.PlayerState.boarding || forceChain)
			{
				currentTrickPoints += scoreEvent.scoreValue;
				currentChainMultiplier++;

                if(soundsEnabled)
                {
					// The multiplier is incremented first, so the first chained trick plays sound
					// 1. Once the sounds run out, the pitch rises: with 4 sounds, multiplier 5
					// plays sound 1 at pitch 2.
					var audioObject = Singleton<AudioManager>.Instance.PlaySound(trickChainSounds[currentChainMultiplier % trickChainSounds.Length],1f, null, 0f, 1f);
					if (audioObject != null)
					{	
						audioObject.pitch = 1f + Mathf.Floor(currentChainMultiplier/trickChainSounds.Length);
					}
				}
				
				chain = true;
			}
			else
			{
				// A trick made while boarding scores at once, with no multiplier.
				AddScore(scoreEvent.scoreValue);
				if(soundsEnabled) Singleton<AudioManager>.Instance.PlaySound(trickSingleSound,1f, null, 0f, 1f);
			}

			// The flag is true for a standalone trick and false for a chained one.
			Singleton<ScoreMessageManager>.Instance.SpawnMessage(Localization.Get(scoreEvent.eventMessage),scoreEvent.scoreValue,!chain);
			
			if (scoreEvent.pulse)
			{
				Singleton<Player>.Instance.Pulse(5,0,0,0.3f,0.3f);
			}
		}
		
		trickPerformed (trickIndex);
		
		return scoreEvent;
	}
	
	public void IncrementScoreEvent(ScoreEvent scoreEvent)
	{
		if(scoreEvent == null)
		{
			return;
		}
		
		// Adds to the chain points without raising the multiplier.
		currentTrickPoints += scoreEvent.scoreIncrementValue;
		Singleton<ScoreMessageManager>.Instance.UpdateChainTotal(false);
	}
	
	public int BankChainScore()
	{
		int chainMultiplier = 0;
		int chainScore = 0;
		// With nothing to bank, the multiplier and score stay at 0, yet trickLanded still fires
		// with them.
		if (currentTrickPoints > 0)
		{
			// Kept at least 1 so that points gained only through IncrementScoreEvent still count:
			// 300 points bank 900 at multiplier 3, and 300 at multiplier 0.
			chainMultiplier = Mathf.Max(currentChainMultiplier,1);
			chainScore = currentTrickPoints*chainMultiplier;
			
			Singleton<ScoreMessageManager>.Instance.CollapseList(true);
			
			AddScore(chainScore);
			
			// Bests are kept both per run and in the saved profile, and each is updated only on a
			// strict improvement.
			if (chainScore > Singleton<StatsManager>.Instance.currentRun.bestChainScore)
			{
				Singleton<StatsManager>.Instance.currentRun.bestChainScore = chainScore;
			}
			
			if (chainMultiplier > Singleton<StatsManager>.Instance.currentRun.bestChainMultiplier)
			{
				Singleton<StatsManager>.Instance.currentRun.bestChainMultiplier = chainMultiplier;
			}
			
			if (chainScore > Singleton<StatsManager>.Instance.statsProfile.bestChainScore)
			{
				Singleton<StatsManager>.Instance.statsProfile.bestChainScore = chainScore;
			}
			
			if (chainMultiplier > Singleton<StatsManager>.Instance.statsProfile.bestChainMultiplier)
			{
				Singleton<StatsManager>.Instance.statsProfile.bestChainMultiplier = chainMultiplier;
			}
			
			if(soundsEnabled)
            {                
                // Chains with a multiplier of 1 or 2 get the small landing sound.
                if(chainMultiplier <= 2)
                {
                    Singleton<AudioManager>.Instance.PlaySound(trickLandSmallSound,1f, null, 0f, 1f);
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySound(trickLandLargeSound,1f, null, 0f, 1f);
                }
            }
			currentTrickPoints = 0;
			currentChainMultiplier = 0;
		}			
		
		trickLanded(true,chainMultiplier,chainScore);
		
		// Returns 0 when nothing was banked.
		return chainMultiplier;
	}
	
	public void LoseChainScore()
	{		
		// Only a chain that has points collapses the message list; trickLanded(false) fires either
		// way.
		if (currentTrickPoints > 0)
		{
			currentTrickPoints = 0;
			currentChainMultiplier = 0;
			
			Singleton<ScoreMessageManager>.Instance.CollapseList(false);
		}
		
		trickLanded(false);
	}
	#endregion
}
