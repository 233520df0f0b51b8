using UnityEngine;

/// <summary>
/// Runs its delegate and closes the enclosing GuiSpringMenu when clicked. It mirrors hover and drag
/// into its UIButton colour state. On touch, it also treats a release as the finger leaves the
/// button as a click.
/// </summary>
public class GuiSpringMenuButton : MonoBehaviour
{
	public EventDelegate onClick;
	private UIButton thisButton;


	void Awake()
	{
        thisButton = gameObject.GetComponent<UIButton>();
	}

	void CheckPress()
	{
		// Fires only for touch input, outside GUI transitions, and only in the frame the primary
		// button or touch is released.
		if (UICamera.currentScheme == UICamera.ControlScheme.Touch 
		    && !Singleton<GUIManager>.Instance.transitionsInProgress 
		    && Input.GetMouseButtonUp(0) )
		{
			// Uses SendMessage so every OnClick handler on this object runs, including this
			// class's own.
			gameObject.SendMessage("OnClick");
		}
	}

	void OnClick()
	{
		onClick.Execute ();

		//close gui
		GuiSpringMenu menu = gameObject.GetComponentInParent<GuiSpringMenu>();
		if (menu != null)
		{
			menu.CloseMenu();
		}
	}

	void OnHover( bool over )
	{
		if (thisButton)
		{
			thisButton.SetState (over ? UIButtonColor.State.Hover : UIButtonColor.State.Normal, true);
		}

		if (!over)
		{
			CheckPress();
		}
	}
	
	void OnDragOver()
	{
		if (thisButton)
		{
			thisButton.SetState (UIButtonColor.State.Hover, true);
		}
	}

	void OnDragOut()
	{
		if (thisButton)
		{
			thisButton.SetState (UIButtonColor.State.Normal, true);
		}

		CheckPress ();
	}
}
