/*
 * Runs a configurable delegate from either the click or the press event, chosen by type. A button
 * marked as the primary joystick selection also takes hover focus on Awake. It then fires on
 * Return or the active device's Action1 press.
 */
using UnityEngine;
using System;

public class GUIOnClick : MonoBehaviour
{
    public enum Type
    {
        OnClick,
        OnPress
    }

    public Type type;
    public EventDelegate onClick;
    public bool primaryJoystickSelection;
    private Collider attachedCollider;

    void Awake()
    {
        attachedCollider = GetComponent<Collider>();

        if (primaryJoystickSelection)
        {
            // Makes this object the hovered one so controller navigation starts on it.
            UICamera.hoveredObject = gameObject;
        }
    }

    void Update()
    {
        // True only on the frame the submit key goes down, so a held key fires the delegate
        // once.
        bool keyboardPress = Input.GetKeyDown(KeyCode.Return);

        if (primaryJoystickSelection)
        {
            if (keyboardPress || InputManager.activeDevice.Action1.WasPressed)
            {
                // Ignores the key while the collider is missing or disabled, or while a GUI
                // transition is running.
                if (attachedCollider != null && attachedCollider.enabled && !Singleton<GUIManager>.Instance.transitionsInProgress)
                {
                    onClick.Execute();
                }
            }
        }
    }

    void OnClick()
    {
        if (type == Type.OnClick)
        {
            onClick.Execute();
        }
    }

    void OnPress()
    {
        if (type == Type.OnPress)
        {
            onClick.Execute();
        }
    }
}
