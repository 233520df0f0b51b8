using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Forwards a held press as OnDrag deltas to each object in notify, until the touch that started it
/// is released.
/// </summary>
public class SimpleDragHandle : MonoBehaviour
{
  public List<GameObject> notify;
  
  public bool dragEnabled { get; private set; }
  private UICamera.MouseOrTouch dragTouch;
  private bool firstDragDeltaIgnored;
  
  void OnPress (bool pressed)
  {
    if (pressed) {
      dragEnabled = true;
      // Keeps the touch that pressed this handle so later frames follow that finger, not whichever
      // touch is current.
      dragTouch = UICamera.currentTouch;
      firstDragDeltaIgnored = false;
    }
  }
  
  void Update () {
    if (dragEnabled) {
      if (dragTouch != null && dragTouch.pressStarted) {
        if (!firstDragDeltaIgnored) {
          // first delta is always huge, so we ignore it.
          firstDragDeltaIgnored = true;
        } else {
          // SendMessage needs a receiver with an OnDrag(Vector2) method on each object.
          foreach (GameObject notifyItem in notify) {
            notifyItem.SendMessage("OnDrag", dragTouch.delta);
          }          
        }
      } else {
        // stop dragging if the finger is no longer influencing our scroll.
        dragEnabled = false;
        firstDragDeltaIgnored = false;
      }
    }
  }
}
