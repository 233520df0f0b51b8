/*
 * Runs the level-up screen. On enable it resets the goal rows, fills in the next-character panel
 * and starts a coroutine. The coroutine plays completion animations for newly completed goals and
 * their stars, asks GoalManager to level up, may show a newly unlocked character, and waits for
 * the next button before changing game state. startCompleteCount, set in UpdateWidgets, is where
 * star animation begins. NextButtonPressed and SelectPlayer set the flag the coroutine polls, and
 * SelectPlayer also saves the unlocked character's index.
 */
using UnityEngine;
using System.Collections;

public class GuiLevelUp : Singleton<GuiLevelUp>
{
	public GoalList goalList;

	[HeaderAttribute("New Character")]
	public UIElement characterChange;
	public UILabel characterDescriptionLabel;
	public UILabel characterChangeMessageLabel;
	[LocalizeAttribute]
	public string newCharacterFemale;
	[LocalizeAttribute]
	public string newCharacterMale;
	public UIElement nextCharacter;
	public UIWidget nextCharacterWidget;
	public GameObject nextCharacterIcon;
	public GameObject endGameIcon;
	[LocalizeAttribute]
	public string levelsRemainingSingular;
	[LocalizeAttribute]
	public string levelsRemainingPlural;
	
	[HeaderAttribute("Next Button")]
	public UIElement nextButton;
	
	public GuiScreen guiScreen;
	
	public float perRowDelay = 0.1f;

	public string goalsCompleteSound = "TrickLandLarge";
	
	/// <summary>
	/// Polled by the coroutine; it is set back to false before each wait so an earlier press does
	/// not count.
	/// </summary>
	public bool nextButtonPressed;
	/// <summary>
	/// Cleared on enable; if it is true when the final press arrives, the game returns to the title
	/// instead of going to end of run.
	/// </summary>
	public bool resetOnNext;
	
	/// <summary>
	/// Goals already marked addedToLevel; new completions use this as the offset into
	/// goalList.stars.
	/// </summary>
	private int startCompleteCount;
	/// <summary>
	/// Stays -1 when the level-up finds no character whose unlock level matches.
	/// </summary>
	private int newCharacterIndex;
	
	public void OnEnable()
	{
		resetOnNext = false;
		ResetPositions();
		UpdateWidgets();
		StartCoroutine("AnimateCompletedGoals");
	}
	
	public void ResetPositions()
	{
		goalList.UpdateGoalList();
		goalList.ResetPositions();
		characterChange.obj.SetActive(false);
	}
	
	public void UpdateWidgets()
	{
		goalList.UpdateGoalList();
		
		startCompleteCount = 0;
		
		for (int i = 0; i < Singleton<GoalManager>.Instance.currentGoalLevel.goals.Length; i++)
		{
			if (Singleton<GoalManager>.Instance.currentGoalLevel.goals[i].addedToLevel)
			{
				startCompleteCount += 1;
			}
		}
		
		CharacterStats nextCharacterStats = null;
		for (int i = 0; i < Singleton<CharacterManager>.Instance.characters.Length; i++)
		{
			// Takes the first character in array order whose unlock level is beyond the next
			// level: with currentLevel 4 it picks the first with unlockLevel above 5.
			if (Singleton<GoalManager>.Instance.currentLevel + 1 < Singleton<CharacterManager>.Instance.characters[i].characterStats.unlockLevel)
			{
				nextCharacterStats = Singleton<CharacterManager>.Instance.characters[i].characterStats;
				break;
			}
		}
		
		int levelsRemaining = 0;
		if (nextCharacterStats != null)
		{
			endGameIcon.SetActive(false);
			nextCharacterIcon.SetActive(true);
			// With unlockLevel 8 and currentLevel 4 this gives 8 - 4 - 1 = 3 levels remaining.
			levelsRemaining = nextCharacterStats.unlockLevel - Singleton<GoalManager>.Instance.currentLevel - 1;
			nextCharacter.sprite.spriteName = nextCharacterStats.badgeSpriteName;
		}
		else
		{
			endGameIcon.SetActive(true);
			nextCharacterIcon.SetActive(false);
			// With no later character, the count runs to the end of goalLevels instead.
			levelsRemaining = Singleton<GoalManager>.Instance.goalLevels.Length - Singleton<GoalManager>.Instance.currentLevel;
		}
		// The singular text takes no number; the plural text is a format string that receives
		// levelsRemaining as {0}.
		nextCharacter.label.text = levelsRemaining == 1 ? Localization.Get(levelsRemainingSingular) : string.Format(Localization.Get(levelsRemainingPlural), levelsRemaining);
	}
	
	public IEnumerator AnimateCompletedGoals()
	{
		nextCharacterWidget.alpha = 0.0f;
		
		// A speed of 0 hides the button immediately.
		ShowNextButton(false, 0.0f);

		// Unscaled time keeps these waits running even when Time.timeScale is zero.
		float wait = Time.unscaledTime + 1.0f;
		while (Time.unscaledTime < wait)
		{
			yield return null;
		}

		int newCompleteCount = 0;
		float duration = 0.0f;

		// Rows are matched to currentGoalLevel.goals by index, so both lists must be in the same
		// order.
		for (int i = 0; i < goalList.goals.rows.Count; i++)
		{
			Goal thisGoal = Singleton<GoalManager>.Instance.currentGoalLevel.goals[i];

			if (!thisGoal.addedToLevel && thisGoal.complete)
			{
				//animate
				thisGoal.addedToLevel = true;
				
				if (goalList.goals.rows[i].animations != null)
				{
					GuiAnimation completeAnim = goalList.goals.rows[i].animations.GetAnimation("Complete");
					if (completeAnim != null)
					{
						// Rows are staggered by index: with perRowDelay 0.1, row 2 starts 0.2 s
						// late, and duration tracks the latest finish.
						completeAnim.delay = perRowDelay * i;
						completeAnim.Play();
						
						duration = Mathf.Max(duration, completeAnim.animationDuration + completeAnim.delay);
					}
				}
				
				newCompleteCount += 1;
			}
			
			// Like the completion animation, a row with no animations gets no skip animation.
			GuiAnimation skipAnim = goalList.goals.rows[i].animations != null ? goalList.goals.rows[i].animations.GetAnimation("Show Skip Button") : null;

			// The skip button is shown only for incomplete goals, and only if its animation is not
			// already at its end value of 1.
			if (Singleton<GoalManager>.Instance.showGoalSkip && skipAnim != null && !thisGoal.complete && skipAnim.currentAnimationValue != 1.0f)
			{
				skipAnim.Play();
			}
		}

		//animate stars
		for (int i = 0; i < newCompleteCount; i++)
		{
			// New stars follow those already counted: with 2 goals done before and 1 new, star 2
			// animates.
			if (goalList.stars[startCompleteCount + i].animation != null)
			{
				GuiAnimation completeAnim = goalList.stars[startCompleteCount + i].animation.GetAnimation("Complete");
				if (completeAnim != null)
				{
					// Stars are staggered by their position among new completions, not by goal
					// row.
					completeAnim.delay = perRowDelay * i;
					completeAnim.Play();
					
					duration = Mathf.Max(duration, completeAnim.animationDuration + completeAnim.delay);
				}
			}
		}
		
		if (newCompleteCount > 0)
		{
			Singleton<AudioManager>.Instance.PlaySound("GoalAchieveStar", 1.0f);
		}

		startCompleteCount += newCompleteCount;
		
		wait = Time.unscaledTime + duration;
		while (Time.unscaledTime < wait)
		{
			yield return null;
		}
		
		// A base half-second pause, extended by the hide sequence if there is a level-up.
		duration = 0.5f;
		
		if (Singleton<GoalManager>.Instance.LevelUp() && guiScreen)
		{
			GuiAnimationSequence animSequence = guiScreen.GetAnimationSequence("Hide Old Level");
			if (animSequence != null)
			{
				duration += animSequence.duration;
				animSequence.PlaySequence();
			}

			wait = Time.unscaledTime + duration;
			while (Time.unscaledTime < wait)
			{
				yield return null;
			}
			
			CharacterStats newCharacter = null;
			newCharacterIndex = -1;
			for (int i = 0; i < Singleton<CharacterManager>.Instance.characters.Length; i++)
			{
				// An exact match, unlike the check in UpdateWidgets, finds the character unlocked
				// at exactly this next level.
				if (Singleton<GoalManager>.Instance.currentLevel + 1 == Singleton<CharacterManager>.Instance.characters[i].characterStats.unlockLevel)
				{
					newCharacter = Singleton<CharacterManager>.Instance.characters[i].characterStats;
					newCharacterIndex = i;
					break;
				}
			}
			
			if (newCharacter != null)
			{
				// A sex value of 0 selects the female message; any other value selects the male
				// one.
				characterChangeMessageLabel.text = newCharacter.sex == 0 ? Localization.Get(newCharacterFemale) : Localization.Get(newCharacterMale);
				characterChange.label.text = newCharacter.name;
				characterDescriptionLabel.text = Localization.Get(newCharacter.description);
				characterChange.sprite.spriteName = newCharacter.profileSpriteName;
				
				duration = 0.0f;
				characterChange.obj.SetActive(true);
				
				animSequence = guiScreen.GetAnimationSequence("Character Unlock");
				if (animSequence != null)
				{
					duration += animSequence.duration;
					animSequence.PlaySequence();
				}
				
				wait = Time.unscaledTime + duration;
				while (Time.unscaledTime < wait)
				{
					yield return null;
				}

				Singleton<AchievementManager>.Instance.ReportAchievement(newCharacter.gcAchievementName, 100);
				
				ShowNextButton(true);
				
				nextButtonPressed = false;
				// Waits for NextButtonPressed or SelectPlayer.
				while (!nextButtonPressed)
				{
					yield return null;
				}
				
				ShowNextButton(false);
				
				//clear selected widget from code
				UICamera.hoveredObject = null;

				duration = 0.0f;
				
				animSequence = guiScreen.GetAnimationSequence("Hide Character Unlock");
				if (animSequence != null)
				{
					duration += animSequence.duration;
					animSequence.PlaySequence();
				}
				
				wait = Time.unscaledTime + duration;
				while (Time.unscaledTime < wait)
				{
					yield return null;
				}
			}

			duration = 0.0f;

			// All goals being complete replaces the new-level sequence with the completion
			// sequence.
			animSequence = guiScreen.GetAnimationSequence(Singleton<GoalManager>.Instance.goalsComplete ? "Goals Complete" : "Show New Level");
			if (animSequence != null)
			{
				//update to set all values to current
				if (!Singleton<GoalManager>.Instance.goalsComplete)
				{
					// The components are set to their end state, the widgets are refreshed for the
					// new level, and the components are put back at the start so the sequence
					// plays toward the new values.
					animSequence.UpdateComponents(1.0f);
					UpdateWidgets();
					animSequence.UpdateComponents(0.0f);
				}

				duration += animSequence.duration;
				animSequence.PlaySequence();
			}
		}
		
		// Without a level-up this is just the half-second pause.
		wait = Time.unscaledTime + duration;
		while (Time.unscaledTime < wait)
		{
			yield return null;
		}
			
		if (Singleton<GoalManager>.Instance.goalsComplete)
		{
			Singleton<AudioManager>.Instance.PlaySound(goalsCompleteSound, 1.0f);
		}
		
		//reset goal type to release if all goals complete
		if (Singleton<GoalManager>.Instance.goalsComplete && Singleton<GoalManager>.Instance.goalListType == GoalManager.GoalListType.Press)
		{
			Singleton<GoalManager>.Instance.ChangeToReleaseList();
		}

		ShowNextButton(true);

		nextButtonPressed = false;
		while (!nextButtonPressed)
		{
			yield return null;
		}
		
		if (resetOnNext)
		{
			// Started on GameStateManager, so the coroutine is not tied to this screen's object
			// staying active.
			Singleton<GameStateManager>.Instance.StartCoroutine(Singleton<GameStateManager>.Instance.ResetToTitle(0.5f, GameState.TitleScreen));
		}
		else
		{
			Singleton<GameStateManager>.Instance.ChangeGameState(GameState.EndOfRun);
		}
	}

	public void ShowNextButton(bool show, float speed = 0.3f)
	{
		if (show)
		{
			nextButton.button.isEnabled = true;
			
			// Fades to 0.8 alpha rather than full opacity.
			TweenAlpha.Begin(nextButton.obj, speed, 0.8f);
			
			// With a controller, the button gets focus only if nothing else is hovered, so an
			// existing selection is kept.
			if (UICamera.currentScheme == UICamera.ControlScheme.Controller && UICamera.hoveredObject == null)
			{
				UICamera.hoveredObject = nextButton.obj;
			}
		}
		else
		{
			nextButton.button.isEnabled = false;
			
			TweenAlpha.Begin(nextButton.obj, speed, 0.0f);
		}
	}

	public void NextButtonPressed()
	{
		nextButtonPressed = true;
	}
	
	public void SelectPlayer()
	{
		nextButtonPressed = true;
		
		// Saves whatever index the coroutine last set, which is -1 when the level-up found no
		// matching character.
		Singleton<StatsManager>.Instance.statsProfile.savedCharacter = newCharacterIndex;
	}
}
