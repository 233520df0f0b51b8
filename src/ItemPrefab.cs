/*
 * Lets a prefab set how many instances its pool pre-creates.
 */
using UnityEngine;

public class ItemPrefab : MonoBehaviour
{
    public int initPoolSize;
}
