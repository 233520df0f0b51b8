/*
 * On each enable, restores the local position captured the first time Init ran. OnEnable runs
 * before Start, so Position initializes lazily.
 */
using UnityEngine;

public class ResetLocalPosition : MonoBehaviour 
{
	private Transform thisTrans;
	private Vector3 startingPosition;
	
	void Start () 
	{
		if(thisTrans == null)
		{
			Init();
		}
	}
	
	void OnEnable ()
	{		
		Position();
	}
	
	
	void Init ()
	{
		thisTrans = transform;
		startingPosition = thisTrans.localPosition;
	}
	
	void Position ()
	{
		if(thisTrans == null)
		{
			Init();
		}
		
		thisTrans.localPosition = startingPosition;
	}
}
