/*
 * Passes the toggle value to the tutorial manager's wingsuit tutorial switch.
 */
using UnityEngine;

public class GuiWingsuitTipsToggle : MonoBehaviour
{
    public void OnValueChange(bool value)
    {
        Singleton<TutorialManager>.Instance.WingsuitTutorialToggle(value);
    }
}
