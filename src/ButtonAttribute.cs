/*
 * Property attribute carrying button settings. The parameterless constructor leaves useDelegate
 * false, while the other two store a type and a method-name string and set useDelegate true. None
 * of the constructors assign onPress.
 */
using UnityEngine;

public class ButtonAttribute : PropertyAttribute
{
    public bool useDelegate;
    public delegate void OnPress();
    public OnPress onPress;
    public System.Type objType;
    public string onPressName;
    public bool duringPlayOnly;

    public ButtonAttribute()
    {
        useDelegate = false;
    }

    public ButtonAttribute(System.Type objTypeNew, string onPressNameNew)
    {
        onPressName = onPressNameNew;
        objType = objTypeNew;
        useDelegate = true;
    }
    /// <summary>
    /// Same as the two-argument form, but it also sets duringPlayOnly, which stays false in the
    /// other forms.
    /// </summary>
    public ButtonAttribute(System.Type objTypeNew, string onPressNameNew, bool duringPlay)
    {
        onPressName = onPressNameNew;
        objType = objTypeNew;
        useDelegate = true;
        duringPlayOnly = duringPlay;
    }
}
