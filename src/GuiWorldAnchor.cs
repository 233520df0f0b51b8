/*
 * Keeps this UI element over a world object's screen position each LateUpdate, optionally
 * following the player. Without a target, it sits at the UI origin.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiWorldAnchor : MonoBehaviour 
{
	public bool followPlayer;
	public Transform followObject;
	public Vector3 offset;
	public UIWidget disableWhenWidgetHidden;
	public bool snapToPixels = true;
	private Transform thisTrans;

	void Start() 
	{
		thisTrans = transform;
	}

	void LateUpdate () 
	{
		if (disableWhenWidgetHidden != null && disableWhenWidgetHidden.alpha <= 0)
			return;

		if (followObject == null && followPlayer)
			followObject = Singleton<Player>.Instance.transform;
		thisTrans.localPosition = GetScreenPosition(followObject);
	}

	private Vector3 GetScreenPosition(Transform obj)
	{
		if (obj == null)
			return Vector3.zero;
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(obj.position);
		screenPos *= Singleton<GUIManager>.Instance.screenScaleFactor;
		// Converts the world position to screen pixels, scales it to UI units, then shifts it so
		// the UI center is zero. For example, pixel (960, 540) with scale 1 on a 1920 x 1080 UI
		// gives (0, 0).
		screenPos -= (Vector3)Singleton<GUIManager>.Instance.screenSizeUI / 2;
		screenPos += offset;
		if (snapToPixels)
		{
			screenPos.x = (int)screenPos.x;
			screenPos.y = (int)screenPos.y;
			screenPos.z = (int)screenPos.z;

		}
		return screenPos;
	}
}
