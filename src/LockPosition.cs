/*
 * Pins selected axes of the world position to the values captured in Start. Every Update writes
 * those values back over whatever moved the object. Unlocked axes pass through unchanged.
 */
using UnityEngine;

public class LockPosition : MonoBehaviour 
{
	public bool lockX = false;
	public bool lockY = false;
	public bool lockZ = false;
	
	private Vector3 startPosition;
	private Vector3 setPosition;
	
	private Transform thisTrans;
	
	// Use this for initialization
	void Start () 
	{
		thisTrans = transform;
		startPosition = thisTrans.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		setPosition = thisTrans.position;
		
		if(lockX)
		{
			setPosition.x = startPosition.x;
		}

		if(lockY)
		{
			setPosition.y = startPosition.y;
		}

		if(lockZ)
		{
			setPosition.z = startPosition.z;
		}

		thisTrans.position = setPosition;
	}
}
