/*
 * Binds a screen object to a game state. At play time Awake registers it with GameStateManager
 * and, unless told otherwise, deactivates it until it is needed. Named animation sequences can be
 * looked up and played on it.
 */
using UnityEngine;


[ExecuteInEditMode]
public class GuiScreen : MonoBehaviour 
{
	public GameState associatedState;
	
	public GuiScreenTransition screenTransition;
	
	public GuiAnimationSequence[] animationSequences;
	
	public bool disableOnAwake = true;
	
	public void Awake() 
	{
		// ExecuteInEditMode also runs Awake in the editor, so registration and hiding happen only
		// in play mode.
		if (Application.isPlaying)
		{
			GameStateManager.RegisterScreen(this);
			
			if (disableOnAwake){
				gameObject.SetActive(false);	
			}
		}
	}
	
	public void OnEnable()
	{
	}
	
	void Update()
	{
	}
	
	void OnDisable()
	{
		screenTransition.OnDisable();
	}
	
	public GuiAnimationSequence GetAnimationSequence(string name)
	{
		for (int i = 0; i < animationSequences.Length; i++) {
			if (animationSequences[i].name == name) {
				return animationSequences[i];
			}
		}
		return null;
	}
	
	public void PlayAnimationSequence(string name)
	{
		GuiAnimationSequence anim = GetAnimationSequence(name);
		if (anim != null) {
			anim.PlaySequence();
		}
	}
}
