/*
 * Value-change hook for the slider on this object, which the RequireComponent attribute
 * guarantees.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class GuiInputSliderChange : MonoBehaviour
{
    public void OnValueChange( float value )
    {

    }
}
