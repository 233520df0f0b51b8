/*
 * Tracks a grindable surface's x extent and its scoring while the player grinds it. A surface with
 * autoMerge joins the manager's list and, on enable, looks for another merging surface within
 * mergeDistance along x. If it finds one it becomes that surface's child, moves the parent's start
 * to its own and adds its length, so the pieces score as one. Unmerged surfaces deactivate when
 * their start leaves view while nobody grinds them, and children deactivate with their parent.
 */
using UnityEngine;

public class GrindSurface : MonoBehaviour {

	public bool autoMerge;
	public bool autoDisable = true;
	public int mergeDistance = 15;
	public string trickId = "grind";
	public float grindTrickUpdateInterval = 2f;

	public StatValue grindStat;
	public StatValue grindDistanceStat;

	[System.NonSerialized] public bool isBeingGrinded;
	[System.NonSerialized] public Vector3 start;
	[System.NonSerialized] public Vector3 end;
	[System.NonSerialized] public float length;
	[System.NonSerialized] public bool isChild;
	[System.NonSerialized] public GrindSurface parentSurface;
	[System.NonSerialized] public GameObject thisObj;

	private Transform thisTrans;
	private Mesh thisMesh;
	public GrindSurface thisSurface{
		get{
			// Resolves to the surface that scoring and extent should go to.
			return isChild? parentSurface : this;
		}
	}
	public float position{
		get{
			return thisTrans.position.x;
		}
	}
	ScoreEvent scoreEvent;
	float nextDistance;

	void Awake(){
		
		thisObj = gameObject;
		thisTrans = transform;

		if(autoMerge){
			Singleton<GrindManager>.Instance.grindSurfaces.Add(this);
			MeshFilter meshFilter = GetComponent<MeshFilter>();
			thisMesh = meshFilter.mesh;
		}
	}

	void OnEnable(){
		isChild = false;
		if(autoMerge){
			int surfaceCount = Singleton<GrindManager>.Instance.grindSurfaces.Count;
			for(int i = 0; i < surfaceCount; i++){
				if(Singleton<GrindManager>.Instance.grindSurfaces[i] == this || Singleton<GrindManager>.Instance.grindSurfaces[i].autoMerge == false){
					continue;
				}
				float distance = Mathf.Abs(position - Singleton<GrindManager>.Instance.grindSurfaces[i].position);
				if(distance <= mergeDistance){
					isChild = true;
					// When several surfaces are in range, the last one in the list wins; taking
					// its thisSurface joins the chain's root rather than another child.
					parentSurface = Singleton<GrindManager>.Instance.grindSurfaces[i].thisSurface;
				}
			}

			// Start is the mesh's right edge and end its left edge, with z flattened to 0.
			start = thisTrans.position + Vector3.right * thisMesh.bounds.max.x;
			end = thisTrans.position + Vector3.right * thisMesh.bounds.min.x;
			length = thisMesh.bounds.extents.x * 2f;
			start.z = 0f;
			end.z = 0f;
			if(isChild){
				parentSurface.start = start;
				parentSurface.length += length;
			}
		}
	}
	
	void FixedUpdate(){
		if(autoMerge == false || autoDisable == false){
			return;
		}

		if(isChild == true && !parentSurface.thisObj.activeInHierarchy){
			thisObj.SetActive(false);
		}else if(isChild == false && !isBeingGrinded){
			bool isVisible = CameraScript.IsVisible(start.x);
			if(!isVisible){
				thisObj.SetActive(false);
			}
		}
	}

	public void UpdateGrind (float playerPosition) {
		if(!isBeingGrinded){
			isBeingGrinded = true;
			scoreEvent = Singleton<ScoreManager>.Instance.TriggerScoreEvent(trickId, false);
			// Starting at x 50 with an interval of 2, increments fire at 52, 54 and so on; the
			// distance stat gets the interval truncated to an int.
			nextDistance = playerPosition + grindTrickUpdateInterval;
			grindStat.Add(1);
		}else if(playerPosition >= nextDistance){
			Singleton<ScoreManager>.Instance.IncrementScoreEvent(scoreEvent);
			nextDistance += grindTrickUpdateInterval;
			grindDistanceStat.Add((int)grindTrickUpdateInterval);
		}
	}

	public void EndGrind () {
		isBeingGrinded = false;
	}
}
