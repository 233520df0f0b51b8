using Prime31;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Reporting;

public class SocialManager : Singleton<SocialManager>
{
	public enum Service
	{
		Twitter,
		Facebook
	}
	
	public enum Context
	{
		EndOfRun,
		GameComplete,
		Photo
	}

	// localized strings
	[Localize] public string errorTwitterNoSupport;
	[Localize] public string errorTwitterSignIn;
	[Localize] public string errorFacebook;
	
	[Header("Localised Strings")]
	[Localize] public string shareString = "I scored {0} points with {1} in Alto's Adventure!";
	[Localize] public string shareStringHighScore = "I set a new high score of {0} points with {1} in Alto's Adventure!";
	[Localize] public string shareStringGameComplete = "I completed all the goals in Alto's Adventure!";
	[Localize] public string shareStringPhoto = "I took this photo in Alto's Adventure!";
	[Localize] public string pleaseWaitString = "Please Wait";

	[Header("App Store Link")]
	public string shareLink = "http://play.google.com/store/apps/details?id=com.zalmevel.altosadventure";

	[Header("Share Paths")]
	public string screenshotScorePath = "altoscore.png";
	public string screenshotGameCompletePath = "altocomplete.png";
	public string screenshotPhotoPath = "altophoto.png";
	
	// screenshot variables
	private bool sharePrepared;
	private bool hasPermissionToTakeScreenshot;
	private bool waitingOnPermissionRequest;
	
	public Texture2D cachedScreenshot;
	private string cachedShareString;
	[System.NonSerialized] public bool isHighScore = false;

	[System.Serializable]
	public class ShareMessageCondition
	{
		public string name;
		[Localize] public string message;
		public Condition[] conditions;
	}
	public ShareMessageCondition[] shareMessageConditions;

	private bool sharingEnabled { get { return true; } }

	private string screenshotScorePathFull { get { return string.Format("{0}/{1}", "/mnt/sdcard", screenshotScorePath); } }
	private string screenshotGameCompletePathFull { get { return string.Format("{0}/{1}", "/mnt/sdcard", screenshotGameCompletePath); } }
	private string screenshotPhotoPathFull { get { return string.Format("{0}/{1}", "/mnt/sdcard", screenshotPhotoPath); } }
	
	
	private void OnLevelWasLoaded(int level)
	{
		if(!sharingEnabled)
			return;
		
		// delete the end of run screenshot
		File.Delete(screenshotScorePathFull);
		sharePrepared = false;
	}
	
	/* ------------------------------------------------------------
	 * ---------------- Screenshot Write & Share ------------------
	 * -------------------------------------------------------------
	 */
	public IEnumerator WriteAndShare(Context context, Vector2 buttonPos = default(Vector2))
	{
		if(!sharingEnabled)
			yield break;

		if(!hasPermissionToTakeScreenshot)
		{
			#if UNITY_ANDROID
			yield return StartCoroutine("GetPermission");

			if(!hasPermissionToTakeScreenshot)
				yield break;
			#endif
		}

		Debug.Log("[Social] sharing with context: " + context);

		if(context == Context.GameComplete)
		{
			cachedScreenshot = GetGameCompleteImage();
		}
		
		string share_str = context == Context.Photo ? GetShareMessage() : GetDefaultShareString(context);
		string shot_path = GetFullScreenshotPath(context);
		
		SaveTextureToFile(cachedScreenshot, shot_path);
		yield return StartCoroutine(WaitForImage(shot_path));

		Share(share_str, shot_path, shareLink, buttonPos);
	}
	
	public IEnumerator WriteAndSave(Context context)
	{
		if(!sharingEnabled)
			yield break;

		if(!hasPermissionToTakeScreenshot)
		{
			#if UNITY_ANDROID
			yield return StartCoroutine("GetPermission");

			if(!hasPermissionToTakeScreenshot)
				yield break;
			#endif
		}

		Debug.Log("[Social] Saving to Camera Roll with context: " + context);

		string shot_path = GetFullScreenshotPath(context);
		SaveTextureToFile(cachedScreenshot, shot_path);
		EtceteraAndroid.showToast("Saved screenshot to " + shot_path, false);
		yield return StartCoroutine(WaitForImage(shot_path));

		SaveScreenshot(shot_path);
	}

	#pragma warning disable
	public void Share(string text, string path, string url, Vector2 buttonPos = default(Vector2))
	{
		#if UNITY_ANDROID
		Debug.Log("[SocialManager] shareImageWithNativeShareIntent(" + path + ")");
		EtceteraAndroid.shareImageWithNativeShareIntent(path, text);
		#endif
	}

	public void SaveScreenshot(string path)
	{
	}
	#pragma warning restore

	public IEnumerator TakeScreenshot()
	{
		yield return new WaitForEndOfFrame();
		
		cachedScreenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false, true);
		cachedScreenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		cachedScreenshot.Apply();

		Debug.Log("[Social] Screenshot taken to SocialManager.cachedScreenshot");
		System.GC.Collect();
	}

	public IEnumerator PrepareEndOfRunShare()
	{
		// call this to link the highscore with the screen shot and the tweet
		// will have to call this again if a player switches pages
		// only has to call this when a player getting to this screen shows the first time
		if(!sharingEnabled || sharePrepared)
			yield break;
		
		Debug.Log("[Social] Preparing end of run share");
		
		// take a screenshot now and store it
		cachedShareString = string.Format(Localization.Get(isHighScore ? shareStringHighScore : shareString, false),
			StatsManager.Instance.currentRun.totalScore.ToString("n0", LocalisationManager.currentCulture),
			CharacterManager.Instance.currentCharacter.ToString());

		yield return 0;

		while(GUIManager.Instance.transitionsInProgress || Player.Instance.speedScale > 0f)
			yield return 0;

		StartCoroutine(TakeScreenshot());
		sharePrepared = true;
	}

	private Texture2D GetGameCompleteImage()
	{
		if(!sharingEnabled)
			return null;


		// the prebuilt image is loaded every time, as the caller writes it over any earlier file
		Texture2D completeImage = Resources.Load("AssetPackages/Android/altocomplete") as Texture2D;
		if(!File.Exists(screenshotGameCompletePathFull))
		{
			Debug.Log("[Social] Saving complete image");
		}

		return completeImage;
	}

	private string GetShareMessage()
	{
		List<ShareMessageCondition> conditionsMet = new List<ShareMessageCondition>();

		for(int j = 0; j < shareMessageConditions.Length; j ++)
		{
			if(Condition.ConditionsMet(shareMessageConditions[j].conditions))
			{
				conditionsMet.Add(shareMessageConditions[j]);
			}
		}

		// if this is still 0, default to shareTextPhoto, else randomize between all conditions
		string shareKey = conditionsMet.Count <= 0 ? shareStringPhoto : conditionsMet.Count == 1 ? conditionsMet[0].message : conditionsMet[Random.Range(0,conditionsMet.Count)].message;
		
		return Localization.Get(shareKey, false);
	}

	private IEnumerator GetPermission()
	{
		hasPermissionToTakeScreenshot = false;
		waitingOnPermissionRequest = true;

		NoodlePermissionGranter.PermissionRequestCallback -= WriteExternalStoragePermissionRequestCallback;
		NoodlePermissionGranter.PermissionRequestCallback += WriteExternalStoragePermissionRequestCallback;
		NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WriteExternalStorage);
		
		while(waitingOnPermissionRequest)
			yield return 0;

		Debug.Log("[SocialManager] Permission Given:" + hasPermissionToTakeScreenshot);
	}
	

	private void WriteExternalStoragePermissionRequestCallback(bool permissionGranted)
	{
        Debug.Log("[SocialManager] WriteEdxternalStoragePermissionRequestCallback" + permissionGranted);
		
        waitingOnPermissionRequest = false;
		hasPermissionToTakeScreenshot = permissionGranted;
	}
	
	private void SaveTextureToFile(Texture2D texture, string fileName) {
		if(File.Exists(fileName))
		{
			File.Delete(fileName);
		}

		var bytes = texture.EncodeToPNG();
		var file = File.Open(fileName, FileMode.Create);
		var binary = new BinaryWriter(file);
		binary.Write(bytes);
		file.Close();
	}
	
	private IEnumerator WaitForImage(string path)
	{
		Debug.Log("[Social] Waiting for image: " + path);

		float timeout = 3f;

		while(IsFileLocked(path))
		{
			timeout -= Time.unscaledDeltaTime;

			if(timeout <= 0f)
				yield break;

			yield return 0;
		}
	}

	private bool IsFileLocked(string filePath)
	{
		if(!File.Exists(filePath))
			return true;

		FileInfo file = new FileInfo(filePath);
		FileStream stream = null;
		
		try
		{
			stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
		}
		catch (IOException e)
		{
			Debug.Log(e);
			
			//the file is unavailable because it is:
			//still being written to
			//or being processed by another thread
			//or does not exist (has already been processed)
			return true;
		}
		finally
		{
			if (stream != null)
				stream.Close();
		}
		
		//file is not locked
		return false;
	}

	private string GetLocalScreenshotPath(SocialManager.Context context)
	{
		switch (context)
		{
			case Context.EndOfRun:
			default:
				return screenshotScorePath;
			case Context.GameComplete:
				return screenshotGameCompletePath;
			case Context.Photo:
				return screenshotPhotoPath;
		}
	}

	private string GetFullScreenshotPath(SocialManager.Context context)
	{
		switch (context)
		{
		        case Context.EndOfRun:
		        default:
			        return screenshotScorePathFull;
		        case Context.GameComplete:
			        return screenshotGameCompletePathFull;
		        case Context.Photo:
			        return screenshotPhotoPathFull;
		}
	}

	private string GetDefaultShareString(SocialManager.Context context)
	{
		switch (context)
		{
			case Context.EndOfRun:
			default:
				return cachedShareString;
			case Context.GameComplete:
				return Localization.Get(shareStringGameComplete, false);
			case Context.Photo:
				return Localization.Get(shareStringPhoto, false);
		}
	}
}
