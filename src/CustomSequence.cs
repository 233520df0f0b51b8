/*
 * Holds a named, serializable set of terrain keypoints with flags, and can report whether any of
 * them is a chasm.
 */
using UnityEngine;

[System.Serializable]
public class CustomSequence
{
	public string sequenceName = "New Sequence";
	public bool isActive = true;
	public bool removeObstacles;
	public Keypoint[] keypoints;


	public bool hasChasm
	{
		get
		{
			// Stops at the first chasm keypoint it finds; an empty array yields false.
			for(int i = 0; i < keypoints.Length; i++)
			{
				if(keypoints[i].isChasm)	return true;
			}
			
			return false;
		}
	}
}
