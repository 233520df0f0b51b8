// Stand-in for NGUI (outside library), part: layout and scrolling (UIScrollView, SpringPanel, UIGrid, UITable, NGUIMath, NGUITools).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public enum DragEffect { None, MomentumAndSpring }
	public enum ShowCondition { OnlyIfNeeded, WhenDragging }

	public Movement movement;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public ShowCondition showScrollBars;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public bool iOSDragEmulation = true;
	public bool restrictWithinPanel = true;
	public float momentumAmount = 35f;

	public Vector3 currentMomentum { get; set; }
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }
	public virtual Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }

	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	// Moves the content by `relative`; the clip region stays where it is on screen.
	void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= (Vector2)relative;
	}

	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Bounds b = bounds;
		Vector3 c = panel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) c.x = 0f;
		if (!vertical) c.y = 0f;
		if (c.sqrMagnitude <= 0.1f) return false;
		if (instant || dragEffect != DragEffect.MomentumAndSpring) { MoveRelative(c); currentMomentum = Vector3.zero; }
		else SpringPanel.Begin(gameObject, transform.localPosition + c, 13f);
		return true;
	}

	// Puts the top-left of the content at the top-left of the visible area.
	public void ResetPosition()
	{
		Bounds b = bounds;
		UIPanel p = panel;
		if (p == null || b.size == Vector3.zero) return;
		Vector4 r = p.finalClipRegion;
		Vector2 soft = p.clipping != UIDrawCall.Clipping.None ? p.clipSoftness : Vector2.zero;
		Vector3 c = Vector3.zero;
		if (canMoveHorizontally) c.x = r.x - r.z * 0.5f + soft.x - b.min.x;
		if (canMoveVertically) c.y = r.y + r.w * 0.5f - soft.y - b.max.y;
		MoveRelative(c);
		currentMomentum = Vector3.zero;
	}

	// Moves the content with the current touch's move (screen pixels; the UI camera shows 2 units of screen height),
	// half as far while it lies past its bounds.
	public void Drag()
	{
		Vector3 d = transform.InverseTransformPoint(UICamera.currentTouch.delta * (2f / Screen.height)) - transform.InverseTransformPoint(Vector3.zero);
		Bounds b = bounds;
		float f = iOSDragEmulation && dragEffect == DragEffect.MomentumAndSpring && panel.CalculateConstrainOffset(b.min, b.max).magnitude > 1f ? 0.5f : 1f;
		MoveRelative(new Vector3(canMoveHorizontally ? d.x * f : 0f, canMoveVertically ? d.y * f : 0f, 0f));
	}

	public void Press(bool pressed)
	{
		if (!pressed && restrictWithinPanel && panel != null && panel.clipping != UIDrawCall.Clipping.None)
			RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	// Moves the panel's transform toward the target on unscaled time; its clip region stays in place.
	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * RealTime.deltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= (Vector2)(after - before);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Active children in hierarchy order, one cell each, in one row or one column.
	public virtual void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			bool h = arrangement == Arrangement.Horizontal;
			child.localPosition = new Vector3(h ? i * cellWidth : 0f, h ? 0f : -i * cellHeight, child.localPosition.z);
			++i;
		}
	}
}

public class UITable : MonoBehaviour
{
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform) if (child.gameObject.activeSelf) list.Add(child);
		return list;
	}

	// Active children in order in one row, each cell as wide as its widgets.
	public virtual void Reposition()
	{
		float x = 0f;
		foreach (Transform t in GetChildList())
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			t.localPosition = new Vector3(x - b.min.x, -b.max.y, t.localPosition.z);
			x += b.size.x;
		}
	}
}

public static class NGUIMath
{
	// The box around the corners of the active, enabled widgets under `trans`, in its local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = trans.InverseTransformPoint(corner);
				if (any) b.Encapsulate(p);
				else { b = new Bounds(p, Vector3.zero); any = true; }
			}
		}
		return b;
	}

	public static void MoveRect(UIRect rect, float x, float y)
	{
		rect.cachedTransform.localPosition += new Vector3(x, y, 0f);
	}
}

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

	public static Vector3 Round(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}
