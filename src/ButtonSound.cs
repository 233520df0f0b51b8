/*
 * Plays the named AudioManager sound when NGUI sends hover, press or click to this object, and
 * plays nothing when the name is empty.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
	public string onHover;
	public string onPress;
	public string onClick;

	void OnHover()
	{
		if (onHover != string.Empty)
			Singleton<AudioManager>.Instance.PlaySound(onHover, 1f);
	}
	
	void OnPress(bool pressed)
	{
		// Only the press-down edge plays a sound; release is ignored.
		if (pressed && onPress != string.Empty)
			Singleton<AudioManager>.Instance.PlaySound(onPress, 1f);
	}
	
	void OnClick()
	{
		if (onClick != string.Empty)
			Singleton<AudioManager>.Instance.PlaySound(onClick, 1f);
	}
}
