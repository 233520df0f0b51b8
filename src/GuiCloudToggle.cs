/*
 * Passes the toggle's new value to the save manager's cloud switch.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class GuiCloudToggle : MonoBehaviour
{
    public void OnValueChange(bool value)
    {
        Singleton<SaveManager>.Instance.EnableCloud(value);
    }
}
