// Stand-in for the Audio Toolkit's AudioController (outside library): plays nothing, keeps what plays and the music state.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one AudioController, found in the scene or else created and kept across loads; each Play
/// activates a pooled AudioObject copy until its timer ends, music gets an endless timer held in
/// static fields until stopped, and category calls do nothing.
/// </summary>
public class AudioController : MonoBehaviour
{
	public GameObject AudioObjectPrefab;

	static AudioController instance;
	static AudioObject music;
	static bool musicPaused;

	public static AudioController Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<AudioController>();
			if (instance == null)
			{
				var go = new GameObject("AudioController");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AudioController>();
			}
			return instance;
		}
	}

	static ObjectPoolController.ObjectPool Pool
	{
		get
		{
			var c = Instance;
			if (c.AudioObjectPrefab == null)
			{
				c.AudioObjectPrefab = new GameObject("AudioObject");
				c.AudioObjectPrefab.AddComponent<AudioObject>();
				c.AudioObjectPrefab.SetActive(false);
				c.AudioObjectPrefab.transform.parent = c.transform;
			}
			return ObjectPoolController._GetPool(c.AudioObjectPrefab.GetComponent<PoolableObject>());
		}
	}

	// A sound "plays" for one second of real time; music plays until it is stopped.
	public static AudioObject Play(string audioID, Transform parentObj, float volume, float delay)
	{
		var o = (AudioObject)Pool.Take();
		o.transform.parent = parentObj;
		o.transform.localPosition = Vector3.zero;
		o.audioID = audioID;
		o.volume = volume;
		o.pitch = 1;
		o.remaining = delay + 1;
		o.gameObject.SetActive(true);
		return o;
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj, float volume, float delay)
	{
		var o = Play(audioID, parentObj, volume, delay);
		o.transform.position = worldPosition;
		return o;
	}

	public static AudioObject PlayMusic(string audioID, Transform parentObj, float volume)
	{
		StopMusic();
		music = Play(audioID, parentObj, volume, 0);
		music.remaining = float.PositiveInfinity;
		return music;
	}

	static bool MusicPlaying { get { return music != null && music.gameObject.activeSelf; } }

	public static void StopMusic()
	{
		if (MusicPlaying)
			music.Stop();
		music = null;
		musicPaused = false;
	}

	public static void StopMusic(float fadeOut) { StopMusic(); }
	public static void PauseMusic(float fadeOut) { musicPaused = MusicPlaying; }
	public static void UnpauseMusic(float fadeIn) { musicPaused = false; }
	public static bool IsMusicPaused() { return musicPaused && MusicPlaying; }

	public static bool IsPlaying(string audioID)
	{
		foreach (var o in Pool._GetAllObjects(false))
		{
			if (((AudioObject)o).audioID == audioID)
				return true;
		}
		return false;
	}

	public static void Stop(string audioID)
	{
		foreach (var o in Pool._GetAllObjects(false))
		{
			if (((AudioObject)o).audioID == audioID)
				((AudioObject)o).Stop();
		}
	}

	public static void PauseCategory(string categoryName, float fadeOut) { }
	public static void UnpauseCategory(string categoryName, float fadeIn = 0) { }
	public static void SetCategoryVolume(string name, float volume) { }
}
