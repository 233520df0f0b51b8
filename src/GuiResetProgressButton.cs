/*
 * On click, asks the save manager to reset saved progress.
 */
using UnityEngine;

public class GuiResetProgressButton : MonoBehaviour
{
	void OnClick()
	{
        Singleton<SaveManager>.Instance.ResetProgress();
    }
}
