// Stand-in for the publisher's Android permission helper NoodlePermissionGranter (outside library): every request is granted on the next frame.
using System;
using System.Collections;
using UnityEngine;

public class NoodlePermissionGranter : MonoBehaviour
{
	public enum NoodleAndroidPermission { WriteExternalStorage }

	public static event Action<bool> PermissionRequestCallback;

	static NoodlePermissionGranter runner;

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		if (runner == null)
		{
			var go = new GameObject("NoodlePermissionGranter");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<NoodlePermissionGranter>();
		}
		runner.StartCoroutine(Answer());
	}

	static IEnumerator Answer()
	{
		yield return null;
		if (PermissionRequestCallback != null) PermissionRequestCallback(true);
	}
}
