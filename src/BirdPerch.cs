/*
 * Registers itself with the perch manager on Awake and reports whether a bird may land: active,
 * unoccupied, and holding the bird's position within a manager-sized box.
 */
using UnityEngine;

public class BirdPerch : MonoBehaviour
{
	public GameObject currentBird;
	
	private GameObject thisObj;
	private Transform thisTrans;

	public Vector3 position{get{return thisTrans.position;}}

	private Bounds bounds{get{return new Bounds(thisTrans.position, Singleton<BirdPerchManager>.
		Instance.perchSize);}}

	public bool occupied{
		// Frees the perch lazily once the recorded bird is no longer active in the hierarchy.
		get {
			if(currentBird != null && !currentBird.activeInHierarchy){
				currentBird = null;
			}
			return currentBird != null;
		}
	}

	void Awake(){
		thisObj = gameObject;
		thisTrans = transform;
		Singleton<BirdPerchManager>.Instance.AddPerch(this);
	}

	void OnDisable(){
		currentBird = null;
	}

	public bool PerchAvailable(Vector3 birdPosition){
		return thisObj.activeInHierarchy && !occupied && bounds.Contains(birdPosition);
	}
}
