/*
 * Serializable spawn settings for one kind of item: its prefabs and their weights, placements,
 * spacing and chain rules, clearances, a time range and which items to keep away. It also carries
 * runtime counters and the last chosen prefab, which both prefab-index properties update, so
 * reading either one changes state. Clone builds a new Item that copies most of these settings,
 * with fresh prefab and placement entries.
 */
using UnityEngine;

[System.Serializable]
public class Item {

	public string itemName = "New Item";
	public bool enabled = true;

	public bool autoSpawn = false;
	public bool dontAutoHide = false;
	public bool spawnPrefabsSequentially = false;
	public bool dontUseSamePrefabTwice = false;
	//prefabs that spawn with their own placement rules
	public Prefab[] prefabs = new Prefab[1];

	public Placement[] placements;
	public RotateType rotateType = RotateType.Offset;
	public float spawnAheadOffset = 0f;

	public bool useObstacleSpacing;
	//gap between this spawning and the next spawn position
	public MinRangeInt spacing;
	public MinRangeInt chainLength;
	public MinRangeInt chainSpacing;
	public bool zonesResetCounters = true;
	public bool resetChainIfBroken = false;
	public bool countersAlwaysActive;
	
	public float startClearance = 0f;
	public bool addTutorialToStartClearance;

	//max incline spawn angle
	public int maxInclineAngle = 40;
	public float chasmClearance = 20f;

	public bool useTimeRange = false;
	public MinMaxFloat timeRange = new MinMaxFloat();
	public Exclude[] itemsToExclude;
	public bool isObstacle;

	//Unserialized stuff
	[System.NonSerialized] public ItemPoolManager.ItemPool[] pools;
	[ReadOnly] public int chainCounter;
	[ReadOnly] public int spacingCounter;
	[ReadOnly] public int chainSpacingCounter;
	/// <summary>
	/// A value of −1 means nothing has been picked yet, so the first nextPrefabIndex read returns
	/// 0.
	/// </summary>
	int lastUsedPrefabIndex = -1;
	[ReadOnly] public int orphanCounter;
	
	/// <summary>
	/// Takes the difficulty manager's current obstacle spacing instead of this item's own when
	/// useObstacleSpacing is set.
	/// </summary>
	public MinRangeInt useSpacing{
		get{
			return (useObstacleSpacing)? Singleton<DifficultyManager>.Instance.currentObstacleSpacing : spacing;
		}
	}

	public int randomPrefabIndex{
		get{

			int prefabIndex = 0;

			// A single prefab always yields index 0, with no random draw.
			if(prefabs.Length > 1){
				float probabilityTotal = 0f;
				for(int i = 0; i < prefabs.Length; i++){
					probabilityTotal += prefabs[i].probabilityWeight;
				}
				int loopProtection = 0;
				do{
					// Weighted pick: roll a value between zero and the weight total, then take the
					// first prefab whose running sum reaches it. With weights 1 and 3, a roll of
					// 0.7 gives index 0 and a roll of 2.5 gives index 1, so index 1 wins about
					// three times in four.
					float randRange = Random.Range(0f, probabilityTotal);
					// The total is reused as the running sum and ends back at the full total, so
					// each reroll uses the same range.
					probabilityTotal = 0f;
					for(int i = 0; i < prefabs.Length; i++){
						probabilityTotal += prefabs[i].probabilityWeight;
						if(randRange <= probabilityTotal){
							prefabIndex = i;
							break;
						}
					}
					loopProtection++;
				}while(dontUseSamePrefabTwice && prefabIndex == lastUsedPrefabIndex && loopProtection < 100);
			}

			lastUsedPrefabIndex = prefabIndex;

			return prefabIndex;

		}
	}

	public int nextPrefabIndex{
		get{
			// Cycles through the prefabs in order and wraps around: three prefabs give 0, 1, 2, 0.
			lastUsedPrefabIndex++;
			if(lastUsedPrefabIndex >= prefabs.Length){
				lastUsedPrefabIndex = 0;
			}
			return lastUsedPrefabIndex;
		}
	}
	
	/// <summary>
	/// Uses the prefab's own placements when it asks for them, otherwise the item's; either way
	/// each entry is equally likely.
	/// </summary>
	public Placement GetRandomPlacement (int prefabIndex){
		
		if(prefabs[prefabIndex].useOwnPlacement){
			int placementIndex = Random.Range(0, prefabs[prefabIndex].placements.Length);
			return prefabs[prefabIndex].placements[placementIndex];
		}else{
			int placementIndex = Random.Range(0, placements.Length);
			return placements[placementIndex];
		}
		
	}

	[System.Serializable]
	public class Prefab{
		public GameObject prefab;

		//Should this prefab use a different placement to the default option for the item
		public bool useOwnPlacement;
		public Placement[] placements;
		//Weight in the probability distribution of prefabs
		public float probabilityWeight = 1f;
	}

	[System.Serializable]
	public class Placement{

		public MinRangeVector3 position;
		public MinRangeVector3 rotation;

		public Placement(){
			position = new MinRangeVector3(false, Vector3.zero, Vector3.zero);
			rotation = new MinRangeVector3(false, Vector3.zero, Vector3.zero);
		}

		public Placement(MinRangeVector3 positionNew, MinRangeVector3 rotationNew){
			// Builds new ranges from the given ones' fields instead of keeping the passed objects.
			position = new MinRangeVector3(positionNew.useRange, positionNew.min, positionNew.range);
			rotation = new MinRangeVector3(rotationNew.useRange, rotationNew.min, rotationNew.range);
		}

	}

	[System.Serializable]
	public class Exclude{
		[ItemMask] public int items;
		public int pointsBefore;
		public int pointsAfter;
	}

	[System.Serializable]
	public class Selector{
		public int index;
		public int prefab = -1;
	}

	public enum RotateType {

		MatchTerrain,
		ControlsOwnRotation,
		Offset

	}

	public Item Clone (){

		Item newItem = new Item();
		newItem.itemName = itemName;
		newItem.enabled = enabled;
		newItem.autoSpawn = autoSpawn;
		newItem.dontAutoHide = dontAutoHide;

		newItem.prefabs = new Prefab[prefabs.Length];

		for(int i = 0; i < prefabs.Length; i++){
			newItem.prefabs[i] = new Prefab();
			newItem.prefabs[i].probabilityWeight = prefabs[i].probabilityWeight;
			newItem.prefabs[i].prefab = prefabs[i].prefab;
			newItem.prefabs[i].useOwnPlacement = prefabs[i].useOwnPlacement;
			// A prefab with no placements leaves the clone's array null.
			if(prefabs[i].placements != null && prefabs[i].placements.Length > 0){
				newItem.prefabs[i].placements = new Placement[prefabs[i].placements.Length];
				for(int j = 0; j < prefabs[i].placements.Length; j++){
					newItem.prefabs[i].placements[j] = new Placement(prefabs[i].placements[j].position, prefabs[i].placements[j].rotation);
				}
			}
		}

		newItem.rotateType = rotateType;
		if(placements != null && placements.Length > 0){
			newItem.placements = new Placement[placements.Length];
			for(int i = 0; i < placements.Length; i++){
				newItem.placements[i] = new Placement();
				if(newItem.placements[i] == null) Debug.Log(newItem.placements[i]);
				newItem.placements[i] = new Placement(placements[i].position, placements[i].rotation);
			}
		}
		
		newItem.spawnAheadOffset = spawnAheadOffset;
		
		newItem.useObstacleSpacing = useObstacleSpacing;
		newItem.spacing = new MinRangeInt(spacing.useRange, spacing.min, spacing.range);
		newItem.chainLength = new MinRangeInt(chainLength.useRange, chainLength.min, chainLength.range);
		newItem.chainSpacing = new MinRangeInt(chainSpacing.useRange, chainSpacing.min, chainSpacing.range);

		newItem.maxInclineAngle = maxInclineAngle;
		newItem.chasmClearance = chasmClearance;

		newItem.isObstacle = isObstacle;
		// The counters carry over, so the clone continues from the source's progress.
		newItem.chainCounter = chainCounter;
		newItem.spacingCounter = spacingCounter;
		newItem.chainSpacingCounter = chainSpacingCounter;

		newItem.useTimeRange = useTimeRange;
		newItem.timeRange = timeRange;

		// itemsToExclude must not be null here.
		newItem.itemsToExclude = new Exclude[itemsToExclude.Length];

		for(int i = 0; i < itemsToExclude.Length; i++){
			newItem.itemsToExclude[i] = new Exclude();
			newItem.itemsToExclude[i].items = 0;
			newItem.itemsToExclude[i].pointsBefore = itemsToExclude[i].pointsBefore;
			newItem.itemsToExclude[i].pointsAfter = itemsToExclude[i].pointsAfter;
		}

		return newItem;
	}
}
