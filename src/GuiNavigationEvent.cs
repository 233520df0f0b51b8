/*
 * Runs one of four EventDelegates when an OnNavigate message arrives with an arrow key; any other
 * key does nothing.
 */
using UnityEngine;

public class GuiNavigationEvent : MonoBehaviour {

	public EventDelegate onLeft;
	public EventDelegate onRight;
	public EventDelegate onUp;
	public EventDelegate onDown;

	void OnNavigate(KeyCode key)
	{
		switch (key) 
		{
			case KeyCode.LeftArrow :
				onLeft.Execute();
				break;
			case KeyCode.RightArrow :
				onRight.Execute();
				break;
			case KeyCode.UpArrow :
				onUp.Execute();
				break;
			case KeyCode.DownArrow :
				onDown.Execute();
				break;
		}
	}

}
