/*
 * Fades a group of HUD objects in while a stat keeps changing and out once it settles. Update
 * polls statValue.hasChanged every updateInterval seconds. A change tweens every object to
 * maxAlpha and resets visibleTimer to fadeOutDelay, and when that countdown runs out the objects
 * fade to zero. The speed arguments go to TweenAlpha.Begin as the tween duration in seconds.
 */
using UnityEngine;

public class FadingHudElement : MonoBehaviour {

	public StatValue statValue;
	public float fadeInSpeed = 0.1f;
	public float fadeOutSpeed = 1.0f;
	public float fadeOutDelay = 1.0f;
	public float maxAlpha = 1.0f;
	public GameObject[] objectsToFade;
	public float updateInterval;

	private bool isVisible;
	private float visibleTimer;
	private float updateTimer;

	void OnEnable()
	{
		// A duration of 0 hides the objects at once on enable.
		FadeOut(0);
		// pre cache for speed
		statValue.PreCache();
	}

	void Update()
	{
		updateTimer -= Time.deltaTime;
		if (updateTimer <= 0)
		{
			if (statValue.hasChanged == true)
				FadeIn();

			updateTimer = updateInterval;
		}

		if (visibleTimer > 0)
		{
			visibleTimer -= Time.deltaTime;
		}
		else if (isVisible == true)
		{
			// The isVisible check makes this run once per timeout instead of restarting the
			// fade-out tween every frame.
			FadeOut();
		}
	}

	public void FadeIn()
	{
		FadeIn(fadeInSpeed);
	}

	public void FadeIn(float speed)
	{
		isVisible = true;
		for (int i = 0; i < objectsToFade.Length; i++)
			TweenAlphaTimescale(objectsToFade[i], speed, maxAlpha);
		visibleTimer = fadeOutDelay;
	}

	public void FadeTo(float alpha)
	{
		FadeTo(fadeOutSpeed, alpha);
	}

	public void FadeTo(float speed, float alpha)
	{
		isVisible = true;
		for (int i = 0; i < objectsToFade.Length; i++)
			TweenAlphaTimescale(objectsToFade[i], speed, alpha);
		visibleTimer = fadeOutDelay;
	}

	public void FadeOut()
	{
		FadeOut(fadeOutSpeed);
	}

	public void FadeOut(float speed)
	{
		isVisible = false;
		for (int i = 0; i < objectsToFade.Length; i++)
			TweenAlphaTimescale(objectsToFade[i], speed, 0);
	}

	public void TweenAlphaTimescale(GameObject obj, float speed, float alpha)
	{
		TweenAlpha tween = TweenAlpha.Begin(obj, speed, alpha);
		// Tweens follow Time.timeScale, so fades slow or stop when the game is slowed or paused.
		tween.ignoreTimeScale = false;
	}
}
