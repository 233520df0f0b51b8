/*
 * Builds a multi-position switch on a UISlider, with one label per position. OnEnable loads the
 * saved selection, and ChangeValue turns slider values into a selection and saves it.
 * PositionLabels lays the labels out in equal slots and highlights the chosen one. At least two
 * labels are needed, because positions divide by the label count minus one.
 */
using UnityEngine;

public class GuiSliderSwitch : MonoBehaviour 
{
	[IntInc]
	public int currentSelection;
	public UILabel[] labels;
	public int width;
	public int height;
	public int margin;
	public int thumbPadding;
	public UISlider slider;
	public UIWidget thumb;
	public UIWidget track;
	public UIWidget container;
	public string toggleSound;
	public string prefKey;
	bool init;

	[ExposeMethodInEditor]
	public void Rebuild()
	{
		track.height = height;
		slider.backgroundWidget.height = height;
		slider.foregroundWidget.height = height;
		thumb.height = height + thumbPadding * 2;

		track.width = width;
		// The slider's travel is one slot shorter than the width, so the one-slot thumb runs from
		// the first slot to the last. For example, a width of 300 with three labels gives slots of
		// 100 and a travel of 200.
		slider.backgroundWidget.width = width - width / labels.Length;
		slider.foregroundWidget.width = slider.backgroundWidget.width;
		thumb.width = width / labels.Length + thumbPadding * 2;
		slider.value = (float)currentSelection / (labels.Length - 1);

		PositionLabels();

		container.width = width + margin * 2;
		container.height = height + margin * 2;
	}

	void OnEnable()
	{
		currentSelection = !string.IsNullOrEmpty(prefKey) && PlayerPrefs.HasKey(prefKey) ? PlayerPrefs.GetInt(prefKey) : 0;
		PositionLabels();
		slider.value = (float)currentSelection / (labels.Length - 1);

		init = true;
	}

	public void ChangeValue(float newValue)
	{
		if (!init)
			return;

		// The value is truncated. With three labels, both 0.5 and 0.99 map to 1, so only a value
		// of 1 selects the last label.
		currentSelection = (int)(newValue * (labels.Length - 1));
		PositionLabels();
		Singleton<AudioManager>.Instance.PlaySound(toggleSound, 1.0f);

		if (!string.IsNullOrEmpty(prefKey))
			PlayerPrefs.SetInt(prefKey, currentSelection);
	}

	public void NextValue()
	{
		// The selection wraps around; with three labels, 2 goes back to 0.
		currentSelection = (currentSelection + 1) % labels.Length;
		slider.value = (float)currentSelection / (labels.Length - 1);
		slider.BroadcastMessage("OnValueChange", slider.value);
	}

	public void PositionLabels()
	{
		int spacing = width / labels.Length;
		for (int i = 0; i < labels.Length; i++)
		{
			// Places each label at its slot center from the left edge. For example, a width of 300
			// with three labels gives x = -100, 0 and 100.
			labels[i].transform.localPosition = new Vector3(-width/2 + spacing/2 + spacing*i, 0, 0);
			labels[i].width = spacing - 20;
			labels[i].height = height;
			labels[i].color = i == currentSelection ? Color.black : Color.white;
		}
	}
}
