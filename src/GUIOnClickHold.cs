/*
 * A press released before holdDelay runs out fires onClick. Held past it, onHold fires on every
 * FixedUpdate until release, and that release fires nothing more.
 */
using UnityEngine;

public class GUIOnClickHold : MonoBehaviour
{
	
	public float holdDelay = 0.5f;

	public EventDelegate onClick;
	public EventDelegate onHold;

	private float pressTime;
	private bool isPressed;
	
	void OnPress(bool down)
	{
		isPressed = down;
		
		if (isPressed)
		{
			pressTime = holdDelay;
		}
		else if (pressTime > 0)
		{
			onClick.Execute();
		}
	}
	
	void FixedUpdate ()
	{
		pressTime -= Time.deltaTime;
		if (isPressed && pressTime <= 0)
		{
			onHold.Execute();
		}
	}
}
