using UnityEngine;
using System.Collections;

/// <summary>
/// Photo mode screen: takes a screenshot with a flash effect, then shows the photo in a share panel
/// over a blurred background.
/// </summary>
public class GuiPhotoMode : MonoBehaviour 
{
	[Header("Components")]
	public UIPanel camButtonPanel; // Collections of ui elements that fade in and out

	public GuiAnimateObject shareAnimation;

	public UITexture photoSprite;

	public GameObject homeButton;
	public GameObject menuButton;
	
	public UIPanel cameraFlashPanel;

	[Header("Camera Flash")]
	public string flashSound = "PhotoTake";
	public float cameraFlashDuration = 1f;
	public AnimationCurve cameraFlashBrightnessCurve;
	
	[Header("Animation")]
	public float socialShowTime = 1f;
	public float socialHideTime = .5f;

    private Blur.BlurRequest blur;

	PhotoModeCamera photoModeCamera;
	
	private void OnEnable()
	{
		// A blur request is made every time the screen is enabled. TakePicture and
		// DismissSocialPanel use its scale to detect a transition.
		blur = Singleton<CameraScript>.Instance.blur.MakeRequest(gameObject);
		// Starts with the share panel hidden and the camera button fully shown.
		SocialShowUpdate(0);
		CameraFadeUpdate(1);
		
		photoModeCamera = Singleton<CameraScript>.Instance.GetComponent<PhotoModeCamera>();
		photoModeCamera.enabled = true;

		homeButton.SetActive(Singleton<GameStateManager>.Instance.zenModeActive);
		menuButton.SetActive(!Singleton<GameStateManager>.Instance.zenModeActive);
		
	}
	
	// Make sure the camera doesn't update if we leave photo mode
	private void Update()
	{
		// The camera is turned off as soon as the game leaves photo mode, even while this screen
		// is still enabled.
		if (GameStateManager.currentGameState != GameState.PhotoMode)
		{
			if (photoModeCamera.enabled)
			{
				photoModeCamera.enabled = false;
			}
		}
	}
	
	public void TakePicture()
	{
		//Abort if the panel is transitioning
		if (blur.scale > 0 && blur.scale < 1) return;
		
		//Disable panning
		PhotoModeCamera.Instance.panningEnabled = false;
		
		//Reset the panel state
		SocialShowUpdate(0);
		CameraFadeUpdate(0);

		//Take the actual photo
		StartCoroutine(TakePhoto());
	}
	
	private IEnumerator TakePhoto()
	{	
		//Raise antialiasing while taking the photo
		int currentAA = QualitySettings.antiAliasing;
		// Antialiasing is raised for the capture and put back at the end of the coroutine.
		QualitySettings.antiAliasing = 4;
		
		//Time for the canvas to update
		yield return 0;
		
		//Take the screenshot
		Singleton<SocialManager>.Instance.StartCoroutine(Singleton<SocialManager>.Instance.TakeScreenshot());
		// Waits one frame after starting the screenshot coroutine before reading cachedScreenshot;
		// this assumes the capture finishes within that frame.
		yield return 0;
			
		//Animate the flash
		Singleton<AudioManager>.Instance.PlaySound(flashSound);
		// Timing uses estimated (unscaled) time, so the tweens still run if the game is paused
		// with a time scale of 0.
		LeanTween.value(gameObject, FlashUpdate, 0f, 1f, cameraFlashDuration).setEase(cameraFlashBrightnessCurve).setUseEstimatedTime(true);
		
		//Set the sprite up
		photoSprite.mainTexture = Singleton<SocialManager>.Instance.cachedScreenshot;
		photoSprite.aspectRatio = photoSprite.mainTexture.width / (float)photoSprite.mainTexture.height;
		
		// A height of 0 combined with the aspect ratio lets NGUI work out the height from the
		// fixed width.
		photoSprite.SetDimensions(photoSprite.width, 0);
		
		//Resize and reposition animated components
		shareAnimation.GetComponentInChildren<UITable>().Reposition();
		
		//Animate the panel
		LeanTween.value(gameObject, SocialShowUpdate, 0f, 1f, socialShowTime).setDelay(0.05f).setUseEstimatedTime(true);			
		
		QualitySettings.antiAliasing = currentAA;
	}
	
	public void DismissSocialPanel()
	{
		//Abort if the panel is transitioning
        if (blur.scale > 0 && blur.scale < 1) return;
		
		//Animate the panel
		LeanTween.value(gameObject, SocialHideUpdate, 1f, 0f, socialHideTime).setUseEstimatedTime(true);
		LeanTween.value(gameObject, CameraFadeUpdate, 0f, 1f, socialHideTime).setUseEstimatedTime(true);
		
		//allow return to panning mode
		PhotoModeCamera.Instance.panningEnabled = true;
	}
	
	private void FlashUpdate(float alpha)
	{
		cameraFlashPanel.alpha = alpha;
	}
	
	private void SocialShowUpdate(float value)
	{
		SocialUpdate(value, true);
	}

	private void SocialHideUpdate(float value)
	{
		SocialUpdate(value, false);
	}

	private void SocialUpdate(float value, bool show = true)
	{
		// Animation 0 shows the share panel and animation 1 hides it. The same value also drives
		// the blur amount.
		shareAnimation.guiAnimations[show ? 0 : 1].UpdateComponents(value);
		blur.scale = value;
        
		if ((value > 0) && (!Singleton<CameraScript>.Instance.blur.enabled)) 
		{
            Singleton<CameraScript>.Instance.blur.enabled = true;
		}
	}

	// Fade camera click back into the screen
	private void CameraFadeUpdate(float value)
	{
		// The button panel is deactivated when fully faded out, so it takes no input.
		NGUITools.SetActive(camButtonPanel.gameObject, value > 0);
		camButtonPanel.alpha = LeanTween.easeInOutQuad(0,1,value);
	}
	
}
