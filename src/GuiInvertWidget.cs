/*
 * Colors a widget between nightColor and dayColor and registers itself with GUIManager so the
 * widget can be reached from there.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class GuiInvertWidget : MonoBehaviour {
	private UIWidget thisWidget;
	public Color dayColor;
	public Color nightColor;
	public Type preset;
	public bool usePreset = true;
	public enum Type
	{	
		Bold,
		Light,
		Lighter
	}

	void Awake()
	{
		thisWidget = GetComponent<UIWidget>();
		Singleton<GUIManager>.Instance.RegisterInvertWidget(this);
	}

	void OnEnable()
	{
		UpdateColor(Singleton<LightingManager>.Instance.lightsOn ? 0 : 1);
	}

	public void UpdateColor(float value)
	{
		// A value of 0 gives nightColor, 1 gives dayColor, and 0.5 gives the midpoint.
		thisWidget.color = Color.Lerp(nightColor, dayColor, value);
	}
}
