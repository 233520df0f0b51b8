/*
 * Relays NGUI input events that hit this object down to all of its descendants, passing the bool
 * state along for hover, press and select.
 */
using UnityEngine;

public class BroadcastNGUIEvents : MonoBehaviour
{
    void OnClick()
    {
        ForwardMsg("OnClick");
    }

    void OnMouseOver()
    {
        ForwardMsg("OnMouseOver");
    }

    void OnMouseOut()
    {
        ForwardMsg("OnMouseOut");
    }

    void OnHover(bool hovered)
    {
        ForwardMsgBool("OnHover", hovered);
    }

    void OnPress(bool pressed)
    {
        ForwardMsgBool("OnPress", pressed);
    }

    void OnSelect(bool selected)
    {
        ForwardMsgBool("OnSelect", selected);
    }

    void OnRelease()
    {
        ForwardMsg("OnRelease");
    }

    void OnDoubleClick()
    {
        ForwardMsg("OnDoubleClick");
    }

    void ForwardMsg(string name)
    {
        // Broadcasting from each direct child rather than from this object keeps the message away
        // from this component, which would otherwise catch it again and recurse.
        // DontRequireReceiver lets children without a handler ignore it.
        foreach (Transform t in transform)
        {
            t.BroadcastMessage(name, SendMessageOptions.DontRequireReceiver);
        }
    }

    void ForwardMsgBool(string name, bool param)
    {
        foreach (Transform t in transform)
        {
            t.BroadcastMessage(name, param, SendMessageOptions.DontRequireReceiver);
        }
    }
}
