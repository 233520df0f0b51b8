/*
 * Plays a list of GuiAnimation entries as one timeline. UpdateComponents maps a 0–1 value onto the
 * summed delays and durations, and PlaySequence links each entry to the next and starts the first.
 */
using System;
using UnityEngine;


[System.Serializable]
public class GuiAnimationSequence
{
	public string name;
	[Button(typeof(GuiAnimationSequence), "PlaySequence")]
	public bool play;
	[Range(0, 1)]
	public float currentAnimationValue;	
	float previousAnimationValue;	
	
	public GuiAnimation[] animations;
		
	
	
	public GuiAnimationSequence()
	{
		
	}
	
	
	
	public float duration
	{
		get
		{
			float length = 0;
			for(int i=0; i<animations.Length; i++)
				length += animations[i].animationDuration + animations[i].delay;			
				
			return length;
		}
	}
	
	
	
	public void UpdateIfChanged()
	{
		if(currentAnimationValue != previousAnimationValue)
			UpdateComponents(currentAnimationValue);
	}
	
	
	
	public void UpdateComponents(float value)
	{
		currentAnimationValue = value;
		previousAnimationValue = value;
		// Example: two entries with delay 0.5 and duration 1 give a duration of 3, so value 0.5
		// becomes 1.5 s. The first entry gets clamp(1.0/1) = 1 and the second gets clamp(-0.5/1) =
		// 0.
		value = value * duration;
		
		for(int i=0; i<animations.Length; i++)
		{
			value -= animations[i].delay;
			animations[i].UpdateComponents( Mathf.Clamp(value / animations[i].animationDuration, 0, 1) );
			value -= animations[i].animationDuration;
		}
	}

	
	
	public void PlaySequence()
	{
		for(int i=0; i<animations.Length; i++)
		{
			if(i + 1 < animations.Length)
			{
				animations[i].nextInChain = animations[i+1];
			}			
		}

		if(animations.Length > 0)
		{
			animations[0].Play();
		}
	}
}
