/*
 * Animates a GUI screen in and out by tweening one 0-to-1 value, which UpdateComponents applies to
 * the base animation, an optional blur request, and the camera's zoom and offset. Show activates
 * the object, sets up blur and sound, then tweens from the current value to 1. Hide tweens to 0,
 * and reaching 0 deactivates the object when autoDisable is set. Each tween registers the
 * animation as running and unregisters it when it completes.
 */
using UnityEngine;
using System;

[Serializable]
public class GuiScreenTransition : GuiAnimation
{
	[Header("Screen Transition Options")]
	public	bool		useDefaultTransitionSpeed = true;

	public	bool		useCameraZoom;
	public 	bool 		useCustomCameraOffset;
	public	Vector3		customOffset;

	public	bool		useBlur;
	private	bool		blurAlreadyActive;
	[NonSerialized]
	public	Blur.BlurRequest blurRequest;
	private Blur.BlurRequest _blurRequest;

	public	bool 		autoDisable = true;
	public	bool		pausesGame;
	// The running Show or Hide tween; a new one cancels it, so the two never fight over the value.
	private	int			tweenId;

	
	/// <summary>
	/// Uses the GUIManager's shared speed unless useDefaultTransitionSpeed is cleared; then this
	/// animation's own animationDuration is used.
	/// </summary>
	public float duration
	{
		get
		{
			return useDefaultTransitionSpeed ? Singleton<GUIManager>.Instance.defaultTransitionSpeed : animationDuration;
		}
	}
	
	public void OnDisable()
	{
		if ( blurRequest != null )
		{
			blurRequest.scale = 0f;
		}
	}
	
	public void Show( float thisDuration = -1 )
	{
		NGUITools.SetActive(obj,true);
		
		if ( useBlur )
		{
			// Read before this screen makes its own request: if blur is already full,
			// UpdateComponents holds this request at 1 instead of fading it from 0.
			blurAlreadyActive = Singleton<CameraScript>.Instance.blur.scale == 1f;
			
			blurRequest = Singleton<CameraScript>.Instance.blur.MakeRequest( obj );
		}

		if ( !string.IsNullOrEmpty( sound ) )
		{
			Singleton<AudioManager>.Instance.PlaySound( sound, 1f, null, delay + soundDelay );
		}
		
		// A duration of 0 snaps straight to fully shown without registering an animation; the
		// default -1 means use duration.
		if ( thisDuration == 0f )
		{
			UpdateComponents( 1f );
			return;
		}
		else
		{
			// A tiny nonzero value applies the starting state without hitting the value == 0
			// auto-disable in UpdateComponents.
			UpdateComponents( 0.001f );
			RegisterAnimation(true);
			
			if ( thisDuration == -1 )
			{
				thisDuration = duration;
			}
			
			LeanTween.cancel( tweenId );
			// Starts from currentAnimationValue, so a Show that interrupts a Hide continues from
			// the partial value; completion calls RegisterAnimation(false).
			tweenId = LeanTween.value( obj, UpdateComponents, currentAnimationValue, 1f, thisDuration ).setEase(LeanTweenType.linear).setUseManualTime(true).setOnComplete( RegisterAnimation ).setOnCompleteParam(false).id;
		}
	}
	
	public void Hide( float thisDuration = -1 )
	{
		// Cleared so the blur follows the tween down to 0 even if it was already full when shown.
		blurAlreadyActive = false;
		
		if ( thisDuration == 0f )
		{
			// Instant hide; at 0, UpdateComponents also deactivates obj when autoDisable is set
			// and the game is playing.
			UpdateComponents( 0f );
			return;
		}
		else
		{
			RegisterAnimation(true);
			
			if ( thisDuration == -1 )
			{
				thisDuration = duration;
			}
			
			LeanTween.cancel( tweenId );
			tweenId = LeanTween.value( obj, UpdateComponents, currentAnimationValue, 0f, thisDuration ).setEase(LeanTweenType.linear).setUseManualTime(true).setOnComplete( RegisterAnimation ).setOnCompleteParam(false).id;
		}
	}
	
	public override void UpdateComponents( float value )
	{
		base.UpdateComponents( value );
		
		if ( useBlur )
		{
			// Created on demand when no request exists yet, for example when Hide runs before any
			// Show.
			if ( blurRequest == null )
			{
				blurRequest = Singleton<CameraScript>.Instance.blur.MakeRequest( obj );
			}
			
			if ( !blurAlreadyActive )
			{
				blurRequest.scale = value;
				
				if ( !Singleton<CameraScript>.Instance.blur.enabled )
				{
					Singleton<CameraScript>.Instance.blur.enabled = true;
				}
			}
			else blurRequest.scale = 1f;
		}
		
		if ( useCameraZoom )
		{
			if ( useCustomCameraOffset )
			{
				Singleton<CameraScript>.Instance.useCustomOffset = true;
				Singleton<CameraScript>.Instance.customOffset = customOffset;
			}
			else
			{
				Singleton<CameraScript>.Instance.useCustomOffset = false;
			}
			
			// The camera's pauseScale follows the transition value, so the zoom eases in and out
			// with the screen.
			Singleton<CameraScript>.Instance.pauseScale = value;
		}
		
		if ( value == 0f && Application.isPlaying && autoDisable )
		{
			obj.SetActive(false);
		}
	}
}
