/*
 * Moves this object each frame to a target's position plus an offset, on the chosen axes only.
 * Awake caches the target's transform: Camera.main's when followCamera is set, otherwise the
 * assigned target's, which must therefore be assigned before Awake runs. Running in LateUpdate
 * picks up the target's position after its own Update movement. An axis that is not followed keeps
 * this object's current coordinate.
 */
using UnityEngine;

public class Follow : MonoBehaviour 
{
	public bool followCamera = false;
	public GameObject target;
	
	public Vector3 offset;
	
	public bool followX = true;
	public bool followY = true;
	public bool followZ = true;
	
	private Camera camObj;
	private Transform targetTrans;
	private Transform thisTrans;
	
    Vector3 newPosition;
    	
	void Awake ()
	{
		thisTrans = transform;
		
        camObj = Camera.main;
		
		if(followCamera)
			targetTrans = camObj.transform;
		else
			targetTrans = target.transform;	
	}
	
	void LateUpdate ()
	{
		if(followX)
		{
			newPosition.x = targetTrans.position.x + offset.x;
		}
		else
		{
			newPosition.x = thisTrans.position.x;
		}
		
		if(followY)
		{
			newPosition.y = targetTrans.position.y + offset.y;
		}
		else
		{
			newPosition.y = thisTrans.position.y;
		}
		
		if(followZ)
		{
			newPosition.z = targetTrans.position.z + offset.z;
		}
		else
		{
			newPosition.z = thisTrans.position.z;
		}
				
		thisTrans.position = newPosition;
	}
}
