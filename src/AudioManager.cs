/*
 * Wraps AudioController with user-set music and sound levels kept in PlayerPrefs. Levels are
 * stored at twice the slider value, the public getters multiply by volumeModifier, and the mixer
 * categories receive half the stored value, so the category always matches the slider. Gameplay
 * music starts from the player's landing event, picks its track by zen mode, and can be paused,
 * resumed or dimmed with a tween. The class also reparents pooled audio objects and plays a
 * repeated bell sound on an unscaled-time coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
	public float soundVolume {
		get {
			// Reads the stored level times volumeModifier. For example, a stored 1 with modifier 2
			// reads as 2.
			return _soundVolume * volumeModifier;
		}
		set {
			_soundVolume = value;
		}
	}
	public float musicVolume {
		get {
			return _musicVolume * volumeModifier;
		}
		set {
			_musicVolume = value;
		}
	}
	public float _musicVolume = 1f;
	public float _soundVolume = 1f;
	[NonSerialized]
	public bool soundPaused;
	[NonSerialized]
	public bool musicStarted;
	public Transform activeTrans;
	private GameObject thisObj;
	private Transform inactiveTrans;
	/// <summary>
	/// Multiplies every play volume and every getter result. It does not scale the category
	/// volumes.
	/// </summary>
	public float volumeModifier = 2.0f;
	/// <summary>
	/// The factor applied on top of the music category volume. The DimMusicVolume tween animates
	/// it, and it starts at 1, meaning not dimmed.
	/// </summary>
	private float pauseVolumeDim = 1f;
	private string currentGameplayMusic
	{
		get {
			return GameStateManager.Instance.zenModeActive ? "ZenMusic" : "GameMusic";
		}
	}

	private float prevMusicValue;
	private float prevSoundValue;

	/// <summary>
	/// For each channel, reads the float key first, then the integer key, and otherwise defaults to
	/// 1. The category is then set to half the stored level.
	/// </summary>
	void Awake()
	{
		if (PlayerPrefs.HasKey("Audio.musicVolume")) {
			musicVolume = PlayerPrefs.GetFloat("Audio.musicVolume");
		} else if (PlayerPrefs.HasKey("Audio.musicOn")) {
			musicVolume = PlayerPrefs.GetInt("Audio.musicOn");
		} else {
			musicVolume = 1f;
		}
		AudioController.SetCategoryVolume("MUSIC", _musicVolume / 2.0f);

		if (PlayerPrefs.HasKey("Audio.soundVolume")) {
			soundVolume = PlayerPrefs.GetFloat("Audio.soundVolume");
		} else if (PlayerPrefs.HasKey("Audio.soundOn")) {
			soundVolume = PlayerPrefs.GetInt("Audio.soundOn");
		} else {
			soundVolume = 1f;
		}
		AudioController.SetCategoryVolume("SFX", _soundVolume / 2.0f);
	}

	#region Initialization
	void OnEnable()
	{
		Player.landingEvent += StartMusic;
	}

	void OnDisable()
	{
		Player.landingEvent -= StartMusic;
	}

	void Start()
	{
		thisObj = gameObject;
	}
	#endregion

	#region Sounds
	public AudioObject PlaySound(string audioID, float volume = 1, Transform parentTrans = null, float delay = 0, float pitch = 1)
	{
		// Only the requested volume is tested. The user's sound level reaches the sound through
		// the SFX category volume set in Awake and UserSoundVolume.
		volume *= volumeModifier;
		AudioObject audioSource = null;
		if (volume > 0)
		{
			if (parentTrans != null)
			{
				audioSource = AudioController.Play(audioID, parentTrans, volume, delay);
			}
			else
			{
				// Sounds with no parent given are attached to activeTrans.
				audioSource = AudioController.Play(audioID, activeTrans, volume, delay);
			}
			if (audioSource != null)
			{
				audioSource.pitch = pitch;
			}
		}
		return audioSource;
	}

	public AudioObject PlaySound(string audioID, Vector3 worldPosition)
	{
		// Unlike the other overload, this one is skipped entirely when the user's sound level is
		// 0.
		if (soundVolume > 0)
		{
			return AudioController.Play(audioID, worldPosition, activeTrans, volumeModifier, 0.0f);
		}
		return null;
	}

	public void StopSound(string audioID)
	{
		AudioController.Stop(audioID);
	}
	#endregion

	#region Music
	/// <summary>
	/// Subscribed to Player.landingEvent. musicStarted makes it act only once while the flag stays
	/// set, and a paused track is resumed rather than restarted.
	/// </summary>
	public void StartMusic()
	{
		if (GameStateManager.currentGameState == GameState.Gameplay && !musicStarted && !TutorialManager.Instance.tutorialActive)
		{
			musicStarted = true;
			if (musicVolume > 0)
			{
				if (AudioController.IsMusicPaused())
				{
					AudioController.UnpauseMusic(0.2f);
				}
				else
				{
					AudioController.PlayMusic(currentGameplayMusic, activeTrans, volumeModifier);
				}
			}
		}
	}

	public void PlayMusic(string name, float volume = 1)
	{
		if (musicVolume > 0)
		{
			AudioController.PlayMusic(name, activeTrans, volume * volumeModifier);
		}
	}

	/// <summary>
	/// Pausing happens only if music isn't already paused. Resuming first unpauses a paused track,
	/// else starts the current gameplay track if it isn't playing. Nothing is resumed while the
	/// music level is 0.
	/// </summary>
	public void PauseGameplayMusic(bool pause)
	{
		if (pause && !AudioController.IsMusicPaused())
		{
			AudioController.PauseMusic(0.2f);
		}
		else if (!pause && musicVolume > 0)
		{
			if (AudioController.IsMusicPaused())
			{
				Debug.Log("[Audio] Pause Gameplay Music : " + pause);
				// track started, but paused
				AudioController.UnpauseMusic(0.2f);
			}
			else if (!AudioController.IsPlaying(currentGameplayMusic))
			{
				Debug.Log("[Audio] start music");
				AudioController.PlayMusic(currentGameplayMusic, activeTrans, volumeModifier);
			}
		}
	}

	/// <summary>
	/// soundPaused records the last request, so repeated calls with the same state don't pause or
	/// unpause twice.
	/// </summary>
	public void PauseSound(bool state)
	{
		if (state == true && soundPaused == false)
		{
			AudioController.PauseCategory("SFX", 0.0f);
		}
		else if (state == false && soundPaused == true)
		{
			AudioController.UnpauseCategory("SFX", 0.0f);
		}
		soundPaused = state;
	}
	#endregion

	#region User input, Audio Settings
	/// <summary>
	/// Ignores repeats of the last value and NaN. Example: a slider value of 0.5 sets the category
	/// to 0.5 × pauseVolumeDim and stores 1.0. A value of 0 pauses the music; a positive value
	/// resumes it only if gameplay music has already started.
	/// </summary>
	public void UserMusicVolume(float value)
	{
		if (value == prevMusicValue || float.IsNaN(value)) {
			return;
		}
		prevMusicValue = value;
		AudioController.SetCategoryVolume("MUSIC", value * pauseVolumeDim);
		value *= 2;
		PlayerPrefs.SetFloat("Audio.musicVolume", value);
		
		musicVolume = value;
		if (value <= 0)
			PauseGameplayMusic(true);
		else if (value > 0 && musicStarted)
			PauseGameplayMusic(false);
		AudioController.Play("UI Tap", Vector3.zero, activeTrans, value, 0.0f);
	}

	/// <summary>
	/// Same duplicate and NaN guard as the music handler. The category gets the raw slider value
	/// and PlayerPrefs gets twice that.
	/// </summary>
	public void UserSoundVolume(float value)
	{
		if (value == prevSoundValue || float.IsNaN(value)) {
			return;
		}
		prevSoundValue = value;
		AudioController.SetCategoryVolume("SFX", value);
		value *= 2;
		PlayerPrefs.SetFloat("Audio.soundVolume", value);

		soundVolume = value;
		PlaySound("UI Tap");
	}
	public void DimMusicVolume(float targetVolume, float fadeTime)
	{
		// The tween runs from the current dim factor to the target and ignores time scale, so it
		// still fades while the game is paused at timeScale 0.
		LeanTween.value(thisObj, MusicVolumeUpdate, pauseVolumeDim, targetVolume, fadeTime).setEase(LeanTweenType.easeInOutQuad).setIgnoreTimeScale(true);
	}

	void MusicVolumeUpdate(float value)
	{
		pauseVolumeDim = value;
		AudioController.SetCategoryVolume("MUSIC", (_musicVolume / 2.0f) * pauseVolumeDim);
	}
	#endregion

	/// <summary>
	/// Must be called before RepoolAudioObjects, which parents inactive objects to this transform.
	/// </summary>
	public void RegisterPoolParent(Transform transformToRegister)
	{
		inactiveTrans = transformToRegister;
		inactiveTrans.parent = transform;
		transformToRegister.gameObject.name = "Inactive";
	}

	/// <summary>
	/// Enabled pooled audio objects move under activeTrans and disabled ones under the registered
	/// inactive parent.
	/// </summary>
	public void RepoolAudioObjects()
	{
		ObjectPoolController.ObjectPool objectPool = ObjectPoolController._GetPool(AudioController.Instance.AudioObjectPrefab.GetComponent<PoolableObject>());
		PoolableObject[] currentActivePoolableObjects = objectPool._GetAllObjects(true);
		for (int i = 0; i < currentActivePoolableObjects.Length; i++)
		{
			if (currentActivePoolableObjects[i].isActiveAndEnabled)
			{
				currentActivePoolableObjects[i].transform.parent = activeTrans;
			}
			else
			{
				currentActivePoolableObjects[i].transform.parent = inactiveTrans;
			}
		}
	}

	bool bellRinging;
	/// <summary>
	/// bellRinging makes overlapping calls exit at once. The waits use real time, so they run
	/// during a pause. Example: count 3 with delay 0.5 plays at 0, 0.5 and 1.0 s and clears the
	/// flag at about 1.5 s.
	/// </summary>
	public IEnumerator RingBell(int count, string sound, float volume, float delay)
	{
		if (bellRinging)
			yield break;

		bellRinging = true;
		for (int i = 0; i < count; i++) {
			PlaySound(sound, volume);
			float wait = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < wait) {
				yield return null;
			}
		}
		bellRinging = false;
	}
}
