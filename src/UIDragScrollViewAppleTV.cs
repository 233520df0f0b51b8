/*
 * Moves an attached NGUI scroll view by an offset passed to Drag, following the scroll view's own
 * movement, momentum and spring settings. Press forwards presses to the scroll view when one is
 * present.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class UIDragScrollViewAppleTV : MonoBehaviour
{
	private UIScrollView scrollView;

  public enum DragType
  {
    Disabled,
    Anywhere,
    LeftEdge,
    RightEdge
  }

  public DragType dragType;


  public float edgeDetectArea = 0.07f;
  public float scrollFactor = 2.8f;
  public float scrollSmoothFactor = 0.1f;

  private bool dragStarted = false;
  private Vector2 lastTouchPosition;
  private Vector2 smoothedDelta;

  void Awake()
  {   
    scrollView = GetComponent<UIScrollView>();
  }

  void Update()
  { 
  }

	void Press (bool pressed) { if ((bool)scrollView) { scrollView.Press(pressed); } }
	
	/// <summary>
	/// Manually drag the scroll view by the specified amount.
	/// </summary>
	
	public void Drag (Vector3 offset)
	{
		if (offset.x != 0f || offset.y != 0f || offset.z != 0f)
		{
			// The offset is taken into local space so the axes the movement mode forbids can be
			// zeroed, then turned back to world space. In custom mode each axis is scaled by
			// customMovement instead.
			offset = scrollView.transform.InverseTransformDirection(offset);

			if (scrollView.movement == UIScrollView.Movement.Horizontal)
			{
				offset.y = 0f;
				offset.z = 0f;
			}
			else if (scrollView.movement == UIScrollView.Movement.Vertical)
			{
				offset.x = 0f;
				offset.z = 0f;
			}
			else if (scrollView.movement == UIScrollView.Movement.Unrestricted)
			{
				offset.z = 0f;
			}
			else
			{
				offset.Scale(scrollView.customMovement);
			}
			offset = scrollView.transform.TransformDirection(offset);
		}

		// Adjust the momentum
		if (scrollView.dragEffect == UIScrollView.DragEffect.None)
		{
			scrollView.currentMomentum = Vector3.zero;
		}
		else
		{
			// Momentum moves halfway toward its current value plus the offset times 0.005 times
			// momentumAmount.
			scrollView.currentMomentum = Vector3.Lerp(scrollView.currentMomentum, scrollView.currentMomentum + offset * (0.005f * scrollView.momentumAmount), 0.5f);
		}

		// Move the scroll view
		if (!scrollView.iOSDragEmulation || scrollView.dragEffect != UIScrollView.DragEffect.MomentumAndSpring)
		{
			scrollView.MoveAbsolute(offset);
		}
		else
		{
			Vector3 constraint = scrollView.panel.CalculateConstrainOffset(scrollView.bounds.min, scrollView.bounds.max);

			// When iOS drag emulation is on and the view is already more than one unit outside its
			// bounds, the move and the momentum are both halved, which resists dragging past the
			// edge.
			if (constraint.magnitude > 1f)
			{
				scrollView.MoveAbsolute(offset * 0.5f);
				scrollView.currentMomentum *= 0.5f;
			}
			else
			{
				scrollView.MoveAbsolute(offset);
			}
		}

		// Constrain the UIScrollView to bounds if re-clamping doesn't work
		if (scrollView.restrictWithinPanel && scrollView.panel.clipping != UIDrawCall.Clipping.None &&
			scrollView.dragEffect != UIScrollView.DragEffect.MomentumAndSpring)
		{
			// Without a spring to pull the view back, a clipped panel is clamped straight into its
			// bounds after each drag.
			scrollView.RestrictWithinBounds(true, scrollView.canMoveHorizontally, scrollView.canMoveVertically);
		}
	}
}
