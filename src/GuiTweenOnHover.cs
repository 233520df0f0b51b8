/*
 * Plays a tween from its start while the pointer hovers this object, and stops it when the pointer
 * leaves or the object is disabled.
 */
using UnityEngine;

public class GuiTweenOnHover : MonoBehaviour {
    public UITweener targetTween;

	void OnHover(bool over)
	{
        targetTween.ResetToBeginning();
        targetTween.enabled = over;
	}
    void OnDisable()
    {
        targetTween.enabled = false;
    }

}
