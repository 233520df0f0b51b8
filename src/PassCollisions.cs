/*
 * Forwards 2D collision and trigger enter events to a target object by SendMessage, each behind
 * its own flag.
 */
using UnityEngine;

public class PassCollisions : MonoBehaviour
{
	public GameObject	target;
	public bool 		onCollisionEnter;
	public bool 		onTriggerEnter;
	
	private void OnCollisionEnter2D(Collision2D col)
	{
		if (onCollisionEnter)
			target.SendMessage("OnCollisionEnter2D", col);
	}
	
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (onTriggerEnter)
			target.SendMessage("OnTriggerEnter2D", col);
	}
}
