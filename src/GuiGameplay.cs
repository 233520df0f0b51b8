/*
 * Drives the in-game HUD each frame: clock, wingsuit meter, goal-progress bars and zen-mode
 * visibility. BeginCountdown pauses play for a countdown before resuming, and GuiGameOver requests
 * one through countdownOnEnable. AnimateGoalMessage queues goal banners one at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuiGameplay : Singleton<GuiGameplay>
{
	public GameObject clockPanel;
	
	public Transform clockHourHand;
	public Transform clockMinuteHand;

	public GameObject elderSprite;

	public Collider wingsuitCollider;
	public TweenAlpha wingsuitFlash;
	public Transform wingsuitTrans;
	public UIWidget wingsuitRoot;
    public float wingsuitAlphaInactive = 1.0f;
    public float wingsuitAlphaActive = 0.6f;
	public UISprite[] wingsuitFill;
	
	public UILabel countdownTimer;
	
	public float resumeCountdownTime = 1.5f;
	public UILabel clockTime;
	public float resumeCountdownTimer;
	
	[Localize]
	public string resumeGo;
	
	public GameObject goalProgressParent;
		
	public UISprite goalProgress1;
	public UISprite goalProgress2;
	public UISprite goalProgress3;

	public float goalProgressFadeDuration;
	public float goalProgressVisibleDuration;

	/// <summary>
	/// Seconds the bars stay visible. It is refilled whenever the summed goal percent changes and
	/// drains only while the bars are shown.
	/// </summary>
	float goalProgressTimer;

	bool goalProgressVisible;
	float goalProgressPercentPrevious;
	float goalProgressLastCheckTime;

	public GuiAnimateObject distanceAnimation;	
	public GuiAnimateObject scoreAnimation;
		
	public GameObject scoreLabel;	
	public GameObject llamas;
	
	public GameObject pauseButton;
	
	float previousTime;

	bool hasJumpedOnResume = true;

	Coroutine countdownCoroutine;
	
	/// <summary>
	/// Set by GuiGameOver before returning to gameplay. OnEnable uses it once to start a countdown
	/// with the jump guard.
	/// </summary>
	[NonSerialized]
	public bool countdownOnEnable;

	UIPanel uiPanel;
	
	
	void OnEnable()
	{	
		ResetGoalAnimationState();

		if(countdownOnEnable)
		{
			countdownOnEnable = false;
			BeginCountdown(0, true);
		}

		#region Elder Stuff
		
		elderSprite.SetActive(Singleton<ElderManager>.Instance.elderChasing);
		
		#endregion

		#region Goal List Stuff
		
		// Find by name rather than path in case it has been moved in the hierarchy
		GameObject startGoalList = GameObject.Find("Start Goal List"); 
		// The goal list shows only after the tutorial and outside zen mode. A missing list object
		// is skipped.
		if(startGoalList != null)
		{
			if(Singleton<TutorialManager>.Instance.tutorialComplete && !Singleton<GameStateManager>.Instance.zenModeActive)
			{
				startGoalList.SetActive(true);
				GoalList goalList = startGoalList.GetComponentInChildren<GoalList>();
				if(goalList != null)
				{
					goalList.UpdateGoalList();
				}
			}
			else
			{
				startGoalList.SetActive(false);
			}
		}
		
		#endregion
		
		// Bars snap to the current percentages while the group turns fully transparent, so later
		// fades show true values. Goals 0 to 2 are read, so the level needs at least three goals.
		if(goalProgressParent.activeSelf)
		{
			TweenAlpha.Begin(goalProgressParent, 0, 0);
		    
			goalProgress1.fillAmount = Singleton<GoalManager>.Instance.currentGoalLevel.goals[0].percentCompleteFloat / 100.0f;
		    goalProgress2.fillAmount = Singleton<GoalManager>.Instance.currentGoalLevel.goals[1].percentCompleteFloat / 100.0f;
		    goalProgress3.fillAmount = Singleton<GoalManager>.Instance.currentGoalLevel.goals[2].percentCompleteFloat / 100.0f;
		}

		uiPanel = GetComponent<UIPanel>();
	}

	void Update()
	{
		if(clockPanel.activeInHierarchy)
		{
			// The hour hand turns currentTime * 2 degrees and the minute hand 12 times as fast.
			// currentTime 45 gives 90° and 1080°, which is three full turns, so 0°.
			clockHourHand.eulerAngles = new Vector3(0, 0, Singleton<LightingManager>.Instance.currentTime * 2);
			clockMinuteHand.eulerAngles = new Vector3(0, 0, Singleton<LightingManager>.Instance.currentTime * 2 * 12);
			clockTime.text = Singleton<LightingManager>.Instance.time24hour;
		}

        float alpha = 0.0f;
		if(Singleton<Player>.Instance.wingsuitCharged)
		{
		    if (Singleton<Player>.Instance.currentPlayerState != Player.PlayerState.wingsuit)
		    {
		        alpha = wingsuitAlphaInactive;
		    }
		    else
		    {
                alpha = wingsuitAlphaActive;
		    }

            // Maps the scarf length scale between the deactivation and activation lengths onto
            // 0–1. With 1.0 and 0.2, a scale of 0.6 gives (0.6 - 0.2) / 0.8 = 0.5.
            float wingsuitChargedLength = Singleton<Player>.Instance.wingsuitActivationLength - Singleton<Player>.Instance.wingsuitDeactivationLength;
		    for (int i = 0; i < wingsuitFill.Length; i++)
		    {
                 wingsuitFill[i].fillAmount = (Singleton<PlayerScarfs>.Instance.scarfLengthScale - Singleton<Player>.Instance.wingsuitDeactivationLength) / wingsuitChargedLength;
			}
		}           
            
        wingsuitCollider.enabled = Singleton<Player>.Instance.wingsuitCharged;
        // Alpha stays 0 when the wingsuit is not charged, so the meter fades out. Each frame
        // closes deltaTime*20 of the gap, about a third at 60 fps.
        wingsuitRoot.alpha = Mathf.Lerp( wingsuitRoot.alpha, alpha  * Singleton<Player>.Instance.wingsuitWarningFlashScale, Time.deltaTime*20);
			
		if(goalProgressParent.activeSelf)
		{
			UpdateGoalProgress();
		}
		
		bool showRunStuff = !Singleton<GameStateManager>.Instance.zenModeActive;
		
		clockTime.enabled = 				showRunStuff;
		distanceAnimation.gameObject.SetActive(	showRunStuff);
		scoreAnimation.gameObject.SetActive(	showRunStuff);		
		
		llamas.gameObject.SetActive(		showRunStuff);
		pauseButton.SetActive(				true);
	}
	
	/// <summary>
	/// Stops any running countdown first. StartCoroutine needs an active object, so outside
	/// gameplay or while inactive it calls PauseGame(false) directly instead.
	/// </summary>
	public void BeginCountdown(float delay = 0, bool jumpOnResume = false)
	{
		// Any countdown still running is stopped through its stored reference before a new one starts.
		if(countdownCoroutine != null)
			StopCoroutine(countdownCoroutine);
		countdownCoroutine = null;

		if(GameStateManager.currentGameState == GameState.Gameplay && gameObject.activeInHierarchy)
			countdownCoroutine = StartCoroutine(Countdown(resumeCountdownTime, delay, jumpOnResume));
		else
			Singleton<GameStateManager>.Instance.PauseGame(false);
	}
	
	/// <summary>
	/// All waits use Time.realtimeSinceStartup, which time scale does not affect, so they keep
	/// running while the game is paused.
	/// </summary>
	public IEnumerator Countdown(float timer, float delay, bool jumpOnResume = false)
	{
		if(jumpOnResume)
		{
			Singleton<Player>.Instance.snowboard.preventJump = 100; // Will be removed on grounding anyway. Purely a safeguard.
			hasJumpedOnResume = false;
		}
		else
		{
			Singleton<Player>.Instance.snowboard.preventJump = 0;
		}		
		
		if(delay > 0)
		{
			resumeCountdownTimer = Time.realtimeSinceStartup + delay;
			
			while(Singleton<GUIManager>.Instance.transitionsInProgress || Time.realtimeSinceStartup < resumeCountdownTimer)
				yield return 0;
		}
		
		Singleton<GameStateManager>.Instance.PauseGame(true);
		
		resumeCountdownTimer = Time.realtimeSinceStartup + timer * 1.333f;
		
		while(Time.realtimeSinceStartup < resumeCountdownTimer - timer * 0.333f)
		{
			// Example with 1.5 s: 2.0 of 2.0 s remain at the start, giving 4 and ceil(3) = 3. The
			// label shows 3, 2, 1 for 0.5 s each. This reads resumeCountdownTime, not the timer
			// argument.
			float timeRemaining = (resumeCountdownTimer - Time.realtimeSinceStartup) / (resumeCountdownTime * 1.333f) * 4.0f;
			timeRemaining = Mathf.Ceil(timeRemaining - 1);
			
			// A tick plays only when the shown number changes and is above zero, at half volume in
			// zen mode.
			if(timeRemaining != previousTime && timeRemaining > 0)
				Singleton<AudioManager>.Instance.PlaySound("CountdownTick", Singleton<GameStateManager>.Instance.zenModeActive ? 0.5f : 1, null, 0, 1);
			
			previousTime = timeRemaining;
			
			countdownTimer.text = timeRemaining.ToString();
			yield return 0;
		}		
		
		Singleton<AudioManager>.Instance.PlaySound("CountdownEnd", Singleton<GameStateManager>.Instance.zenModeActive ? 0.5f : 1, null, 0, 1);
			
		countdownTimer.text = Localization.Get(resumeGo);

		if(GameStateManager.currentGameState == GameState.Gameplay)
			Singleton<GameStateManager>.Instance.PauseGame(false);
		
		// Release prevent jump
		if(!hasJumpedOnResume)
		{
			Singleton<Player>.Instance.snowboard.preventJump = 0;
	
			if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.sitting)
				Singleton<Player>.Instance.TouchDown(); // Need to run this to clear the autojump on downward slopes used to prevent bail
		}

		resumeCountdownTimer = Time.realtimeSinceStartup + 0.7f;
		
		while(Time.realtimeSinceStartup < resumeCountdownTimer)
			yield return 0;
		
		countdownTimer.text = string.Empty;
	}
	
	/// <summary>
	/// Runs each frame while the group is active. The summed percent only detects change; each bar
	/// moves toward its own goal's fraction at 2 per second, a full bar in 0.5 s.
	/// </summary>
	public void UpdateGoalProgress()
	{
		float goalsTotalPercent = 0;
	    for (int i = 0; i < Singleton<GoalManager>.Instance.currentGoalLevel.goals.Length; i++)
	        goalsTotalPercent += Singleton<GoalManager>.Instance.currentGoalLevel.goals[i].percentCompleteFloat;

		if(goalsTotalPercent != goalProgressPercentPrevious)
			goalProgressTimer = goalProgressVisibleDuration;
		
		if(!goalProgressVisible && goalProgressTimer > 0)
		{
			goalProgressVisible = true;
			TweenAlpha.Begin(goalProgressParent, goalProgressFadeDuration, 1);
		}
		else if(goalProgressVisible && goalProgressTimer <= 0)
		{
			goalProgressVisible = false;
			TweenAlpha.Begin(goalProgressParent, goalProgressFadeDuration, 0);
		}
		
		if(goalProgressVisible)
		{
		    goalProgress1.fillAmount = Mathf.MoveTowards(goalProgress1.fillAmount, Singleton<GoalManager>.Instance.currentGoalLevel.goals[0].percentCompleteFloat / 100.0f, 2 * Time.deltaTime);
		    goalProgress2.fillAmount = Mathf.MoveTowards(goalProgress2.fillAmount, Singleton<GoalManager>.Instance.currentGoalLevel.goals[1].percentCompleteFloat / 100.0f, 2 * Time.deltaTime);
		    goalProgress3.fillAmount = Mathf.MoveTowards(goalProgress3.fillAmount, Singleton<GoalManager>.Instance.currentGoalLevel.goals[2].percentCompleteFloat / 100.0f, 2 * Time.deltaTime);
		
		    // Drains by the time since the previous call. The check time updates even while
		    // hidden, so hidden periods never count against the visible duration.
		    goalProgressTimer -= Time.time - goalProgressLastCheckTime;
		}

		goalProgressLastCheckTime = Time.time;
		goalProgressPercentPrevious = goalsTotalPercent;
	}

	/// <summary>
	/// Hiding rewinds the fade-in animation to its start, so the next show plays from zero. The
	/// score label goes to 0.4 alpha when shown and 0 when hidden.
	/// </summary>
	public void ShowDistance(bool show)
	{
		if(show)
		{
			distanceAnimation.gameObject.SetActive(true);
			distanceAnimation.PlayAnimation("Fade In Distance");
			
			TweenAlpha.Begin(scoreLabel, 0, 0.4f);	
		}
		else
		{
			GuiAnimation anim = distanceAnimation.GetAnimation("Fade In Distance");
			
			if(anim != null)
				anim.UpdateComponents(0);
			
			TweenAlpha.Begin( scoreLabel, 0, 0 );
			distanceAnimation.gameObject.SetActive(false);
		}
	}
	
	public void ShowScore()
	{
		scoreAnimation.PlayFirstAnimation(false);
	}	
	
	public float messageAnimationSpeed = 0.5f;
	public float messageDuration = 1.0f;

	public UIElement goalMessage;
	public MinMaxFloat messageAnimationRange = new MinMaxFloat(-40, 30);

	bool goalMessageIsAnimating = false;
		
	/// <summary>
	/// Waits for any earlier banner to finish first. It plays over messageAnimationSpeed, holds for
	/// messageDuration, then calls PlayFirstAnimation(true) and waits one more speed. With 0.5 and
	/// 1.0 this takes 2.0 s unscaled.
	/// </summary>
	public IEnumerator AnimateGoalMessage(string message)
	{
		while(goalMessageIsAnimating)
			yield return null;
		
		goalMessageIsAnimating = true;
		
		goalMessage.label.text = string.Format("     {0}", message);
		
		goalMessage.animation.guiAnimations[0].animationDuration = messageAnimationSpeed;

		goalMessage.animation.PlayFirstAnimation(false);
		
		Singleton<AudioManager>.Instance.PlaySound("GoalComplete");
		
		float waitTimer = Time.unscaledTime + messageAnimationSpeed + messageDuration;
		
		while(Time.unscaledTime <= waitTimer)
			yield return null;
		
		goalMessage.animation.PlayFirstAnimation(true);
		
		waitTimer = Time.unscaledTime + messageAnimationSpeed;
		
		while(Time.unscaledTime <= waitTimer)
			yield return null;
	
		goalMessageIsAnimating = false;
	}
	
	/// <summary>
	/// A banner stopped midway would leave goalMessageIsAnimating set and block every later call.
	/// This clears it and rewinds the first animation to 0.
	/// </summary>
	void ResetGoalAnimationState()
	{
		StopCoroutine("AnimateGoalMessage");
		goalMessageIsAnimating = false;
		
		goalMessage.animation.guiAnimations[0].UpdateComponents(0);
	}
}
