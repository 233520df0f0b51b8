using UnityEngine;

public class MatchScale : MonoBehaviour 
{
	public Transform targetTransform;
	
	private Transform thisTransform;
	
	// Use this for initialization
	void Awake () 
	{
		thisTransform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Copies local scale only; different parent scales still change world size.
		thisTransform.localScale = targetTransform.localScale;
	}
}
