/*
 * Drives a decorative bird through roosting, spooked and flying-home states. On enable it resets
 * to Roosting, can randomise its parameters and, after a short delay, snaps to a free perch or to
 * terrain below. A trigger contact during gameplay schedules Spook after reactionSpeed; a spooked
 * bird moves along escapeDirection each frame, and leaving the trigger schedules FlyHome, which
 * tweens back to roostPosition and returns to Roosting on arrival. Wing frames animate only while
 * the bird's x is on screen.
 */
using UnityEngine;

public class Birds : MonoBehaviour
{
	public State state;
	public bool findPerchPointOnEnable;
	public bool randomiseOnEnable;
	public float flySpeed;
	public float reactionSpeed;
	public float fps;
	public float flyHomeDelay;
	public float flyHomeTime;
	public Vector2 escapeDirection;
	public Vector3 roostPosition;
	public MinRangeFloat flySpeedRange = new MinRangeFloat(1, 1);
	public MinRangeFloat reactionSpeedRange = new MinRangeFloat(0, 0.3f);
	public MinRangeFloat fpsRange = new MinRangeFloat(18, 4);
	public MinRangeFloat flyHomeDelayRange = new MinRangeFloat(1, 1);
	public MinRangeFloat flyHomeTimeRange = new MinRangeFloat(4, 2);
	public MinRangeFloat pitchRange = new MinRangeFloat(true, 1, 0.3f);
	public MinRangeVector2 escapeDirectionRange = new MinRangeVector2(true,
		new Vector2(-1, 4.5f), new Vector2(7, 0));
	public MinRangeFloat flutterTimeRange = new MinRangeFloat(true, 0.2f, 0.8f);
	public MinRangeFloat restTimeRange = new MinRangeFloat(true, 3, 2);
	public float railPerchChance = 0.7f;
	[SerializeField] private Direction _direction = Direction.Left;
	public Vector3 startOffset;
	public Direction direction{
		get{return _direction;}
		set {
			_direction = value;
			sprite.SetDirection(value == Direction.Left);
		}
	}
	public enum State{None, Roosting, Spooked, FlyingHome}
	public enum Direction{Left, Right}
	public StatValue spookedStat;

	private GameObject thisObj;
	private Transform thisTrans;
	private SpriteInstance sprite;
	private bool fluttering;
	private float flutterTimer;
	private bool statAdded;
	private BirdPerch perch;
	private Vector3 previousPosition;

	void Awake () {
		thisObj = gameObject;
		thisTrans = transform;
		sprite = GetComponent<SpriteInstance>();
		sprite.Init();
	}

	void OnEnable(){
		LeanTween.cancel(thisObj);
		// State is cleared first because ChangeState ignores a request for the current state; this
		// forces the Roosting branch, which resets the sprite to frame 0.
		state = State.None;
		ChangeState(State.Roosting);
		statAdded = false;
		if(findPerchPointOnEnable){
			// Runs through Invoke, so CancelInvoke in OnDisable also stops a pending perch lookup.
			Invoke("FindPerchPoint", 0.2f);
		}
        // Recorded before startOffset is applied, so the delayed FlyHome tweens the bird back from
        // the offset to this spot unless FindPerchPoint has replaced it.
        roostPosition = thisTrans.position;
		if(randomiseOnEnable){
			RandomiseBird();
		}
        if(startOffset != Vector3.zero){
            thisTrans.position += startOffset;
            Invoke("FlyHome", flyHomeDelay);
        }
	}

	void OnDisable(){
		LeanTween.cancel(thisObj);
		if(perch != null){
			// Releases the claimed perch so the manager can hand it to another bird.
			perch.currentBird = null;
		}
		CancelInvoke();
	}

	// randomise birds on enable
	void RandomiseBird () {
		direction = Random.value > 0.5f ? Direction.Left : Direction.Right;
		flySpeed = flySpeedRange.random;
		reactionSpeed = reactionSpeedRange.random;
		fps = fpsRange.random;
		flyHomeDelay = flyHomeDelayRange.random;
		flyHomeTime = flyHomeTimeRange.random;
		escapeDirection = escapeDirectionRange.random;
	}

	void FindPerchPoint () {
		perch = Singleton<BirdPerchManager>.Instance.FindNearbyPerch(thisTrans.position, thisObj);
		if(perch != null){
			// Raises the bird by half the sprite's plane height so it sits on the perch point
			// instead of centred on it.
			thisTrans.position = perch.position + Vector3.up * sprite.planeSize.y / 2;
		}else{
			TerrainInfo ti = 
				TerrainManager.GetTerrainBelowRay(thisTrans.position, Random.value < railPerchChance, 100);
			if(ti.found){
				// Offsets along the surface normal so the bird stands clear of sloped ground by
				// half its height.
				thisTrans.position = ti.position + ti.normal * sprite.planeSize.y / 2;
			}
		}
		roostPosition = thisTrans.position;
		ChangeState(State.Roosting);
		sprite.enabled = false;
		sprite.enabled = true;
	}

	void Update () {
		if(Time.timeScale <= 0){return;}
		// The spooked stat counts at most once per enable, and only when the spooked bird is
		// visible.
		if(!statAdded && state == State.Spooked && CameraScript.IsVisible(thisTrans.position)){
			statAdded = true;
			spookedStat.Add(1);
		}

		if(state == State.Spooked){
			thisTrans.position += (Vector3)escapeDirection * flySpeed * Time.deltaTime;
		}

		// Exact equality is reached because the LeanTween move ends on roostPosition; a tween
		// cancelled by Spook never arrives.
		if(state == State.FlyingHome && thisTrans.position == roostPosition){
			ChangeState(State.Roosting);
		}

		if(CameraScript.IsVisible(thisTrans.position.x, true)){
			// fly
			if(state == State.Spooked || state == State.FlyingHome){
				AnimateWings();
				// Facing follows horizontal movement since the last visible flying frame; no
				// change in x counts as Right.
				direction = thisTrans.position.x < previousPosition.x ? Direction.Left : Direction.Right;
				previousPosition = thisTrans.position;
			}

			// rest
			if(state == State.Roosting){
				// Roosting alternates rest periods from restTimeRange with flutter bursts from
				// flutterTimeRange; starting a rest snaps the wings back to frame 0.
				flutterTimer -= Time.deltaTime;
				if(flutterTimer <= 0){
					if(fluttering){
						fluttering = false;
						sprite.SetFrame(0);
						flutterTimer = restTimeRange.random;
					}else{
						fluttering = true;
						flutterTimer = flutterTimeRange.random;
					}
				}
				if(fluttering){
					AnimateWings();
				}
			}
		}
	}

	void AnimateWings () {
		// Frame index loops over the whole grid, e.g. fps 18 at Time.time 2.5 gives 45, and a 4x2
		// grid gives 45 % 8 = 5.
		float frame = Time.time * fps;
		frame %= sprite.frameGrid.x * sprite.frameGrid.y;
		sprite.SetFrame((int)frame);
	}

	void ChangeState (State newState) {
		if(newState == state){return;}
		switch (newState) {
			case State.Roosting : 
				sprite.SetFrame(0);
				break;
			case State.Spooked :
				// Cancels any FlyHome tween so it doesn't pull against the escape movement in
				// Update.
				LeanTween.cancel(thisObj);
				if(CameraScript.IsVisible(thisTrans.position.x, true)){
					Singleton<AudioManager>.Instance.PlaySound("BirdsFlying", 1, thisTrans);
				}
				break;
		}
		state = newState;
	}

	void OnTriggerEnter2D (Collider2D col) {
		CollisionEvent(col);
	}

	void OnTriggerStay2D (Collider2D col) {
		CollisionEvent(col);
	}

    void CollisionEvent (Collider2D col) {
        if(state == State.Roosting || state == State.FlyingHome){
			if(GameStateManager.currentGameState == GameState.Gameplay){
				// Setting None straight away stops repeated OnTriggerStay2D calls from queueing
				// more Spook invokes during the reaction delay, and bypasses ChangeState so no
				// frame reset happens.
				state = State.None;
	            Invoke("Spook", reactionSpeed);
	        }
        }
    }

	public void Spook () {
		ChangeState(State.Spooked);
	}

	void OnTriggerExit2D(Collider2D col) {
		// A spooked bird schedules its return; one still waiting to react also waits out its reaction delay.
		if(state == State.Spooked){
			Invoke("FlyHome", flyHomeDelay);
		}else if(state == State.None){
			Invoke("FlyHome", reactionSpeed + flyHomeDelay);
		}
	}

	public void FlyHome () {
		ChangeState(State.FlyingHome);
		// Update switches to Roosting once this tween lands exactly on roostPosition.
		LeanTween.move(thisObj, roostPosition, flyHomeTime).setEase(LeanTweenType.easeInOutQuad);
	}
}
