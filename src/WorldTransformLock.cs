using UnityEngine;

/// <summary>
/// On enable or by the inspector button, moves the object to a world position and sets a world
/// scale despite its parent. Each wanted axis is divided by the parent's lossy scale: 2 under a
/// parent of 4 gives a local 0.5.
/// </summary>
public class WorldTransformLock : MonoBehaviour {

	public Vector3 position;
	public Vector3 scale;

	void OnEnable(){
		SetTransform();
	}

	[Button(typeof(WorldTransformLock), "SetTransform")]
	public bool setTransfrom;
	public void SetTransform(){

		transform.position = position;
		// A parent is required, and a zero parent scale on any axis divides by zero.
		transform.localScale = new Vector3(scale.x / transform.parent.lossyScale.x, 
		                                   scale.y / transform.parent.lossyScale.y, 
		                                   scale.z / transform.parent.lossyScale.z);

	}

}
