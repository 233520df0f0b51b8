/*
 * While a controller is in use, hovering this object moves the hover to target instead.
 */
using UnityEngine;

public class GuiPassSelection : MonoBehaviour {

	public GameObject target;

	public void OnHover(bool hover)
	{
		if (hover && UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			UICamera.hoveredObject = target;
		}
	}
}
