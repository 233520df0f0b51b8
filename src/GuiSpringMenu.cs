/*
 * Opens a screen as a hold-to-open menu. On touch it closes when the finger lifts. On closing with
 * a controller, the hover moves to the title screen's character select button.
 */
using UnityEngine;

public class GuiSpringMenu : MonoBehaviour 
{
	public GuiScreen screen;
	private bool menuOpen;
	
	void Start () 
	{
	
	}

	void LateUpdate()
	{
		if (menuOpen)
		{
			if (UICamera.currentScheme == UICamera.ControlScheme.Touch)
			{
				// Close menu when user lifts their finger off the screen
				if (Input.GetMouseButtonUp(0))
				{
					CloseMenu();
				}
			}
		}
	}

	public void OpenMenu()
	{
		if (!menuOpen)
		{
			menuOpen = true;
			screen.screenTransition.Show(-1);
		}
	}

	public void CloseMenu()
	{
		// A close requested while GUI transitions are running is dropped, and menuOpen stays true.
		if (menuOpen && !Singleton<GUIManager>.Instance.transitionsInProgress)
		{
			screen.screenTransition.Hide(-1);
			if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
			{
				UICamera.hoveredObject = Singleton<GuiTitleScreen>.Instance.characterSelectButton;
			}
			menuOpen = false;
		}
	}
}
