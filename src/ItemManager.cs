/*
 * Decides which terrain items go on each new terrain point and queues them for spawning.
 * ProcessItemPointList appends each point to an ItemPointList and asks GetItemIncludes for a
 * bitmask of items, where bit i stands for terrainItems[i]. ApplyExcludes then stamps exclusion
 * masks on neighbouring points, and points older than the newest bufferSize become ItemToSpawn
 * entries. Keypoint patterns and chasm pieces are queued directly. SpawnItemsBehindPoint later
 * hands queued entries within reach to the pool manager; terrainItems holds the per-item counters
 * while ZoneItems supplies the settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization; 

public class ItemManager : Singleton <ItemManager> {
	
	// references and arrays
	public Item[] terrainItems;
	public GameObject[] startObjects;
	public ItemPattern.Preset[] itemPatternPresets;
	
	/// <summary>
	/// Largest spawnAheadOffset among terrainItems, recomputed in Awake rather than serialized.
	/// </summary>
	[NonSerialized]
	public float maxSpawnAheadOffset;
	
	public float itemSpacing = 2.0f;
	public float maxItemWidth = 2.0f;
	public float maxItemDepth = 40.0f;
	/// <summary>
	/// Compared with eulerAngles.x in GetItemIncludes; hillObstaclePreventDistance is the x length
	/// of the obstacle-free zone recorded once that slope ends.
	/// </summary>
	public float hillObstaclePreventAngle = 35.0f;
	public float hillObstaclePreventDistance = 25.0f;
	
	public Item.Selector coin;
	public Item.Selector ramp;
	public Item.Selector warningSign;
	public Item.Selector chasmLeft;
	public Item.Selector chasmRight;
	public Item.Selector chasmFog;
	
	/// <summary>
	/// Sliding window of processed points; see ItemPointList.ResetToIndex for how indices shift
	/// after each batch.
	/// </summary>
	private ItemPointList itemPointList = new ItemPointList();
	/// <summary>
	/// Queue of pending spawns; AddToSpawnList puts entries at the front, and SpawnItemsBehindPoint
	/// walks it from the back.
	/// </summary>
	private List <ItemToSpawn> itemsToSpawn = new List <ItemToSpawn> ();
	/// <summary>
	/// x ranges where obstacle items are refused, merged in AddObsticleFreeZone and pruned once
	/// behind the camera.
	/// </summary>
	private List <MinMaxFloat> obstacleFreeZones = new List <MinMaxFloat>();
	
	/// <summary>
	/// Carried between GetItemIncludes calls: the previous point, used to measure slope and
	/// starting at (1,0), and whether the slope threshold is currently exceeded.
	/// </summary>
	private Vector2 previousVert = Vector2.right;
	private bool steepHillFound = false;
	
	// debug
	
	public bool visualiseItemPoints;
	public bool visualiseDeletedItems;
	public bool visualiseItemZones;
	public bool debugLabels;
	
	public GUIStyle itemLabelStyle;
	public GUIStyle deletedItemLabelStyle;
	public String itemGizmoIcon;
	public String deletedItemGizmoIcon;
	public Color itemGizmoColor;
	public Color deletedItemGizmoColor;
	public Color obstacleFreeZoneColor;
	
	// settings
	[HideInInspector]
	public List <ItemToSpawn> deletedItemList = new List <ItemToSpawn> ();
	
	/// <summary>
	/// Number of newest points kept back from spawning, so later points' pointsBefore excludes and
	/// orphan cleanup can still change them; not applied while the tutorial is active.
	/// </summary>
	public int bufferSize = 10;
	
	public float labelDistance = 0.0f;
	public float labelOffsetDistance = 10.0f;
	public int labelOffsetLoop = 3;
	private int labelOffsetCount = 0;
	
	public Item.Selector llamaHornItem;
	
	public Item.Selector[] zenModeForbiddenItems;
	
	/// <summary>
	/// Index -1, used by pattern and chasm entries, selects the base terrainItems; other indices
	/// return that zone's item settings, which callers index in parallel with terrainItems.
	/// </summary>
	public Item[] ZoneItems (int i)
	{
		if (i == -1)
			return terrainItems;
		else
			return Singleton<ItemZoneManager>.Instance.itemZones[i].zoneItems;
	}
	
	void Awake () {
		
		// start objects
		
		foreach (GameObject item in startObjects)
			Singleton<ItemPoolManager>.Instance.AddToVisibleItems(item);
		
		// Each item counts down a random number of eligible points before its first placement.
		for (int i=0; i<terrainItems.Length; i++) terrainItems[i].spacingCounter = terrainItems[i].useSpacing.random;
		
		maxSpawnAheadOffset = 0.0f;
		
		for (int i=0; i < terrainItems.Length; i++)
		{
			maxSpawnAheadOffset = Mathf.Max (maxSpawnAheadOffset, terrainItems [i].spawnAheadOffset);
		}
		
		
		Singleton<ItemZoneManager>.Instance.SetUpZones();
	}
	
	public void ProcessItemPointList (ref List <Vector3> newPoints)
	{
		for (int i=0; i<newPoints.Count; i++)
		{
			// Length is lastGeneratedIndex + 1, so each new point is appended after the last one.
			int j = itemPointList.Length;
			
			// The slot may already hold excludes written forward by earlier points' pointsAfter
			// ranges; the point's z component carries a further exclude mask merged in here.
			int preventedItems = itemPointList.list[j].exclude;
			preventedItems |= ((int) newPoints[i].z);
			
			int zoneIndex = Singleton<ItemZoneManager>.Instance.currentZoneIndex;
			
			int addedItems = GetItemIncludes (newPoints[i], preventedItems, zoneIndex);
			
			// Set overwrites the slot's masks, so it must run before ApplyExcludes, or the current
			// point's own excludes would be lost.
			itemPointList.Set (j, newPoints[i], addedItems, preventedItems, zoneIndex);
			
			ApplyExcludes (j, addedItems);
			
			if (Singleton<ItemZoneManager>.Instance.zoneSwitchingEnabled)
				if (newPoints[i].x >= Singleton<ItemZoneManager>.Instance.nextInsertPoint)
					Singleton<ItemZoneManager>.Instance.InsertRandomZone ();
		}
		
		// clean up orphans
		
		itemPointList.CleanUpOrphans(itemPointList.lastCleanedIndex + 1, coin.index, 3);
		
		// collect itempoint lists from older index values and add to spawnList
		
		for (int i=0; i<(itemPointList.Length - (Singleton<TutorialManager>.Instance.tutorialActive?0:bufferSize)); i++)
		{
			// Orphan cleanup for coins, with a minimum run of 3, has already run. Every point
			// except the newest bufferSize is converted to spawn entries, oldest first.
			AddToSpawnList (itemPointList.list[i]);
			
			// With nothing converted, lastSpawnedIndex stays at the -1 left by the previous shift,
			// so ResetToIndex receives 0 and does nothing.
			itemPointList.lastSpawnedIndex = i;
		}
		
		// remove points already processed
		
		itemPointList.ResetToIndex(itemPointList.lastSpawnedIndex + 1);
	}
	
	/// <summary>
	/// Returns the bitmask of items placed at this point. The slope from previousVert is read as
	/// eulerAngles.x of a look rotation, giving 0 to 360. An item must pass every filter in turn
	/// (enabled, start clearance, exclude mask, time range, incline, chasm, obstacle-free zones,
	/// queued pattern excludes) and then its spacing and chain counters.
	/// </summary>
	public int GetItemIncludes (Vector3 itemPosition, int excludeMask, int zoneIndex)
	{
		int addedMask = 0;
		// Excludes contributed by queued pattern items whose ranges reach this x.
		int spawnListExclude = GetSpawnListExcludeMask (itemPosition.x);
		
		// angle to the next item point
		float angle = Quaternion.LookRotation ((Vector2) itemPosition - previousVert).eulerAngles.x;
		
		// set obstacle free zone going uphill
		if (angle >= hillObstaclePreventAngle && angle < 180 && !steepHillFound)
			steepHillFound = true;
		
		// extend obstacle free zone if uphill has ended
		else if (angle < hillObstaclePreventAngle && steepHillFound)
		{
			// When the slope falls back below the threshold, an obstacle-free zone from this x,
			// hillObstaclePreventDistance long, is recorded.
			steepHillFound = false;
			AddObsticleFreeZone (itemPosition.x, itemPosition.x + hillObstaclePreventDistance);
		}
		
		Item[] itemsArray = ZoneItems(zoneIndex);
		
		for (int i=0; i<terrainItems.Length; i++)
		{
			Item terrainItem = terrainItems[i];
			// Counters live on terrainItems[i]; settings come from the zone copy at the same
			// index.
			Item terrainItemXML = itemsArray[i];
			
			int thisMask = (1 << i);
			bool add = terrainItemXML.enabled && terrainItemXML.autoSpawn;
			
			if (add && itemPosition.x <= terrainItem.startClearance) add = false;
			
			if (add && ((excludeMask & thisMask) > 0)) add = false;
			
			if (add && terrainItemXML.useTimeRange)
				if (Singleton<LightingManager>.Instance.currentTime < terrainItemXML.timeRange.min || Singleton<LightingManager>.Instance.currentTime > terrainItemXML.timeRange.max) add = false;
			
			// Near-level slopes give values near 0 or near 360, so this rejects slopes steeper
			// than maxInclineAngle in either direction; with 30, angles 45 and 300 are rejected
			// while 20 and 340 pass.
			if (add && angle > terrainItemXML.maxInclineAngle && angle < 360 - terrainItemXML.maxInclineAngle) add = false;
			
			if (add && TerrainManager.InChasm(itemPosition.x, terrainItemXML.chasmClearance)) add = false;
		
			// Only obstacle items are refused inside obstacle-free zones, with both ends
			// inclusive.
			if (add && terrainItemXML.isObstacle)
				for (int j = obstacleFreeZones.Count, k = 0; k < j; k++)
					if (itemPosition.x >= obstacleFreeZones[k].min)
						if (itemPosition.x <= obstacleFreeZones[k].max) add = false;
			
			if (add && ((spawnListExclude & thisMask) > 0)) add = false;
			
			// add index from parameters into a mask list ready for applying more exclusions and sending to itemsToSpawn
			if (add)
			{
				// An eligible point is skipped while spacing runs outside a chain, then while
				// chain spacing runs. If chainLength gives 3, a chain is its starting placement
				// plus three more, each preceded by chainSpacing skipped points; spacing restarts
				// once chainCounter reaches 0.
				if (terrainItem.spacingCounter > 0 && terrainItem.chainCounter < 1) terrainItem.spacingCounter--;
				else if (terrainItem.chainSpacingCounter > 0) terrainItem.chainSpacingCounter--;
				else
				{
					addedMask |= thisMask;
					
					terrainItem.spacingCounter = terrainItemXML.useSpacing.random;
					terrainItem.chainSpacingCounter = terrainItemXML.chainSpacing.random;
					
					if (terrainItem.chainCounter > 0) terrainItem.chainCounter--;
					else terrainItem.chainCounter = terrainItemXML.chainLength.random;
				}
			}
			else
			{
				// A refused point can break a running chain, and with countersAlwaysActive it
				// still spends the spacing lead-in.
				if (terrainItem.resetChainIfBroken) terrainItem.chainCounter = 0;
				
				// spend lead-in on this point if spacing counter alwaysActive and chain not currently applying
				if (terrainItem.countersAlwaysActive)
					if (terrainItem.spacingCounter > 0 && terrainItem.chainCounter < 1) terrainItem.spacingCounter--;
			}
		}
		// Stored after the loop so every item's incline check used the same slope.
		previousVert = itemPosition;
		
		return addedMask;
	}
	
	/// <summary>
	/// For each item added at startIndex, ORs its exclude masks into points from pointsBefore
	/// behind to pointsAfter ahead. Indices below 0 are ignored by AddExclude, and indices ahead
	/// are written before those points exist.
	/// </summary>
	void ApplyExcludes (int startIndex, int itemsToCheck)
	{
		// check each item is > 0 in stage 1 mask
		
		for (int i=0; i<terrainItems.Length; i++)
		{
			int thisMask = (1 << i);
			
			if ((itemsToCheck & thisMask) > 0)
				if (terrainItems[i].itemsToExclude.Length > 0)
					for (int l=0; l<terrainItems[i].itemsToExclude.Length; l++)
						for (int k=startIndex - terrainItems[i].itemsToExclude[l].pointsBefore; k <= startIndex + terrainItems[i].itemsToExclude[l].pointsAfter; k++)
							itemPointList.AddExclude (k, terrainItems[i].itemsToExclude[l].items);
		}
	}
	
	public void AddToSpawnList (ItemToSpawn itemToSpawn)
	{
		// Inserting at the front keeps the oldest entries at the end of the list.
		if (ItemOK (itemToSpawn.itemIndex)) itemsToSpawn.Insert (0, itemToSpawn);
	}
	
	public void AddToSpawnListEnd (ItemToSpawn itemToSpawn)
	{
		if (ItemOK (itemToSpawn.itemIndex)) itemsToSpawn.Add (itemToSpawn);
	}
	
	/// <summary>
	/// In zen mode, any item listed in zenModeForbiddenItems is refused; otherwise every item
	/// passes.
	/// </summary>
	public bool ItemOK (int index)
	{
		if (Singleton<GameStateManager>.Instance.zenModeActive)
			for (int j=0; j<zenModeForbiddenItems.Length; j++)
				if (index == zenModeForbiddenItems[j].index) return false;
		
		return true;
	}
	
	/// <summary>
	/// Builds one spawn entry per item bit in the point's include mask. Prefab choice is sequential
	/// or random per the zone settings, and the placement adds a random offset and rotation.
	/// </summary>
	void AddToSpawnList (ItemPoint itemPoint)
	{
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.LookRotation(Vector3.right);
		
		Item[] itemsArray = ZoneItems(itemPoint.zoneIndex);
		
		for (int i=0; i<terrainItems.Length; i++)
		{
			
			if (ItemOK (i))
			{
				int thisMask = (1 << i);
				
				if ((itemPoint.include & thisMask) > 0)
				{
					
					int prefabIndexToUse = (itemsArray[i].spawnPrefabsSequentially)?itemsArray[i].nextPrefabIndex:itemsArray[i].randomPrefabIndex;
					Item.Placement placement = itemsArray[i].GetRandomPlacement(prefabIndexToUse);
					
					position.x = itemPoint.x;
					position.y = itemPoint.y;
					position.z = 0;
					
					position += placement.position.random;
					
					rotation = Quaternion.LookRotation(Vector3.right);
					Vector3 placementRotation = placement.rotation.random;
					// The placement rotation is applied after the base facing of +x.
					rotation = Quaternion.Euler (placementRotation.x, placementRotation.y, placementRotation.z) * rotation;
					
					ItemToSpawn itemToSpawn = new ItemToSpawn (itemPoint.zoneIndex, i, prefabIndexToUse, position, rotation, false);
					
					AddToSpawnList (itemToSpawn);
				}
			}
		}
	}
	
	public void RemoveFromSpawnList (int itemIndexToRemove)
	{
		// Iterating backwards keeps RemoveAt from skipping the element that slides into the
		// removed slot.
		for (int i=itemsToSpawn.Count - 1; i>=0; i--)
			if (itemsToSpawn[i].itemIndex == itemIndexToRemove) itemsToSpawn.RemoveAt (i);
	}
	
	public void ClearSpawnListAfterPoint (float point)
	{
		for (int i=itemsToSpawn.Count - 1; i>=0; i--)
			if (itemsToSpawn[i].position.x > point) itemsToSpawn.RemoveAt (i);
	}

	/// <summary>
	/// Point counts become x distance at 2 units per point; an entry at x=100 with pointsBefore 3
	/// and pointsAfter 1 covers x from 94 to 102. Only entries flagged patternHasExcludes are
	/// checked.
	/// </summary>
	int GetSpawnListExcludeMask (float thisPosition)
	{
		int outputMask = 0;
		
		for (int i=0, j=itemsToSpawn.Count; i<j; i++)
		if (itemsToSpawn[i].patternHasExcludes)
		// check if within range
			for (int k = 0; k < terrainItems[itemsToSpawn[i].itemIndex].itemsToExclude.Length; k++)
				if (thisPosition >= itemsToSpawn[i].position.x - terrainItems[itemsToSpawn[i].itemIndex].itemsToExclude[k].pointsBefore * 2)
					if (thisPosition <= itemsToSpawn[i].position.x + terrainItems[itemsToSpawn[i].itemIndex].itemsToExclude[k].pointsAfter * 2)
						outputMask |= terrainItems[itemsToSpawn[i].itemIndex].itemsToExclude[k].items;
	
		return outputMask;
	}
	
	public void SpawnItemsBehindPoint (float point)
	{
		// delete any positioned items already here
		Singleton<ItemPoolManager>.Instance.RemoveItemsBehindPoint(Singleton<CameraScript>.Instance.cameraBoundsItems.min.x);
		
		int j = itemsToSpawn.Count;
		
		for (int i=j-1; i>=0; i--)
		{
			Item[] itemsArray = ZoneItems(itemsToSpawn[i].zoneIndex);
			
			// An entry is released once its x falls below point plus its item's spawnAheadOffset
			// from the matching zone settings.
			if (itemsToSpawn[i].position.x < point + itemsArray[itemsToSpawn[i].itemIndex].spawnAheadOffset)
			{
				Singleton<ItemPoolManager>.Instance.readyToSpawn.Add (itemsToSpawn[i]);
				itemsToSpawn.RemoveAt (i);
			}
		}
		
		RemoveObstacleFreeZonesBehindPoint (Singleton<CameraScript>.Instance.cameraBoundsItems.min.x);
	}
	
	/// <summary>
	/// Returns early if the range is already inside a zone. It extends the first zone it overlaps,
	/// so adding [25,50] to [10,30] gives [10,50], and otherwise adds a new zone.
	/// </summary>
	public void AddObsticleFreeZone (float zoneStart, float zoneEnd)
	{
		for (int i=obstacleFreeZones.Count, j=0; j<i; j++)
		{
			// if exact match (or better?) return
			if (zoneStart >= obstacleFreeZones[j].min && zoneEnd <= obstacleFreeZones[j].max) return;
			
			// if overlap join sections
			if ((zoneStart >= obstacleFreeZones[j].min
			&& zoneStart <= obstacleFreeZones[j].max
			&& zoneEnd > obstacleFreeZones[j].max)
			
			|| (zoneEnd >= obstacleFreeZones[j].min
			&& zoneEnd <= obstacleFreeZones[j].max
			&& zoneStart < obstacleFreeZones[j].min)
			
			|| (zoneStart < obstacleFreeZones[j].min
			&& zoneEnd > obstacleFreeZones[j].max))
			{
				MinMaxFloat minMax = obstacleFreeZones[j];
				minMax.min = Mathf.Min (minMax.min, zoneStart);
				minMax.max = Mathf.Max (minMax.max, zoneEnd);
				obstacleFreeZones[j] = minMax;
				
				return;
			}
		}
		
		// if non-connecting zone add as new zone
		obstacleFreeZones.Add (new MinMaxFloat (zoneStart, zoneEnd));
	}
	
	void RemoveObstacleFreeZonesBehindPoint (float point)
	{
		for (int i = obstacleFreeZones.Count - 1; i >= 0; i--)
			if (obstacleFreeZones[i].max < point) obstacleFreeZones.RemoveAt (i);
	}
	
	public void InsertItemPatternsFromKeypoints (ref Keypoint[] points)
	{
		for (int i = 0; i < points.Length; i++)
			if (points[i].hasPatterns)
				InsertItemPattern (points[i].itemPatterns, points[i].startPoint);
	}
	
	private void InsertItemPattern (ItemPatternEmbed embed, Vector3 keypointPosition)
	{
		ItemPattern[] itemPattern;
		
		// check embed settings
		switch (embed.type)
		{
			case ItemPatternEmbed.Type.Preset:
				// The default preset value of -2 means none, so the embed is ignored.
				if (embed.preset >= 0)
				{
					itemPattern = itemPatternPresets[embed.preset].patterns;
					keypointPosition += embed.offset;
				}
				else return;
				break;
			
			case ItemPatternEmbed.Type.PresetCategory:
				List <int> validPresets = new List <int> ();
				for (int i = 0; i < itemPatternPresets.Length; i++)
				{
					if (itemPatternPresets[i].category == embed.category)
						validPresets.Add (i);
				}
				
				// Picks uniformly among presets whose category equals the embed's.
				int presetToUse = validPresets[UnityEngine.Random.Range (0, validPresets.Count)];
					
				itemPattern = itemPatternPresets[presetToUse].patterns;
				keypointPosition += embed.offset;
				break;
			
			case ItemPatternEmbed.Type.New:
				// Inline patterns are placed at the keypoint without the embed offset.
				if (embed.patterns.Length > 0) itemPattern = embed.patterns;
				else return;
				break;
			
			default:
				return;
		}
		
		// draw spawn points
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.identity;
		
		for (int i = 0; i < itemPattern.Length; i++)
		{
			ItemPattern pattern = itemPattern[i];
			// Patterns read enabled and exclude settings from the base terrainItems, not from a
			// zone.
			Item patternItem = terrainItems[pattern.item.index];
			
			if (!patternItem.enabled) continue;
			
			// Entries flagged this way let GetSpawnListExcludeMask block terrain items around
			// them.
			bool hasExcludes = patternItem.itemsToExclude.Length > 0;
			
			switch (pattern.type)
			{
				case ItemPattern.Type.Single:
					// Prefab -1 picks a random prefab for each placed item.
					int selectedPrefab = (pattern.item.prefab == -1)?UnityEngine.Random.Range (0, patternItem.prefabs.Length):pattern.item.prefab;
					Item.Placement placement = patternItem.GetRandomPlacement (selectedPrefab);
					Vector3 placementRotation = placement.rotation.random;
					
					rotation = Quaternion.LookRotation (Vector3.right) * Quaternion.Euler (placementRotation.x, placementRotation.y, placementRotation.z);
					
					position = keypointPosition + pattern.position;
					
					if (pattern.useItemPositionOffsets) position += placement.position.random;
					
					AddToSpawnList (new ItemToSpawn (-1, pattern.item.index, selectedPrefab, position, rotation, hasExcludes));
					break;
				
				case ItemPattern.Type.Chain:
					// With useLastChainPoint the last item lands on distance.x: count 5 and
					// distance.x 20 give a step of 5 and x offsets 0 to 20, whereas without it the
					// step is 4 and the offsets stop at 16.
					int pointCount = (pattern.useLastChainPoint)?pattern.count - 1:pattern.count;
					float hOffset = pattern.distance.x / pointCount;
					
					for (int j = 0; j < pattern.count; j++)
					{
						selectedPrefab = (pattern.item.prefab == -1)?UnityEngine.Random.Range (0, patternItem.prefabs.Length):pattern.item.prefab;
						placement = patternItem.GetRandomPlacement (selectedPrefab);
						placementRotation = placement.rotation.random;
					
						rotation = Quaternion.LookRotation (Vector3.right) * Quaternion.Euler (placementRotation.x, placementRotation.y, placementRotation.z);
						
						// The y offset comes from EaseCurve along the pattern shape, from 0 to
						// distance.y over pointCount steps.
						var yOffset = Utilities.EaseCurve (pattern.shape, 0, pattern.distance.y, j, pointCount);
						
						position = keypointPosition + pattern.position;
						
						if (pattern.useItemPositionOffsets) position += placement.position.random;
					
						position.x += hOffset * j;
						position.y += yOffset;
					
						AddToSpawnList (new ItemToSpawn (-1, pattern.item.index, selectedPrefab, position, rotation, hasExcludes));
					}
					break;
				
				case ItemPattern.Type.Grid:
					// One prefab and rotation serve the whole grid, but with
					// useItemPositionOffsets each cell takes its own random offset.
					selectedPrefab = (pattern.item.prefab == -1)?UnityEngine.Random.Range (0, patternItem.prefabs.Length):pattern.item.prefab;
					placement = patternItem.GetRandomPlacement (selectedPrefab);
					placementRotation = placement.rotation.random;
					
					rotation = Quaternion.LookRotation (Vector3.right) * Quaternion.Euler (placementRotation.x, placementRotation.y, placementRotation.z);
					
					if (pattern.matrix.rows > 0)
					{
						// Rows are centred vertically with row 0 on top; 3 rows at spacing 2 sit
						// at +2, 0 and -2.
						float yStart = keypointPosition.y + pattern.position.y + ((pattern.matrix.rows - 1) * pattern.spacing / 2.0f);
						
						for (int j = 0; j < pattern.matrix.rows; j++)
						{
							// Each row has its own column count and is centred; 4 columns at
							// spacing 2 sit at -3, -1, 1 and 3.
							float xStart = keypointPosition.x + pattern.position.x - ((pattern.matrix.columns[j] - 1) * pattern.spacing / 2.0f);
							for (int k = 0; k < pattern.matrix.columns[j]; k++)
							{
								// Column k is filled when bit k+1 of the row value is set, so bit
								// 0 is never read; a value of 6 fills columns 0 and 1.
								int cellValue = 1 << (k + 1);
								if ((cellValue & pattern.matrix.values[j]) > 0)
								{
									position = Vector3.zero;
						
									if (pattern.useItemPositionOffsets) position += placement.position.random;
									
									position.x += xStart + (pattern.spacing * k);
									position.y += yStart - (pattern.spacing * j);
					
									AddToSpawnList (new ItemToSpawn (-1, pattern.item.index, selectedPrefab, position, rotation, hasExcludes));
								}
							}
						}
					}
					break;
			}
		}
	}
	
	public void PlaceChasmItems (Keypoint activeChasm)
	{
		if (!activeChasm.isChasm)
			return;

		Vector2 centerPoint = activeChasm.centerPoint;
		// Fog sits at the chasm centre x but at the lower of the two edge heights.
		float lowerEdge = (activeChasm.startPoint.y > activeChasm.endPoint.y)?activeChasm.endPoint.y:activeChasm.startPoint.y;
		centerPoint.y = lowerEdge;

		AddToSpawnListEnd (new ItemToSpawn (chasmLeft.index, (Vector3) activeChasm.startPoint + terrainItems[chasmLeft.index].placements[0].position.random));
		AddToSpawnListEnd (new ItemToSpawn (chasmRight.index, (Vector3) activeChasm.endPoint + terrainItems[chasmRight.index].placements[0].position.random));
		
		if (activeChasm.chasmHasWarningSign)
			AddToSpawnListEnd (new ItemToSpawn (warningSign.index, (Vector3) activeChasm.startPoint + Vector3.right * -activeChasm.chasmWarningSignDistance + terrainItems[warningSign.index].placements[0].position.random));
		
		if (activeChasm.chasmHasRamp)
			AddToSpawnListEnd (new ItemToSpawn (ramp.index, (Vector3) activeChasm.startPoint + terrainItems[ramp.index].placements[0].position.random));

		// The fog is spawned straight from the pool rather than queued.
		GameObject chasmFogItem = Singleton<ItemPoolManager>.Instance.SpawnItem (chasmFog.index, (Vector3) centerPoint + terrainItems[chasmFog.index].placements[0].position.random);
		
		float chasmLength = activeChasm.endPoint.x - activeChasm.startPoint.x;
		
		// overdraw cover extra
		chasmFogItem.transform.localScale = new Vector3 (chasmLength + 60, 50, 40);

		// The collider's size is in local units and is multiplied by the x scale, so its world
		// width equals the chasm: for a length of 40, the scale is 100, the size is 0.4, and the
		// width is 40.
		float backSize = chasmLength / (chasmLength + 60.0f);
		
		BoxCollider2D chasmFogCollider = chasmFogItem.GetComponent <BoxCollider2D> ();
		chasmFogCollider.size = new Vector2 (backSize, 1);
	}
}
