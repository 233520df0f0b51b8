using UnityEngine;

/// <summary>
/// Sets the world rotation from Euler angles once, in Start.
/// </summary>
public class SetRotationOnEnable : MonoBehaviour {

	public Vector3 startRotation;

	void Start () {
		transform.rotation = Quaternion.Euler(startRotation);
	}

}
