/*
 * Shows either the left or the right set of objects, according to a handedness value saved in
 * PlayerPrefs under prefKey.
 */
using UnityEngine;

public class GuiHandedness : MonoBehaviour 
{
	public Handedness currentHandedness;
	public enum Handedness
	{
		Left = 1,
		Right = 0
	}
	public GameObject[] left;
	public GameObject[] right;
	public string prefKey;

	public void OnEnable()
	{
		// Without a saved value, the objects keep their current active states.
		if (PlayerPrefs.HasKey(prefKey))
			SetHandedness(PlayerPrefs.GetInt(prefKey));
	}

	public void SetHandedness(int value)
	{
		currentHandedness = value == 1 ? Handedness.Right : Handedness.Left;
		for (int i = 0; i < left.Length; i++)
			left[i].SetActive(currentHandedness == Handedness.Left);
		for (int i = 0; i < right.Length; i++)
			right[i].SetActive(currentHandedness == Handedness.Right);
	}
}
