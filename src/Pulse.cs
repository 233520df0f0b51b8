/*
 * Animates a pulse by tweening a value from 0 to 1 with LeanTween, scaling pulseTrans between
 * size.min and size.max and tinting the sprite from the color gradient. Looping tweens repeat
 * forever; otherwise completion calls Stop. Stop either resets at once or, while the object is
 * active, runs HideWhenFaded until the sprite alpha reaches zero and existing particles have lived
 * out their start lifetime. thisObj stays null until Init runs, and Play and ChangeAndPlay call
 * Init first when needed, so references are filled from this GameObject.
 */
using UnityEngine;
using System.Collections;

public class Pulse : MonoBehaviour {
	public bool animateSize;
	public bool animateColor;
	public bool loop;
	public bool pingPong;
	public float speed = 1.0f;
	public MinMaxVector3 size = new MinMaxVector3(Vector3.zero, Vector3.one*10.0f);
	public Gradient color;
	public Transform pulseTrans;
	public SpriteInstance sprite;
	public ParticleSystem pulseParticles;
	public TrailRenderer trail;

	private GameObject thisObj;

	// Use this for initialization
	void Awake () {
		if(thisObj == null)
			Init ();
	}

	void Init(){
		thisObj = this.gameObject;
		if(pulseTrans == null){
			pulseTrans = this.transform;
		}
		if(pulseParticles == null && GetComponent<ParticleSystem>() != null){
			pulseParticles = GetComponent<ParticleSystem>();
		}
		if(sprite == null && GetComponent<SpriteInstance>() != null){
			sprite = GetComponent<SpriteInstance>();
		}
		if(trail == null && GetComponent<TrailRenderer>() != null){
			trail = GetComponent<TrailRenderer>();
		}
		// Initialises the SpriteInstance when one is assigned or found on this object.
		if(sprite != null)
			sprite.Init();
	}

	public void ChangeAndPlay(float sizeStart, float sizeEnd, float opacityStart, float opacityEnd, float newSpeed){
		if(thisObj == null){
			Init ();
		}

		speed = newSpeed;
		size.min = Vector3.one*sizeStart;
		size.max = Vector3.one*sizeEnd;
		// Replaces the alpha keys with a straight ramp while keeping the colour keys, e.g. 1 to 0
		// fades the sprite out over one tween.
		GradientAlphaKey[] alphaKeys = new GradientAlphaKey[2];
		alphaKeys[0].alpha = opacityStart;
		alphaKeys[0].time = 0.0f;
		alphaKeys[1].alpha = opacityEnd;
		alphaKeys[1].time = 1.0f;
		color.SetKeys(color.colorKeys, alphaKeys);

		Play();
	}

	[ExposeMethodInEditor()]
	public void Play(){
		if(thisObj == null){
			Init ();
		}
		thisObj.SetActive(true);
		// Cancelling tweens and coroutines first keeps a pending HideWhenFaded from deactivating
		// the object during a new play.
		LeanTween.cancel(thisObj);
		StopAllCoroutines();
		if(pulseParticles != null){
			pulseParticles.Play();
		}
		// speed is passed as the tween duration, so a larger value gives a slower pulse.
		LTDescr pulseAnimation = LeanTween.value(thisObj, PulseUpdate, 0.0f, 1.0f, speed);
		if(loop && pingPong){
			pulseAnimation.setRepeat(-1).setLoopPingPong();
		}else if(loop){
			pulseAnimation.setRepeat(-1).setLoopClamp();
		}else{
			pulseAnimation.setOnComplete(Stop);
		}
	}

	public void PulseUpdate(float value){
		if(animateSize){
			SizeUpdate(value);
		}
		if(animateColor){
			ColorUpdate(value);
		}
	}
	public void SizeUpdate(float value){
		if(pulseTrans != null)
			pulseTrans.localScale = size.Lerp(value);
	}

	public void ColorUpdate(float value){
		if(sprite != null)
			sprite.SetColor(color.Evaluate(value));
	}
	public void ParticleUpdate(float value){
		if(pulseParticles != null)
			pulseParticles.SetEmissionRate(value);
	}
	public void TrailUpdate(float value){
		if(trail != null){
			trail.time = value;
		}
	}

	// Update is called once per frame
	void Update () {
		if(sprite != null) sprite.UpdateTransform();
	}

	[ExposeMethodInEditor()]
	public void Stop(){
		if(thisObj == null){
			this.gameObject.SetActive(false);
			return;
		}
		if(thisObj.activeInHierarchy){
			StartCoroutine(HideWhenFaded());
		}else{
			LeanTween.cancel(thisObj);
			if(sprite != null)
				sprite.SetAlpha(0.0f);
			if(pulseTrans != null)
				pulseTrans.localScale = Vector3.zero;
			if(pulseParticles != null){
				pulseParticles.Stop();
				pulseParticles.Clear();
			}
			thisObj.SetActive(false);
		}
	}

	IEnumerator HideWhenFaded(){
		float waitTimer = 0.0f;
		if(pulseParticles != null){
			pulseParticles.Stop();
			// waitTimer becomes an absolute time, now plus one particle lifetime, so particles
			// already emitted can finish.
			waitTimer = pulseParticles.startLifetime;
		}
		waitTimer += Time.time;

		bool proceed = false;
		while(!proceed){
			// Below 0.05 alpha the fade is cut short and forced to exactly zero, which the exit
			// check below requires.
			if(sprite != null && sprite.colorTint.a < 0.05f){
				LeanTween.cancel(thisObj);
				sprite.SetAlpha(0.0f);
			}
			if((sprite == null || sprite.colorTint.a == 0.0f) && Time.time >= waitTimer)
				proceed = true;
			yield return null;
		}

		thisObj.SetActive(false);
		if(pulseTrans != null)
			pulseTrans.localScale = Vector3.zero;
	}
}
