using UnityEngine;
using UnityEngine.PlugIn;
using System.Collections;
using System.Collections.Generic;

public class MovementSnowboard : MonoBehaviour
{
	// global props

		/// <summary>
		/// The boost levels total.
		/// The maximum levels of boosts available to use at a time.
		/// </summary>
		[Header("Boosts")]
		public int boostLevelsTotal = 12; 

		/// <summary>
		/// The current boost level.
		/// </summary>
		public int currentBoostLevel;

		/// <summary>
		/// The boost speed.
		/// The current boost level determined by the boost range and current boost level.
		/// </summary>
		[HideInInspector]
		public float boostSpeed;
		
		/// <summary>
		/// The boost scale.
		/// </summary>
		[System.NonSerialized]
		public float boostScale;
		
		/// <summary>
		/// The boost timer.
		/// A timer used to continue the current boost level, measured in seconds.
		/// </summary>
		[System.NonSerialized]
		public float boostTimer;

		/// <summary>
		/// The boost lerp speed.
		/// How quickly our speed changes when boosting.
		/// </summary>
		public float boostLerpSpeed = 10.0f;

		/// <summary>
		/// Determines if we will add a boost after landing, if we have performed a trick (such as grinding) prior to landing
		/// </summary>
		[System.NonSerialized]
		public bool giveBoostOnLand;

		/// <summary>
		/// The boost increase lerp speed.
		/// How quickly we travel to our next target boost speed when increasing.
		/// </summary>
		public float boostIncreaseLerp = 100.0f;

		/// <summary>
		/// The boost decrease lerp speed.
		/// How quickly we travel to our next target boost speed when decreasing.
		/// </summary>
		public float boostDecreaseLerp = 5.0f;

		/// <summary>
		/// The boost lerp.
		/// How far along we are between tricks in our combos.
		/// </summary>
		private float boostLerp;

	// movement

		/// <summary>
		/// The player speed.
		/// Used to store the player speed and to move the player.
		/// </summary>
		[HideInInspector]
		public float playerSpeed;
		
		/// <summary>
		/// The previously used to be on ice.
		/// Used to detect changes in ice material.
		/// </summary>
		private bool previouslyOnIce = false;

		/// <summary>
		/// The fall momentum.
		/// Stores the last momentum we had before we began falling.
		/// </summary>
		private float fallMomentum;

		/// <summary>
		/// The hill momentum factor.
		/// A multiplier (as a percentage) determining how much terrain affects us.
		/// </summary>
		private float hillMomentumFactor { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.hillMomentumFactor; }}

		/// <summary>
		/// The hill momentum.
		/// Stores the current terrain momentum we have.
		/// </summary>
		private float hillMomentum;
		
		/// <summary>
		/// Controls the ability to jump after jumping.
		/// Use this to set a jump delay.
		/// </summary>
		[System.NonSerialized]
		public float preventJump;

	// jump 5

		/// <summary>
		/// The ice speed.
		/// Defines how far along the ice patch we need to travel before moving faster.
		/// </summary>
		[Header("Speed")]
		public float iceSpeed = 1.4f;

		/// <summary>
		/// A vector of strengths used when we're sitting on the edge of a cliff and jump.
		/// </summary>
		[Header("Jumping")]
		public Vector3 sittingJumpStrength = new Vector3(20, 5, 0);

		/// <summary>
		/// The jump strength.
		/// How many units we propel ourselves up with when jumping.
		/// </summary>
		public float jumpStrength { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.jumpStrength; }}

		/// <summary>
		/// Determines if the current character can double jump.
		/// </summary>
		private bool canDoubleJump { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.canDoubleJump; }}

		/// <summary>
		/// How many units we propel ourselves up with when double jumping.
		/// </summary>
		private float doubleJumpStrength { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.doubleJumpStrength; }}

		/// <summary>
		/// How many units we propel ourselves forward with when jumping off a ramp.
		/// </summary>
		public float rampJumpBoost = 5;

		/// <summary>
		/// The jump start position.
		/// This is where we were when we jumped, so we can measure how long our last jump was.
		/// </summary>
		private Vector3 jumpStartPosition;

		/// <summary>
		/// Determines if we are on a ramp when jumping.
		/// This is used to alter the jump distance.
		/// </summary>
		[System.NonSerialized]
		public bool onRamp;

		/// <summary>
		/// Determines if we have just jumped during the next physics tick.
		/// Stops the player from flipping in mid air when the player jumps.
		/// </summary>
		private bool waitingToJump;

	// lerp speeds

		/// <summary>
		/// The crash jump delay.
		/// How long we wait before allowing a jump after we start sitting.
		/// </summary>
		public float crashJumpDelay = 1.5f;

		/// <summary>
		/// Determines if we have just performed the first jump for double jumping.
		/// </summary>
		private bool jumpedOnce;

		/// <summary>
		/// Determines if we have launched our second jump
		/// Used to prevent a third jump
		/// </summary>
		[System.NonSerialized]
		public bool doubleJumped;

		/// <summary>
		/// The double jump timer.
		/// Used to determine if we are eligible for a second jump.
		/// </summary>
		private float doubleJumpTimer;

		/// <summary>
		/// The lerp speed when boarding.
		/// Changed when boarding, lower for less acceleration with less control.
		/// </summary>
		private float lerpSpeedBoarding { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.accelerationSpeed; }}

		/// <summary>
		/// The lerp speed when sitting.
		/// Changed when boarding, lower for less acceleration with less control.
		/// </summary>
		public MinRangeFloat lerpSpeedSitting = new MinRangeFloat(true,4.0f,-2.0f);

	// transitions

		/// <summary>
		/// The prevent flipping.
		/// Controls the flip delay on launch.
		/// </summary>
		[Header("Flipping")]
		public float flipDelay = 0.1f;

		/// <summary>
		/// Controls the flip delay on launch.
		/// </summary>
		private float preventFlipping;

		/// <summary>
		/// A counter used to keep track of player flips - used for scoring post air combos.
		/// Reset on landing.
		/// </summary>
		private int flipCheck;

		/// <summary>
		/// Used to determine the distance away from the terrain to begin getting score bonuses for being close to the ground while flipping.
		/// </summary>
		public float proximityFlipHeight = 7;

		/// <summary>
		/// A counter used to keep track of player flips - used for scoring post air combos.
		/// Reset on landing.
		/// </summary>
		private int flipCounter;

		/// <summary>
		/// The boost pulse time.
		/// How long it takes for the pulse to 'fire'.
		/// </summary>
		public float boostPulseTime = 0.3f;

	// collision

		/// <summary>
		/// Used to delay collision after landing so we don't trigger multiple collisions relatively back to back.
		/// </summary>
		[Header("Collisions")]
		public float collisionDelay = 0.2f;

		/// <summary>
		/// Used to delay collision after bouncing so we don't trigger multiple collisions relatively back to back.
		/// </summary>
		public float bounceCollisionDelay = 0.2f;

		/// <summary>
		/// The prevent landing collision.
		/// Controls the collision delay.
		/// </summary>
		private float preventLandingCollision;

		/// <summary>
		/// The prevent landing detatch.
		/// Controls the collision delay.
		/// </summary>
		private float preventLandingDetatch;

		/// <summary>
		/// The landing detatch delay.
		/// Used to determine the time we should wait to detatch from terrain after landing.
		/// </summary>
		public float landingDetatchDelay = 0.08f;

		/// <summary>
		/// The bounce count.
		/// Counts each bounce before we test collisions again (so we don't call landing multiple times).
		/// </summary>
		private int bounceCount;

		/// <summary>
		/// The bounce angle.
		/// The angle we need to face when bouncing off of walls.
		/// This is currently unused.
		/// </summary>
		public float crashBounceAngle = 40.0f;
	
	// terrain info

		/// <summary>
		/// All terrain info we use (where we are, normal below, angle, etc...).
		/// Combined from collider below, terrain below and last known terrain info (if we fell through the ground).
		/// </summary>
		[Header("Terrain Info")]
		public TerrainInfo colliderBelow;

		/// <summary>
		/// The terrain below.
		/// Terrain info of the last non-grind terrain we were at.
		/// </summary>
		public TerrainInfo terrainBelow;

		/// <summary>
		/// The last known terrain info.
		/// Stores the last terrain we were aware of, in case we fall through the terrain, so we can return.
		/// </summary>
		public TerrainInfo lastKnownTerrainInfo;

	// grinding

		/// <summary>
		/// The grind distance.
		/// Used to track the distance we've travelled atop a grind rail, we trigger a boost after a certain length we've stayed on.
		/// </summary>
		private float grindDistance;

		/// <summary>
		/// The grind kiss distance.
		/// Used to reward the player when gliding atop terrain after grinding and falling, if the fall is shorter than our grind kiss distance
		/// </summary>
		[Header("Grinding")]
		public float grindKissDistance = 4.0f;

		/// <summary>
		/// The distance we must travel atop or below a rail with gliding active to increase our boost level.
		/// </summary>
		public float grindBoostDistance = 60.0f;

		/// <summary>
		/// A bool to control if we have landed on a grind rail.
		/// </summary>
		public bool aboveGrindRail;

		/// <summary>
		/// Determines the maximum angle we can bounce off a collider.
		/// </summary>
		public float maxBouncReflect = 30.0f;

		/// <summary>
		/// A class to store the surface we are grinding now
		/// Allows us to find the next surface or set of rails when we reach the end of the previous surface.
		/// </summary>
		private GrindSurface currentGrindSurface;

	// detatch angle

		/// <summary>
		/// The detatch angle.
		/// Controls how much the terrain needs to change angle in one physics event before we leave it.
		/// </summary>
		[Header("Detatch Angle")]
		public MinMaxFloat detatchAngleBoarding = new MinMaxFloat(15,5);

		/// <summary>
		/// The smaller detatch angle, to use when we're using hover.
		/// </summary>
		public MinMaxFloat detatchAngleHover = new MinMaxFloat(7,3);
		
		/// <summary>
		/// Returns the boarding or hover target based on whether we're hovering or not.
		/// </summary>
		private MinMaxFloat detatchAngle { get { return player.invincible ? detatchAngleHover : detatchAngleBoarding; } }

		/// <summary>
		/// The rotate speed.
		/// Controls the speed we rotate when travelling along terrain.
		/// </summary>
		[Header("Rotation")]
		public float rotateTerrainSpeedBoarding = 20.0f;

		/// <summary>
		/// The rotate speed hover.
		/// Controls the speed we rotate when travelling along terrain.
		/// </summary>
		public float rotateTerrainSpeedHover = 5.0f;
		
		/// <summary>
		/// Returns the speed we rotate when travelling along terrain, depending on whether we're hovering or not.
		/// </summary>
		private float rotateTerrainSpeed { get { return player.invincible ? rotateTerrainSpeedHover : rotateTerrainSpeedBoarding; } }
		
	// board

		/// <summary>
		/// The position the board will float when colour boost is active.
		/// </summary>
		[Header("Hover")]
		public float hoverHeight = 1.6f;
	
		/// <summary>
		/// The hover phase speed.
		/// Speed of the ping pong back and forth to the board hover height.
		/// </summary>
		public float hoverPhaseSpeed = 0.6f;
	
		/// <summary>
		/// The hover phase depth.
		/// The height, above / below the hover height which the board will float.
		/// </summary>
		public float hoverPhaseDepth = 1.0f;

		/// <summary>
		/// The lerp speed to move to our target hover height, either hover height or sit height in current air time.
		/// </summary>
		public float hoverLerpSpeed = 3.0f;
	
		/// <summary>
		/// The board throw strength.
		/// Adds strength to the board when it flies off, as we fall.
		/// </summary>
		[Header("Board")]
		public Vector3 boardThrowStrength = new Vector3(0, 17, 0);

		/// <summary>
		/// The sitting board throw strength.
		/// Adds strength to the board when it flies off, as we fall.
		/// </summary>
		public Vector3 boardThrowStrengthSitting = new Vector3(5, 20, 0);

		/// <summary>
		/// The board throw torque.
		/// Boarads flipping force when we fall.
		/// </summary>
		public float boardThrowTorque = -150f;

	// backflip

		/// <summary>
		/// The backflip speed.
		/// How quickly we flip after jumping.
		/// </summary>
		private float backflipSpeed { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.backflipSpeed; }}

		/// <summary>
		/// The speed we return to normal after flipping.
		/// </summary>
		private float unwindSpeed { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.unwindSpeed; }}

		/// <summary>
		/// The landing target size.
		/// Used to determine the size of the angle we need to land to not crash.
		/// X Angle min and max are determined in this range either side of our current position.
		/// </summary>
		private int landingTargetSize { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.landingTargetSize; }}

		/// <summary>
		/// The default air drag. Used when unflipping
		/// </summary>
		private float defaultAirDrag { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.defaultAirDrag; }}

		/// <summary>
		/// The flipping air drag. Used when flipping in the air
		/// </summary>
		private float flippingAirDrag { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.flippingAirDrag; }}

	// start crash fall

		/// <summary>
		/// The x strength of the fall when we crash.
		/// Working against our current momentum the board will fly off in this direction before falling.
		/// </summary>
		public float nudgeStrength = 100f;

		/// <summary>
		/// Determines if we are crashing after falling through a chasm.
		/// The 'fall' is much faster in this case.
		/// </summary>
		[System.NonSerialized]
		public bool crashedInChasm;
		
		/// <summary>
		/// Determines if we were in a chasm when we crashed.
		/// If we were, allow the player to jump the second the player state changes (so as to get past the chasm).
		/// </summary>
		private bool jumpAfterPrevent;

		/// <summary>
		/// Determines if we came in with a helmet (as we would if we had not used a helmet to save us from falling).
		/// </summary>
		private bool crashedWithHelmet;

	// hover

		/// <summary>
		/// The snowboarding.
		/// Used to query what surface material we use now so we can apply different gravity strengths and force directions.
		/// </summary>
		private Player player;

		/// <summary>
		/// The rotate transform.
		/// Used to create the proper board rotations given the terrain normal and the flip angle.
		/// </summary>
		private Transform rotateTrans;
		
		/// <summary>
		/// The min boost range of the current level.
		/// </summary>
		private MinMaxFloat boost = new MinMaxFloat();

		/// <summary>
		/// The active or passive boost.
		/// The active boost is the effect of tricks (such as flipping) when the board is in the air.
		/// The passive boost is the effect of board state (boarding, sitting, colour boost) when we are on the ground.
		/// </summary>
		public MinMaxFloat activeBoost = new MinMaxFloat(0.4f, 1.0f);

		/// <summary>
		/// The active or passive boost. Applies to on ground state and computer feedback.
		/// </summary>
		public MinMaxFloat passiveBoost = new MinMaxFloat(0.0f, 0.4f);

		/// <summary>
		/// The rigid body 2d.
		/// Stored to make comparison more efficient
		/// </summary>
		private Rigidbody2D thisRigidbody;
		
		/// <summary>
		/// The this transform.
		/// Stored to make comparison more efficient
		/// </summary>
		private Transform thisTrans;

		/// <summary>
		/// This is our sprite object, used when we are boarding.
		/// </summary>
		[Header("Components")]
		public GameObject spriteObject;

		/// <summary>
		/// This is the information for our boarding sprite (size of collider and sprite, start and end points)
		/// </summary>
		public SpriteInstance boardingSprite;

		/// <summary>
		/// The size of the current character's boarding sprite.
		/// </summary>
		private Vector2 thisSize { get { return Singleton<CharacterManager>.Instance.currentCharacterScript.boardingSprite.planeSize; } }

	// boost time

		/// <summary>
		/// Returns the time we will stay boosted after reaching max boost here.
		/// Boosting while we are already boosted will increase this.
		/// </summary>
		public MinMaxFloat boostTime { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.boostTime; } }
		
		/// <summary>
		/// Determines the minimum boost speed when we end up crashing.
		/// </summary>
		public float boostOffset { get { return Singleton<CharacterManager>.Instance.currentCharacterStats.boostOffset; } }

	// boost pulse

		/// <summary>
		/// The boost effect scale.
		/// Scales the boost pulse object for each boost level.
		/// </summary>
		[Header("Pulse")]
		public MinRangeFloat boostEffectScale = new MinRangeFloat(true,0.3f,0.7f);

		/// <summary>
		/// The boost pitch range.
		/// </summary>
		public MinRangeFloat boostPitchRange = new MinRangeFloat(true,0.6f,0.8f);

		/// <summary>
		/// The boost pulse size.
		/// Determines the range for how large we want our pulse object to get before it's purely alpha based.
		/// </summary>
		public MinMaxFloat boostPulseSize = new MinMaxFloat(0,10);

		/// <summary>
		/// The boost pulse alpha.
		/// Determines the range of alpha, depending on the size range for our boost pulse object.
		/// The smaller it gets the more transparent it becomes, we achieve the expand and fade with these two values, on cutting edge pulse object.
		/// </summary>
		public MinMaxFloat boostPulseAlpha = new MinMaxFloat(1,0);

	void Awake()
	{			
		player = Singleton<Player>.Instance;

		rotateTrans = player.rotateTrans;

		thisRigidbody = GetComponent<Rigidbody2D>();

		thisTrans = transform;
	}
	
	// init
	void Start ()
	{
		boostSpeed = player.speedLimit.min;
		boost.min = player.speedLimit.min;
	}

	void OnEnable()
	{
		aboveGrindRail = false;
	}

	void OnDisable()
	{
		flipCounter = 0;
		flipCheck = 0;
		jumpStartPosition = Vector3.zero;
	}

	// update
	void Update ()
	{
		// are we pausing?
		if (Time.timeScale <= 0)
		{
			return;
		}

		playerSpeed = GetPlayerSpeed(playerSpeed, Time.deltaTime);

		player.currentHoverHeight = GetHoverHeight(player.currentHoverHeight, Time.deltaTime);

		if (player.currentPlayerState != Player.PlayerState.resetting)
		{
			MovePlayer(playerSpeed, Time.deltaTime);
		}

		UpdateGrind();

		UpdateFlipCheck(player.playerAngle);


		doubleJumpTimer += Time.deltaTime;

		preventLandingDetatch -= Time.deltaTime;
		preventLandingCollision -= Time.deltaTime;

		preventJump -= Time.deltaTime;
		preventFlipping -= Time.deltaTime;

		// force sitting state on failure or success events
		if (GameStateManager.currentGameState == GameState.LevelUp 
			|| GameStateManager.currentGameState == GameState.GameOver
			|| GameStateManager.currentGameState == GameState.EndOfRun
			|| preventJump > 0)
		{
			if(player.currentPlayerState == Player.PlayerState.boarding || player.currentPlayerState == Player.PlayerState.grinding)
			{	
				ChangePlayerState(Player.PlayerState.sitting);
			}
		}

		// If the body is kinematic but the rider is in an airborne state, a state change was
		// missed. Forcing boarding first makes ChangePlayerState run its jumping branch rather
		// than return early.
		if (thisRigidbody.isKinematic)
		{
			if (player.currentPlayerState == Player.PlayerState.jumping || player.currentPlayerState == Player.PlayerState.flipping || player.currentPlayerState == Player.PlayerState.falling)
			{
				Debug.LogWarning("isKinematic when should be jumping!");

				Singleton<Player>.Instance.currentPlayerState = Player.PlayerState.boarding;

				ChangePlayerState(Player.PlayerState.jumping);
			}
		}
	}

	/// <summary>
	/// Fixed update.
	/// Finds the terrain below the player.
	/// </summary>
	void FixedUpdate()
	{
		// are we pausing?
		if (Time.timeScale <= 0)
		{
			return;
		}

		// This probes from the bottom edge of the sprite, half its height below the centre along
		// the rider's up axis.
		Vector3 point = thisTrans.position - rotateTrans.up * thisSize.y / 2f;
		colliderBelow = TerrainManager.GetTerrainBelow(point);
	}

	/// <summary>
	/// Touch down. (jump)
	/// Called via player (touch.cs).
	/// </summary>
	public void TouchDown()
	{
		// cannot jump while player is resetting
		if (player.currentPlayerState == Player.PlayerState.resetting || waitingToJump || preventJump > 0)
		{
			return;
		}

		if(GameStateManager.currentGameState == GameState.Gameplay)
		{
			// A second jump needs the ability, a first ground jump under a second ago, and no
			// second jump yet. It only applies in the air.
			if(canDoubleJump && jumpedOnce && doubleJumpTimer <= 1 && ! doubleJumped)
			{
				if(player.currentPlayerState == Player.PlayerState.jumping || player.currentPlayerState == Player.PlayerState.flipping)
				{
					if(! thisRigidbody.isKinematic)
					{
						Singleton<AudioManager>.Instance.PlaySound("Jump", 1f, thisTrans);
						Jump(Vector3.up * doubleJumpStrength, Player.PlayerState.jumping);
						doubleJumped = true;
						return;
					}
				}
			}
		}
		
		// jump only works when we're not jumping
		if (! thisRigidbody.isKinematic)
		{
			return;
		}

		Vector3 strengthToUse;

		// if we're sitting we use the sitting vector
		if (player.currentPlayerState == Player.PlayerState.sitting)
		{
			strengthToUse = (rotateTrans.right * sittingJumpStrength.x) + (rotateTrans.up * sittingJumpStrength.y);
		}
		else if (onRamp)
		{			
			strengthToUse = (rotateTrans.right * rampJumpBoost) + (rotateTrans.up * jumpStrength);
		}
		else
		{
			strengthToUse = rotateTrans.up * jumpStrength;
		}

		// jump
		Jump(strengthToUse, Player.PlayerState.jumping);

		// for dashing
		jumpedOnce = true;
		// The double jump window opens from this moment.
		doubleJumpTimer = 0f;
	}

	/// <summary>
	/// Touch up.
	/// Not in use.
	/// </summary>
	public void TouchUp()
	{
	
	}

	/// <summary>
	/// Touching / flipping.
	/// Determines if we are flipping.
	/// We are not allowed to flip while falling.
	/// </summary>
	public void Touching(bool touching)
	{
		// flipping is not allowed when we're falling
		if (player.currentPlayerState == Player.PlayerState.resetting || player.currentPlayerState == Player.PlayerState.falling)
		{
			return;
		}

		if (! thisRigidbody.isKinematic && preventFlipping <= 0 && Time.timeScale > 0)
		{
			if (touching)
			{
				// Holding spins the rider a fixed amount per frame while flipping. The flipping
				// drag is set each frame the hold lasts.
				player.currentPlayerState = Player.PlayerState.flipping;

				thisRigidbody.drag = flippingAirDrag;

				rotateTrans.rotation = rotateTrans.rotation * Quaternion.Euler(Vector3.forward * 180 * Time.deltaTime * backflipSpeed);
			}
			else
			{
				player.currentPlayerState = Player.PlayerState.jumping;

				thisRigidbody.drag = defaultAirDrag;

				Utilities.RotateToFaceDirection(rotateTrans, player.currentVelocity, unwindSpeed, 0f);
			}
		}
	}

	/// <summary>
	/// This function takes the current player and given state and determines how we need to interpret that change, this is great to call from other classes when we need to change state.
	/// </summary>
	public void ChangePlayerState(Player.PlayerState newState)
	{
		// A repeat request is ignored, so the entry effects of each state, such as the jump delay,
		// run only once per change.
		if (newState == player.currentPlayerState)
		{
			return;
		}

		switch (newState)
		{
			case Player.PlayerState.flipping:
			case Player.PlayerState.jumping:
				thisRigidbody.isKinematic = false;

				player.snowboardObject.Hide();

				// build in a delay to prevent fly off bug (where the board keeps travelling with the velocity of the ground).
				preventFlipping = flipDelay;
				break;
			case Player.PlayerState.boarding:
				thisRigidbody.isKinematic = true;
				break;
			case Player.PlayerState.grinding:
				thisRigidbody.isKinematic = true;
				break;
			case Player.PlayerState.sitting:
				thisRigidbody.isKinematic = true;

				// reset boost values
				UpdateBoostValues(0, 0);
				
				// delay in case of jump immediately after
				preventJump = crashJumpDelay;
				break;
			case Player.PlayerState.falling:
				thisRigidbody.isKinematic = false;

				player.currentPlayerState = Player.PlayerState.falling;
				
				// rotate to face our current direction (and body will follow as we fall)
				Utilities.RotateToFaceDirection(rotateTrans, player.currentVelocity, 100f);
				break;
		}

		player.currentPlayerState = newState;
	}

	/// <summary>
	/// Moves the player.
	/// Create the collider below us, adjust based on if we're grinding, if we're off a cliff, etc...
	/// A large part of the players movement is adjusted here.
	/// </summary>
	private void MovePlayer(float speed, float deltaTime)
	{
		// normal skating
		if (thisRigidbody.isKinematic)
		{		
			// find the ground infront of us
			Vector3 point = player.currentPosition - rotateTrans.up * thisSize.y/2f;
			LayerMask useMask = aboveGrindRail ? (LayerMask)(player.grindLayerMask | player.terrainLayerMask) : player.terrainLayerMask;
			
			// we require a larger cast on hover mode without rotate trans so it will detect a small upward hill but wont be too large on an upside down flip
			if(player.invincible && ! aboveGrindRail)
			{
				colliderBelow = GetTerrainAheadOfPoint(point, speed*deltaTime, useMask, null, 10f, 20f);
			}
			else
			{
				colliderBelow = GetTerrainAheadOfPoint(point, speed*deltaTime, useMask, rotateTrans, 10f, 20f);
			}

			// jump if the surface beneath is too steep (if the surface is above our height)
			if (!colliderBelow.found || (aboveGrindRail && colliderBelow.height > 2f+player.currentHoverHeight) || preventLandingDetatch <= 0 && colliderBelow.height > -0.5f && ReachedDetatchAngle(colliderBelow.angle))
			{
				Jump(new Vector3(), Player.PlayerState.jumping);
	
				player.colliderBelow = colliderBelow;
			}

			// move the player
			if (waitingToJump)
			{
				// Between a Jump call and the next fixed update the body is still kinematic, so
				// the transform is moved by the pending velocity by hand.
				thisTrans.position = player.currentPosition + player.currentVelocity * deltaTime;
			}
			else if (thisRigidbody.isKinematic)
			{	
				Vector3 nextPos = GetNextPosition(player.currentPosition, colliderBelow, speed*deltaTime, thisSize.y/2f+player.currentHoverHeight);

				// The rotation only updates when the rider actually moves, so a stalled rider
				// keeps facing the same way.
				if (nextPos != thisTrans.position)
				{		
					thisTrans.position = nextPos;

					Utilities.RotateToFaceDirection(rotateTrans, colliderBelow.direction, rotateTerrainSpeed);
				}

				// not currently grinding but going past grinding hill
				if (aboveGrindRail && terrainBelow.height <= colliderBelow.height)
				{
					ChangePlayerState(Player.PlayerState.boarding);

					aboveGrindRail = false;

					Landing();

					int chainMultiplier = Singleton<ScoreManager>.Instance.BankChainScore();

					if(chainMultiplier > 0)
					{
						IncreaseBoostLevel(chainMultiplier);
					}
				}

				// locate terrain below player if we're above grind rail
				if(aboveGrindRail)
				{
					// position we're landing, assumes player is on the ground and 'point' is where the ground should be.
					Vector3 sPoint = thisTrans.position - rotateTrans.up * thisSize.y/2f;
					
					terrainBelow = GetTerrainBelow(sPoint, player.terrainLayerMask, 1f);
				}
				else
				{
					terrainBelow = colliderBelow;
					// Off rails the collider is the terrain, so its height relative to the feet is
					// taken as zero.
					terrainBelow.height = 0;
				}

				// grindable terrain
				if (colliderBelow.obj != null)
				{
					bool wasOnRamp = onRamp;
					onRamp = colliderBelow.obj.CompareTag("Ramp");

					// Scoring only happens on the frame the rider first touches a ramp, not while
					// they stay on it.
					if (! wasOnRamp && onRamp)
					{
						// award on ramp score reward
						Singleton<ScoreManager>.Instance.TriggerScoreEvent("rampKicker", true);

						// increase our total jumps over ramps in stats
						Singleton<StatsManager>.Instance.currentRun.rampsJumped++;

						Singleton<StatsManager>.Instance.statsProfile.rampsJumped++;

						if(!player.invincible)
						{
							AudioObject audioObject = Singleton<AudioManager>.Instance.PlaySound("Ramp Hit", player.speedScale + 0.2f, thisTrans);
							
							if(audioObject != null)
							{
								audioObject.pitch = 0.8f;
							}
						}
					}
				}
			}
		}

		// airborne
		else
		{
			// we need to initialise our position vector here as this is the first time we're using it with gravity
			Vector3 point = rotateTrans.position - rotateTrans.up * thisSize.y/2f;

			// terrain below position, used mostly when above grind rails, to determine if we're above the surface or not
			terrainBelow = GetTerrainBelow(point, player.terrainLayerMask, 15f);

			if (! terrainBelow.found)
			{
				Debug.LogError (Time.time + " - player fell through terrain");
				
				// last known find, for when we fall through the ground, to bring us back 'on' the terrain.
				thisTrans.position = lastKnownTerrainInfo.position + lastKnownTerrainInfo.normal * (thisSize.y/2f+player.currentHoverHeight);
			}
			
			bool forceFall = false;

			// grind rail
			TerrainInfo grindTerrainBelow = GetTerrainBelow(point, player.grindLayerMask, 14f);
			
			if(grindTerrainBelow.found)
			{
				// if not above grind rail
				if(!aboveGrindRail && grindTerrainBelow.height > 0)
				{
					aboveGrindRail = true;
				}

				// if player is above grind rail
				if (aboveGrindRail)
				{
					// Drop through the rail when the ground is higher than the rail, when the
					// rider is already falling, or when they reach the rail at a bad angle.
					if (terrainBelow.height < grindTerrainBelow.height || player.currentPlayerState == Player.PlayerState.falling || grindTerrainBelow.height <= 0f && !LandingAngleCheck(grindTerrainBelow.angle))
					{
						forceFall = true;
						
						aboveGrindRail = false;
					}

					colliderBelow = grindTerrainBelow;
				}
			}
			
			// Clearing forceFall here means the fall-through only ever applies while the rider is
			// still over the rail.
			if (! grindTerrainBelow.found || ! aboveGrindRail)
			{		
				aboveGrindRail = false;
				forceFall = false;
				colliderBelow = terrainBelow;

				// award score event when we link a grind into a jump
				if(grindDistance > 0 && grindDistance <= grindKissDistance)
				{
					Singleton<ScoreManager>.Instance.TriggerScoreEvent("grindKiss", false);
				}

				// set wingsuit to not grinded
				player.wingsuitGrinded = false;
			}
			
			bool hasCollided = false;

			// if we are not above a grind rail and player has landed on terrain OR we are above a rail and player has landed on the rail
			if ((! aboveGrindRail && colliderBelow.height <= 0f+player.currentHoverHeight) || (aboveGrindRail && colliderBelow.height <= 0f))
			{
				hasCollided = true;
			}
			
			// special case for chasm crash and grind fail
			if (hasCollided)
			{
				// Suppress the landing during the take-off grace period, over a chasm, or while
				// dropping through a rail.
				if (preventLandingCollision > 0 || (player.inChasm && ! aboveGrindRail) || (aboveGrindRail && forceFall))
				{
					hasCollided = false;
				}
			}

			if (hasCollided)
			{
				Landing();

				// rerun move player now we've landed
				MovePlayer(playerSpeed, deltaTime);
			}
			
			if (player.currentPlayerState == Player.PlayerState.falling)
			{
				// rotate to face our current direction (and body will follow as we fall)
				Utilities.RotateToFaceDirection(rotateTrans, player.currentVelocity, unwindSpeed, 0f);
			}
		}

		// output terrain info we want
		player.terrainBelow = terrainBelow;
		player.colliderBelow = colliderBelow;

		// if grinding or above grind rail - handle transitions into and out of rails...
		Vector3 localPosition = Vector3.zero;
		
		// As X runs across the rail, the child Z is interpolated between the end and start depths,
		// so riders on rails that change depth stay in the rail's plane.
		if (aboveGrindRail && currentGrindSurface != null)
		{
			// get the difference between min terrain height and player x position, for x lerp
			float diff = (thisTrans.position.x - (currentGrindSurface.start.x - currentGrindSurface.length));
			
			// calculate local position of the child (this should match the terrain position below as we move based on the grind surface) get lerp
			float xLerp = diff / currentGrindSurface.length;

			// take the lerp of the z position between the grind surface (makes sure wingsuitters travel in correct space)
			localPosition.z = Mathf.Lerp(currentGrindSurface.end.z, currentGrindSurface.start.z, xLerp);
		}
		
		if (localPosition != rotateTrans.localPosition)
		{
			// Eases toward the target at deltaTime*4 per frame rather than snapping, so depth
			// changes on and off rails are smooth.
			rotateTrans.localPosition = Vector3.Lerp(rotateTrans.localPosition, localPosition, deltaTime*4);
		}
	}

	/// <summary>
	/// Gets the next position in the player loop
	/// Used to avoid system collisions so we move into the ground, and to transition the player off cliffs and out of jumps
	/// </summary>
	/// <returns>The next position.</returns>
	private Vector3 GetNextPosition(Vector3 currentPosition, TerrainInfo targetTerrainInfo, float distance, float height)
	{
		// get position
		Vector3 nextPosition = (Vector3)(targetTerrainInfo.position + targetTerrainInfo.normal * height);

		// move forward on cliff
		if (nextPosition.x <= currentPosition.x)
		{
			// The snapped point lies behind or level with the rider, as at a cliff edge, so keep
			// going straight along the surface rather than stepping back.
			nextPosition = currentPosition + (Vector3)targetTerrainInfo.direction.normalized * distance;
		}
		// move down hill
		else if (nextPosition.y >= currentPosition.y || player.invincible)
		{
			// get target position
			Vector3 frontPos = (nextPosition + (Vector3)targetTerrainInfo.direction * 3 - currentPosition).normalized;
			
			// return snapped next position
			nextPosition = currentPosition + frontPos * distance;
		}
		// climb hill
		else
		{
			Vector3 nextDirection = (nextPosition - currentPosition).normalized;

			nextPosition = currentPosition + nextDirection * distance;
		}

		return nextPosition;
	}

	/// <summary>
	/// Snaps the player onto the terrain below.
	/// </summary>
	public void SnapToTerrain()
	{
		Vector3 point = rotateTrans.position - rotateTrans.up * thisSize.y/2f;
		
		colliderBelow = GetTerrainBelow(point, player.terrainLayerMask, 10f);
		
		if (colliderBelow.found)
		{
			Utilities.RotateToFaceDirection(rotateTrans, colliderBelow.direction, 0f, 0f, false);
			
			thisTrans.position = (colliderBelow.position + colliderBelow.normal * thisSize.y/2f);
	
			player.currentPosition = thisTrans.position;
	
			player.terrainBelow = colliderBelow;

			player.colliderBelow = colliderBelow;
		}
	}

	/// <summary>
	/// Gets the player speed.
	/// Used to determine our current max allowed speed.
	/// </summary>
	private float GetPlayerSpeed(float currentSpeed, float deltaTime)
	{
		// ice (terrain detection above)		
		if (player.currentMaterial == SurfaceMaterial.Ice)
		{			
			// Rewards the first frame on ice only, so a long patch counts once. previouslyOnIce is
			// set after this block, and that order is what makes it an edge detection.
			if (! previouslyOnIce)
			{
				// track ice miles
				Singleton<StatsManager>.Instance.currentRun.icePatchesSlid++;
				Singleton<StatsManager>.Instance.statsProfile.icePatchesSlid++;

				// give minimum boost for ice patches
				float scale = UpdateBoostValues(currentBoostLevel + 1, 1);
				
				boostTimer = boostTime.Lerp(scale);

				if(Player.boostEvent != null)
				{
					Player.boostEvent(1);
				}
					
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("iceSlide", false);
			}

			// iceSpeed, another var used to store a speed percentage for iceSlides
			player.SonicBoom((float)currentBoostLevel / boostLevelsTotal);

			// move us up the ice
			currentSpeed += iceSpeed * hillMomentum * deltaTime;
		}

		previouslyOnIce = (player.currentMaterial == SurfaceMaterial.Ice);

		// countdown until boost fades and then fade boost
		boostTimer -= deltaTime;


		// The climb runs at the increase rate only while the timer is running. Otherwise speed
		// eases back toward boost.min at the slower decrease rate.
		if (boostTimer > 0 && boostSpeed < boost.max)
		{
			boostSpeed = Mathf.MoveTowards (boostSpeed, (boost.max), deltaTime * boostIncreaseLerp);
		}
		else 
		{
			if (boostSpeed != boost.min)
			{
				boostSpeed = Mathf.MoveTowards(boostSpeed, boost.min, deltaTime * boostDecreaseLerp);
			}
		}

		
		float targetSpeed;

		float lerpSpeed;

		if (player.currentPlayerState == Player.PlayerState.sitting || player.currentPlayerState == Player.PlayerState.resetting)
		{
			targetSpeed = 0f;

			lerpSpeed = lerpSpeedSitting.Lerp(player.speedScale);
		}
		else
		{
			if (colliderBelow.angle > 0 && colliderBelow.angle < 90)
			{
				// The slope angle divided by 70 is the speed-limit lerp position. A 35 degree
				// slope gives the midpoint, and 70 degrees or more reaches the top, assuming
				// MinMaxFloat.Lerp clamps. Flat or uphill angles leave hillMomentum unchanged.
				hillMomentum = player.speedLimit.Lerp(colliderBelow.angle / 70);
			}
			// The landing momentum set in Landing counts for this one frame only. It is zeroed
			// just below, so it can only hold the target up briefly.
			targetSpeed = Mathf.Max(fallMomentum, hillMomentum * hillMomentumFactor);

			lerpSpeed = lerpSpeedBoarding;

			// Only raises speed toward boostSpeed, never lowers it. The lerp toward targetSpeed at
			// the end can still pull the result down.
			if(currentSpeed < boostSpeed)
			{
				currentSpeed = Mathf.Lerp (currentSpeed, boostSpeed, deltaTime * boostLerpSpeed);
			}
		}

		if (fallMomentum > 0)
		{
			fallMomentum = 0;
		}

		// The per-frame lerp factor is deltaTime*lerpSpeed. At 60 fps with a lerpSpeed of 3, each
		// frame closes about 5% of the gap.
		return Mathf.Lerp(currentSpeed, targetSpeed, deltaTime * lerpSpeed);
	}

	/// <summary>
	/// Resets the speed.
	/// Called when we have failed.
	/// </summary>
	public void ResetSpeed()
	{
		previouslyOnIce = false;
		boostTimer = 0;

		boost.min = 0;
		boost.max = 0;

		boostSpeed = 0;

		hillMomentum = 0;

		fallMomentum = 0;

		flipCounter = 0;
		flipCheck = 0;
		bounceCount = 0;

		preventLandingCollision = 0;
		aboveGrindRail = false;
	}

	/// <summary>
	/// Gets the height of the current hover.
	/// Used to switch between no hover, and slight float when we have the colour boost initiated.
	/// </summary>
	private float GetHoverHeight(float currentHeight, float deltaTime)
	{
		// Grind rails need the board flush to the rail, so hover is dropped entirely while above
		// one.
		if (aboveGrindRail)
		{
			return 0f;
		}

		float targetHeight;
		
		if (player.invincible)
		{
			// PingPong runs over 0..2*depth and the depth is then subtracted, so the target swings
			// between hoverHeight-depth and hoverHeight+depth. With the defaults that is 0.6 to
			// 2.6.
			targetHeight = hoverHeight + Mathf.PingPong(Time.time * hoverPhaseSpeed, hoverPhaseDepth*2) - hoverPhaseDepth;
			
			if(! thisRigidbody.isKinematic)
			{
				// we remap our camera tilt for this logic
				currentHeight = hoverHeight + (player.currentVelocity.y / player.speedLimit.max) * hoverHeight*2;
			}
		}
		else
		{
			// Setting the current height to zero too makes leaving hover take effect at once, with
			// no lerp down.
			currentHeight = 0;
			targetHeight = 0;
		}

		currentHeight = Mathf.Lerp(currentHeight, targetHeight, deltaTime * hoverLerpSpeed);

		// The result always stays between 0 and twice hoverHeight, so it can never sink the rider
		// into the ground or float them far above it.
		return Mathf.Clamp(currentHeight, 0f, hoverHeight*2);
	}
	
	/// <summary>
	/// Determines if we've reached the angle needed to detatch from the ground
	/// </summary>
	/// <returns><c>true</c> if reached angle the specified angle; otherwise, <c>false</c>.</returns>
	/// <param name="angle">Angle.</param>
	private bool ReachedDetatchAngle(float angle)
	{		
		// The threshold shrinks as speed rises (15 to 5 degrees when boarding), so fast riders
		// leave crests more easily.
		float diffAngle = detatchAngle.Lerp(player.speedScale);
		// Compares against the last stored slope, not this frame's. DeltaAngle is signed, so only
		// a change in one direction beyond the threshold detaches the rider.
		float checkAngle = Mathf.DeltaAngle(player.colliderBelow.angle, angle);

		return (checkAngle > diffAngle);
	}

	/// <summary>
	/// Updates the grind surface.
	/// Grind rails are split up using this class, allowing continuous rails without extra detatching effects.
	/// </summary>
	private void UpdateGrind()
	{
		// Passing the surface's start X ends that segment, because surfaces are linked and the
		// next one is picked up on a later frame.
		if (currentGrindSurface != null && thisTrans.position.x > currentGrindSurface.start.x)
		{
			currentGrindSurface.EndGrind();

			currentGrindSurface = null;
		}
		else if (aboveGrindRail && currentGrindSurface == null && colliderBelow.obj != null)
		{
			currentGrindSurface = colliderBelow.obj.GetComponent<GrindSurface>();

			if (currentGrindSurface != null)
			{
				// The lookup is redirected through thisSurface, so linked pieces share one grind
				// surface.
				currentGrindSurface = currentGrindSurface.thisSurface;
			}
		}
		else if (aboveGrindRail && currentGrindSurface != null && player.currentPlayerState == Player.PlayerState.grinding)
		{
			currentGrindSurface.UpdateGrind(thisTrans.position.x);

			grindDistance += player.currentMagnitude * Time.deltaTime;
		}
		else
		{
			grindDistance = 0;
		}
		
		// if we've travelled far enough on the grind rail(s), give the player an increase in their boost
		if (grindDistance > grindBoostDistance)
		{
			grindDistance = 0;

			IncreaseBoostLevel(1);

			Singleton<ScoreManager>.Instance.TriggerScoreEvent("grindBoost", false);
		}
	}

	/// <summary>
	/// Updates the flip check.
	/// Used to track player flips and reward players for specific amounts.
	/// </summary>
	private void UpdateFlipCheck(float currentAngle)
	{
		// This is a three-stage latch. Passing 180..200, then 160..180, counts one flip, and the
		// angle must then pass 70..90 before another can count. This stops jitter around 180 from
		// scoring twice.
		if (currentAngle < 200 && currentAngle > 180 && flipCheck == 0)
		{
			flipCheck = 1;
		}
		else if (currentAngle < 180 && currentAngle > 160 && flipCheck == 1)
		{
			flipCounter++;
			flipCheck = 2;

			Singleton<StatsManager>.Instance.currentRun.timesFlipped++;

			// The proximity bonus only applies to the first flip of a jump. Later flips score by
			// count, and past four they fall back to the single backflip event.
			if (flipCounter == 1 && terrainBelow.height <= proximityFlipHeight)
			{
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("proxBackflip", false);
			}
			else if (flipCounter == 1)
			{
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("backflip", false);
			}
			else if (flipCounter == 2)
			{
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("doubleBackflip", false);
			}
			else if (flipCounter == 3)
			{
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("tripleBackflip", false);
			}
			else if (flipCounter == 4)
			{
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("quadrupleBackflip", false);
			}
			else if (flipCounter > 4)
			{
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("backflip", false);
			}			
		}
		else if (currentAngle < 90 && currentAngle > 70 && flipCheck == 2)
		{
			flipCheck = 0;
		}
	}
	
	/// <summary>
	/// Gets the terrain ahead of point.
	/// Creates a terrain info for our next forward step, used in collision detection and movement
	/// </summary>
	/// <returns>The terrain ahead of point.</returns>
	private TerrainInfo GetTerrainAheadOfPoint(Vector3 point, float distance, LayerMask useMask, Transform rotateTrans = null, float rayHeightOffset = 10, float rayLength = 20)
	{		
		// initialize
		TerrainInfo terrainInfo = new TerrainInfo();

		// make ray defaults
		Vector3 upDirection = rotateTrans != null ? rotateTrans.up : Vector3.up;
		Vector3 rightDirection = rotateTrans != null ? rotateTrans.right : Vector3.right;
			
		// translate ray in front/above of point
		Vector3 rayPos = point + upDirection * rayHeightOffset + rightDirection * distance;
		Vector3 rayDir = -upDirection;

		// do raycast
		RaycastHit2D hitInfo = Physics2D.Raycast(rayPos, rayDir, rayLength, useMask);

		// check for hit
		if (hitInfo.collider == null || hitInfo.normal == Vector2.right || hitInfo.normal == -Vector2.right)
		{
			terrainInfo.found = false;
		}
		else
		{
			// pass details
			terrainInfo.found = true;
			terrainInfo.position = hitInfo.point;
			terrainInfo.normal = hitInfo.normal;
			// Crossing the normal with forward turns it 90 degrees clockwise, giving the
			// downhill-forward tangent used for travel and rotation.
			terrainInfo.direction = Vector3.Cross(hitInfo.normal, Vector3.forward);

			// get angle
			terrainInfo.angle = Utilities.GetAngleFromVector(terrainInfo.direction);
			// Height is distance from the point along the ray. The ray starts rayHeightOffset
			// above the point, so ground above the point reads negative and ground below reads
			// positive. For example, a hit at fraction 0.25 of a 20-unit ray gives 5-10 = -5.
			terrainInfo.height = (hitInfo.fraction * rayLength) - rayHeightOffset;
			terrainInfo.obj = hitInfo.collider.gameObject;
		
			// Only successful hits are kept, so the fall-through recovery always has the last real
			// surface.
			lastKnownTerrainInfo = terrainInfo;
		}

		// return
		return terrainInfo;
	}
	
	/// <summary>
	/// Gets the terrain below points.
	/// Returns the terrain below us, straight down from our feet.
	/// </summary>
	/// <returns>The terrain below point.</returns>
	public TerrainInfo GetTerrainBelow(Vector3 point, LayerMask layerMask, float rayHeightOffset = 1)
	{
		// initialize
		TerrainInfo terrainInfo = new TerrainInfo();
		
		// translate ray in front/above of point
		Vector3 advance = point + Vector3.up * rayHeightOffset;
		
		// do raycast
		RaycastHit2D hitInfo = Physics2D.Raycast(advance, -Vector3.up, 1000, layerMask);

		if (hitInfo.collider != null)
		{
			// pass details
			terrainInfo.found = true;
			terrainInfo.position = hitInfo.point;
			// Measured from a point rayHeightOffset above the feet, so positive values mean the
			// ground is below. The 1000-unit ray must reach deep chasm floors.
			terrainInfo.height = (hitInfo.fraction * 1000) - rayHeightOffset;
			terrainInfo.normal = hitInfo.normal;
			terrainInfo.direction = Vector3.Cross(terrainInfo.normal, Vector3.forward);

			// get angle
			terrainInfo.angle = Utilities.GetAngleFromVector(terrainInfo.direction);
			
			terrainInfo.obj = hitInfo.collider.gameObject;
		}
		else
		{
			terrainInfo.found = false;
		}

		return terrainInfo;
	}

	/// <summary>
	/// Jump from our current state.
	/// Adds strength to our jump.
	/// </summary>
	public void Jump(Vector3 strength = new Vector3(), Player.PlayerState nextState = Player.PlayerState.jumping)
	{
		StartCoroutine(JumpOnFixedUpdate(strength, nextState));
	}

	/// <summary>
	/// Coroutine to ensure the jump happens on the start of a fixed update loop.
	/// </summary>
	private IEnumerator JumpOnFixedUpdate(Vector3 strength, Player.PlayerState nextState)
	{
		// Velocity is set before the physics step, while the body may still be kinematic. The
		// state switch to dynamic waits for the next fixed update so the rider does not flip or
		// land mid-jump.
		thisRigidbody.velocity = player.currentVelocity + strength;
		// While this is set, MovePlayer advances the rider by velocity instead of snapping to
		// terrain, and TouchDown refuses new jumps.
		waitingToJump = true;

		yield return new WaitForFixedUpdate();

		waitingToJump = false;

		// This is invoked without a null check, so a listener must be registered on Player before
		// any jump.
		Player.jumpEvent();

		jumpStartPosition  = thisTrans.position;

		ChangePlayerState(nextState);
		
		// This blocks landing and bounce tests for a short time after take-off. Without it the
		// rider would land again on the ground they just left.
		preventLandingCollision = collisionDelay;

		if (player.invincible && strength != Vector3.zero)
		{
			Singleton<AudioManager>.Instance.PlaySound("HoverJump", 1f, thisTrans);
		}

		// increase jump stat by 1
		Singleton<StatsManager>.Instance.currentRun.timesJumped++;
		Singleton<StatsManager>.Instance.statsProfile.timesJumped++;
	}

	/// <summary>
	/// Landing
	/// Triggered when we land, contains a lot of logic here to run checks on what state we should move to after landing
	/// </summary>
	public void Landing () 
	{
		preventLandingDetatch = landingDetatchDelay;
		jumpedOnce = false;
		doubleJumped = false;

		// A zero start position is used to mean that no jump has been recorded since the last
		// disable, so the stat is skipped.
		if (jumpStartPosition != Vector3.zero)
		{
			Vector3 jumpOffset = thisTrans.position - jumpStartPosition;

			// Only horizontal distance counts, truncated to whole units. Backward landings are
			// negative and never replace the record.
			if ((int)jumpOffset.x > Singleton<StatsManager>.Instance.statsProfile.furthestJump)
			{
				Singleton<StatsManager>.Instance.statsProfile.furthestJump = (int)jumpOffset.x;
			}
		}

		player.targetAccelY = 0.3f;
		player.currentAccelY = player.targetAccelY;
		player.accelSampleIndex = 0;

		if (player.invincible && player.currentPlayerState != Player.PlayerState.freefalling)
		{
			Singleton<AudioManager>.Instance.PlaySound("HoverLand", 1f, thisTrans);
		}

		// The speed at touchdown becomes the next frame's target speed, so a fast landing keeps
		// its pace for that frame.
		fallMomentum = player.currentMagnitude;

		playerSpeed = fallMomentum;

		// hard landing
		if (!player.invincible || aboveGrindRail)
		{
			// rotate player by opposite angle to flip (so we land on our feet)
			rotateTrans.rotation = Quaternion.AngleAxis(colliderBelow.angle, -rotateTrans.forward);
		}

		if (player.currentPlayerState == Player.PlayerState.jumping || player.currentPlayerState == Player.PlayerState.flipping)
		{
			// if we are suitably aligned with the collider below
			bool success = LandingAngleCheck(player.colliderBelow.angle);
			
			// Landing on a rail always succeeds as a grind, whatever the angle. success is still
			// used below for the stats.
			if (aboveGrindRail)
			{
				ChangePlayerState(Player.PlayerState.grinding);
			}
			// if we are suitably aligned with the collider below
			else if (success)
			{
				int chainMultiplier = Singleton<ScoreManager>.Instance.BankChainScore();
				
				if (chainMultiplier > 0)
				{
					IncreaseBoostLevel(chainMultiplier);
				}
				else if(giveBoostOnLand)
				{
					giveBoostOnLand = false;
					
					IncreaseBoostLevel(2);
				}

				ChangePlayerState(Player.PlayerState.boarding);

				Player.landingCheckEvent(true);
			}
			else if (! success)
			{
				if (player.clearedChasm)
				{
					player.clearedChasm = false;
				}

				// clear score as we crashed
				Singleton<ScoreManager>.Instance.LoseChainScore();

				// lose our chain score
				Singleton<ScoreManager>.Instance.currentChainMultiplier = 1;

				// check to see if we need to crash...
				if(player.invincible)
				{
					// Hover riders never crash. They lose the chain but keep boarding.
					ChangePlayerState(Player.PlayerState.boarding);
				}
				else
				{
					Crash(Vector3.zero, false);

					Singleton<AudioManager>.Instance.PlaySound("CrashLand", 1f, thisTrans);

					if (Singleton<GuiGameOver>.Instance != null)
					{
						Singleton<GuiGameOver>.Instance.SetMessage("crash");
					}

					// track bad landing
					Singleton<StatsManager>.Instance.currentRun.badLandings++;
	
					Singleton<StatsManager>.Instance.statsProfile.badLandings++;
				}

				Player.landingCheckEvent(false);
			}

			if(success)
			{
				if(player.clearedChasm)
				{
					player.clearedChasm = false;

					Singleton<StatsManager>.Instance.currentRun.chasmsJumped++;
					Singleton<StatsManager>.Instance.statsProfile.chasmsJumped++;
				}

				// track flips landed
				if(flipCounter > 0)
				{
					Singleton<StatsManager>.Instance.currentRun.flipsLanded += flipCounter;
					// The lifetime profile counts landings that contained flips. The run and the
					// since-crash totals count each flip.
					Singleton<StatsManager>.Instance.statsProfile.flipsLanded++;
					Singleton<StatsManager>.Instance.flipsSinceLastCrash += flipCounter;
				}
			}
		}
		// if we're falling onto our rear
		else if (player.currentPlayerState == Player.PlayerState.falling)
		{
			ChangePlayerState(Player.PlayerState.sitting);

			Player.landingCheckEvent(false);

			Singleton<AudioManager>.Instance.PlaySound("CrashLand", 1f, thisTrans);

			// check if we should display a specific fail message to the player
			if(crashedInChasm)
			{
				Crash(Vector3.zero, false, false);

				if (Singleton<GuiGameOver>.Instance != null)
				{
					Singleton<GuiGameOver>.Instance.SetMessage("chasmEdge");
				}
			}
		}

		// Converts the local Z rotation to the clockwise angle used by the flip and landing
		// checks.
		player.playerAngle = 360 - rotateTrans.localEulerAngles.z;

		flipCounter = 0;
		flipCheck = 0;
		bounceCount = 0;

		player.DetermineSurfaceMaterial();

		Player.landingEvent();
		
		// Cleared last because the falling branch above reads it to choose the chasm message.
		crashedInChasm = false;
	}

	/// <summary>
	/// Checks the landing angle and returns true if we are within acceptable range for our current angle.
	/// </summary>
	private bool LandingAngleCheck(float checkAngle)
	{		
		// DeltaAngle wraps, so 355 against 5 counts as 10 degrees apart, not 350. This is what
		// lets a full flip land cleanly.
		var angleDiff = Mathf.DeltaAngle(checkAngle, player.playerAngle);
		angleDiff = Mathf.Abs(angleDiff);

		// A strict comparison: a difference exactly equal to landingTargetSize counts as a crash.
		return (angleDiff < landingTargetSize);
	}

	/// <summary>
	/// Increases the boost level.
	/// </summary>
	/// <param name="addLevel">Amount to increase.</param>
	public void IncreaseBoostLevel(int addLevel)
	{
		if (Player.boostEvent != null)
		{
			Player.boostEvent(addLevel);
		}

		// update the variables
		float scaleX = UpdateBoostValues(currentBoostLevel + addLevel, addLevel);
		float lerpScaleX = boostEffectScale.Lerp(scaleX);
		float soundScale = Singleton<GameStateManager>.Instance.zenModeActive ? lerpScaleX / 2f : lerpScaleX;

		AudioObject boostSound = Singleton<AudioManager>.Instance.PlaySound("Boost", soundScale, thisTrans);
		AudioObject boostDecaySound = Singleton<AudioManager>.Instance.PlaySound("BoostDecay", soundScale, thisTrans);
		
		if(boostSound != null)
		{
			boostSound.pitch = boostPitchRange.Lerp(lerpScaleX);
		}
		
		if(boostDecaySound != null)
		{
			boostDecaySound.pitch = boostPitchRange.Lerp(lerpScaleX);
		}

		if(Singleton<CharacterManager>.Instance.currentCharacter == Character.Type.Izel)
		{
			Singleton<AudioManager>.Instance.PlaySound("RocketBoostStart", lerpScaleX, thisTrans);
		}

		player.Pulse(boostPulseSize.min * lerpScaleX, boostPulseSize.max * lerpScaleX, boostPulseAlpha.min * lerpScaleX, boostPulseAlpha.max * lerpScaleX, boostPulseTime);

		// SonicBoom takes the active lerp from UpdateBoostValues, not the boost level.
		player.SonicBoom(scaleX);

		// A larger boost scale grants a longer boost time, up to boostTime.max.
		boostTimer = boostTime.Lerp(scaleX);
	}

	/// <summary>
	/// Decreases the boost level.
	/// </summary>
	/// <param name="removeLevel">Amount to remove.</param>
	public void DecreaseBoostLevel(int removeLevel)
	{
		UpdateBoostValues(currentBoostLevel - removeLevel, 0);
	}

	/// <summary>
	/// Updates the boost values.
	/// Calculate the new boost values and the current scale in our values.
	/// </summary>
	/// <returns>The boost values.</returns>
	/// <param name="newLevel">New level.</param>
	/// <param name="tricksLanded">Tricks landed.</param>
	public float UpdateBoostValues(int newLevel, int tricksLanded = 0)
	{
		// Maps tricks landed onto 0..1 across nine steps: 1 trick gives 0, 10 tricks give 1, and 0
		// tricks gives about -0.11, which the Clamp01 below lifts to 0 unless the old level adds
		// enough.
		float trickLerp = ((float)tricksLanded - 1) / 9f;
		float oldLerp = (float)currentBoostLevel / (float)boostLevelsTotal;

		// Clamping keeps the level within 0..boostLevelsTotal, so a decrease below zero or a
		// surplus of added levels is dropped rather than stored.
		currentBoostLevel = Mathf.Clamp(newLevel, 0, boostLevelsTotal);

		float currentLerp = ((float)currentBoostLevel / (float)boostLevelsTotal);
		// Half of the level held before this change is carried into the active lerp. For example,
		// old level 6 of 12 (0.5) plus 3 tricks (0.22) gives a boostLerp of 0.47.
		boostLerp = Mathf.Clamp01(trickLerp + (oldLerp * 0.5f));

		float passive = passiveBoost.Lerp(currentLerp);
		float active = activeBoost.Lerp(boostLerp) + boostOffset;
		
		// The passive lerp sets the floor that boostSpeed decays back to once the timer runs out.
		// It grows with the level held, not with the tricks just landed.
		boost.min = player.speedLimit.Lerp(passive);
		// The active lerp sets the peak that boostSpeed climbs to while boostTimer is positive.
		// boostOffset is added after the activeBoost lerp, so it can push the peak past
		// activeBoost.max.
		boost.max = player.speedLimit.Lerp(active);

		// Callers feed this value into boostTime, the effect scale and SonicBoom, so it must stay
		// within 0..1.
		return boostLerp;
	}

	/// <summary>
	/// Crashes the player.
	/// Has the various options to decide how we crash and what happens to the player
	/// </summary>
	public void Crash(Vector3 fallStrength, bool preventGameOverInChasm = false, bool shakeCamera = true)
	{
		// This also makes later crashable obstacles harmless until the next clean landing uses the
		// flag up.
		giveBoostOnLand = true;
		
		// Outside gameplay, or in a chasm where a rescue should save the run, nothing ends the
		// game here. The throw and state change below still run.
		if (GameStateManager.currentGameState != GameState.Gameplay || (player.inChasm && preventGameOverInChasm))
		{
			// nothing, we crashed in the chasm
		}			
		// we are crashing
		else if (player.helmetAvailable && ! player.inChasm)
		{
			Singleton<GameStateManager>.Instance.ChangeGameState(GameState.GameOver, -1f);
			
			if (fallStrength != Vector3.zero)
			{
				Singleton<CharacterManager>.Instance.currentCharacterScript.helmetThrow.StartThrow(new Vector3(0, 2, 0) + fallStrength + player.currentVelocity, -100);
			}
			else
			{
				Singleton<CharacterManager>.Instance.currentCharacterScript.helmetThrow.StartThrow(new Vector3(8, 10, 0), -100);
			}
		}
		else
		{				
			Singleton<GameStateManager>.Instance.ChangeGameState(GameState.GameOver, -1f);
		}

		// shake the camera
		if(shakeCamera)
		{
			Singleton<CameraScript>.Instance.Shake(0.6f, 0.4f);
		}
			
		// A non-zero force or being in a chasm sends the rider airborne, falling with the board.
		// Otherwise they sit where they stopped.
		if (fallStrength != Vector3.zero || player.inChasm)
		{
			Jump (fallStrength, Player.PlayerState.falling);
			
			player.ThrowBoard(boardThrowStrength + fallStrength, boardThrowTorque, true);
		}
		else
		{
			ChangePlayerState(Player.PlayerState.sitting);

			player.ThrowBoard(boardThrowStrengthSitting, boardThrowTorque, false);
		}
		
		// All speed and boost values drop to the minimum so the restart after the crash begins
		// slow.
		boostSpeed = player.speedLimit.min;
		
		boost.min = player.speedLimit.min;
		boost.max = player.speedLimit.min;
		
		fallMomentum = player.speedLimit.min;
		
		playerSpeed = player.speedLimit.min;

		flipCounter = 0;
		flipCheck = 0;

		Singleton<StatsManager>.Instance.flipsSinceLastCrash = 0;
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// Used for triggering score events, death from flying into obstacles, etc.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		TriggerEvent(col);
	}

	/// <summary>
	/// Raises the trigger stay2 d event.
	/// Used for triggering score events, death from flying into obstacles, etc.
	/// </summary>
	void OnTriggerStay2D(Collider2D col)
	{
		TriggerEvent(col);
	}

	/// <summary>
	/// Triggers the event if we hit an obstacle, enter a chasm etc.
	/// </summary>
	public void TriggerEvent(Collider2D col)
	{
		if (GameStateManager.currentGameState == GameState.Gameplay)
		{
			if (col.CompareTag("Obstacle"))
			{
				Obstacle obstacle = col.gameObject.GetComponent<Obstacle>();

				if(obstacle == null)
				{
					return;
				}

				// Bounces are gated by the landing grace period so a single overlap, which reports
				// every physics step through the Stay event, does not bounce the rider again each
				// frame.
				if (obstacle.bounceable && preventLandingCollision <= 0 && (player.currentPlayerState == Player.PlayerState.jumping || player.currentPlayerState == Player.PlayerState.flipping || player.currentPlayerState == Player.PlayerState.grinding))
				{
					// bounce
					obstacle.Bounce();

					if(player.currentPlayerState == Player.PlayerState.grinding)
					{
						Jump (rotateTrans.up * jumpStrength, Player.PlayerState.jumping);
					}
					else
					{
						// Reflecting off the up axis flips the vertical part. The clamps stop any
						// leftward or downward result, and a fixed up-right push follows so even a
						// zero velocity leaves the obstacle.
						Vector3 newVelocity = Vector3.Reflect(thisRigidbody.velocity, Vector3.up);
				
						newVelocity.y = Mathf.Max(newVelocity.y, 0);
						newVelocity.x = Mathf.Max(newVelocity.x, 0);
				
						newVelocity *= obstacle.bounceScale;
				
						// this is to release any found forces in rigidbody:
						newVelocity += (Vector3.up + Vector3.right) * jumpStrength / 3;
					
						thisRigidbody.velocity = newVelocity;

						preventLandingCollision = collisionDelay;
					}

					bounceCount++;
				}
				else if (obstacle.smashable && player.sonicBoomActive)
				{
					obstacle.Smash();

					Singleton<CameraScript>.Instance.Shake(0.4f, 0.3f);
				}
				else if (obstacle.crashable && ! giveBoostOnLand && ! player.invincible && player.currentPlayerState != Player.PlayerState.falling && player.currentPlayerState != Player.PlayerState.sitting)
				{
					if(player.currentMovement == Player.Movement.Wingsuiting)
					{
						player.ChangeMovement(Player.Movement.Snowboarding);
					}

					// call any events the obstacle has registered
					obstacle.Crash();

					// kill player
					Crash (Vector3.up * 10, false);
					
					if (Singleton<GuiGameOver>.Instance != null)
					{
						Singleton<GuiGameOver>.Instance.SetMessage(obstacle.crashMessageId);
					}
				}
			}
			else if(! aboveGrindRail && col.CompareTag("Chasm"))
			{
				// Disabling the chasm trigger stops the Stay event from counting the same chasm
				// every frame.
				col.enabled = false;

				Singleton<StatsManager>.Instance.currentRun.chasmsFallenIn++;
				
				Singleton<StatsManager>.Instance.statsProfile.chasmsFallenIn++;

				// if zen mode active, spawn at end of chasm
				if(Singleton<GameStateManager>.Instance.zenModeActive)
				{
					player.ChasmRescue();
				}
				// pick axe for tupa (spawn at opposite end of chasm)
				else if (player.pickaxeAvailable && Singleton<CharacterManager>.Instance.currentCharacter == Character.Type.Tupa)
				{
					player.ChasmRescue();
					
					player.pickaxeAvailable = false;
				}
				// crash into bottom
				else if (! aboveGrindRail)
				{
					Singleton<GameStateManager>.Instance.ChangeGameState(GameState.GameOver, -1f);

					if (Singleton<GuiGameOver>.Instance != null)
					{
						Singleton<GuiGameOver>.Instance.SetMessage("chasm");
					}				
				}
			}
			else if(col.CompareTag("Elder"))
			{
				col.enabled = false;
				Crash (Vector3.up * 10, false);
				
				Singleton<AudioManager>.Instance.PlaySound("RockCrash", 1f, thisTrans);
				
				if (Singleton<GuiGameOver>.Instance != null)
				{
					Singleton<GuiGameOver>.Instance.SetMessage("elder");
				}
			}
		}

		// increase falling speed of our chasm camera
		if (col.CompareTag("Chasm") && ! aboveGrindRail)
		{
			// This runs in every game state, so the camera still follows a fall that continues
			// after game over.
			Singleton<CameraScript>.Instance.trackingTrans.position = col.gameObject.transform.position + Vector3.up * 30;
			Singleton<CameraScript>.Instance.TrackPlayer(false, 3, Singleton<CameraScript>.Instance.CalculateFOV(Singleton<CameraScript>.Instance.chasmFov));
		}
	}

	/// <summary>
	/// Raises the collision enter2 d event.
	/// Triggers a collision event when we hit the ground, when falling or landing intothe chasm, amongst other things.
	/// </summary>
	/// <description>Identical to Collison stay on purpose, on the off chance we miss an enter event.</description>
	void OnCollisionEnter2D(Collision2D col)
	{
		CollisionEvent(col);
	}

	/// <summary>
	/// Raises the collision stay2 d event.
	/// Triggers a collision event when we hit the ground, when falling or landing intothe chasm, amongst other things.
	/// </summary>
	/// <description>Identical to Collison stay on purpose, on the off chance we miss an enter event.</description>
	void OnCollisionStay2D(Collision2D col)
	{
		CollisionEvent(col);
	}

	/// <summary>
	/// Triggers a collision event when we hit the ground, when falling or landing intothe chasm, amongst other things.
	/// </summary>
	public void CollisionEvent(Collision2D col)
	{
		// if we are in kinematic mode (skating or sitting), exit (collison is only needed for flying states).
		if (thisRigidbody.isKinematic)
		{
			return;
		}

		// if wingsuiting, put player back in snowboarding state, as we've landed.
		if (player.currentMovement == Player.Movement.Wingsuiting)
		{
			player.ChangeMovement(Player.Movement.Snowboarding);
			
			// The wingsuit never tracks ground, so a fresh cast is needed before Landing compares
			// against it.
			player.terrainBelow = player.snowboard.GetTerrainBelow(thisTrans.position, player.terrainLayerMask, 10f);
			player.colliderBelow = player.terrainBelow;
		}
	
		// height check so we don't attempt a collision event if the closest point is still too high up
		if (col.gameObject.CompareTag("Terrain") || col.gameObject.CompareTag("Ramp"))
		{
			// Landing is only allowed once the grace period is over and only from an airborne
			// state, which stops the Stay event from landing the rider every frame.
			if (! player.inChasm && preventLandingCollision <= 0 && player.currentPlayerState != Player.PlayerState.boarding && player.currentPlayerState != Player.PlayerState.sitting)
			{
				Landing();
				return;
			}
		}
	
		// chasm
		if (player.inChasm && preventLandingCollision <= 0 && player.currentPlayerState != Player.PlayerState.falling)
		{
			bool wasGameOver = GameStateManager.currentGameState == GameState.GameOver;
	
			// A pickaxe or teleport stops the chasm crash from ending the game, because a rescue
			// follows.
			Crash(rotateTrans.up * 10, (player.pickaxeAvailable || player.teleporting));
			crashedInChasm = true;
	
			// landing in 'air chasm have different more high pitch, less bass-heavy sound.
			if(player.heightFromTerrain < -10f)
			{
				Singleton<AudioManager>.Instance.PlaySound("CrashChasm");
			}
			else
			{
				Singleton<AudioManager>.Instance.PlaySound("RockCrash", 1f, thisTrans);
			}
			
			if (! player.pickaxeAvailable && ! wasGameOver)
			{					
				if (Singleton<GuiGameOver>.Instance != null)
				{
					Singleton<GuiGameOver>.Instance.SetMessage("chasmEdge");
				}
			}
		}
		// if we hit a chasm but we've landed in the chasm recently, nudge us forward if we are higher than 1
		else if (player.inChasm && preventLandingCollision <= 0 && player.currentPlayerState == Player.PlayerState.falling && player.heightFromTerrain > -1f)
		{
			// Pushes against forward motion, away from the rim, when a falling rider catches on
			// the chasm edge near terrain height.
			thisRigidbody.AddForce (Vector2.right * -nudgeStrength);
		}
	}
}
