/*
 * On click, asks the tutorial manager to return to the tutorial.
 */
using UnityEngine;

public class GuiResetTutorialButton : MonoBehaviour
{
	void OnClick()
	{
        Singleton<TutorialManager>.Instance.ResetToTutorial();
    }
}
