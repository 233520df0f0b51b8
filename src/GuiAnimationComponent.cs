/*
 * Applies one slice of a GUI animation to arrays of NGUI targets: position (linear or on a
 * circle), scale, opacity, label value scale, color and sprite fill, each chosen by a bit flag in
 * type. Update receives the parent animation's 0–1 progress. For each target, CalculateValue maps
 * that progress into this component's time window and then into a per-item staggered window, so
 * the items in an array animate one after another. The result is eased with easeType. Anchored
 * UIRect targets are moved with NGUIMath.MoveRect, and all other targets get localPosition set
 * directly.
 */
using UnityEngine;

[System.Serializable]
public class GuiAnimationComponent
{
	public string name;
	[Range(0.0f, 1.0f)]
	public float transitionStartTime;
	[Range(0.0f, 1.0f)]
	public float transitionEndTime = 1.0f;
	[Range(0.0f, 1.0f)]
	public float transitionDuration = 1.0f;
	public bool active = true;

	public LeanTweenType easeType = LeanTweenType.linear;

	[Mask]
	public GuiAnimationComponent.Type type;

	public bool pingPong;

	//Position
	public enum PositionType
	{
		Linear,
		Circular
	}

	public PositionType positionType;

	public MinMaxVector2 position;
	public bool asFractionOfScreen;
	public Vector2 offset;
	public MinMaxVector2 offsetPerItem;

	public MinMaxFloat radius;
	public MinMaxFloat angle;
	public bool rotateToAngle;
	public MinMaxFloat radiusOffsetPerItem;
	public MinMaxFloat angleOffsetPerItem;

	// Scale
	public MinMaxVector2 scale;

	// Opacity
	public MinMaxFloat opacity;

	// Color
	public Color startColor;
	public Color endColor;

	// Fill
	public MinMaxFloat fillAmount = new MinMaxFloat(0, 1);

	//Options
	public Transform[] transforms;
	public UIPanel[] panels;
	public UIWidget[] widgets;
	public UISprite[] sprites;
	public StatValueLabel[] labels;

	public bool preventUpdatesBefore;
	public bool preventUpdatesAfter;

	private UIRect[] rects;
	public bool rectsSet;

	/// <summary>
	/// Builds rects parallel to transforms, looking up each UIRect once. rectsSet then stops
	/// further lookups, so a transform added later has no rect and falls back to plain
	/// localPosition through the bounds check below.
	/// </summary>
	private void CheckForRects()
	{
		rects = new UIRect[transforms.Length];

		for (int i = 0; i < transforms.Length; i++)
		{
			if (rects[i] == null && transforms[i] != null)
			{
				rects[i] = transforms[i].gameObject.GetComponent<UIRect>();
			}
		}

		rectsSet = true;
	}

	public void Update(float value)
	{
		if (!active)
		{
			return;
		}

		// Position
		if ((type & GuiAnimationComponent.Type.Position) == GuiAnimationComponent.Type.Position)
		{
			if (!rectsSet)
			{
				CheckForRects();
			}

			for (int i = 0; i < transforms.Length; i++)
			{
				if (transforms[i] == null)
				{
					continue;
				}

				float value2 = CalculateValue(value, transforms.Length, i);

				// These two flags leave a target untouched while its staggered value is still at 0
				// or already at 1, so it keeps whatever values it has outside its window.
				if (preventUpdatesBefore && value2 <= 0)
				{
					continue;
				}

				if (preventUpdatesAfter && value2 >= 1)
				{
					continue;
				}

				value2 = Utilities.LeanTweenValue(easeType, 0, 1, value2);

				Vector2 posOffset = Vector2.zero;

				if (positionType == PositionType.Linear)
				{
					posOffset = position.Lerp(value2);

					if (asFractionOfScreen)
					{
						posOffset = Vector2.Scale(posOffset, GUIManager.Instance.screenSizeUI);
					}

					posOffset = posOffset + offset + offsetPerItem.Lerp(value2) * i;
				}
				else if (positionType == PositionType.Circular)
				{
					float distance = radius.LerpUnclamped(value2) + radiusOffsetPerItem.LerpUnclamped(value2) * i;
					float theta = angle.LerpUnclamped(value2) + angleOffsetPerItem.LerpUnclamped(value2) * i;

					posOffset.x = distance * Mathf.Cos(theta * Mathf.Deg2Rad);
					posOffset.y = distance * Mathf.Sin(theta * Mathf.Deg2Rad);

					// At the ends of the path, rounding snaps the circular offset to whole units.
					// For example, radius 100 at 90° gives an x of about -4e-6, which becomes 0.
					if (value2 == 1 || value2 == 0)
					{
						posOffset.x = Mathf.Round(posOffset.x);
						posOffset.y = Mathf.Round(posOffset.y);
					}

					posOffset = posOffset + position.Lerp(value2);

					if (rotateToAngle)
					{
						// Subtracting 90 means theta 90 gives zero rotation, so each item's local
						// up axis points outward along its radius.
						transforms[i].localRotation = Quaternion.Euler(0, 0, theta - 90);
					}
				}

				if (rects == null || i >= rects.Length || rects[i] == null || !rects[i].isAnchored)
				{
					transforms[i].localPosition = posOffset;
				}
				else
				{
					// MoveRect shifts by an offset, so the target position is turned into a delta
					// from the current localPosition.
					posOffset -= (Vector2)transforms[i].localPosition;
					NGUIMath.MoveRect(rects[i], posOffset.x, posOffset.y);
				}
			}
		}

		// Opacity
		if ((type & GuiAnimationComponent.Type.Opacity) == GuiAnimationComponent.Type.Opacity)
		{
			for (int i = 0; i < panels.Length; i++)
			{
				if (panels[i] == null)
				{
					continue;
				}

				float value2 = CalculateValue(value, panels.Length, i);

				if (preventUpdatesBefore && value2 <= 0)
				{
					continue;
				}

				if (preventUpdatesAfter && value2 >= 1)
				{
					continue;
				}

				panels[i].alpha = Utilities.LeanTweenValue(easeType, opacity.min, opacity.max, value2);
			}

			// Unlike panels, widgets in the opacity pass skip the prevent-updates checks, so they
			// are written on every update.
			for (int i = 0; i < widgets.Length; i++)
			{
				if (widgets[i] == null)
				{
					continue;
				}

				float value2 = CalculateValue(value, widgets.Length, i);
				widgets[i].alpha = Utilities.LeanTweenValue(easeType, opacity.min, opacity.max, value2);
			}
		}

		// Scale
		if ((type & GuiAnimationComponent.Type.Scale) == GuiAnimationComponent.Type.Scale)
		{
			for (int i = 0; i < transforms.Length; i++)
			{
				if (transforms[i] == null)
				{
					continue;
				}

				float value2 = CalculateValue(value, transforms.Length, i);

				if (preventUpdatesBefore && value2 <= 0)
				{
					continue;
				}

				if (preventUpdatesAfter && value2 >= 1)
				{
					continue;
				}

				value2 = Utilities.LeanTweenValue(easeType, 0, 1, value2);

				Vector3 scaleValue = scale.Lerp(value2);
				// z is forced to 1 because MinMaxVector2 supplies only x and y.
				scaleValue.z = 1;
				transforms[i].localScale = scaleValue;
			}
		}

		// Value 
		if ((type & GuiAnimationComponent.Type.Value) == GuiAnimationComponent.Type.Value)
		{
			for (int i = 0; i < labels.Length; i++)
			{
				if (labels[i] == null)
				{
					continue;
				}

				float value2 = CalculateValue(value, labels.Length, i);

				if (preventUpdatesBefore && value2 <= 0)
				{
					continue;
				}

				if (preventUpdatesAfter && value2 >= 1)
				{
					continue;
				}

				// The label's scale runs eased from 0 to 1, and UpdateLabels redraws the label
				// with it.
				labels[i].scale = Utilities.LeanTweenValue(easeType, 0, 1, value2);
				labels[i].UpdateLabels();
			}
		}

		// Color
		if ((type & GuiAnimationComponent.Type.Color) == GuiAnimationComponent.Type.Color)
		{
			for (int i = 0; i < widgets.Length; i++)
			{
				if (widgets[i] == null)
				{
					continue;
				}

				float value2 = CalculateValue(value, widgets.Length, i);

				if (preventUpdatesBefore && value2 <= 0)
				{
					continue;
				}

				if (preventUpdatesAfter && value2 >= 1)
				{
					continue;
				}

				value2 = Utilities.LeanTweenValue(easeType, 0, 1, value2);

				widgets[i].color = Color.Lerp(startColor, endColor, value2);
			}
		}

		// Fill
		if ((type & GuiAnimationComponent.Type.Fill) == GuiAnimationComponent.Type.Fill)
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				if (sprites[i] == null)
				{
					continue;
				}

				float value2 = CalculateValue(value, sprites.Length, i);
				if (preventUpdatesBefore && value2 <= 0)
				{
					continue;
				}

				if (preventUpdatesAfter && value2 >= 1)
				{
					continue;
				}

				sprites[i].fillAmount = Utilities.LeanTweenValue(easeType, fillAmount.min, fillAmount.max, value2);
			}
		}
	}

	/// <summary>
	/// i is the item count and j the item index. value is first mapped from the window
	/// transitionStartTime–transitionEndTime onto 0–1, and pingPong then folds it to peak at the
	/// halfway point. Next, each item gets a window of length transitionDuration starting at
	/// j·(1−transitionDuration)/(count−1), so the first item starts at 0 and the last ends at 1.
	/// Example: 3 items with duration 0.5 give a step of 0.25. Item 1 then runs from 0.25 to 0.75,
	/// so 0.5 maps to (0.5−0.25)/0.5 = 0.5. A single item gets a step of 0.
	/// </summary>
	public float CalculateValue(float value, float i, float j)
	{
		if (i > 1)
		{
			i = (1 - transitionDuration) / (i - 1);
		}
		else
		{
			i = 0;
		}

		if (value <= transitionStartTime)
		{
			value = 0;
		}
		else if (value > transitionStartTime && value <= transitionEndTime)
		{
			value = (value - transitionStartTime) / (transitionEndTime - transitionStartTime);
		}
		else
		{
			value = 1;
		}

		if (pingPong && value <= 0.5f)
		{
			value *= 2;
		}
		else if (pingPong && value > 0.5f)
		{
			value = 1 - (value - 0.5f) * 2;
		}

		float startValue = i * j;
		float endValue = startValue + transitionDuration;

		if (value <= startValue)
		{
			value = 0;
		}
		else if (value > startValue && value <= endValue)
		{
			value = (value - startValue) / transitionDuration;
		}
		else
		{
			value = 1;
		}

		return value;
	}

	/// <summary>
	/// The values are powers of two so several channels can be combined in type, and Update tests
	/// each bit on its own.
	/// </summary>
	[System.Flags]
	public enum Type
	{
		Position = 1,
		Scale = 2,
		Opacity = 4,
		Value = 8,
		Color = 16,
		Fill = 32
	}
}
