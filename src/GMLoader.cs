/*
 * Holds an assignable game manager prefab reference; Awake takes no action.
 */
using UnityEngine;

public class GMLoader : MonoBehaviour
{
    public GameObject gameManagerPrefab;

    void Awake()
    {
    }
}
