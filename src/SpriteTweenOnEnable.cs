/*
 * Each time the object is enabled, cancels its tweens and replays AnimationUpdate from 0 to 1 over
 * time seconds.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteInstance))]
public class SpriteTweenOnEnable : SpriteTween
{
	void OnEnable ()
	{
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, AnimationUpdate, 0.0f, 1.0f, time);
	}
}
