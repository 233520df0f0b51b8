/*
 * Tracks which item zone is active along the x axis and where the next one begins. InsertItemZone
 * places a zone at nextInsertPoint and shifts the current zone to previous. GetZoneIndexForPoint
 * maps an x position to one of those two zones, and FixedUpdate uses it to count zones the player
 * has left. SetUpZones must run first.
 */
using UnityEngine;

public class ItemZoneManager : Singleton<ItemZoneManager>
{
    public bool zoneSwitchingEnabled;

    public ItemZone[] itemZones;
    public MinRangeFloat distanceBetweenZones;

    public float nextInsertPoint = 0;

    [HideInInspector]
    public float currentZoneStart = 0;
    [HideInInspector]
    public float previousZoneStart = 0;

    [HideInInspector]
    public int previousZoneIndex = -1;
    public int currentZoneIndex = -1;

    [System.NonSerialized]
    public int playerZoneIndex;
    int playerZoneIndexPrevious;

    /// <summary>
    /// Index -1 means no zone, in which case the global terrain items are used.
    /// </summary>
    public Item[] currentZoneItems
    {
        get { return currentZoneIndex == -1 ? ItemManager.Instance.terrainItems : itemZones[currentZoneIndex].zoneItems; }
    }

    void FixedUpdate ()
    {
        playerZoneIndex = GetZoneIndexForPoint(Player.Instance.thisTrans.position.x);
        if (playerZoneIndex != playerZoneIndexPrevious)
        {
            if (playerZoneIndexPrevious != -1 && GameStateManager.currentGameState == GameState.Gameplay)
            {
                StatsManager.Instance.currentRun.zoneCount[playerZoneIndexPrevious]++;
                StatsManager.Instance.statsProfile.zoneCount++;
            }
            playerZoneIndexPrevious = playerZoneIndex;
        }
    }

    public void SetUpZones ()
    {
        nextInsertPoint = distanceBetweenZones.random;

        for (int i = 0; i < itemZones.Length; i++)
        {
            itemZones[i].SetUpZone();
        }

        currentZoneIndex = -1;
    }

    public void InsertRandomZone()
    {
        if (!zoneSwitchingEnabled)
            return;

        int pickedZoneIndex;

        // Zones alternate with gaps: after a zone the next pick is -1, and after a gap a random
        // index below the zone count is drawn.
        if (currentZoneIndex != -1)
            pickedZoneIndex = -1;
        else
        {
            pickedZoneIndex = currentZoneIndex;
            for (int i = 0; pickedZoneIndex == currentZoneIndex && i < 100; i++)
            {
                pickedZoneIndex = UnityEngine.Random.Range(0, itemZones.Length);
            }
        }

        InsertItemZone(pickedZoneIndex);
    }

	public void InsertItemZone (int index)
	{
        if (!zoneSwitchingEnabled)
            return;

        // Indices past the array end are ignored; -1 is let through and means a gap using the
        // global items.
        if (index >= itemZones.Length)
            return;

        previousZoneIndex = currentZoneIndex;
        previousZoneStart = currentZoneStart;

        currentZoneIndex = index;
        currentZoneStart = nextInsertPoint;

        // With nextInsertPoint 100 and a zone length draw of 40, currentZoneStart becomes 100 and
        // nextInsertPoint 140; a gap advances by a distanceBetweenZones draw instead.
        if (index == -1)
            nextInsertPoint += distanceBetweenZones.random;
        else
            nextInsertPoint += itemZones[index].zoneLength.random;

        //variable counters
        for (int i = 0; i < ItemManager.Instance.terrainItems.Length; i++)
        {
            // Flagged items restart their counters at each zone start, with spacing drawn from the
            // new zone's settings for that item.
            if (ItemManager.Instance.terrainItems[i].zonesResetCounters)
            {
                ItemManager.Instance.terrainItems[i].chainCounter = 0;
                ItemManager.Instance.terrainItems[i].spacingCounter = currentZoneItems[i].useSpacing.random;
                ItemManager.Instance.terrainItems[i].chainSpacingCounter = 0;
            }
        }
	}

    public int GetZoneIndexForPoint(float point)
    {
        // With currentZoneStart 140 and previousZoneStart 100, x 150 gives the current zone, x 120
        // the previous one, and x 90 gives -1.
        if (point > currentZoneStart)
        {
            return currentZoneIndex;
        }

        if (point > previousZoneStart)
        {
            return previousZoneIndex;
        }

        return -1;
    }
}
