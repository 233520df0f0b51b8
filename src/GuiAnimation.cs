/*
 * Drives a set of GuiAnimationComponent entries from one shared 0–1 progress value, forward or
 * backward, using a LeanTween value tween on manual time. Play and PlayReverse fire the event
 * delegates and snap the components to the start value before tweening. On completion they
 * unregister from GUIManager's currentTransitions and, if a chain link is set, start it in the
 * same direction. UpdateIfChanged pushes an externally edited currentAnimationValue to the
 * components.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuiAnimation
{
	public string name;

	[Range(0.0f, 1.0f)]
	public float currentAnimationValue;
	[HideInInspector]
	public float previousAnimationValue;

	public GameObject obj;
	public float animationDuration;
	public float delay;
	public bool preventsGameStateChange;

	public GuiAnimationComponent[] animationComponents;

	[HideInInspector]
	public GuiAnimation nextInChain;

	public EventDelegate eventDelegates;
	public string sound;
	public float soundDelay;

	[ExposeMethodInEditor]
	public void Play()
	{
		eventDelegates.Execute();

		if (!string.IsNullOrEmpty(sound))
		{
			AudioManager.Instance.PlaySound(sound, 1f, null, delay + soundDelay, 1f);
		}

		RegisterAnimation(true);

		// Applies the start pose at once, so the components already show it while the tween waits
		// out its delay.
		UpdateComponents(0);

		var descr = LeanTween.value(obj, UpdateComponents, 0f, 1f, animationDuration).
			setUseManualTime(true).setDelay(delay).setEase(LeanTweenType.linear);

		if (nextInChain != null)
		{
			// A chained animation takes over when this one ends. This one unregisters before the
			// next link starts.
			var next = nextInChain;
			descr.setOnComplete(() => { RegisterAnimation(false); next.Play(); });
		}
		else
		{
			// The completion parameter false is boxed into RegisterAnimation's object argument,
			// which removes obj from currentTransitions.
			descr.setOnComplete(RegisterAnimation).setOnCompleteParam(false);
		}
	}

	public void PlayReverse()
	{
		eventDelegates.Execute();

		RegisterAnimation(true);

		UpdateComponents(1);

		var descr = LeanTween.value(obj, UpdateComponents, 1f, 0f, animationDuration).
			setUseManualTime(true).setDelay(delay).setEase(LeanTweenType.linear);

		if (nextInChain != null)
		{
			var next = nextInChain;
			descr.setOnComplete(() => { RegisterAnimation(false); next.PlayReverse(); });
		}
		else
		{
			descr.setOnComplete(RegisterAnimation).setOnCompleteParam(false);
		}
	}

	public void UpdateIfChanged()
	{
		if (currentAnimationValue != previousAnimationValue)
		{
			UpdateComponents(currentAnimationValue);
		}
	}

	public virtual void UpdateComponents(float value)
	{
		currentAnimationValue = value;
		// Keeping both fields equal makes UpdateIfChanged do nothing until currentAnimationValue
		// is changed by something else.
		previousAnimationValue = value;

		for (int i = 0; i < animationComponents.Length; i++)
		{
			animationComponents[i].Update(value);
		}
	}

	/// <summary>
	/// Takes object so it can serve as a LeanTween onComplete with a parameter, and register must
	/// be a boxed bool or the cast throws. It acts only when preventsGameStateChange is set. The
	/// Contains check keeps obj in the list at most once, so a single Remove clears it.
	/// </summary>
	public void RegisterAnimation(object register)
	{
		if (preventsGameStateChange)
		{
			if ((bool)register == true)
			{
				if (!GUIManager.Instance.currentTransitions.Contains(obj))
				{
					GUIManager.Instance.currentTransitions.Add(obj);
				}
			}
			else
			{
				GUIManager.Instance.currentTransitions.Remove(obj);
			}
		}
	}
}
