/*
 * Holds generated terrain points with their include and exclude item masks in a fixed array used
 * as a sliding window. Points are appended at Length, excludes may be written ahead of it, and
 * ResetToIndex shifts the unspawned tail to the front, adjusting all index markers. Out-of-range
 * writes are silently ignored.
 */
using UnityEngine;
using System;

public struct ItemPoint
{
	public float x;
	public float y;
	
	[ItemMask] public int include;
	[ItemMask] public int exclude;
	
	public int zoneIndex;
	
	public Vector2 position
	{
		get {return new Vector2 (x, y);}
	}
}

[Serializable]
public class ItemPointList
{
	private int lastGeneratedIndex = -1;
	/// <summary>
	/// Highest index touched by Set or AddExclude; it can run ahead of lastGeneratedIndex because
	/// excludes are written forward.
	/// </summary>
	private int lastMaskedIndex = -1;
	public int lastSpawnedIndex = -1;
	public int lastCleanedIndex = -1;
	
	public ItemPoint[] list = new ItemPoint[1000];
	
	public int Length
	{
		get {return lastGeneratedIndex + 1;}
	}
	
	public void Set (int i, Vector3 position, int include, int exclude, int zoneIndex)
	{
		if (i < 0 || i >= list.Length)
			return;
		
		lastGeneratedIndex = Mathf.Max (lastGeneratedIndex, i);
		lastMaskedIndex = Mathf.Max (lastMaskedIndex, i);
		
		list[i].x = position.x;
		list[i].y = position.y;
		list[i].include = include;
		list[i].exclude = exclude;
		list[i].zoneIndex = zoneIndex;
	}
	
	public void AddExclude (int i, int exclude)
	{
		if (i < 0 || i >= list.Length)
		{
			OutOfRangeError (i); return;
		}
		
		lastMaskedIndex = Mathf.Max (lastMaskedIndex, i);
		
		list[i].exclude |= exclude;
		// Excluding also strips the item from the point's include mask if it was already chosen
		// there.
		list[i].include &= ~exclude;
	}
	
	public void ResetPoint (int i)
	{
		if (i < 0 || i >= list.Length)
		{
			OutOfRangeError (i); return;
		}
		
		list[i].x = 0;
		list[i].y = 0;
		list[i].include = 0;
		list[i].exclude = 0;
		list[i].zoneIndex = 0;
	}
	
	public void ResetToIndex (int newStartIndex)
	{
		if (newStartIndex < 0 || newStartIndex >= list.Length)
		{
			OutOfRangeError (newStartIndex); return;
		}
		
		if (newStartIndex <= 0 || lastMaskedIndex <= 0)
			return;
		
		// Copies entries newStartIndex to lastMaskedIndex down to 0; with a start of 20 and
		// lastMaskedIndex 35, sixteen points move to 0–15, and every marker drops by 20.
		for (int i = lastMaskedIndex - newStartIndex, j = 0; j <= i; j++)
			list[j] = list[newStartIndex + j];
		
		lastMaskedIndex -= newStartIndex;
		lastGeneratedIndex -= newStartIndex;
		lastSpawnedIndex -= newStartIndex;
		lastCleanedIndex -= newStartIndex;
		
		for (int i = lastMaskedIndex + 1; i < list.Length; i++)
			ResetPoint(i);
	}
	
	// clean up orphans stuff
	public void CleanUpOrphans (int startIndex, int itemIndex, int orphanMin)
	{
		if (startIndex < 0) startIndex = 0;
		
		int itemMask = 1 << itemIndex;
		
		Item terrainItem = (ItemManager.Instance.terrainItems[itemIndex]);
		
		for (int i = startIndex; i <= lastGeneratedIndex; i++)
		{
			lastCleanedIndex = i;
			
			if ((itemMask & list[i].include) > 0)
				terrainItem.orphanCounter++;
			
			// run shorter than the minimum
			else if (terrainItem.orphanCounter > 0 && terrainItem.orphanCounter < orphanMin)
			{
				for (int j = 1; j <= terrainItem.orphanCounter; j++)
					AddExclude (i - j, itemMask);
				
				terrainItem.orphanCounter = 0;
			}
			
			// not orphan
			else
				terrainItem.orphanCounter = 0;
		}
	}
	
	private void OutOfRangeError (int i)
	{
	}
}
