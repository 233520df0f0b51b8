/*
 * Drives a sprite's alpha, uniform scale and position offset from three curves at a given progress
 * value. The offset is measured from the local position captured in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteInstance))]
public class SpriteTween : MonoBehaviour
{
	public float time;
	public AnimationCurve alpha;
	public AnimationCurve scale;
	public AnimationCurve position;
	public Vector3 positionOffset;

	GameObject thisObj;
	Transform thisTrans;
	SpriteInstance thisSprite;

	Vector3 startPosition;

	void Awake ()
	{
		thisObj = gameObject;
		thisTrans = transform;
		startPosition = thisTrans.localPosition;
		thisSprite = GetComponent<SpriteInstance>();
	}

	public void AnimationUpdate (float value)
	{
		// Skips the update if Awake has not cached the sprite or transform.
		if(thisSprite == null || thisTrans == null)	return;

		thisSprite.SetAlpha(alpha.Evaluate(value));
		thisTrans.localScale = Vector3.one * scale.Evaluate(value);
		// For example, a position curve value of 0.5 with offset (0,2,0) gives startPosition +
		// (0,1,0).
		thisTrans.localPosition = startPosition + positionOffset * position.Evaluate(value);
	}
}
