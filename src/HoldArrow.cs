/*
 * While held, slides the arrow from its start position by offset and fades it in over time seconds
 * with a cubic ease-out. After release it slides and fades back.
 */
using UnityEngine;

public class HoldArrow : MonoBehaviour
{
	public Vector2 offset;
	public float time;

	bool held;
	float progress;

	Vector3 origin;
	UISprite sprite;

	UICamera.MouseOrTouch pressTouch;

	void Start()
	{
		origin = transform.localPosition;
		sprite = GetComponent<UISprite>();
	}

	void OnPress()
	{
		DebugText.Print("Arrow on\n");
		held = true;
		pressTouch = UICamera.currentTouch;
	}

	void Update()
	{
		// Holding ends only once the press has finished and the slide-in is complete, so a quick
		// tap still plays the full animation.
		if (pressTouch == null || !pressTouch.pressStarted)
		{
			pressTouch = null;	
			if (progress >= 1)
			{
				held = false;
				DebugText.Print("Arrow off\n");
			}
		}

		if (held)
		{
			// Progress steps by deltaTime / time, so with time 0.5 it reaches 1 in half a second.
			progress = Mathf.Min(1, progress + Time.deltaTime / time);
		}
		else
		{
			progress = Mathf.Max(0, progress - Time.deltaTime / time);
		}

		float lerp = LeanTween.easeOutCubic(0, 1, progress);
		transform.localPosition = origin + (Vector3)(offset * lerp);
		if (sprite)
		{
			sprite.alpha = lerp;
		}
	}
}
