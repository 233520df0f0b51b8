/*
 * Describes one manager object to spawn. Spawn returns early when the current platform is excluded
 * or an instance already exists, instantiates the prefab only in play mode, then parents it under
 * the GameManager transform with an identity local transform. Destroy removes the instance in play
 * mode only.
 */
using UnityEngine;
using System;

/// <summary>
/// Represents an object that needs to be spawned for manager.
/// </summary>
[System.Serializable]
public class ManagerPrefab
{
	public GameObject prefab;
	public GameObject instance;
	[Mask]
	public Platform platforms = Platform.ALL;

	virtual public Transform parent
	{
		get
		{
            return Singleton<GameManager>.Instance.transform;
		}
	}

	public void Spawn()
	{
		if (!PlatformManager.IncludesCurrentPlatform(platforms))
		{
			return;
		}

		if (instance != null)
		{
			Debug.LogWarning(string.Format("Instance of manager prefab '{0}' already exists in scene", instance.name), instance);
			return;
		}

		if (Application.isPlaying)
		{
			instance = GameObject.Instantiate(prefab) as GameObject;
            instance.name = prefab.name;
		}
		// In edit mode nothing is instantiated, so with no existing instance Spawn always returns
		// here.
		if (instance == null)
		{
			return;
		}
		instance.transform.parent = parent;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = Vector3.one;
	}

	public void Destroy(bool withSave = false)
	{
		if (Application.isPlaying)
		{
            GameObject.Destroy(instance);
		}
	}
}
