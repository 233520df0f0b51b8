/*
 * Keeps reusable GameObject instances per prefab so terrain items are recycled instead of being
 * created and destroyed. Start builds pools for every terrain item and every zone replacement
 * item. Spawn requests come either directly or through the readyToSpawn queue, which Update drains
 * a few per frame. Each request goes through Spawn, which reactivates an inactive instance or
 * grows the pool. Spawned objects are tracked in visibleItems, and RemoveItemsBehindPoint
 * deactivates the ones lying left of a given x, which frees them for reuse.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ItemPoolManager : Singleton<ItemPoolManager>
{
    [Serializable]
    public class ItemPool
    {
        public string name;
        public GameObject prefab;
        /// <summary>
        /// Count of instances created for this pool; InstantiateObject also uses it as the numeric
        /// suffix of each new instance's name.
        /// </summary>
        public int poolSize;
        /// <summary>
        /// Scene object under the manager that every instance of this prefab is parented to.
        /// </summary>
        public GameObject parent;
        public List<GameObject> instances = new List<GameObject>();
    }

	[NonSerialized]
	private List<GameObject> visibleItems = new List<GameObject>();
	[NonSerialized]
	public List<ItemToSpawn> readyToSpawn = new List<ItemToSpawn>();

	public bool		disableAutoItemRemoval;
	/// <summary>
	/// Upper bound on queued spawns per Update; with 2 and a queue of 5, the queue empties over
	/// three frames (2, 2, 1).
	/// </summary>
	public int		spawnPerFrame = 2;

    public int      defaultPoolSize = 5;

    public List<ItemPool> itemPools = new List<ItemPool>();

    void Start()
    {
        // Pools are prepared before play so the first spawns reuse pre-made instances instead of
        // instantiating.
        for (int i = 0; i < ItemManager.Instance.terrainItems.Length; i++)
        {
            CreateItemPool(ItemManager.Instance.terrainItems[i]);
        }

        for (int i = 0; i < ItemZoneManager.Instance.itemZones.Length; i++)
        {
            for (int j = 0; j < ItemZoneManager.Instance.itemZones[i].modifications.Length; j++)
            {
                // Replace modifications bring in items that are not in terrainItems, so their
                // prefabs need pools too.
                if (ItemZoneManager.Instance.itemZones[i].modifications[j].mode == ItemZone.ItemModifier.Mode.Replace)
                {
                    CreateItemPool(ItemZoneManager.Instance.itemZones[i].modifications[j].newItem);
                }
            }
        }

        //clear out a memory
        System.GC.Collect();
    }

	void Update ()
	{
		for (int i=0; i<spawnPerFrame; i++)
		{
			if (readyToSpawn.Count > 0)
			{
				SpawnItem(readyToSpawn[0]);
				readyToSpawn.RemoveAt(0);
			}
		}
	}

    private void CreateItemPool(Item item)
    {
        // item.pools is filled parallel to item.prefabs, so pools[i] serves prefabs[i]; items that
        // share a prefab get the same pool object.
        item.pools = new ItemPool[item.prefabs.Length];

        for (int i = 0; i < item.prefabs.Length; i++)
        {
            ItemPool pool = GetExistingPool(item.prefabs[i].prefab);

            if (pool == null)
                pool = CreatePrefabPool(item.prefabs[i].prefab);

            item.pools[i] = pool;
        }
    }

    private ItemPool CreatePrefabPool(GameObject prefab)
    {
        ItemPool pool = new ItemPool();
        pool.prefab = prefab;
        pool.name = prefab.name;
        pool.parent = new GameObject(prefab.name + "_pool");
        pool.parent.transform.parent = transform;

        var itemPrefab = prefab.GetComponent<ItemPrefab>();
        // A prefab can set its own starting count through an ItemPrefab component; otherwise
        // defaultPoolSize is used.
        int initPoolSize = itemPrefab != null ? itemPrefab.initPoolSize : defaultPoolSize;
        for (int i = 0; i < initPoolSize; i++)
        {
            // Pre-made instances start inactive, which is what marks them as free for Spawn.
            InstantiateObject(pool, false, Vector3.zero, Quaternion.identity);
        }

        itemPools.Add(pool);

        return pool;
    }

    private ItemPool GetExistingPool(GameObject searchPrefab)
    {
        ItemPool pool = null;
        for (int i = 0; i < itemPools.Count; i++)
        {
            // Prefabs are matched by reference; null is returned when no pool holds the prefab.
            if (itemPools[i].prefab == searchPrefab)
                pool = itemPools[i];
        }

        return pool;
    }

	public GameObject SpawnItem ( int itemIndex, Vector3 position )
	{
        // Uses the item's first prefab and identity rotation.
        return SpawnItem(ItemManager.Instance.terrainItems[itemIndex].prefabs[0].prefab, position, Quaternion.identity);
	}

    public GameObject SpawnItem(int itemIndex, int prefabIndex, Vector3 position, Quaternion angle, bool spread = false, bool ignoreRotation = false, bool addToVisibleList = true)
    {
        return SpawnItem(ItemManager.Instance.terrainItems[itemIndex].prefabs[prefabIndex].prefab, position, angle, spread, ignoreRotation, addToVisibleList);
	}

    public GameObject SpawnItem ( GameObject prefabToSpawn, Vector3 position, Quaternion angle, bool spread = false, bool ignoreRotation = false, bool addToVisibleList = true)
	{
	    return Spawn(prefabToSpawn, position, angle, ignoreRotation, addToVisibleList);
	}

	public GameObject SpawnItem (ItemToSpawn itemToSpawn)
	{
        // The rotation rule is read from the global terrain item at itemIndex, while the prefab
        // comes from the zone's item list at the same index.
        var ignoreRotation = ItemManager.Instance.terrainItems[itemToSpawn.itemIndex].rotateType == Item.RotateType.ControlsOwnRotation;
        var zoneItems = ItemManager.Instance.ZoneItems(itemToSpawn.zoneIndex);
        var prefabToSpawn = zoneItems[itemToSpawn.itemIndex].prefabs[itemToSpawn.prefabIndex].prefab;

        //action
        return Spawn(prefabToSpawn, itemToSpawn.position, itemToSpawn.rotation, ignoreRotation, !zoneItems[itemToSpawn.itemIndex].dontAutoHide);
	}

	private GameObject Spawn (GameObject prefabToSpawn, Vector3 position, Quaternion angle, bool ignoreRotation = false, bool addToVisibleList = true)
	{
		GameObject objectToSpawn = null;

        ItemPool pool = GetExistingPool(prefabToSpawn);

        if (pool == null)
            pool = CreatePrefabPool(prefabToSpawn);

		bool foundGameobject = false;
		for (int j = 0, count = pool.instances.Count; j < count; j++)
		{
			// An inactive instance is free; once one is found the flag makes later inactive ones
			// be passed over, so the first free instance in list order is used.
			if (!pool.instances[j].gameObject.activeSelf && !foundGameobject)
			{
				foundGameobject = true;
				var outputObject = pool.instances[j].gameObject;
				outputObject.transform.position = position;
                outputObject.SetActive(true);

                // With ignoreRotation a reused instance keeps whatever rotation it already had.
                if (!ignoreRotation)
                {
                    outputObject.transform.rotation = angle;
                }

                if (addToVisibleList)
                    AddToVisibleItems(outputObject);

				objectToSpawn = outputObject;
			}
		}

		if (!foundGameobject)
		{
            // No free instance: the pool grows by one active instance, so a pool never shrinks.
            objectToSpawn = InstantiateObject(pool, true, position, angle, ignoreRotation, addToVisibleList);
		}

		return objectToSpawn;
	}

    GameObject InstantiateObject(ItemPool pool, bool makeActive, Vector3 position, Quaternion angle, bool ignoreRotation = false, bool addToVisibleList = true)
    {
        // With ignoreRotation a new instance takes the manager's own rotation instead of the
        // requested angle.
        var rotation = ignoreRotation ? transform.rotation : angle;

        var outputObject = Instantiate(pool.prefab, position, rotation) as GameObject;
        outputObject.transform.parent = pool.parent.transform;
        // poolSize is read before the increment below, so instances are numbered from 0 in
        // creation order; a prefab named Rock gives Rock_0, Rock_1 and so on.
        outputObject.name = pool.prefab.name + "_" + pool.poolSize;
        pool.instances.Add(outputObject);

        pool.poolSize++;

        if (makeActive)
        {
            outputObject.SetActive(true);

            if (addToVisibleList)
                AddToVisibleItems(outputObject);
        }
        else
        {
            outputObject.SetActive(false);
        }

        return outputObject;
    }

	public void RemoveItemsBehindPoint ( float point )
	{
        // Removal runs only in the Gameplay and GameOver states and only when not switched off.
        if (disableAutoItemRemoval || (GameStateManager.currentGameState != GameState.Gameplay && GameStateManager.currentGameState != GameState.GameOver))
        {
            return;
        }

        int visibleItemsCount = visibleItems.Count;

		// Walking backwards keeps the remaining indices valid while RemoveAt shrinks the list.
		for (int i=visibleItemsCount - 1; i>=0; i--)
		{
            // Entries deactivated or destroyed elsewhere are only dropped from tracking here.
            if (visibleItems[i] == null || !visibleItems[i].activeSelf)
            {
                visibleItems.RemoveAt(i);
            }
            else
            {
                GameObject item = visibleItems[i];

                var itemTrans = item.transform;
                var itemMeshRenderer = item.GetComponent<MeshRenderer>();

                float rightEdge;

                // Right edge in world x: renderer bounds when a visible mesh exists, panel width
                // times x scale for NGUI panels, otherwise position plus half the x scale;
                // position 10 and scale 2 give 11.
                if (itemMeshRenderer != null && itemMeshRenderer.enabled)
                {
                    rightEdge = itemMeshRenderer.bounds.max.x;
                }
                else if (item.GetComponent<UIPanel>() != null)
                {
                    var widgetBounds = NGUIMath.CalculateRelativeWidgetBounds(itemTrans);
                    rightEdge = itemTrans.position.x + widgetBounds.size.x * itemTrans.localScale.x;
                }
                else
                {
                    rightEdge = itemTrans.position.x + itemTrans.localScale.x/2;
                }

                // Deactivating hands the object back to its pool, since Spawn reuses inactive
                // instances; with point 12, the example edge of 11 is removed.
                if (rightEdge < point)
                {
                    item.SetActive(false);
                    visibleItems.RemoveAt(i);
                }
            }
		}
	}

    public void AddToVisibleItems(GameObject obj)
    {
        visibleItems.Add(obj);
    }
}
