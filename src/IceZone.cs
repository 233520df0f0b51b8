/*
 * Keeps a static count of enabled ice zones and records, in world x, the span of the one enabled
 * last. Disabling lowers the count but leaves that span in place.
 */
using UnityEngine;

public class IceZone : MonoBehaviour {

	public static int count;
	public static MinMaxFloat current = new MinMaxFloat();

	private Transform thisTrans;
	public Mesh thisMesh;

	void OnEnable(){
		LogIceZone();
	}

	public void LogIceZone(){
		if(thisTrans == null) thisTrans = transform;
		if(thisMesh == null) thisMesh = GetComponent<MeshFilter>().sharedMesh;

		if(thisMesh == null){
			return;
		}

		count++;
		current.min = thisTrans.position.x + thisMesh.bounds.min.x;
		current.max = thisTrans.position.x + thisMesh.bounds.max.x;
	}

	void OnDisable(){
		count--;
	}

}
