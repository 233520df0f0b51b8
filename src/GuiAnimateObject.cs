/*
 * Holds a set of GuiAnimation entries for one UI object and plays them by name, by first entry, or
 * as a chain.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiAnimateObject : MonoBehaviour 
{
	public GuiAnimation[] guiAnimations;

	public float duration
	{
		get {
			float dur = 0;
			for (int i = 0; i < guiAnimations.Length; i++)
			{
				// The total treats the animations as running back to back. For example, two
				// animations of 0.5 s, each with a 0.2 s delay, give 1.4.
				dur += guiAnimations[i].animationDuration + guiAnimations[i].delay;
			}
			return dur;
		}
	}

	void Update()
	{
	}

	public GuiAnimation GetAnimation(string name)
	{
		// Linear search. With duplicate names the first match wins, and null means nothing
		// matched.
		for (int i = 0; i < guiAnimations.Length; i++)
		{
			if (guiAnimations[i].name == name)
				return guiAnimations[i];
		}
		return null;
	} 

	public void PlayFirstAnimation(bool reverse = false)
	{
		if (guiAnimations.Length > 0)
		{
			if (reverse == true)
			{
				guiAnimations[0].PlayReverse();
			}
			else
			{
				guiAnimations[0].Play();
			}
		}
	}

	public void PlayAnimation(string name)
	{
		GuiAnimation anim = GetAnimation(name);
		if (anim != null)
		{
			anim.Play();
		}
	}

	public void PlayInSequence()
	{
		// Nest each animation as the next in the sequence
		for (int i = 0; i < guiAnimations.Length; i++)
		{
			if (i + 1 < guiAnimations.Length)
			{
				// Links each entry to its successor; the last entry keeps whatever nextInChain it
				// already had.
				guiAnimations[i].nextInChain = guiAnimations[i+1];
			}
		}
		// Play the first in the sequence, the rest will follow
		if (guiAnimations.Length > 0)
			guiAnimations[0].Play();
	}
}
