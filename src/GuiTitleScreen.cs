/*
 * Drives the title screen: it shows menu buttons according to tutorial progress, fades the UI and
 * then the title after idle time, and turns the horizontal drag of a scroll panel into a crossfade
 * to the zen page. Each Update runs the idle timer, then reads the drag panel's x offset as a
 * 0-to-1 zen position that sets alphas, slides the title and zen icon, and steps a DragState
 * machine. State changes schedule or cancel the repeating swipe hint and set up consumables, and
 * the delayed popups check that state before they appear. OnEnable must run first, since it finds
 * by path the scene objects that Update uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiTitleScreen : Singleton<GuiTitleScreen>
{
	[Header("Buttons")]
	public	GameObject			workshopButton;
	public	GameObject			menuButton;
	
	public	GameObject			characterSelectButton;
	
	public	GameObject			startButton;
	
	public WorldTransformLock sceneAnchorTransformLock;

	[Header("Popups")]
	public	bool				showCharacterPopup;
	public	PopupNotification.Settings characterSelectPopup;
	
	[Header("Idle")]
	public	float			idleFadeOutDelayUI = 15f;
	public	float			idleFadeOutDelayTitle = 25f;
	private	float			idleTimer;
	private	bool			uiHidden;
	private	bool			titleHidden;

	/// <summary>
	/// Fraction of the screen width that counts as a full swipe into zen: with a 1920-wide UI and
	/// 0.5, the panel rests at x = -960 on the zen page.
	/// </summary>
	public 	float			swipeDistanceScale = 0.5f;
	/// <summary>
	/// Speed of the crossfade relative to zen position; at 2.5 the title is gone by 0.4 of the
	/// swipe.
	/// </summary>
	public  float			fadeOutMultiplier = 2.5f;
	public	float			titleSlideScale = 40f;
	public 	float			zenIconSlideScale = 20f;
	public 	float			zenPageAnimationSpeed = 2f;

	
	private	UIPanel			titlePanel;
	private	SpriteInstance[]	birdSprites;
	
	[Header("Zen Mode")]
	public  UIPanel						dragPanel;
	public	Transform					dragPanelTransform;
	public	UIDragScrollViewAppleTV 	dragScrollViewAppleTV;
	public	UIButtonScale				zenModeStartButtonScale;
	public	UIWidget					standardModeWidget;
	public	UIWidget					zenModeWidget;
	
	public	UIWidget					zenSwipeWidget;
	public	GuiAnimateObject			zenSwipeAnimation;
	
	public	UIWidget					zenMessage;
	public  GuiAnimateObject			zenMessageAnimation;
	public 	GameObject					zenMessageStartButton;
	
	public	bool					showZenModePopup;
	public	PopupNotification.Settings	zenModePopup;
	
	private GuiAnimateObject		zenIconAnimation;
	private Transform				zenIconTransform;
	
	private UIPanel					myPanel;
	
	private bool					shownZenMessage;
	
	/// <summary>
	/// Set to None on enable, and replaced once ZenModeDragUpdate sees the panel resting at either
	/// end.
	/// </summary>
	private DragState			currentDragState;
	/// <summary>
	/// The -100 set on enable matches no real position, so the first drag update always runs in
	/// full.
	/// </summary>
	private float				prevDragValue;
	/// <summary>
	/// Tracks which side of halfway the panel is on, so zenModeActive and controller focus change
	/// only when the panel crosses 0.5.
	/// </summary>
	private bool				controllerInZen;

	private enum DragState
	{
		None,
		InStandard,
		DraggingToZen,
		DraggingFromZen,
		InZen
	}
	
	private void Start()
	{
		StartCoroutine(UpdateAnchors());
	}
	
	private void OnEnable()
	{
		idleTimer = 0f;
		uiHidden = false;
		titleHidden = false;
		
		// A tutorial that is still flagged active but recorded as complete in the profile is ended
		// here, before the buttons read tutorialComplete.
		if ( Singleton<TutorialManager>.Instance.tutorialActive && Singleton<StatsManager>.Instance.statsProfile.tutorialComplete == 1 )
		{
			Singleton<TutorialManager>.Instance.TutorialEnd();
		}
		
		menuButton.SetActive(Singleton<TutorialManager>.Instance.tutorialComplete);
		workshopButton.SetActive(Singleton<TutorialManager>.Instance.tutorialComplete);
		
		if ( characterSelectButton != null )
		{
			// Character select appears once the second character's unlock level is at most one
			// above the current level, e.g. unlock level 5 shows from level 4.
			characterSelectButton.SetActive(Singleton<TutorialManager>.Instance.tutorialComplete && Singleton<CharacterManager>.Instance.characters[1].characterStats.unlockLevel <= Singleton<GoalManager>.Instance.currentLevel + 1);
		}
		
		if ( showCharacterPopup && Singleton<TutorialManager>.Instance.tutorialComplete && Singleton<CharacterManager>.Instance.characters[1].characterStats.unlockLevel <= Singleton<GoalManager>.Instance.currentLevel + 1 && Singleton<StatsManager>.Instance.statsProfile.shownCharacterSelectPopup == 0 )
		{
			// Delayed 1.5 s, and the popup checks the state again when it fires; OnDisable's
			// CancelInvoke drops it if the screen closes first.
			Invoke("ShowCharacterSelectPopup", 1.5f);
		}

		if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			UICamera.hoveredObject = startButton;
		}

		// These path lookups must succeed, because the idle and drag code uses the results every
		// frame.
		GameObject startScene = GameObject.Find("Start Scene/Title");
		
		titlePanel = GameObject.Find("Start Scene/Title/Title GUI").GetComponentInChildren<UIPanel>();
		
		birdSprites = startScene.GetComponentsInChildren<SpriteInstance>();
		
		ResizePanel();
		
		AllowZenSwipe(Singleton<TutorialManager>.Instance.tutorialComplete);
		
		zenIconAnimation = GameObject.Find("Start Scene/Title/Zen GUI/Zen Icon").GetComponent<GuiAnimateObject>();
		zenIconTransform = GameObject.Find("Start Scene/Title/Zen GUI").transform;
		
		zenModeStartButtonScale.tweenTarget = zenIconAnimation.transform;
		
		// Zero duration makes the zen icon fully opaque at once; its first animation is then reset
		// to its start value of 0.
		TweenAlpha.Begin(zenIconAnimation.gameObject,0f,1f);
		
		zenIconAnimation.guiAnimations[0].UpdateComponents(0f);
		
		currentDragState = DragState.None;
		prevDragValue = -100f;
		controllerInZen = false;
		UICamera.hoveredObject = startButton;
		
		if ( showZenModePopup && Singleton<TutorialManager>.Instance.tutorialComplete && Singleton<StatsManager>.Instance.statsProfile.crashCount > 5 )
		{
			// Shown once per device through a PlayerPrefs flag, and only after more than 5
			// crashes.
			if ( !PlayerPrefs.HasKey("shownZenModePopup") || PlayerPrefs.GetInt("shownZenModePopup") != 1 )
			{
				Invoke("ShowZenModePopup",1.5f);
			}
		}
	}
	
	private void OnDisable()
	{
		// Stops every pending Invoke and InvokeRepeating on this component, including the delayed
		// popups and the swipe hint loop.
		CancelInvoke();
		
		if ( zenIconAnimation != null )
		{
			TweenAlpha.Begin(zenIconAnimation.gameObject,0f,0f);
		}
	}
	
	private void Update()
	{
		IdleTimerUpdate();
		ZenModeDragUpdate();
		if (Singleton<TutorialManager>.Instance.tutorialComplete && UICamera.currentScheme == UICamera.ControlScheme.Controller && !Singleton<GUIManager>.Instance.transitionsInProgress)
		{
			// Bumpers or triggers spring the panel to the zen page or back, but only when no GUI
			// transition is running.
			if(InputManager.activeDevice.RightBumper.WasPressed || InputManager.activeDevice.RightTrigger.WasPressed)
			{
				AnimateDragPanel(true);
			}
			else if(InputManager.activeDevice.LeftBumper.WasPressed || InputManager.activeDevice.LeftTrigger.WasPressed)
			{
				AnimateDragPanel(false);
			}
		}
	}
	
	private void OnApplicationPause(bool paused)
	{
		if ( !paused && UICamera.currentScheme == UICamera.ControlScheme.Controller )
		{
			UICamera.hoveredObject = startButton;
		}
	}
	
	private void IdleTimerUpdate()
	{
		idleTimer += Time.deltaTime;
		
		// Each flag flips once, so each fade starts a single tween; with the defaults the buttons
		// fade over 4 s from 15 s, and the title over 4 s from 25 s.
		if ( idleTimer >= idleFadeOutDelayUI && !uiHidden )
		{
			uiHidden = true;
			
			TweenAlpha.Begin(gameObject,4f,0f);
		}
		
		if ( idleTimer >= idleFadeOutDelayTitle && !titleHidden )
		{
			titleHidden = true;
			
			LeanTween.value(gameObject,TitleFade,1f,0f,4f);
		}
		
		// Input after the buttons have faded brings them back in 0.5 s; if the title has also
		// faded, its fade-out is cancelled and it fades back in from its current alpha.
		if ( Singleton<InputManager>.Instance.anyInput && uiHidden )
		{
			uiHidden = false;
			
			idleTimer = 0f;
			
			UITweener tween = TweenAlpha.Begin(gameObject,0.5f,1f);
			
			tween.delay = 0.1f;
			
			if ( titleHidden )
			{
				// Cancels every LeanTween on this gameObject, including a title fade-out that is
				// still running.
				LeanTween.cancel(gameObject);
				
				LeanTween.value(gameObject,TitleFade,titlePanel.alpha,1f,0.5f).setDelay(0.1f);
			}
			
			titleHidden = false;
		}
		else if ( Singleton<InputManager>.Instance.anyInput && !uiHidden )
		{
			idleTimer = 0f;
		}
	}

	private void ShowCharacterSelectPopup()
	{
		// Checked again when the delay ends, because a transition or drag may have begun in the
		// meantime; a skipped popup leaves the profile flag unset, so a later enable can try
		// again.
		if ( GameStateManager.currentGameState != GameState.TitleScreen || Singleton<GUIManager>.Instance.transitionsInProgress || currentDragState != DragState.InStandard )
		{
			return;
		}
		
		Singleton<StatsManager>.Instance.statsProfile.shownCharacterSelectPopup = 1;
		
		Singleton<PopupNotificationManager>.Instance.SpawnPopup(characterSelectPopup);
	}
	
	private void ShowZenModePopup()
	{
		if ( GameStateManager.currentGameState != GameState.TitleScreen || Singleton<GUIManager>.Instance.transitionsInProgress || currentDragState != DragState.InStandard )
		{
			return;
		}
		
		PlayerPrefs.SetInt("shownZenModePopup",1);
		
		Singleton<PopupNotificationManager>.Instance.SpawnPopup(zenModePopup);
	}
	
	private void TitleFade(float value)
	{
		// The title panel and every bird sprite found under the start scene fade together.
		titlePanel.alpha = value;
		
		for ( int i = 0; i < birdSprites.Length; i++ )
		{
			birdSprites[i].SetAlpha(value);
		}
	}
	
	public void ResizePanel()
	{
		Vector2 screenSizeUI = Singleton<GUIManager>.Instance.screenSizeUI;
		
		// The clip region spans one screen, and the panel moves horizontally behind it.
		dragPanel.baseClipRegion = new Vector4(0f,0f,screenSizeUI.x,screenSizeUI.y);
		
		// Starts on the zen page if zen mode is already active, otherwise at 0.
		dragPanelTransform.localPosition = Vector3.right * (Singleton<GameStateManager>.Instance != null && Singleton<GameStateManager>.Instance.zenModeActive ? -screenSizeUI.x * swipeDistanceScale : 0f);
		// clipOffset is kept at the negated x, so the clip window follows the moved transform and
		// stays over the screen.
		dragPanel.clipOffset = Vector2.right * -dragPanelTransform.localPosition.x;
		
		standardModeWidget.SetDimensions((int)screenSizeUI.x,(int)screenSizeUI.y);
		
		// Zeroed before resizing, then placed one swipe distance to the right, which is the spot
		// revealed when the panel moves left by the same amount.
		zenModeWidget.transform.localPosition = Vector3.zero;
		zenModeWidget.SetDimensions((int)screenSizeUI.x,(int)screenSizeUI.y);
		zenModeWidget.transform.localPosition = Vector3.right * screenSizeUI.x * swipeDistanceScale;
	}
	
	private IEnumerator UpdateAnchors()
	{
		// Waits frame by frame until transitions end and the panel is back at exactly 0, so the
		// anchors are computed from the standard page layout.
		while ( Singleton<GUIManager>.Instance.transitionsInProgress || dragPanelTransform.localPosition.x != 0f )
		{
			yield return 0;
		}
		
		UpdateStartButtonAnchors();
	}
	
	public void UpdateStartButtonAnchors()
	{
		sceneAnchorTransformLock.SetTransform();
		startButton.SendMessage("UpdateAnchors");
	}
	
	private void AllowZenSwipe(bool allowed)
	{
		// Until the tutorial is complete, the zen page, scrolling and swipe hint are all off, so
		// the panel cannot leave the standard page.
		zenModeWidget.gameObject.SetActive(allowed);
		dragPanelTransform.GetComponent<UIScrollView>().enabled = allowed;
		zenSwipeWidget.gameObject.SetActive(allowed);
	}
	
	private void ZenModeDragUpdate()
	{
		if ( currentDragState != DragState.InStandard && currentDragState != DragState.None )
		{
			// The birds are spooked on every frame while the panel is off the standard page.
			foreach ( SpriteInstance birdSprite in birdSprites ) birdSprite.GetComponent<Birds>().Spook();
		}
		
		// The panel moves left for zen, so x is negated: with width 1920 and scale 0.5, x = -480
		// gives 0.5 and x = -960 gives 1.
		float zenPosition = -dragPanelTransform.localPosition.x / (dragPanel.width * swipeDistanceScale);
		
		// Skips the rest when the panel has not moved, so alphas and states update only on motion.
		if ( zenPosition == prevDragValue )
		{
			return;
		}
		
		prevDragValue = zenPosition;
		
		titlePanel.transform.localPosition = -Vector3.right * zenPosition * titleSlideScale * swipeDistanceScale;
		
		
		if ( currentDragState == DragState.DraggingFromZen )
		{
			// Coming back from zen, the icon slides right as the position falls: 0 at position 1,
			// and zenIconSlideScale * swipeDistanceScale (10 with the defaults) at position 0.
			zenIconTransform.localPosition = Vector3.right * (zenIconSlideScale * swipeDistanceScale - zenPosition * zenIconSlideScale * swipeDistanceScale);
		}
		else
		{
			zenIconTransform.localPosition = Vector3.zero;
		}
		
		// With multiplier 2.5 the title is 0.5 at position 0.2 and 0 by 0.4; the zen page stays at
		// 0 until 0.6, is 0.5 at 0.8 and 1 at 1; the swipe hint fades three times faster and is
		// gone by about 0.13.
		float titleAlpha = Mathf.Clamp01(1f - zenPosition * fadeOutMultiplier);
		float zenAlpha = (1f - Mathf.Clamp01((1f - zenPosition) * fadeOutMultiplier));
		float zenSwipeAlpha = Mathf.Clamp01( 1f - zenPosition * fadeOutMultiplier * 3f );
		
		
		titlePanel.alpha = titleAlpha;
		standardModeWidget.alpha = titleAlpha;
		zenModeWidget.alpha = zenAlpha;
		zenSwipeWidget.alpha = zenSwipeAlpha;
		
		zenIconAnimation.guiAnimations[0].UpdateComponents(zenPosition);

		// The checks run in order. The 0.01 and 0.99 bands mark the two rest positions, so from
		// None with the panel between them, nothing changes.
		if ( Mathf.Abs(zenPosition) > 0.01f && currentDragState == DragState.InStandard )
		{
			ChangeDragState(DragState.DraggingToZen);
		}
		else if ( Mathf.Abs(zenPosition) <= 0.01f && currentDragState != DragState.InStandard )
		{
			ChangeDragState(DragState.InStandard);
		}
		else if ( zenPosition < 0.99f && currentDragState == DragState.InZen )
		{
			ChangeDragState(DragState.DraggingFromZen);
		}
		else if ( zenPosition >= 0.99f && currentDragState != DragState.InZen )
		{
			ChangeDragState(DragState.InZen);
		}
		
		if ( currentDragState == DragState.DraggingToZen || currentDragState == DragState.DraggingFromZen )
		{
			// Consumables animate only while the panel moves between pages, scaled by 1 minus the
			// position.
			Singleton<Player>.Instance.AnimateConsumables(1f - zenPosition);
		}
		
		// Halfway is where zen mode switches on or off; the strict comparisons leave exactly 0.5
		// unchanged.
		if ( zenPosition > 0.5f && !controllerInZen )
		{
			controllerInZen = true;
			Singleton<GameStateManager>.Instance.zenModeActive = true;
			if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
			{
				UICamera.hoveredObject = zenModeWidget.gameObject;
			}
		}
		else if ( zenPosition < 0.5f && controllerInZen )
		{
			controllerInZen = false;
			Singleton<GameStateManager>.Instance.zenModeActive = false;
			if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
			{
				UICamera.hoveredObject = startButton;
			}
		}
	}
	
	private void ChangeDragState( DragState newDragState )
	{
		// Repeated states are ignored, so the hint loop is not restarted.
		if ( newDragState == currentDragState )
		{
			return;
		}
		
		switch(newDragState)
		{
			
			case DragState.InStandard:
				
				CancelInvoke("PlayZenSwipeAnimation");
				if ( Singleton<TutorialManager>.Instance.tutorialComplete )
				{
					// While the panel rests on the standard page, the hint plays after 1 s and
					// then every 3 s; every other state cancels it.
					InvokeRepeating("PlayZenSwipeAnimation",1f,3f);
				}
				// Back on the standard page, the anchors refresh once the panel has settled.
				StartCoroutine(UpdateAnchors());
				break;
			case DragState.DraggingToZen:
				CancelInvoke("PlayZenSwipeAnimation");
				break;
			case DragState.DraggingFromZen:
				Singleton<Player>.Instance.SetUpConsumables(true,false);
				CancelInvoke("PlayZenSwipeAnimation");
				break;
			case DragState.InZen:
				Singleton<Player>.Instance.SetUpConsumables(false,false);
				CancelInvoke("PlayZenSwipeAnimation");
				break;
		}
		
		currentDragState = newDragState;
	}
	
	private void AnimateDragPanel(bool toZen = true)
	{
		// Springs to the same zen offset that ResizePanel uses, or back to 0.
		SpringPanel.Begin(dragPanel.gameObject, Vector3.right*(toZen ? -Singleton<GUIManager>.Instance.screenSizeUI.x*swipeDistanceScale : 0f), zenPageAnimationSpeed);
	}
	
	public void ZenModeStart()
	{
		// The first call on this component, while the message is hidden, shows the zen message
		// instead of starting; a later call fades the message and icon and enters gameplay.
		if ( !shownZenMessage && zenMessage.alpha <= 0f )
		{
			ShowZenMessage();
			
			shownZenMessage = true;
			
			if ( Singleton<AudioManager>.Instance.musicVolume > 0f )
			{
				AudioController.StopMusic(1f);
			}

			// The first time ever on this device, music volume is also set to 0.5 through the user
			// setting.
			if ( !PlayerPrefs.HasKey("shownZenModeMessage") || PlayerPrefs.GetInt("shownZenModeMessage") != 1 )
			{
				PlayerPrefs.SetInt("shownZenModeMessage",1);
				
				Singleton<AudioManager>.Instance.UserMusicVolume(0.5f);
			}
		}
		else
		{
			TweenAlpha.Begin(zenMessage.gameObject,1f,0f);
			TweenAlpha.Begin(zenIconAnimation.gameObject,Singleton<GUIManager>.Instance.defaultTransitionSpeed,0f);
			Singleton<GameStateManager>.Instance.ChangeGameState(GameState.Gameplay);
			Singleton<Player>.Instance.SetUpConsumables(false,false);
		}
	}
	
	public void ShowZenMessage()
	{
		// Snaps the panel straight to the zen page, with the clip offset matched as in
		// ResizePanel.
		dragPanelTransform.localPosition = Vector3.right * -Singleton<GUIManager>.Instance.screenSizeUI.x * swipeDistanceScale;
	    dragPanel.clipOffset = Vector2.right * -dragPanelTransform.localPosition.x;
		TweenAlpha.Begin(zenIconAnimation.gameObject,Singleton<GUIManager>.Instance.defaultTransitionSpeed,0f);
		zenMessage.alpha = 1f;
		zenMessageAnimation.PlayFirstAnimation(false);

		if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			UICamera.hoveredObject = zenMessageStartButton;
		}
	}
	
	public void OnSwipePress()
	{
		CancelInvoke("PlayZenSwipeAnimation");
		if ( Singleton<TutorialManager>.Instance.tutorialComplete )
		{
			// Replaces any running tween on the hint's second animation and drives it from its
			// current value to 1 over 0.8 s, after 0.1 s.
			LeanTween.cancel(zenSwipeAnimation.guiAnimations[1].obj);
			LeanTween.value(zenSwipeAnimation.guiAnimations[1].obj,zenSwipeAnimation.guiAnimations[1].UpdateComponents,zenSwipeAnimation.guiAnimations[1].currentAnimationValue,1f,0.8f).setDelay(0.1f);
		}
		
	}
	
	public void OnSwipeRelease()
	{
		if ( Singleton<TutorialManager>.Instance.tutorialComplete )
		{
			LeanTween.cancel(zenSwipeAnimation.guiAnimations[1].obj);
			// On release the same animation returns to 0 in 0.4 s, and the hint loop restarts.
			LeanTween.value(zenSwipeAnimation.guiAnimations[1].obj,zenSwipeAnimation.guiAnimations[1].UpdateComponents,zenSwipeAnimation.guiAnimations[1].currentAnimationValue,0f,0.4f);
			
			CancelInvoke("PlayZenSwipeAnimation");
			InvokeRepeating("PlayZenSwipeAnimation",1f,3f);
		}
	}
	
	public void OnSwipeDrag()
	{
		
	}
	
	public void OnSwipeTap()
	{
		
	}
	
	public void PlayZenSwipeAnimation()
	{
		zenSwipeAnimation.PlayFirstAnimation(false);
	}
}
