/*
 * Central player controller. Each frame, Update eases the sonic boom sprite's alpha and shake,
 * tracks whether a chasm was just cleared, charges or discharges the wingsuit from the scarf
 * length, and picks the surface material. LateUpdate derives velocity and speed scale from the
 * transform or rigidbody, and FixedUpdate averages vertical acceleration into targetAccelY. Touch
 * input and movement changes are routed to whichever of the snowboard or wingsuit scripts is
 * enabled. A chasm rescue runs a timed coroutine and a LeanTween path, then restores physics and
 * state in TeleportComplete. Glow is driven through two PlayerColor requests whose scale this
 * class switches between 0 and 1.
 */
using UnityEngine;
using System.Collections;
using System;

public class Player : Singleton<Player>
{
	[Header("States")]
	public Movement currentMovement;
	public PlayerState currentPlayerState;
	public SurfaceMaterial currentMaterial;
	public bool invincible;

	[Header("Wingsuit")]
	public float wingsuitActivationLength = 0.8f;
	public MinMaxFloat wingsuitDeactivationLengthRange = new MinMaxFloat(0.5f,0.05f);
	/// <summary>
	/// The float casts avoid integer division; e.g. wingsuitLevel 3 of a maximum of 6 passes 0.5
	/// into the range's Lerp, so the discharge threshold moves with upgrade level.
	/// </summary>
	public float wingsuitDeactivationLength { get { return wingsuitDeactivationLengthRange.Lerp((float)Singleton<StatsManager>.Instance.statsProfile.wingsuitLevel / (float)Singleton<StatsManager>.Instance.statsProfile.wingsuitLevel_Max); } }

	public float wingsuitWarningBuffer = 0.1f;
	public float wingsuitWarningFlashScale = 1f;
	public float wingsuitWarningFlashSpeed = 0.5f;
	/// <summary>
	/// Accumulates only while the low-charge warning shows. Outside the warning it is reset to
	/// wingsuitWarningFlashSpeed, and PingPong(speed, speed) / speed = 1, so each new warning
	/// starts from full brightness.
	/// </summary>
	private float wingsuitWarningFlashTimer = 1f;

	[Header("Sonic Boom")]
	public MinMaxFloat sonicBoomAlpha = new MinMaxFloat(0.5f, 0.8f);


	[Header("Movement Scripts")]
	public MovementSnowboard snowboard;
	public MovementWingsuit wingsuit;
	public Color wingsuitGlowColor;
	public Color chasmRescueColor;

	//Global vars
	[NonSerialized]
	public bool wingsuitAvailable;
	[NonSerialized]
	public bool wingsuitCharged;
	[NonSerialized]
	public bool wingsuitTrickLock;
	[NonSerialized]
	public bool wingsuitGrinded;
	/// <summary>
	/// Set when entering the wingsuit awards the "wingsuit" score event; cleared by the first
	/// boarding or grinding frame afterwards.
	/// </summary>
	private bool wingsuitSessionActive;
	[NonSerialized]
	public Vector3 currentVelocity;
	[NonSerialized]
	public float currentMagnitude;
	[NonSerialized]
	public float speedScale;
	
	[NonSerialized]
	public Vector3 currentPosition = Vector3.zero;
	[NonSerialized]
	public Vector3 previousPosition = Vector3.zero;

	/// <summary>
	/// Claimed in Awake at PlayerColor slots 4 and 5; the code here only toggles their scale, and
	/// PlayerColor blends all slots into the glow.
	/// </summary>
	private PlayerColor.ColorRequest wingsuitColorRequest;
	private PlayerColor.ColorRequest chasmRescueColorRequest;

	/// <summary>
	/// These pass-throughs read the current character on every access, so they follow a character
	/// change without caching.
	/// </summary>
	public MinMaxFloat speedLimit { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.speedLimit; } }
	public MinMaxFloat sonicBoomTime { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.sonicBoomTime; } }
	public Vector3 sonicBoomPosition { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.sonicBoomPosition; } }
	public Vector3 sonicBoomSize { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.sonicBoomSize; } }
	public Vector3 sonicBoomWingsuitPosition { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.sonicBoomWingsuitPosition; } }
	public Vector3 sonicBoomWingsuitSize { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.sonicBoomWingsuitSize; } }
	public GameObject helmetObject { get { return Singleton<CharacterManager>.Instance.currentCharacterScript.helmetObject; } }
	public ThrowObject helmetThrow { get { return Singleton<CharacterManager>.Instance.currentCharacterScript.helmetThrow; } }
	public SpriteTween helmetAnimation { get { return Singleton<CharacterManager>.Instance.currentCharacterScript.helmetAnimation; } }

	[NonSerialized]
	public float currentSonicBoomAlpha;
	[NonSerialized]
	public bool sonicBoomActive;
	[NonSerialized]
	public float sonicBoomTimer;
	private float shakeTimer;
	private float shakeScale;
	private float shakeScaleTarget;
	public float shakeScaleRange = 0.15f;
	public float shakeTimeStep = 0.02f;
	public float shakeLerpSpeed = 100f;

	[NonSerialized]
	public bool iceBoostActive;
	[Header("Debug")]
	public bool pulseDisabled = false;
	public bool debugRays;

	[Header("Terrain")]
	public LayerMask terrainLayerMask;
	public LayerMask grindLayerMask;
	[NonSerialized]
	public TerrainInfo terrainBelow;
	[NonSerialized]
	public TerrainInfo colliderBelow;
	[NonSerialized]
	public bool inChasm;
	[NonSerialized]
	public bool clearedChasm;
	[NonSerialized]
	public bool jumpingOverChasm;
	[NonSerialized]
	public float heightFromTerrain;
	[NonSerialized]
	public float playerAngle;
	[NonSerialized]
	public float currentHoverHeight;
	[NonSerialized]
	public int accelSampleIndex;
	/// <summary>
	/// FixedUpdate fills indices 1 to accelSampleCount before resetting the index; the averaging
	/// loop sums all seven slots but divides by accelSampleCount.
	/// </summary>
	private float[] accelSamples = new float[7];
	private int accelSampleCount = 6;
	private float accelLerpSpeed = 8f;
	[NonSerialized]
	public float targetAccelY;
	[NonSerialized]
	public float currentAccelY;
	private float sampledAccelY;
	private float previousVelocityY;

	[Header("Teleport")]
	public AnimationCurve teleportEaseCurve;
	[NonSerialized]
	public bool teleporting;

	[Header("Helmet")]
	public bool helmetAvailable;


	[Header("Pickaxe")]
	public bool pickaxeAvailable;
	public GameObject pickaxeObject;
	public ThrowObject pickaxeThrow;
	public SpriteTween pickaxeAnimation;

	//Event functions:
	public delegate void LandingCheckEvent(bool success);
	public static LandingCheckEvent landingCheckEvent;
	public delegate void JumpEvent();
	public static JumpEvent jumpEvent;
	public delegate void LandingEvent();
	public static LandingEvent landingEvent;
	public delegate void BoostEvent(int levelAdded);
	public static BoostEvent boostEvent;

	public enum Movement
	{
		Snowboarding = 0,
		Wingsuiting = 1,
	}

	public enum PlayerState
	{
		sitting = 0,
		boarding = 1,
		grinding = 2,
		jumping = 3,
		flipping = 4,
		freefalling = 5,
		falling = 6,
		wingsuit = 7,
		resetting = 8,
	}

	//Misc components
	[Header("Misc Components")]
	public Pulse pulse;
	public ThrowObject snowboardObject;
	public SpriteInstance sonicBoomSprite;
	public Transform sonicBoomTrans;
	public Transform thisTrans;
	public Transform rotateTrans;
	public Transform smoothBufferTransform;
   
	//Local Vars
	private Collider2D thisCollider;
	private Rigidbody2D thisRigidbody;
	private Vector3 lastKnownVelocity;
	private bool thrown;
	#region Built-in functions

	/// <summary>
	/// Both positions start equal so the first CalculateVelocity sees no movement and leaves
	/// velocity at zero. MakeRequest can return null, so colors are only assigned when a slot was
	/// granted.
	/// </summary>
	void Awake()
	{
		thisTrans = transform;
		thisRigidbody = GetComponent<Rigidbody2D>();
		thisCollider = rotateTrans.GetComponent<Collider2D>();
		currentPosition = thisTrans.position;
		previousPosition = currentPosition;

		wingsuitColorRequest = Singleton<PlayerColor>.Instance.MakeRequest(gameObject, 4);
		if (wingsuitColorRequest != null)
		{
			wingsuitColorRequest.color = wingsuitGlowColor;
		}
		chasmRescueColorRequest = Singleton<PlayerColor>.Instance.MakeRequest(rotateTrans.gameObject, 5);
		if (chasmRescueColorRequest != null)
		{
			chasmRescueColorRequest.color = chasmRescueColor;
		}
    }
   
    void Update () 
	{
		// While paused, timers, fades and wingsuit charge all freeze.
		if (Time.timeScale <= 0) return;

		// While the boom timer runs, alpha eases toward currentSonicBoomAlpha only when boarding,
		// grinding or wingsuiting; other states fade it at rate 10. After the timer ends, boarding
		// and grinding fade more slowly (rate 4).
		if(sonicBoomTimer > 0)
		{
			sonicBoomTimer -= Time.deltaTime;
            if (currentPlayerState == PlayerState.boarding || currentPlayerState == PlayerState.grinding || currentPlayerState == PlayerState.wingsuit)
            {
                sonicBoomSprite.SetAlpha(Mathf.Lerp(sonicBoomSprite.colorTint.a, currentSonicBoomAlpha, Time.deltaTime * 5f));
            }
            else
			{
				sonicBoomSprite.SetAlpha(Mathf.Lerp(sonicBoomSprite.colorTint.a, 0f, Time.deltaTime * 10f));
            }			
		}
        else if (currentPlayerState == PlayerState.boarding || currentPlayerState == PlayerState.grinding)
        {
            sonicBoomSprite.SetAlpha(Mathf.Lerp(sonicBoomSprite.colorTint.a, 0f, Time.deltaTime * 4f));
        }
        else
        {
            sonicBoomSprite.SetAlpha(Mathf.Lerp(sonicBoomSprite.colorTint.a, 0f, Time.deltaTime * 10f));
        }

		// Shake runs only while the sprite is visible: a new random target is picked every
		// shakeTimeStep seconds, and the eased value widens or narrows only the x scale.
		if(sonicBoomSprite.colorTint.a > 0)
		{
			shakeTimer -= Time.deltaTime;
			if (shakeTimer <= 0)
			{
				shakeTimer = shakeTimeStep;
				shakeScaleTarget = UnityEngine.Random.Range(-shakeScaleRange, shakeScaleRange);
			}
			shakeScale = Mathf.Lerp(shakeScale, shakeScaleTarget, Time.deltaTime * shakeLerpSpeed);
			if (currentPlayerState == PlayerState.wingsuit)
			{
				sonicBoomTrans.localPosition = sonicBoomWingsuitPosition;
				sonicBoomTrans.localScale = sonicBoomWingsuitSize + Vector3.right * shakeScale;
			}
			else
			{
				sonicBoomTrans.localPosition = sonicBoomPosition;
				sonicBoomTrans.localScale = sonicBoomSize + Vector3.right * shakeScale;
			}
		}

		// The 0.1 threshold matches the alpha floor SonicBoom applies, so a fresh boom counts as
		// active at once.
		sonicBoomActive = sonicBoomSprite.colorTint.a >= 0.1f;

		inChasm = TerrainManager.InChasm(terrainBelow.x);
		// Over a chasm the mesh height is subtracted from the terrain height.
		heightFromTerrain = terrainBelow.height - (inChasm ? Singleton<MeshGenerator>.Instance.meshHeight : 0);

		// The flag stays set while over the chasm; the first frame off it scores "chasmJump" once.
		// The resetting state is excluded, so a teleport rescue does not score, and
		// TeleportComplete clears both flags.
		if (inChasm)
		{
			jumpingOverChasm = true;
		}
		else if (jumpingOverChasm && currentPlayerState != PlayerState.resetting)
		{
			jumpingOverChasm = false;
			clearedChasm = true;
			Singleton<ScoreManager>.Instance.TriggerScoreEvent("chasmJump");
		}

        // Charging has hysteresis: it turns on at scarfLevel >= wingsuitActivationLength (0.8) and
        // off only at <= wingsuitDeactivationLength while moving right; e.g. with a 0.3 threshold
        // it stays charged from 0.8 down to 0.3. Wingsuiting while uncharged also forces a return
        // to snowboarding. Outside these game states it is simply uncharged.
        if (GameStateManager.currentGameState == GameState.Gameplay || GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.PhotoMode)
		{
			float scarfLevel = Singleton<PlayerScarfs>.Instance.scarfLengthScale;
			if (wingsuitAvailable && !wingsuitCharged && scarfLevel >= wingsuitActivationLength)
			{
				wingsuitCharged = true;
			}
			else if ((wingsuitAvailable && wingsuitCharged && scarfLevel <= wingsuitDeactivationLength && (currentVelocity.x > 0)) ||
				(wingsuitAvailable && !wingsuitCharged && currentMovement == Movement.Wingsuiting))
			{
				wingsuitCharged = false;
				ChangeMovement(Movement.Snowboarding);
				wingsuitTrickLock = false;
			}
			// With a threshold of 0.3 and the 0.1 buffer, flashing starts at scarf 0.4. PingPong
			// over 0.5 s divided by 0.5 sweeps 0 to 1 and back once per second.
			if (wingsuitCharged && scarfLevel <= (wingsuitDeactivationLength + wingsuitWarningBuffer))
			{
				wingsuitWarningFlashTimer += Time.deltaTime;
				wingsuitWarningFlashScale = Mathf.PingPong(wingsuitWarningFlashTimer, wingsuitWarningFlashSpeed) / wingsuitWarningFlashSpeed;
			}
			else
			{
				wingsuitWarningFlashTimer = wingsuitWarningFlashSpeed;
				wingsuitWarningFlashScale = Mathf.Lerp(wingsuitWarningFlashScale, 1f, Time.deltaTime * 5f);
			}
		}
		else
		{
			wingsuitCharged = false;
		}

		// The charge toggles the wingsuit glow, and the flash value scales every glow request
		// through PlayerColor.globalScale.
		wingsuitColorRequest.scale = wingsuitCharged ? 1 : 0;
		Singleton<PlayerColor>.Instance.globalScale = wingsuitWarningFlashScale;



		DetermineSurfaceMaterial();
		
        // Ice boost latches on when on ice with an active boom, and stays on off the ice until the
        // boom fades.
        if(!iceBoostActive && currentMaterial == SurfaceMaterial.Ice && sonicBoomActive)
		{
			iceBoostActive = true;
		}
		else if(iceBoostActive && !sonicBoomActive)
		{
			iceBoostActive = false;
		}
        Singleton<CharacterManager>.Instance.currentCharacterScript.sprites.LogTerrain(terrainBelow);

		// wingsuitGrinded is set once, on the first ground or rail contact after a scored wingsuit
		// session.
		if (wingsuitSessionActive)
		{
			if (currentPlayerState == PlayerState.boarding || currentPlayerState == PlayerState.grinding)
			{
				if (!wingsuitGrinded)
				{
					wingsuitSessionActive = false;
					wingsuitGrinded = true;
				}
			}
		}
	}
    /// <summary>
    /// Runs after all Update calls, so velocity reflects this frame's final position.
    /// </summary>
    void LateUpdate()
    {
		CalculateVelocity();
		// Angle is mirrored; a z of 30 gives 330.
		playerAngle = 360f - rotateTrans.localEulerAngles.z;
    }
    void FixedUpdate()
	{

		playerAngle = 360f - rotateTrans.localEulerAngles.z;
		// Every accelSampleCount fixed steps: e.g. a slot sum of 60 gives 60 / 6 + 1 = 11, and 11
		// / 80 = 0.1375. The clamp keeps the target within -0.5 to 0.5.
		accelSampleIndex++;
		accelSamples[accelSampleIndex] = sampledAccelY;
		if(accelSampleIndex >= accelSampleCount)
		{
			float average = 0f;
			for (int i = 0; i <= accelSampleCount; i ++)
			{
				average += accelSamples[i];
			}
			//math was done here - beware magic numbers
			targetAccelY = Mathf.Clamp(average / accelSampleCount + 1f, -40f, 40f) / 80f;
			accelSampleIndex = 0;
		}
    }
   
   
	#endregion

	#region Movement functions

	/// <summary>
	/// TouchDown, TouchUp and Touching forward input only to the script matching currentMovement.
	/// </summary>
	public void TouchDown()
	{
		if(currentMovement == Movement.Snowboarding)
		{
			snowboard.TouchDown();
		}
		else if(currentMovement == Movement.Wingsuiting)
		{
			wingsuit.TouchDown();
		}
	}

	public void TouchUp()
	{
		if(currentMovement == Movement.Snowboarding)
		{
			snowboard.TouchUp();
		}
		else if (currentMovement == Movement.Wingsuiting)
		{
			wingsuit.TouchUp();
		}
	}

	public void Touching(bool touching)
	{
		if (currentMovement == Movement.Snowboarding)
		{
			snowboard.Touching(touching);
		}
		else if (currentMovement == Movement.Wingsuiting)
		{
			wingsuit.Touching(touching);
		}
	}

	/// <summary>
	/// Cases are checked in order. Wingsuiting below height 5 outside an ice zone gives Snow even
	/// for a simulated rigidbody; any other non-kinematic state gives None. Boarding gives Ice or
	/// Snow unless invincible. Grinding gives Slate on objects tagged "Roof", otherwise Metal. An
	/// ice zone requires being off a ramp and within the current zone's x bounds.
	/// </summary>
	public void DetermineSurfaceMaterial()
	{
		bool iceZone = (!snowboard.onRamp && (IceZone.count > 0 && thisTrans.position.x >= IceZone.current.min && thisTrans.position.x <= IceZone.current.max));

		if (currentPlayerState == PlayerState.wingsuit && !iceZone && terrainBelow.height < 5f)
		{
			currentMaterial = SurfaceMaterial.Snow;
		}
		else if (!thisRigidbody.isKinematic)
		{
			currentMaterial = SurfaceMaterial.None;
		}
		else if (!invincible && currentPlayerState == PlayerState.boarding && iceZone)
		{
			currentMaterial = SurfaceMaterial.Ice;
		}
		else if (!invincible && currentPlayerState == PlayerState.boarding)
		{
			currentMaterial = SurfaceMaterial.Snow;
		}
		else if (currentPlayerState == PlayerState.grinding && snowboard.colliderBelow.obj != null && snowboard.colliderBelow.obj.CompareTag("Roof"))
		{
			currentMaterial = SurfaceMaterial.Slate;
		}
		else if (currentPlayerState == PlayerState.grinding)
		{
			currentMaterial = SurfaceMaterial.Metal;
		}
		else
		{
			currentMaterial = SurfaceMaterial.None;
		}
	}

	/// <summary>
	/// Runs as a coroutine because switching to the wingsuit from the ground waits 0.2 s.
	/// currentMovement changes only at the end, so calls made during the wait still see the old
	/// movement.
	/// </summary>
	public void ChangeMovement(Movement newMovement)
	{
		StartCoroutine(ChangeMovementIE(newMovement));
	}

	private IEnumerator ChangeMovementIE(Movement newMovement)
	{
		if (newMovement != currentMovement)
		{
			switch (newMovement)
			{
				case Movement.Snowboarding:
					snowboard.enabled = true;
					wingsuit.enabled = false;
					Pulse(0f, 10f, 1.0f, 0f, 0.3f);
					// Entering jumping lets the snowboard script handle the landing.
					snowboard.ChangePlayerState(PlayerState.jumping);
					break;
				case Movement.Wingsuiting:
					// From the ground the board jumps first and the switch waits 0.2 s; in the air
					// it waits one frame.
					if (currentPlayerState == PlayerState.boarding || currentPlayerState == PlayerState.grinding)
					{
						snowboard.Jump(rotateTrans.up * snowboard.jumpStrength, PlayerState.jumping);
						yield return new WaitForSeconds(0.2f);
                    }
					else
					{
						yield return null;
					}
					currentPlayerState = PlayerState.wingsuit;
					snowboard.enabled = false;
					wingsuit.enabled = true;
					// The board is thrown with 70% of current velocity, a torque of -40, and an
					// offset downward along the player's up axis.
					ThrowBoard(Vector3.zero, -40f, true, rotateTrans.up * -1);
					Utilities.RotateToFaceDirection(rotateTrans, currentVelocity, 100f);
					Pulse(0f, 10f, 1.0f, 0f, 0.3f);
					Singleton<AudioManager>.Instance.PlaySound("WingsuitFill", 1f, thisTrans, 0f, 1f);
					// The trick lock limits the score to once until Update clears the lock when
					// the wingsuit discharges.
					if (!wingsuitSessionActive && !wingsuitTrickLock)
					{
						wingsuitSessionActive = true;
						wingsuitTrickLock = true;
						Singleton<ScoreManager>.Instance.TriggerScoreEvent("wingsuit");
					}
					break;
			}
			currentMovement = newMovement;
		}
	}

	public void ToggleWingsuit()
	{
		if (Time.timeScale <= 0) return;
		switch (currentMovement)
		{
			case Movement.Snowboarding:
				ChangeMovement(Movement.Wingsuiting);
				break;
			case Movement.Wingsuiting:
				// The wingsuit can only be dropped while moving right.
				if (currentVelocity.x > 0)
				{
					ChangeMovement(Movement.Snowboarding);
				}
				break;
		}
	}
	#endregion

	#region Helper functions
	/// <summary>
	/// Kinematic bodies get velocity from the position delta, while simulated ones use the
	/// rigidbody. A NaN magnitude falls back to the last good velocity and skips the acceleration
	/// sample. previousPosition is updated even when nothing is computed.
	/// </summary>
	private void CalculateVelocity()
	{
		currentPosition = thisTrans.position;
		if(Time.timeScale > 0 && currentPosition != previousPosition)
		{
			//if the rigidbody is not simulated, calculate velocity from transform
			if (thisRigidbody.isKinematic)
			{
				currentVelocity = (currentPosition - previousPosition) / Time.deltaTime;
			}
			else //use the rigidbody velocity
			{
				currentVelocity = thisRigidbody.velocity;
			}
			//This is for setting the velocity to its previous known-good if we ever get a NaN
			currentMagnitude = currentVelocity.magnitude;
			if (Single.IsNaN(currentMagnitude))
			{
				currentVelocity = lastKnownVelocity;
				currentMagnitude = currentVelocity.magnitude;
			}
			else
			{
				sampledAccelY = (currentVelocity.y - previousVelocityY) / Time.deltaTime;
				previousVelocityY = currentVelocity.y;
				lastKnownVelocity = currentVelocity;
			}
			
			// Acceleration rises at rate 8 and falls at rate 4.
			float lerpSpeed = targetAccelY > currentAccelY ? accelLerpSpeed : accelLerpSpeed / 2f;
			currentAccelY = Mathf.Lerp(currentAccelY, targetAccelY, Time.deltaTime * lerpSpeed);	
		
		
			//This can be instantly calculated from the current velocity, assuming the speed limit doesn't change
			speedScale = speedLimit.Scale(currentMagnitude);
			snowboard.boostScale = speedLimit.Scale(snowboard.boostSpeed);
			// speedScale is kept within 0 to 1, while boostScale is left unclamped.
			if (speedScale < 0)
			{
				speedScale = 0;
			}
			if (speedScale > 1)
			{
				speedScale = 1;
			}
		}
		previousPosition = currentPosition;
	}

	public void Pulse(float sizeStart, float sizeEnd, float opacityStart, float opacityEnd, float speed)
	{
		// Only shrinking pulses (sizeEnd < sizeStart) are suppressed; growing ones such as 0 to 10
		// still play.
		if (pulseDisabled && sizeEnd < sizeStart)
		{
			return;
		}
		pulse.ChangeAndPlay(sizeStart, sizeEnd, opacityStart, opacityEnd, speed);
	}

	/// <summary>
	/// scale selects both duration and alpha from their ranges; the 0.1 floor makes sonicBoomActive
	/// true on the next Update.
	/// </summary>
	public void SonicBoom(float scale)
	{
		sonicBoomTimer = sonicBoomTime.Lerp(scale);
		currentSonicBoomAlpha = sonicBoomAlpha.Lerp(scale);

		if(sonicBoomSprite.colorTint.a < 0.1f)
		{
			sonicBoomSprite.colorTint.a = 0.1f;
		}
	}

	/// <summary>
	/// Unlike SonicBoom, this applies no alpha floor, so the sprite eases up from its current
	/// alpha.
	/// </summary>
	public void SetSonicBoom(float alpha, float time = 0.1f)
	{
		sonicBoomTimer = time;
		currentSonicBoomAlpha = alpha;
	}

	/// <summary>
	/// With inherit, e.g. a velocity of (20, -5) adds (14, -3.5) to strength.
	/// </summary>
	public void ThrowBoard(Vector3 strength, float torque, bool inherit = false, Vector3 startOffset = new Vector3())
	{
		if (inherit)
		{
			strength += currentVelocity * 0.7f;
		}
		snowboardObject.StartThrow(strength, torque, rotateTrans, startOffset);
	}

	/// <summary>
	/// The target is 5 units past the keypoint end, snapped to terrain by a ray and then a fallback
	/// search. If neither finds ground, the raw point is used. The pickaxe sound is skipped for
	/// Tupa or in zen mode.
	/// </summary>
	public void ChasmRescue()
	{
		int keyIndex = TerrainManager.InKeypoint(thisTrans.position.x);
		if (keyIndex != -1)
		{
			Keypoint key = TerrainManager.keypoints.list[keyIndex];
			Vector2 targetPoint = key.endPoint + Vector2.right * 5;
			TerrainInfo terrainAtEnd = TerrainManager.GetTerrainBelowRay(targetPoint, true, 10f);
			if (!terrainAtEnd.found)
			{
				terrainAtEnd = TerrainManager.GetTerrainBelow(targetPoint);
			}
			if (terrainAtEnd.found)
			{
				targetPoint = terrainAtEnd.position;
			}
			TeleportToPoint(targetPoint);
			if (Singleton<CharacterManager>.Instance.currentCharacter != Character.Type.Tupa && !Singleton<GameStateManager>.Instance.zenModeActive)
			{
				Singleton<AudioManager>.Instance.PlaySound("Pickaxe", 1f, null, 1f, 1f);
			}
		}
		else
		{
			Debug.LogError("Keypoint not found - chasm rescue failed");
		}
	}

	public void TeleportToPoint(Vector3 targetPoint)
	{
		// The teleporting flag prevents overlapping rescues.
		if (!teleporting)
		{
			StartCoroutine(BeginTeleport(targetPoint));
		}
	}

	/// <summary>
	/// Waits 1 s of scaled time before moving. The collider stays off until TeleportComplete.
	/// </summary>
	IEnumerator BeginTeleport(Vector3 targetPoint)
	{
		teleporting = true;
		Singleton<ScoreManager>.Instance.LoseChainScore();
		//Sets the chasm rescue color
		chasmRescueColorRequest.scale = 1;
		//Wait a while after the jump to begin the teleport animation
		float timer = Time.time + 1f;
		while (Time.time < timer)
		{
			yield return null;
		}
		if (currentMovement == Movement.Wingsuiting)
		{
			ChangeMovement(Movement.Snowboarding);
		}
		//Turn off the collider
		thisCollider.enabled = false;

		//Set the appropriate states and set the camera to track the player
		snowboard.ChangePlayerState(PlayerState.jumping);
		Singleton<CameraScript>.Instance.TrackPlayer(true, 2f, 0f, true);

		//Set the path and begin the tween
		Vector3 startPos = thisTrans.position;
		// The path ends 2 above the target, with control points 10 above the target and above the
		// start (or above the keypoint's lower corner when in a chasm), over 2 s.
		Vector3 targetPos = targetPoint + Vector3.up * 2f;
		Vector3 startHandle;
		if (inChasm)
		{
			int keyIndex = TerrainManager.InKeypoint(thisTrans.position.x);
			startHandle = TerrainManager.keypoints.list[keyIndex].position - TerrainManager.keypoints.list[keyIndex].size / 2 + Vector2.up * 10f;
		}
		else
		{
			startHandle = startPos + Vector3.up * 10f;
		}
		LeanTween.move(
			gameObject, 
			new Vector3[]
			{
				startPos,
				targetPos + Vector3.up * 10f,
				startHandle,
				targetPos
			},
			2f
		).setEase(teleportEaseCurve).setOnComplete(TeleportComplete).setOnUpdate(TeleportUpdate);

		Singleton<AudioManager>.Instance.PlaySound("HoverJump", 1f, transform, 0f, 1f);
	}

	/// <summary>
	/// Each tween step forces resetting, which keeps chasm scoring suppressed, and eases rotation
	/// upright. At 70% progress the pickaxe is thrown once if active; the flag resets on
	/// completion.
	/// </summary>
	void TeleportUpdate(float value)
	{
		currentPlayerState = PlayerState.resetting;
		rotateTrans.rotation = Quaternion.Lerp(rotateTrans.rotation, Quaternion.identity, Time.deltaTime * 2);
		if (value > 0.7f && !thrown)
		{
			thrown = true;
			if (pickaxeThrow.gameObject.activeSelf)
			{
				pickaxeThrow.StartThrow(new Vector3(-4f, 4f, 0f), 100f);
			}
		}
	}

	/// <summary>
	/// Restores the collider, jump ability and glow. It launches the player at (10, -4) with the
	/// minimum speed, queues a boost on landing, then hands off to the tutorial or the countdown.
	/// </summary>
	public void TeleportComplete()
	{
		thrown = false;
		Singleton<AudioManager>.Instance.PlaySound("HoverLand", 1f, transform, 0f, 1f);
		teleporting = false;
		jumpingOverChasm = false;
		clearedChasm = false;
		thisCollider.enabled = true;
		snowboard.preventJump = 0;
		chasmRescueColorRequest.scale = 0;
		thisRigidbody.velocity = Vector3.right * 10 + Vector3.up * -4;
		snowboard.playerSpeed = speedLimit.min;
		currentPosition = thisTrans.position;
		currentPlayerState = PlayerState.jumping;
		snowboard.giveBoostOnLand = true;
		snowboard.UpdateBoostValues(snowboard.currentBoostLevel);
		if (Singleton<TutorialManager>.Instance.tutorialActive)
		{
			Singleton<TutorialManager>.Instance.TeleportComplete();
		}
		else if (!Singleton<GameStateManager>.Instance.zenModeActive)
		{
			Singleton<GuiGameplay>.Instance.BeginCountdown(0f);
		}
	}
	#endregion

	#region Consumables
	/// <summary>
	/// The helmet is never available here and the pickaxe only for Tupa; both sprites start hidden.
	/// </summary>
	public void SetUpConsumables(bool enable = true, bool animate = true)
	{
		helmetAvailable = false;
		pickaxeAvailable = Singleton<CharacterManager>.Instance.currentCharacter == Character.Type.Tupa;
		helmetObject.SetActive(false);
		pickaxeObject.SetActive(false);
	}

	public void AnimateConsumables(float value)
	{
		helmetAnimation.AnimationUpdate(value);
		pickaxeAnimation.AnimationUpdate(value);
	}

	public void DisableConsumableSprites()
	{
		DisableHelmetSprite();
		DisablePickaxeSprite();
	}
	
	public void DisableHelmetSprite()
	{
		helmetObject.SetActive(false);
	}

	public void DisablePickaxeSprite()
	{
		pickaxeObject.SetActive(false);
	}
	#endregion
}
