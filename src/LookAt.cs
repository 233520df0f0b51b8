using UnityEngine;

/// <summary>
/// Runs in edit mode too, so objects turn while editing.
/// </summary>
[ExecuteInEditMode]
public class LookAt : MonoBehaviour 
{
	public Transform target;

	private Transform thisTrans;

	// Use this for initialization
	void Awake ()
	{
		thisTrans = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(target != null)
		{
			thisTrans.LookAt(target);
		}
	}
}
