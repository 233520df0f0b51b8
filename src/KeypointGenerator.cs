/*
 * Builds a chain of terrain keypoints in a fixed 50-slot array. Each new keypoint starts where the
 * previous one ended, tracked in mPosition. The indexer generates keypoints on demand up to the
 * requested slot, using the current zone's hill types. ResetToIndex shifts the kept window down to
 * slot 0, and ClearAfterIndex cuts the chain back. mCount is a running number stored in each
 * keypoint's index, and it never rewinds, so it stays increasing across shifts.
 */
using UnityEngine;

public class KeypointGenerator
{
	private TerrainZone currentZone { get { return TerrainManager.Instance.currentZone; } }

	public int Length { get { return lastGeneratedIndex+1; } }
	public Keypoint[] list = new Keypoint[50];
	/// <summary>
	/// -1 means nothing is generated yet; the constructor's origin keypoint in slot 0 is
	/// overwritten by the first Add.
	/// </summary>
	int lastGeneratedIndex = -1;

	Vector2 mPosition;
	int mCount;

	public KeypointGenerator(Vector2 origin)
	{
		mPosition = origin;
		list[0] = new Keypoint() { position = origin };
	}

	public Vector2 lastUsedPosition { get { return mPosition; } }

	public Keypoint this[int requestedIndex] 
	{ 
		//if keypoint is not yet generated, continue generating keypoints until the index is reached
		get 
		{
			if(requestedIndex >= list.Length)
			{
				// Only logs; the lookup still goes ahead with the requested slot.
				Debug.LogError("Not enough Keypoints! Increase size!");
			}
			if(requestedIndex > lastGeneratedIndex)
			{
				if(currentZone.loopHills)
				{
					int requestLength = requestedIndex - lastGeneratedIndex;

					// Whole passes over the hill types are added, each starting at the first type.
					// For example, 5 missing keypoints with 3 hill types gives ceil(5/3)=2 passes,
					// so 6 keypoints are added.
					float loops = Mathf.Ceil((float)requestLength / currentZone.hillTypes.Length);

					for(int loop = 0; loop < loops; loop++)
					{
						for(int i = 0; i < currentZone.hillTypes.Length; i++)
						{
							Add(currentZone.hillTypes[i]);
						}
					}
				}
				else
				{
					// The random branch adds exactly the missing count, each keypoint drawn from a
					// uniformly random hill type.
					int generateCount = requestedIndex - lastGeneratedIndex;
					
					for(int i = 0; i < generateCount; i++)
					{
						Add(currentZone.hillTypes[Random.Range(0, currentZone.hillTypes.Length)]);
					}
				}
			}
			return list[requestedIndex]; 

		} 
		set
		{
			list[requestedIndex] = value;
		}
	}

	public int Add(ref Keypoint[] pointsToAdd)
	{
		for(int i = 0; i < pointsToAdd.Length; i++)
		{
			Add(ref pointsToAdd[i]);
		}

		return lastGeneratedIndex;
	}

	/// <summary>
	/// Places the keypoint after the current end by adding its width and height. Because of ref,
	/// the caller's copy also receives the new x, y and index.
	/// </summary>
	public int Add(ref Keypoint pointToAdd)	//add a keypoint with supplied width and height
	{
		lastGeneratedIndex++;

		pointToAdd.x = mPosition.x + pointToAdd.width;
		pointToAdd.y = mPosition.y + pointToAdd.height;

		pointToAdd.index = mCount++;

		list[lastGeneratedIndex] = pointToAdd;

		mPosition.x = list[lastGeneratedIndex].x;
		mPosition.y = list[lastGeneratedIndex].y;

		return lastGeneratedIndex;
	}

	public int Add(HillType hill)	//add next key point using a hilltype randomly
	{
		lastGeneratedIndex++;

		// Size is a random size multiplied by a random scale, both drawn from the hill type.
		Vector2 newSize = hill.size.random * hill.scale.random;

		list[lastGeneratedIndex].index = mCount++;

		list[lastGeneratedIndex].width = newSize.x;
		list[lastGeneratedIndex].height = newSize.y;

		list[lastGeneratedIndex].x = mPosition.x + newSize.x;
		list[lastGeneratedIndex].y = mPosition.y + newSize.y;

		list[lastGeneratedIndex].shape = hill.shape;
		list[lastGeneratedIndex].segmentScale = hill.segmentScale;

		// The slot may still hold an earlier keypoint after a shift or cut, so the chasm, pattern
		// and exclusion flags are reset here.
		list[lastGeneratedIndex].hasPatterns = false;

		list[lastGeneratedIndex].isChasm = false;
		list[lastGeneratedIndex].chasmActive = false;

		list[lastGeneratedIndex].excludeItems = 0;

		mPosition.x = list[lastGeneratedIndex].x;
		mPosition.y = list[lastGeneratedIndex].y;

		return lastGeneratedIndex;
	}

	public void ResetToIndex(int newStartIndex)
	{
		// Does nothing for index 0 or when at most one keypoint exists.
		if(newStartIndex == 0 || lastGeneratedIndex <= 0) return;

		// Example: with lastGeneratedIndex 10 and newStartIndex 4, slots 4..10 move to 0..6 and
		// lastGeneratedIndex becomes 6. mPosition is unchanged, since the chain's end stays the
		// same.
		int newLastGenIndex = lastGeneratedIndex - newStartIndex;

		for(int i = 0; i <= newLastGenIndex; i++)
		{
			list[i] = list[newStartIndex + i];
		}

		lastGeneratedIndex = newLastGenIndex;
	}

	public void ClearAfterIndex(int index)
	{
		lastGeneratedIndex = index;
		// Rewinds the chain end to this keypoint, so the next Add continues from it, while mCount
		// keeps counting up.
		mPosition = list[index].position;
	}

	public bool IndexInRange(int index)
	{
		// Checks only the upper bound; negative indices also pass.
		return index <= lastGeneratedIndex;
	}

	public override string ToString()
	{
		return ToString(false);
	}

	public string ToString(bool leftAlign)
	{
		string kp = "Terrain Keypoints\n";

		if(leftAlign)
		{
			for(int i = 0; i < Length; i++)
			{
				// Each row is marked ">>" if the player is inside the keypoint, "==" if it ends at
				// or before the last generated mesh vertex, and "--" otherwise. The row lists
				// slot, index, x and y, with " (c)" for chasms.
				string playerAhead = TerrainManager.InKeypoint(Player.Instance.thisTrans.position.x, list[i]) ? ">>" : list[i].x <= MeshGenerator.Instance.lastGeneratedVert.x ? "==" : "--";
				string groundEdge = string.Empty;
				kp += string.Format("{0} {5,2}) {6,3}: {3,6}, {4,6} | {1}{2}\n", playerAhead, groundEdge, list[i].isChasm ? " (c)" : string.Empty, (int)list[i].x, (int)list[i].y, i, list[i].index);
			}
		}
		else
		{
			for(int i = 0; i < Length; i++)
			{
				string playerAhead = TerrainManager.InKeypoint(Player.Instance.thisTrans.position.x, list[i]) ? "<<" : list[i].x <= MeshGenerator.Instance.lastGeneratedVert.x ? "==" : "--";
				string groundEdge = string.Empty;
				kp += string.Format("{1}{2} | {5,2}) {6,3}: {3,6}, {4,6} | {0}\n", playerAhead, groundEdge, list[i].isChasm ? " (c)" : string.Empty, (int)list[i].x, (int)list[i].y, i, list[i].index);
			}
		}
		
		return kp;
	}
}
