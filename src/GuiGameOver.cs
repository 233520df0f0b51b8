/*
 * Runs the game-over flow. CheckContinue either offers a revive (video ad or coins) under a
 * countdown, or shows only the message and next button. The first of ContinueConfirm or
 * ContinueCancel to run wins through selectionMade and then switches the game state. The video
 * path goes through a permission request and the static ad events, and disableUI blocks repeat
 * taps meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiGameOver : Singleton<GuiGameOver>
{
	public enum ContinueType
	{
		None,
		Helmet,
		Pickaxe,
		Android
	}

	ContinueType continueType = ContinueType.None;

	[Header("Components")]
	public GuiScreen gameOverScreen;
	public GameObject nextButton;
	public UILabel gameOverMessage;
	public GuiAnimateObject gameOverMessageAnimation;
	public LocalisedString[] gameOverMessages;

	[Header("Consumable Continue Components")]
	public GameObject consumableObject;
	public UILabel consumableMessage;
	public UILabel consumableOldValue;
	public UILabel consumableNewValue;
	public UISprite consumableSprite;
	public GameObject consumableCounter;
	public GuiAnimateObject consumableAnimations;

	[Header("Android Continue Components")]
	public GameObject androidObject;
	public GuiAnimateObject androidAnimations;
	public UILabel androidMessage;
	public UISprite androidCharacterSprite;
	public UIButton androidVideoButton;
	public UIButton androidCoinsButton;
	public UILabel androidCoinsLabel;
	public UILabel androidVideoLabel;
	public UIWidget[] buttonWidgets;
	public Collider[] buttonColliders;

	[Localize]
	[Header("Continue Message Strings")]
	public string useHelmetString;
	[Localize]
	public string usePickaxeString;
	[Localize]
	public string continueString;
	[Header("Timer")]
	public UISprite[] timerSprites;

	public float timerDuration = 5;
	public string timerTickSound = "UI Tap";
	public float timerTickPitch = 0.8f;
	
	public int tickWarningCount = 3;
	public float tickWarningDelay = 0.1f;	

	/// <summary>
	/// Reset at the start of each offer. Whichever of ContinueConfirm and ContinueCancel runs first
	/// sets it, and the other then returns at once.
	/// </summary>
	bool continueChecked = false;
	bool selectionMade = false;

	float timer;
	int timerTicks;

	bool timerActive = false;

	/// <summary>
	/// Counts Android continues taken in this run. CheckContinue offers one only while this is
	/// below 2.
	/// </summary>
	[NonSerialized] public int usedContinuesThisRun = 0;
	/// <summary>
	/// Set while a video request or ad is pending, so WatchVideo ignores repeat taps. It is cleared
	/// when the ad finishes, fails, exits or cannot be shown.
	/// </summary>
	bool disableUI = false;

	// Continue Conditions
	float minimumVideoDistance = 500;

	/// <summary>
	/// The revive offer needs more crashes than this on the profile, so at least 3 with the value
	/// 2.
	/// </summary>
	int minimumVideoCrashes = 2;

	public bool canWatchVideo
	{
		get
		{ 
			return NoodleAdManager.Instance.CanDisplayAd(); 
		}
	}

	public bool canAffordCoins
	{
		get
		{
			return Singleton<StatsManager>.Instance.statsProfile.coins >= continueCoinValue;
		}
	}

	/// <summary>
	/// Fixed price of a coin continue. canAffordCoins and SpendCoins both compare against it.
	/// </summary>
	public int continueCoinValue
	{
		get
		{
			return 1500;
		}
	}

	void OnEnable()
	{
		gameOverScreen.screenTransition.useBlur = false;
		nextButton.SetActive(false);
		consumableObject.SetActive(false);
		androidObject.SetActive(false);
		gameOverMessage.gameObject.SetActive(false);

		StartCoroutine(CheckContinue());
	}

	void Update()
	{
		// The countdown freezes while the dialog box is open. Each timer sprite's fill falls from
		// 1 toward 0 as timer / timerDuration.
		if(timerActive && timer > 0 && !Singleton<DialogBox>.Instance.gameObject.activeInHierarchy)
		{
			timer -= Time.deltaTime;

			for(int i=0; i < timerSprites.Length; i++)
				timerSprites[i].fillAmount = timer / timerDuration;

			// Example with timerDuration 5: the first frame drops timer below 5, so a tick plays
			// and timerTicks becomes 4. At 3, 2 and 1 a quieter echo follows 0.1 s later. Once
			// timer reaches 0, the else branch cancels on the next frame.
			if(timer <= timerTicks)
			{
				Singleton<AudioManager>.Instance.PlaySound(timerTickSound, 1, null, 0, timerTickPitch);
					
				if(timerTicks <= tickWarningCount && timerTicks != 0)
					Singleton<AudioManager>.Instance.PlaySound(timerTickSound, 0.7f, null, tickWarningDelay, timerTickPitch);

				timerTicks--;
			}
		}
		else if(timerActive && timer <= 0)
		{
			ContinueCancel();
		}
	}

	/// <summary>
	/// True when the player has no helmet, is sitting and TerrainManager.InChasm is false for the
	/// player's x. CheckContinue then skips its settling wait.
	/// </summary>
	bool skipContinueWait
	{
		get
		{
			return (!Singleton<Player>.Instance.helmetAvailable &&
						Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.sitting &&
					!TerrainManager.InChasm( Singleton<Player>.Instance.currentPosition.x, 10));
		}
	}

	IEnumerator CheckContinue()
	{
		// The revive offer needs at least 500 meters in this run, fewer than 2 continues used and
		// enough lifetime crashes. Otherwise the game-over message and news show at once.
		bool androidContinueAvailable = false;

		// Android ad continue
		if(Singleton<StatsManager>.Instance.currentRun.metersTravelled >= minimumVideoDistance && usedContinuesThisRun < 2 && Singleton<StatsManager>.Instance.statsProfile.crashCount > minimumVideoCrashes)
		{
			androidContinueAvailable = true;
		}
		else // Standard game over
		{
			gameOverMessage.alpha = 1;
			gameOverMessage.gameObject.SetActive(true);

			gameOverMessageAnimation.PlayFirstAnimation(false);
			
			NoodleAdManager.Instance.ShowNoodleNews();
		}

		// Waits until the player has stayed settled for 0.7 s of unscaled time in a row, either
		// crashed in a chasm or sitting with magnitude below 6. Any unsettled frame restarts the
		// 0.7 s.
		float wait = 0.7f;
		while(!skipContinueWait && wait > 0)
		{
			if(Singleton<Player>.Instance.snowboard.crashedInChasm ||
						Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.sitting && 
						Singleton<Player>.Instance.currentMagnitude < 6)
				wait -= Time.unscaledDeltaTime;
			else
				wait = 0.7f;

			yield return 0;
		}

		selectionMade = false;

		continueType = ContinueType.None;		

		consumableCounter.SetActive(false);

		if (androidContinueAvailable)
		{
			continueType = ContinueType.Android;
		}


		// Only Android can be set by this point, so this branch builds the video and coins offer.
		if(continueType != ContinueType.None)
		{
			GuiAnimation showAnim = new GuiAnimation();

			if(continueType == ContinueType.Android)
			{
				androidObject.SetActive(true);

				androidCharacterSprite.spriteName = Singleton<CharacterManager>.Instance.currentCharacterStats.badgeSpriteName;

				androidMessage.text = string.Format( Localization.Get("gameover_continue_revive_message"), Singleton<CharacterManager>.Instance.currentCharacterStats.name);

				androidVideoLabel.text = "        " + Localization.Get("gameover_continue_watch_video");
				androidCoinsLabel.text = "      " + string.Format(Localization.Get("gameover_continue_spend_coins"), continueCoinValue.ToString("n0", LocalisationManager.currentCulture));

				androidVideoButton.isEnabled = canWatchVideo;
				androidCoinsButton.isEnabled = canAffordCoins;

				// Both buttons get one width: the larger of 400 and each label's printed width
				// plus 60. Labels 320 and 380 wide give max(400, 380, 440) = 440.
				float maxButtonWidth = 400;
				float minButtonPadding = 60;

				maxButtonWidth = Mathf.Max(maxButtonWidth, androidVideoLabel.printedSize.x + minButtonPadding);
				maxButtonWidth = Mathf.Max(maxButtonWidth, androidCoinsLabel.printedSize.x + minButtonPadding);

				for(int i=0; i < buttonWidgets.Length; i++)
				{
					buttonWidgets[i].width = (int)maxButtonWidth;
				}

				androidAnimations.PlayAnimation("Reset Values");
				showAnim = androidAnimations.GetAnimation("Show");
				showAnim.Play();

				// Set the selected object
				if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
					UICamera.hoveredObject = (androidVideoButton.isEnabled ? androidVideoButton.gameObject : androidCoinsButton.gameObject);
			}

			// Starts the blur 0.2 s before Show's delay ends. The tween then drives BlurUpdate
			// from 0 to 1 and finally calls BlurComplete.
			yield return new WaitForSeconds(showAnim.delay - 0.2f);

			gameOverScreen.screenTransition.blurRequest = Singleton<CameraScript>.Instance.blur.MakeRequest(gameOverScreen.screenTransition.obj);
			LeanTween.value(gameOverScreen.screenTransition.obj, BlurUpdate, 0, 1, Singleton<GUIManager>.Instance.defaultTransitionSpeed).setUseManualTime(true).setOnComplete(BlurComplete);

			// Buttons take input only once the offer is shown. Under a controller the first
			// collider is hovered, so buttonColliders must not be empty.
			for(int i=0; i < buttonColliders.Length; i++)
				buttonColliders[i].enabled = true;

			if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
				UICamera.hoveredObject = buttonColliders[0].gameObject;

			// timerTicks truncates, so a duration of 5.5 starts ticking at 5.
			timer = timerDuration;
			timerActive = true;
			timerTicks = (int)timerDuration;		
		}
		else
		{
			nextButton.SetActive(true);
			TweenAlpha.Begin(nextButton, 0, 0);
			TweenAlpha.Begin(nextButton, 0.3f, 1);

			// Set the selected object
			if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
				UICamera.hoveredObject = nextButton.gameObject;
		}
	}

	/// <summary>
	/// Scans every entry, so with duplicate ids the last match wins. An unknown id leaves the text
	/// unchanged.
	/// </summary>
	public void SetMessage(string id)
	{
		for(int i=0; i < gameOverMessages.Length; i++)
			if(gameOverMessages[i].id == id)
				gameOverMessage.text = Localization.Get(gameOverMessages[i].text);
	}

	/// <summary>
	/// The ad and permission events are static, so these handlers must be removed here or they
	/// would keep calling into a destroyed instance.
	/// </summary>
	void OnDestroy()
	{
		NoodleAdManager.OnRewardedAdFinished -= OnAdFinished;
		NoodleAdManager.OnRewardedAdFailed -= OnAdFailed;
		NoodleAdManager.OnRewardedAdExited -= OnAdExited;
		
		NoodlePermissionGranter.PermissionRequestCallback -= StoragePermissionRequestCallback;
	}
	
	/// <summary>
	/// Runs once per request, because it unsubscribes itself first. Each ad handler is removed
	/// before being added, so repeated requests never stack duplicate subscriptions.
	/// </summary>
	public void StoragePermissionRequestCallback(bool hasPermission)
	{
		NoodlePermissionGranter.PermissionRequestCallback -= StoragePermissionRequestCallback;
		
		if(NoodleAdManager.Instance.CanDisplayAd())
		{
			NoodleAdManager.OnRewardedAdFinished -= OnAdFinished;
			NoodleAdManager.OnRewardedAdFinished += OnAdFinished;

			NoodleAdManager.OnRewardedAdFailed -= OnAdFailed;
			NoodleAdManager.OnRewardedAdFailed += OnAdFailed;
			
			NoodleAdManager.OnRewardedAdExited -= OnAdExited;
			NoodleAdManager.OnRewardedAdExited += OnAdExited;

			NoodleAdManager.Instance.DisplayAd(NoodleAdManager.AdDisplayContext.ContinueRun);
			NoodleFlurryManager.Instance.LogVideoWatchContinueRun();
		}
		else
		{
			disableUI = false;
			NoodleAdManager.Instance.ShowCantDisplayAdDialog();
		}

	}

	/// <summary>
	/// Blocks repeat taps and stops the countdown, then requests storage permission. The ad itself
	/// is shown from StoragePermissionRequestCallback.
	/// </summary>
	public void WatchVideo()
	{
		if(disableUI)
			return;

		disableUI = true;
		timerActive = false;
		
		NoodlePermissionGranter.PermissionRequestCallback -= StoragePermissionRequestCallback;
		NoodlePermissionGranter.PermissionRequestCallback += StoragePermissionRequestCallback;
		NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WriteExternalStorage);
	}

	public void OnAdExited(NoodleAdManager.AdDisplayContext context)
	{
		if(context == NoodleAdManager.AdDisplayContext.ContinueRun)
		{
			disableUI = false;
		}
	}

	public void OnAdFailed(NoodleAdManager.AdDisplayContext context)
	{
		if(context == NoodleAdManager.AdDisplayContext.ContinueRun)
		{
			disableUI = false;
			NoodleAdManager.Instance.ShowCantDisplayAdDialog();
		}
	}

	/// <summary>
	/// disableUI is cleared for any context, but the run continues only for ContinueRun ads.
	/// </summary>
	public void OnAdFinished(NoodleAdManager.AdDisplayContext context)
	{
		disableUI = false;
		
		if(context == NoodleAdManager.AdDisplayContext.ContinueRun)
		{
			Debug.Log("[GuiGameOver] NoodleAdManager OnAdFinished. Continuing Run");
			ContinueConfirm();
		}
	}

	/// <summary>
	/// Deducts continueCoinValue before confirming. When the player is short of coins, it shows the
	/// no-funds dialog with the price and current balance instead.
	/// </summary>
	public void SpendCoins()
	{
		if(canAffordCoins)
		{
			Singleton<AudioManager>.Instance.PlaySound(Singleton<ShopManager>.Instance.purchaseSound, 1, null,0,1);

			Singleton<StatsManager>.Instance.statsProfile.coins -= continueCoinValue;

			ContinueConfirm();
		}
		else
		{
			Singleton<DialogBox>.Instance.ShowDialog( DialogBox.Type.Dismiss,
													   Localization.Get(Singleton<ShopManager>.Instance.purchase_no_funds_title),
													   string.Format(Localization.Get(Singleton<ShopManager>.Instance.purchase_no_funds_msg),
													                                  continueCoinValue,
																					  Singleton<StatsManager>.Instance.statsProfile.coins.ToString("n0", LocalisationManager.currentCulture)),																	   
													   Localization.Get("dialog_dismiss_ok"),
													   "Cancel",
													   false );
		}
	}

	/// <summary>
	/// Consumable continues wait for the Change Value animation plus 1 s, and Android continues use
	/// 0.6 s. A chasm triggers a rescue after that delay; otherwise GuiGameplay counts down on its
	/// next enable. The state switches to Gameplay after the same delay.
	/// </summary>
	public void ContinueConfirm()
	{
		if(selectionMade)
			return;

		selectionMade = true;
			
		timerActive = false;
		
		for(int i=0; i < buttonColliders.Length; i++)
			buttonColliders[i].enabled = false;
		
		float delay = 0;
		
		if(continueType == ContinueType.Pickaxe || continueType == ContinueType.Helmet)
		{
			consumableAnimations.PlayAnimation("Hide Buttons");
			GuiAnimation replaceAnim = consumableAnimations.GetAnimation("Change Value");
			replaceAnim.Play();
		
			delay += replaceAnim.animationDuration + 1.0f;
			
			if(continueType == ContinueType.Pickaxe)
			{
				Singleton<Player>.Instance.pickaxeAvailable = false;
				Singleton<StatsManager>.Instance.statsProfile.pickaxes--;
		
				Singleton<Player>.Instance.Invoke("ChasmRescue", delay); 
			}
			else if(continueType == ContinueType.Helmet)
			{
				Singleton<Player>.Instance.helmetAvailable = false;
				Singleton<StatsManager>.Instance.statsProfile.helmets--;
				
				if(Singleton<Player>.Instance.inChasm)
					Singleton<Player>.Instance.Invoke("ChasmRescue", delay);
				else
					Singleton<GuiGameplay>.Instance.countdownOnEnable = true;
			}
		}
		else if(continueType == ContinueType.Android)
		{
			usedContinuesThisRun ++;

			delay = 0.6f;

			if(Singleton<Player>.Instance.inChasm)
				Singleton<Player>.Instance.Invoke("ChasmRescue", delay);
			else
				Singleton<GuiGameplay>.Instance.countdownOnEnable = true;
		}

		Singleton<GameStateManager>.Instance.StartCoroutine( Singleton<GameStateManager>.Instance.ChangeGameStateAfterDelay( GameState.Gameplay, delay) );
	}
	
	/// <summary>
	/// Hides whichever offer is showing and moves to LevelUp. Update also calls it when the timer
	/// reaches zero.
	/// </summary>
	public void ContinueCancel()
	{
		if(selectionMade)
			return;

		selectionMade = true;
			
		timerActive = false;
		
		for(int i=0; i < buttonColliders.Length; i++)
			buttonColliders[i].enabled = false;
		
		if(continueType == ContinueType.Pickaxe || continueType == ContinueType.Helmet)
		{
			consumableAnimations.PlayAnimation("Hide Buttons");
		}
		else if(continueType == ContinueType.Android)
		{
			androidAnimations.PlayAnimation("Hide");
		}

		Singleton<GameStateManager>.Instance.ChangeGameState( GameState.LevelUp, -1);
	}

	public void BlurUpdate(float value)
	{
		gameOverScreen.screenTransition.blurRequest.scale = value;
		
		if(!Singleton<CameraScript>.Instance.blur.enabled)
			Singleton<CameraScript>.Instance.blur.enabled = true;
	}
	
	/// <summary>
	/// Marks the screen transition as blurred once the fade ends, and hides the game-over message
	/// when the Android offer is shown.
	/// </summary>
	public void BlurComplete()
	{
		gameOverScreen.screenTransition.useBlur = true;

		if(continueType == ContinueType.Android)
		{
			gameOverMessage.gameObject.SetActive(false);
		}
	}
}
