/*
 * Crossfades between an ordered list of sound sets by weight and drives their pitch from speed.
 * UpdateSounds clamps both inputs to 0–1 and gives each set a target volume that peaks where
 * weight equals its index divided by the last index. It scales that volume by the set's modifiers,
 * optionally by speed and time scale, and by the AudioManager sound volume, then calls Set.Update
 * to apply it. FixedUpdate calls UpdateSounds with the stored values only when
 * controlledExternally is false; otherwise another component must call it.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LoopingSound : MonoBehaviour
{
	public bool controlledExternally = true;

	[Range(0,1)]
	public float weight;
	[Range(0,1)]
	public float speed;
	public MinMaxFloat timeScaleRange = new MinMaxFloat(0,1);

	public bool playing;
	public bool timeScaleAffectsPitch;
	public bool timeScaleAffectsVolume;

	public Set[] soundSets;

	[System.Serializable]
	public class Set
	{
		[Range(0,1)]
		public float volumeModifier;
		public MinRangeFloat pitchRange = new MinRangeFloat(0.7F,1.2F);
		public bool adjustPitch;
		public bool volumeWithSpeed;
		public bool lerpVolume;
		public float lerpSpeed;
		[ReadOnlyAttribute]
		public float pitch = 1;
		[ReadOnlyAttribute]
		public float volume = 1;
		float currentVolume;
		public AudioSource[] sounds;
		public void Update()
		{
			// Uses unscaled time, so fades keep running while timeScale is 0.
			currentVolume = lerpVolume ? Mathf.Lerp(currentVolume,volume,Time.unscaledDeltaTime*lerpSpeed) : volume;
			for(int s = 0; s < sounds.Length; s++)
			{
				// Volumes at or below zero, including negative crossfade values, stop the source
				// instead of setting its volume.
				if(currentVolume <= 0 && sounds[s].isPlaying)
				{
					sounds[s].Stop();
				}
				else if(currentVolume > 0)
				{
					if(!sounds[s].isPlaying)
						sounds[s].Play();
					sounds[s].volume = currentVolume;
					if(adjustPitch)
						sounds[s].pitch = pitch;
				}
			}
		}
		public void Stop()
		{
			// Resetting currentVolume makes a later lerp start from silence.
			currentVolume = 0;
			for(int s = 0; s < sounds.Length; s++)
			{
				if(sounds[s].isPlaying)
				{
					sounds[s].Stop();
					sounds[s].volume = 0;
				}
			}
		}
	}

	public void UpdateSounds(float newWeight, float newSpeed)
	{
		weight = Mathf.Clamp01(newWeight);
		speed = Mathf.Clamp01(newSpeed);
		float maxSounds = soundSets.Length-1;
		float weightDivision = 1/maxSounds;
		
		for (int i = 0; i < soundSets.Length; i++)
		{
			// When not playing or muted, the target volume is 0, but Set.Update still runs, so the
			// sources stop or fade out.
			if(playing && Singleton<AudioManager>.Instance.soundVolume > 0)
			{
				// Rounds to two decimals, so 0.456 becomes 0.46.
				float roundedSpeed = Mathf.Round(speed*100)/100;
				soundSets[i].pitch = soundSets[i].pitchRange.Lerp( roundedSpeed );
				if(timeScaleAffectsPitch)
				{
					soundSets[i].pitch*=Time.timeScale;
				}
				// This is a triangle-shaped crossfade. With three sets (maxSounds 2,
				// weightDivision 0.5), set 1 gets 0.5 at weight 0.25 or 0.75 and 1 at weight 0.5,
				// while set 0 falls to 0 at weight 0.5.
				soundSets[i].volume = weight < weightDivision * i ?
									(weight*maxSounds) + (1-i) :
									(-weight*maxSounds) + i + 1;
				soundSets[i].volume *= soundSets[i].volumeModifier;
				if(soundSets[i].volumeWithSpeed)
				{
					soundSets[i].volume *= speed;
				}
				if(timeScaleAffectsVolume)
				{
					soundSets[i].volume *= timeScaleRange.Lerp( Time.timeScale );
				}
				soundSets[i].volume *= Singleton<AudioManager>.Instance.soundVolume;
			}
			else
			{
				soundSets[i].volume = 0;
			}
			soundSets[i].Update();
		}
	}

	public void FixedUpdate()
	{
		if(!controlledExternally)
			UpdateSounds(weight,speed);
	}

	public void Stop()
	{
		for (int i = 0; i < soundSets.Length; i++)
		{
			soundSets[i].Stop();
		}
	}
}
