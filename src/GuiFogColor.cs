/*
 * Tints this widget and the listed widgets from the scene fog color.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode()]
public class GuiFogColor : MonoBehaviour 
{
	public UIWidget[] targetWidgets;
	[Range(-3, 3)]
	public float multiplier;
	[Range(0, 1)]
	public float blendValue;
	public Color blendColor = Color.black;
	public bool overrideAlpha;
	[Range(0, 1)]
	public float alpha;

	private UIWidget thisWidget;
	private Color newColor;
	private Color prevFogColor;

	void Awake()
	{
		thisWidget = GetComponent<UIWidget>();
	}

	void Update () 
	{
		// In the editor the tint is recomputed every frame; in play it waits until the fog color
		// changes.
		if (!Application.isPlaying || RenderSettings.fogColor != prevFogColor)
		{
			// Scales the fog by 1 + multiplier before the blend toward blendColor. For example, a
			// multiplier of -0.5 turns fog (0.4, 0.6, 0.8) into (0.2, 0.3, 0.4).
			newColor = RenderSettings.fogColor + (RenderSettings.fogColor * multiplier);
			newColor = Color.Lerp(newColor, blendColor, blendValue);
			if (thisWidget != null)
			{
				// Alpha is either the fixed override or each widget's own current alpha, so any
				// fades on the widgets are kept.
				newColor.a = overrideAlpha ? alpha : thisWidget.alpha;
				thisWidget.color = newColor;
			}
			for (int i = 0; i < targetWidgets.Length; i++)
			{
				newColor.a = overrideAlpha ? alpha : targetWidgets[i].alpha;
				targetWidgets[i].color = newColor;
			}
			prevFogColor = RenderSettings.fogColor;
		}

	}
}
