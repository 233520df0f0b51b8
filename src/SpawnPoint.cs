/*
 * Spawns one pooled item at its own position once it is active and, if a planting script is set,
 * planted.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public Item.Selector item;

	public PlantOnTerrain plantScript;

    public Vector3 rotationOffset;

	Transform thisTrans;
	bool spawned;

	void OnDisable ()
	{
        // Clearing the flag lets the point spawn again the next time it is enabled.
        spawned = false;
	}

    void FixedUpdate()
    {

        if (!spawned)
            Spawn();
	}

	void Spawn ()
	{
		if (spawned)
			return;

		if (plantScript != null && plantScript.planted == false)
			return;

        // The flag is set before the ItemOK check, so a rejected item is not retried until the
        // point is disabled and enabled again.
        spawned = true;

        if (thisTrans == null)
			thisTrans = transform;

        // A prefab index of -1 picks a random prefab of the item.
        var itemPrefabIndex = (item.prefab == -1) ? ItemManager.Instance.terrainItems[item.index].randomPrefabIndex : item.prefab;

        if (ItemManager.Instance.ItemOK(item.index)) {
            ItemPoolManager.Instance.SpawnItem(item.index, itemPrefabIndex, thisTrans.position, Quaternion.Euler(rotationOffset));
        }
	}
}
