/*
 * Keeps a registry of perches without duplicates and gives a bird the first available one,
 * claiming it by setting currentBird before returning it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BirdPerchManager : Singleton<BirdPerchManager>
{
	public List<BirdPerch> birdPerches;
	public Vector3 perchSize;
 
	public void AddPerch(BirdPerch newPerch){
		if(!birdPerches.Contains(newPerch)){
			birdPerches.Add(newPerch);
		}
	}

	public BirdPerch FindNearbyPerch(Vector3 birdPosition, GameObject birdObject){
		// Scans in registration order, skipping null or destroyed entries; returns null when none
		// qualifies.
		for(int i = birdPerches.Count, j = 0; j < i; j++){
			if(birdPerches[j] != null && birdPerches[j].PerchAvailable(birdPosition)){
				birdPerches[j].currentBird = birdObject;
				return birdPerches[j];
			}
		}
		return null;
	}
}
