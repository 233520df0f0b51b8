/*
 * Each frame either copies another transform's rotation, in local or world space, or spins by
 * speed degrees per second on scaled or unscaled time. Separately, it can play a named sound every
 * soundInterval seconds.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public enum Type {
		RotateSelf,
		MatchRotation
	}

	public Type type;

	public Transform matchTransform;
	public bool ignoreTimescale;
	public Vector3 speed = Vector3.zero;

	public string playSound;
	public float soundInterval;
	float soundTimer;

	public Space space;

	Transform thisTrans;

	void OnEnable(){
		thisTrans = transform;
		soundTimer = soundInterval;
	}

	void Update () {

		if(type == Type.MatchRotation && matchTransform != null){

			if(space == Space.Self){
				thisTrans.localRotation = matchTransform.localRotation;
			}else{
				thisTrans.rotation = matchTransform.rotation;
			}

		}else if(type == Type.RotateSelf){

			thisTrans.Rotate(speed * ((ignoreTimescale)? Time.unscaledDeltaTime : Time.deltaTime), space);

		}

		// An empty name turns the sound off. The timer starts full on enable, so the first sound
		// waits one interval.
		if(playSound.Length > 0){
			if(soundTimer <= 0f){
				
				soundTimer = soundInterval;
				Singleton<AudioManager>.Instance.PlaySound(playSound, 1f, thisTrans);
				
			}else{
				
				soundTimer -= ((ignoreTimescale)? Time.unscaledDeltaTime : Time.deltaTime);
				
			}
		}
	}
}
