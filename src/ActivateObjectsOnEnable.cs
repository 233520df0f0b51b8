/*
 * Turns on every object in the list each time this component is enabled.
 */
using UnityEngine;

public class ActivateObjectsOnEnable : MonoBehaviour
{
	public GameObject[] objects;

	private void OnEnable()
	{
		for (int i = 0; i < objects.Length; ++i)
			objects[i].SetActive(true);
	}
}
