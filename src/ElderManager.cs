/*
 * Decides when an elder sequence is added to the terrain, hands out difficulty settings in rising
 * order, and adds chasm sequences while a chase is on. A repeating CheckInsert, started in Start,
 * inserts an elder once the camera passes nextElderInsert and no elder is active. ElderAlarmed and
 * ElderEscaped then set and clear elderChasing and elderActive, and ElderEscaped picks the next
 * insert point. Each GetDifficulty call moves nextDifficultyIndex on by one.
 */
using UnityEngine;

public class ElderManager : Singleton<ElderManager> 
{
	#region FIELDS
    
    [ReadOnly]
    public bool elderActive;

    public bool elderChasing;

    public Elder activeElder;

    public Elder.Difficulty[] difficultyLevels;

    public int nextDifficultyIndex;

    public bool eldersEnabled = true;

    public CustomSequence[] elderSequences;

    public MinRangeFloat elderSpacing;

    public float firstElderInsert;

    [ReadOnly]
    public float nextElderInsert;

    [ReadOnly]
    public float nextChasm;

    public float checkInterval = 2f;

    //Transforms
    private Transform camTrans;

    #endregion

	void Start()
    {
        nextDifficultyIndex = 0;
        camTrans = Camera.main.transform;
        InvokeRepeating("CheckInsert", checkInterval, checkInterval);
	}

    public void SetDifficulty()
    {
        // The index is clamped to the last level, so past the end the hardest settings are reused.
        // With 3 levels and index 5, level 2 is used. Unlike GetDifficulty, this does not move the
        // index.
        activeElder.difficulty = difficultyLevels[(nextDifficultyIndex >= difficultyLevels.Length) ? difficultyLevels.Length - 1 : nextDifficultyIndex];
        activeElder.SetColor();
    }

    public Elder.Difficulty GetDifficulty()
    {
        int difficulty = (nextDifficultyIndex >= difficultyLevels.Length) ? difficultyLevels.Length - 1 : nextDifficultyIndex;
        // Storing the clamped value plus one stops the index growing past Length. With 3 levels it
        // stays at 3 and returns level 2 every time after that.
        nextDifficultyIndex = difficulty + 1;

        return difficultyLevels[difficulty];
    }

    void CheckInsert()
    {
        if (!eldersEnabled)
        {
            return;
        }

        // Nothing is inserted during the tutorial or outside gameplay, even if the camera has
        // passed the insert point.
        if(!elderActive && !Singleton<TutorialManager>.Instance.tutorialActive && GameStateManager.currentGameState == GameState.Gameplay)
        {
            if (camTrans.position.x >= nextElderInsert)
            {
                InsertElder();
            }
        }

        if(elderChasing)
        {
            // A chasm is added only after the player passes nextChasm and when no chasm is already
            // ahead, so chasms are not stacked.
            if (Singleton<Player>.Instance.thisTrans.position.x >= nextChasm && !TerrainManager.ChasmsAhead())
            {
                Singleton<TerrainManager>.Instance.InsertChasmSequence();
            }
        }
    }

    [ExposeMethodInEditor]
    public void InsertElder()
    {
        elderActive = true;

        int index = Random.Range(0, elderSequences.Length);
        Singleton<TerrainManager>.Instance.InsertCustomSequence(elderSequences[index]);

        // Uses the level the next GetDifficulty call will return, clamped the same way.
        float noChasmDistance = (nextDifficultyIndex < difficultyLevels.Length) ? difficultyLevels[nextDifficultyIndex].noChasmDistance : difficultyLevels[difficultyLevels.Length - 1].noChasmDistance;

        nextChasm = TerrainManager.keypoints.lastUsedPosition.x + noChasmDistance;
    }

    /// <summary>
    /// The elder has woken up, do not let the 'terrain insert system' able to create chasms, then start creating chasms
    /// </summary>
    public void ElderAlarmed()
    {
        elderChasing = true;

        if(Singleton<GuiGameplay>.Instance != null)
        {
            Singleton<GuiGameplay>.Instance.elderSprite.SetActive(true);
            TweenAlpha.Begin(Singleton<GuiGameplay>.Instance.elderSprite, 1.5f, 0.8f);
        }

        Singleton<AudioManager>.Instance.PlaySound("ElderAlert");
        Singleton<ScoreManager>.Instance.TriggerScoreEvent("elderWake", false);
    }

    /// <summary>
    /// The elder has stopped chasing, begin looking for another to spawn ahead of the player
    /// </summary>
    public void ElderEscaped(bool withSpeed)
    {
        elderActive = false;
        elderChasing = false;

        if (Singleton<GuiGameplay>.Instance != null)
        {
            TweenAlpha.Begin(Singleton<GuiGameplay>.Instance.elderSprite, 1.5f, 0f);
        }

        // The next elder goes a random spacing beyond the last used terrain keypoint.
        nextElderInsert = TerrainManager.keypoints.lastUsedPosition.x + elderSpacing.random;
        nextChasm = 0f;

        // Escape flags are cleared in every game state, but sound, stats and score change only
        // during gameplay.
        if (GameStateManager.currentGameState == GameState.Gameplay)
        {
            Singleton<AudioManager>.Instance.PlaySound("ElderLost");
            UnitySingletonPersistent<NoodleFlurryManager>.Instance.LogElderEscaped();

            Singleton<StatsManager>.Instance.currentRun.eldersEscaped++;
            Singleton<StatsManager>.Instance.statsProfile.eldersEscaped++;

            if (withSpeed)
            {
                Singleton<StatsManager>.Instance.currentRun.eldersEscapedWithSpeed++;
                Singleton<StatsManager>.Instance.statsProfile.eldersEscapedWithSpeed++;
            }

            Singleton<ScoreManager>.Instance.TriggerScoreEvent("elderEscape", false);
        }
    }
}
