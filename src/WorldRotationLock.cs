using UnityEngine;

/// <summary>
/// Forces the world rotation every frame, in edit mode too, to identity or to the offset angles,
/// whatever the parent does.
/// </summary>
[ExecuteInEditMode]
public class WorldRotationLock : MonoBehaviour {

	Transform thisTrans;

	public bool useOffset;
	public Vector3 offset;

	void Start () {
		
		thisTrans = transform;

	}

	void Update(){

		if(useOffset == true){
			thisTrans.rotation = Quaternion.identity * Quaternion.Euler(offset);
		}else{
			thisTrans.rotation = Quaternion.identity;
		}

	}
}
