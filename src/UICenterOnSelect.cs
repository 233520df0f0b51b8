using UnityEngine;

/// <summary>
/// When a controller hovers this widget, springs the parent scroll panel so the widget is fully
/// inside the visible area.
/// </summary>
public class UICenterOnSelect : MonoBehaviour {

  private UIPanel panel;
  private UIWidget thisWidget;
  private UIScrollView thisScroll;

  void Start ()
  {
    thisWidget = this.GetComponent<UIWidget>();
    panel = NGUITools.FindInParents<UIPanel>(gameObject);
    thisScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
  }
 
  void OnHover()
  {
    if(thisScroll == null)
      return;
    // Touch and mouse scroll on their own; only controller navigation needs the panel to follow
    // the selection.
    if(UICamera.currentScheme != UICamera.ControlScheme.Controller)
      return;
    //Get corners of Button in World Coordinate Space
    Vector3[] corners = thisWidget.worldCorners;
     
    // Get the bounds of the local widget in world space &Encapsulate all corners
    Bounds bWidget = new Bounds(corners[0], Vector3.zero);
    // Four corners make an axis-aligned box for the widget in world space.
    for (int i = 1; i < 4; ++i){ bWidget.Encapsulate(corners[i]);}
     
    // Get corners of the viewable area of the parent UIPanel in World Coordinates
    corners = panel.worldCorners;
     
    // Add them to a new Bounds & Encapsulate all corners
    Bounds bPanel = new Bounds(corners[0], Vector3.zero);
    for (int i = 1; i < 4; ++i){bPanel.Encapsulate(corners[i]);}
     
    // Deflate by the UIPanel’s clipping softness because corners is the full area not what can be seen
    bPanel.size -= (Vector3) panel.clipSoftness * Singleton<GUIManager>.Instance.uiRoot.transform.lossyScale.x * 2;
     
    // Vector difference to get amount out of bounds / sqrMagnitude to see if significant enough for a center. our “.05f” isn’t all that significant, but I needed something bigger than Zero to avoid jitter
    Vector2 difference = Vector3.zero;    

    if(thisScroll.canMoveHorizontally)
    {
      // Each overflow adds how far the widget sticks out; right or top give positive, left or
      // bottom negative values.
      if(bWidget.max.x >= bPanel.max.x){ difference += Vector2.right * (bWidget.max.x - bPanel.max.x);}
    }

    if(thisScroll.canMoveVertically)
    {
      if(bWidget.max.y >= bPanel.max.y){ difference += Vector2.up * (bWidget.max.y - bPanel.max.y);}
    }

    if(thisScroll.canMoveHorizontally)
    {
      if(bWidget.min.x <= bPanel.min.x){ difference += Vector2.right * (bWidget.min.x - bPanel.min.x);}
    }

    if(thisScroll.canMoveVertically)
    {
      if(bWidget.min.y <= bPanel.min.y){ difference += Vector2.up * (bWidget.min.y - bPanel.min.y);}
    }
     
    // we must convert the differances back into Non-World Space / local -then assign to the UIPanel’s transform.localPosition 
    if (difference.magnitude > .05f)
    {
      // The difference is world space; dividing by the root scale turns it into the panel's local
      // units before springing.
      difference /= Singleton<GUIManager>.Instance.uiRoot.transform.lossyScale.x;
      // Moving the panel opposite to the overflow brings the widget into view; strength 6 sets how
      // fast the spring settles.
      SpringPanel.Begin(panel.cachedGameObject, panel.transform.localPosition - (Vector3)difference, 6f);
    }
  }
}
