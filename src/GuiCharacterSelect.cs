/*
 * Each time the screen is enabled, it refreshes every character module and resets the scroll view.
 * Under controller input it hovers the first module's select button, so modules must not be empty.
 */
using UnityEngine;


public class GuiCharacterSelect : Singleton<GuiCharacterSelect> 
{
	public UIScrollView characterScrollView;
	public CharacterSelectModule[] modules;

	
	
	void OnEnable()
	{
		UpdateModules();
		ResetScroll();

		if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
			UICamera.hoveredObject = modules[0].selectButton.gameObject;
	}

	
	
	[ExposeMethodInEditor]
	public void UpdateModules()
	{
		for(int i=0; i<modules.Length; i++)
			modules[i].UpdateModule();
	}

	
	
	[ExposeMethodInEditor]
	public void ResetScroll()
	{
		characterScrollView.ResetPosition();
	}
}
