/*
 * Drives the player's wingsuit flight on a 2D rigidbody. On enable it switches the current
 * character's wingsuit on, makes the body dynamic with this script's drag, and restarts the
 * scarves from zero length. Each frame, Update adds forward push and a lift near the ground,
 * inflates the poncho, sets the sonic boom and turns the player to face its velocity. It also
 * samples terrain, scores proximity and distance per stretch of x travelled, and detects loops
 * with a three-step angle counter. Public Touching bends the velocity and drives particles and the
 * looping sound, and trigger contact with arches scores each arch once.
 */
using UnityEngine;

/// <summary>
/// Wingsuit movement script
/// Should be added to the player
/// </summary>
public class MovementWingsuit : MonoBehaviour {

	public float drag = 0.3f;
	public float constantForwardSpeed = 2;

	public float rotateSpeed = 300;
	public float rotateAccel = 10;

	public float legRotateSpeed = 4;
	public GameObject spriteObject;

	public float ponchoInflateSize = 1;
	public float ponchoInflateSpeed = 5;
	public Transform torsoTrans;

	public float proximityHeight = 5;
	public float proxUpBoost = 10;
	public MinMaxFloat proxUpRange = new MinMaxFloat(10, 0);
	public float proximityCheckInterval;

	private float currentRotateSpeed;
	private Quaternion legRotation;

	//info wing suit events
	public StatValue loopStat;
	public StatValue distanceStat;
	public StatValue proximityDistanceStat;
	public StatValue archwayStat;	
	
	//wingsuit
	public ScarfCustomLine[] wingsuitScarfs { get { return Singleton<CharacterManager>.Instance.currentCharacterScript.wingsuitScarfs; }}
	public ParticleSystem wingsuitParticles { get { return Singleton<CharacterManager>.Instance.currentCharacterScript.wingsuitParticles; }}
	public LoopingSound wingsuitSound { get { return Singleton<CharacterManager>.Instance.currentCharacterScript.wingsuitSound; }}

	/// <summary>
	/// Loop state: 0 becomes 1 at angles in (180,200), then 2 at (160,180), which scores the loop,
	/// then back to 0 at (70,90). So angles 190 then 170 count one loop, and another cannot count
	/// until the angle passes 70–90.
	/// </summary>
	private int flipCheck;
	
	private Transform thisTrans;
	private Transform rotateTrans;
	private Rigidbody2D thisRigidbody;
	private Player player;
	private Vector3 newVelocity;	

	/// <summary>
	/// World x at which the next proximity/distance check runs; starting at 0, the first check
	/// fires once x exceeds 0.
	/// </summary>
	private float nextProximityCheck;
	private ScoreEvent proximityScoreEvent;

	void Awake () {
		player = Singleton<Player>.Instance;
		rotateTrans = player.rotateTrans;
		thisTrans = transform;
		thisRigidbody = GetComponent<Rigidbody2D>();
		proximityScoreEvent = Singleton<ScoreManager>.Instance.GetEvent("wingsuitProx");
	}
	
	void OnEnable() {
		Singleton<CharacterManager>.Instance.currentCharacterScript.EnableWingsuit(true);
		
		thisRigidbody.isKinematic = false;
		thisRigidbody.drag = drag;
	
		for (int i = 0; i < wingsuitScarfs.Length; i++) {
			// Lengths are zeroed first so the scarves grow from nothing each time the wingsuit
			// opens.
			wingsuitScarfs[i].segmentLength = 0;
			wingsuitScarfs[i].segmentLengthModifier = 0;
			wingsuitScarfs[i].AnimateLength(0, 1, 2);
		}
	}

	void OnDisable () {
		Singleton<CharacterManager>.Instance.currentCharacterScript.EnableWingsuit(false);
		
		if (wingsuitParticles != null){
			wingsuitParticles.Stop();	
		}
		
		if (wingsuitSound != null){
			wingsuitSound.playing = false;
			wingsuitSound.Stop();
		}
	}
	
	void Update () {
		// While paused, everything is skipped, including the terrain sampling below.
		if (Time.timeScale <= 0){
			return;
		}
		
		thisRigidbody.velocity += Vector2.right * constantForwardSpeed * Time.deltaTime;
		
		//boost near ground
		if (player.terrainBelow.height < proxUpRange.min){		
			float scale = proxUpRange.Scale(player.terrainBelow.height) * proxUpBoost * player.speedScale;		
			thisRigidbody.velocity += player.terrainBelow.normal * scale * Time.deltaTime;
		}
		
		//poncho inflation?
		if (Singleton<CharacterManager>.Instance.currentCharacterScript.wingsuitInflate != null){
			Vector3 scale = torsoTrans.localScale;
			// Example: currentRotateSpeed 150 of rotateSpeed 300 at speedScale 1 with
			// ponchoInflateSize 1 gives a target y scale of 1.5. Mathf.Lerp clamps t to 1, so a
			// ponchoInflateSpeed of 5 sets the target directly.
			float speedScale = currentRotateSpeed/rotateSpeed * player.speedScale;
			speedScale = 1+ponchoInflateSize* speedScale;
			scale.y = Mathf.Lerp (scale.y, speedScale, ponchoInflateSpeed);
			Singleton<CharacterManager>.Instance.currentCharacterScript.wingsuitInflate.localScale = scale;
		}
		
		//sonicboom
		player.SetSonicBoom(player.speedScale > 0.5f ? player.speedScale-0.5f:0, 0.1f);	

		Utilities.RotateToFaceDirection(rotateTrans, thisRigidbody.velocity, 10, 0, true);
		
		//check for terrain near hero
		player.terrainBelow = player.snowboard.GetTerrainBelow(thisTrans.position, player.terrainLayerMask, 10);
		player.colliderBelow = player.terrainBelow;
		
		if (thisTrans.position.x > nextProximityCheck){
			// Example: an interval of 5 checked at x=12 moves the next check to 17. Stats add the
			// interval truncated to int, so 2.7 adds 2.
			nextProximityCheck = thisTrans.position.x + proximityCheckInterval;
			if (player.terrainBelow.height < proximityHeight 
					&& Singleton<ScoreManager>.Instance.currentChainMultiplier > 0){
				Singleton<ScoreManager>.Instance.IncrementScoreEvent(proximityScoreEvent);
				proximityDistanceStat.Add((int)proximityCheckInterval);	
			}
			distanceStat.Add((int)proximityCheckInterval);
		}
		
		//check for flips
		if (player.playerAngle < 200 && player.playerAngle > 180 && flipCheck == 0){
			flipCheck = 1;
		} else if (player.playerAngle < 180 && player.playerAngle > 160 && flipCheck == 1){
			flipCheck = 2;
			Singleton<ScoreManager>.Instance.TriggerScoreEvent("wingsuitLoop", false);
			loopStat.Add(1);			
		} else if (player.playerAngle < 90 && player.playerAngle > 70 && flipCheck == 2){
			flipCheck = 0;
		}

	}
	
	public void TouchDown(){
		Singleton<AudioManager>.Instance.PlaySound("WingsuitFill", Mathf.Max(0.5f, player.speedScale), thisTrans, 0, 1);		
	}

	public void TouchUp(){	
		if (wingsuitParticles != null){
			wingsuitParticles.Stop();	
		}
	}	

	public void Touching(bool touching){
		
		//check for rotation stuff
		if (touching || (player.playerAngle > 90 && player.playerAngle <= 270)){
			newVelocity = thisRigidbody.velocity;
			
			// Turn speed eases toward rotateSpeed; resetting it to 0 otherwise makes each new turn
			// ramp up again.
			currentRotateSpeed = Mathf.Lerp (currentRotateSpeed, rotateSpeed, Time.deltaTime * rotateAccel);
			// The rotation in degrees is dt·currentRotateSpeed·(0.5+speedScale/2), so it is half
			// rate at speedScale 0 and full rate at 1. A positive angle about forward turns the
			// velocity counter-clockwise.
			newVelocity = Quaternion.AngleAxis(Time.deltaTime * currentRotateSpeed * (0.5f + player.speedScale/2f), Vector3.forward) * newVelocity;
				
			thisRigidbody.velocity = newVelocity;
			} else {
			currentRotateSpeed = 0;
		}
		
		//play particles
		if (touching){
			if (wingsuitParticles != null && !wingsuitParticles.isPlaying){
				wingsuitParticles.Play();
			}
		}
		
		//loop sounds
		if (wingsuitSound != null){
			// The flag only changes on a transition, but UpdateSounds still runs on every call.
			if (touching && !wingsuitSound.playing){
				wingsuitSound.playing = true;
			} else if (!touching && wingsuitSound.playing){
				wingsuitSound.playing = false;
			}
			wingsuitSound.UpdateSounds (1, 1);
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		// Unity delivers trigger callbacks to disabled components too, hence this guard.
		if (!enabled){
			return;
		}
		if (col.CompareTag("GrindArch")){
			// Disabling the arch's collider stops the same arch from scoring again.
			col.enabled = false;
			Singleton<ScoreManager>.Instance.TriggerScoreEvent("wingsuitArch", false);
			archwayStat.Add(1);
		}	
	}
	
}
