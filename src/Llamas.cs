/*
 * Moves a sprite llama through a state machine of idling (standing or sitting), being spooked,
 * running along terrain, jumping, sliding and being collected. While running, MoveLlama in Update
 * places the llama kinematically by interpolating between terrain points sampled every
 * terrainCheckInterval seconds; jumping and sliding hand motion to the Rigidbody2D. FixedUpdate
 * runs the costlier checks only every fixedTimeStep: visibility, the shared running counters,
 * chasm and slope reactions, passing the player and sounds. LateUpdate advances sprite frames, and
 * most transitions go through ChangeState, which routes any exit from Sitting through the Stand
 * coroutine first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Llamas : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right
    }
    public enum State
    {
        None,
        Idle,
        Standing,
        Spooked,
        Sitting,
        Running,
        Jumping,
        Sliding,
        Collected,
        Animating
    }
    /// <summary>
    /// Its value at Awake is kept in startState and reapplied through ChangeState on every enable.
    /// </summary>
    public State currentState;
    public bool randomiseOnEnable = true;
    public bool idle;
    public float llamaRunSpeed = 15;
    public float llamaReactionDelay = 0;
    public float heightOffset = -0.05f;
    public float terrainCheckInterval = 0.2f;
    public float steepTerrainJumpAngle = 50;

    public Vector2 runFrameGrid = new Vector2(8, 1);
    public float framesPerMetre = 1;
    public float bumSlideOffset = 50;
    public float jumpAnimationSpeed = 30;
    public int jumpStartFrame = 3;
    public int jumpAnimationFrames = 4;

    public MinMaxFloat idleGrazeTime = new MinMaxFloat(4, 15);
    public MinMaxFloat idleLookUpTime = new MinMaxFloat(1, 2);
    public MinMaxFloat idleLookAgainTime = new MinMaxFloat(0.5f, 1);
    public MinMaxFloat idleStandTime = new MinMaxFloat(10, 25);
    public MinMaxFloat idleSitTime = new MinMaxFloat(10, 25);
    public float lookAgainChance = 0.8f;

    /// <summary>
    /// Shared counts across all llamas; each instance's isVisibleAndRunning and isRunning flags
    /// record whether it has added itself, so FixedUpdate and OnDisable subtract each contribution
    /// at most once.
    /// </summary>
    public static int visibleRunningLlamas;
    public static int runningLlamas;
    bool isVisibleAndRunning, isRunning;

    [SerializeField]
    Direction _direction;
    public Direction direction
    {
        get
        {
            return _direction;
        }
        set
        {
            // Setting the property also flips the sprite, which is why OnEnable assigns direction
            // to itself.
            _direction = value;
            sprite.SetDirection(value == Direction.Left);
        }
    }

    [SerializeField]
    Color _color;
    public Color color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
            sprite.SetColor(value);
        }
    }
    public Color[] llamaColors;
    public MinRangeVector3 chasmJumpStrength;
    public MinRangeVector3 steepTerrainJumpStrength;
    public bool animateWhenHidden;

    public string onVisibleSound;
    public string runSound;
    public string spookedSound;
    public string passPlayerSound;
    public string sitStandSound;
    public string eatSound;
    public ParticleSystem runParticles;
    public ParticleSystem slideParticles;

    public SpriteInstance sprite;
    public Transform rotateTrans;

    bool isVisible;
    bool wasVisible;
    bool passedPlayer;

    /// <summary>
    /// Spooking sets this to Running, so a llama that was spooked starts running again when
    /// re-enabled.
    /// </summary>
    State startState;
    TerrainInfo terrainBelow;
    Vector3 previousPosition;
    /// <summary>
    /// Random z between 0 and 0.1, written into the position while running.
    /// </summary>
    float depth;
    Vector3 distanceSinceLastFrame;

    //terrain following
    Vector3 nextDestination, previousDestination;
    /// <summary>
    /// Fraction from 0 to 1 of the way from previousDestination to nextDestination; reaching 1
    /// triggers a new terrain sample.
    /// </summary>
    float positionLerpTime;

    //jumping
    float jumpTimer;
    /// <summary>
    /// Set when a collection is requested mid-jump; FixedUpdate applies it once the llama is no
    /// longer jumping.
    /// </summary>
    bool tagOnlanding;

    float idleAnimationTimer;
    float idleStandTimer;
    bool isLookingUp;
    Direction lookDirection;
    int animationIndex;
    /// <summary>
    /// Accumulated path length that selects the run frame; a random start keeps llamas out of step
    /// with each other.
    /// </summary>
    float distanceTravelled;

    GameObject thisObj;
    Transform thisTrans;
    Rigidbody2D thisRigid;
    public Vector3 basePosition
    {
        get
        {
            // Half the adjusted height below the centre along the llama's up axis, which is the
            // point SnapToTerrain samples from.
            return thisTrans.position - rotateTrans.up * thisSize.y / 2;
        }
    }
    Vector2 thisSize;
    float fixedTimer;
    public float fixedTimeStep = 0.2f;
    bool runsoundPlayed;
    void Awake()
    {
        startState = currentState;
        thisObj = gameObject;
        thisTrans = transform;
        thisRigid = thisTrans.GetComponent<Rigidbody2D>();

        sprite.Init();
        thisSize = sprite.planeSize;
        // With heightOffset -0.05 the height shrinks by 0.1, so the half height used when placing
        // on terrain is 0.05 smaller and the llama sits slightly into the ground.
        thisSize.y += heightOffset * 2;

        depth = Random.Range(0f, 0.1f);
        distanceTravelled = Random.Range(0f, 8f);
    }
    private void OnEnable()
    {
        if (randomiseOnEnable)
        {
            RandomiseLlama();
        }

        // Clearing to None first keeps ChangeState's early return from skipping setup when
        // startState equals the old state, and None has no exit action.
        currentState = State.None;
        ChangeState(startState, false);

        color = color;
        direction = direction;
        wasVisible = false;
        // Starting as passed means the pass sound only plays after the llama has first been at or
        // behind the player and then moves ahead.
        passedPlayer = true;
        nextDestination = thisTrans.position;
        previousDestination = nextDestination;

        rotateTrans.rotation = Quaternion.identity;
        SnapToTerrain();

        idleStandTimer = idleStandTime.random;
        idleAnimationTimer = idleGrazeTime.random;

        isLookingUp = Random.value < 0.5f;
        lookDirection = Random.value < 0.5f ? Direction.Left : Direction.Right;
    }
    void OnDisable()
    {
        if (isVisibleAndRunning)
        {
            isVisibleAndRunning = false;
            visibleRunningLlamas--;
        }
        if (isRunning)
        {
            isRunning = false;
            runningLlamas--;
        }
    }
    void Update()
    {
        // Nothing moves or animates while the game is paused with a zero time scale.
        if (Time.timeScale <= 0)
        {
            return;
        }

        MoveLlama();

        if (thisObj.activeSelf)
        {
            sprite.UpdateTransform();
        }
    }
    void LateUpdate()
    {
        if (Time.timeScale <= 0)
        {
            return;
        }
        if (animateWhenHidden || isVisible)
        {
            if (currentState == State.Running)
            {
                AnimateRun();
            }
            else if (idle)
            {
                AnimateIdle();
            }
            if (currentState == State.Sliding)
            {
                Utilities.RotateToFaceDirection(rotateTrans, terrainBelow.direction, 8, bumSlideOffset, true);
            }
            else if (currentState == State.Jumping)
            {
                Utilities.RotateToFaceDirection(rotateTrans, Vector3.right, 2, 0, true);

                // jumpTimer starts at jumpStartFrame and advances jumpAnimationSpeed frames per
                // second until it reaches jumpStartFrame plus jumpAnimationFrames; with 3 and 4 it
                // shows frames 3 to 6 over about 0.13 s, wrapping modulo the 8-cell grid.
                if (jumpTimer < jumpStartFrame + jumpAnimationFrames)
                {
                    jumpTimer += Time.deltaTime * jumpAnimationSpeed;
                    float animIndexF = jumpTimer % (runFrameGrid.y * runFrameGrid.x);
                    animationIndex = (int)animIndexF;
                    if (animationIndex >= runFrameGrid.y * runFrameGrid.x)
                        animationIndex = 0;

                    sprite.SetFrame(animationIndex);
                }
            }
        }
    }
    //performance heavy calculations
    void FixedUpdate()
    {
        //only run heavy calculation checks every at a certain interval
        //to help with CPU intensity
        if (fixedTimer > 0)
        {
            fixedTimer -= Time.fixedDeltaTime;
            return;
        }

        // With the default 0.2 s step, the checks below run roughly five times per second rather
        // than every physics step.
        fixedTimer = fixedTimeStep;

        isVisible = CameraScript.IsVisible(thisTrans.position, false, 3f);

        // Counter bookkeeping: a llama adds itself once when it becomes visible while running and
        // removes itself once either condition stops.
        if (!isVisibleAndRunning && isVisible && currentState == State.Running)
        {
            isVisibleAndRunning = true;
            visibleRunningLlamas++;
        }
        else if (isVisibleAndRunning)
        {
            if (!isVisible || currentState != State.Running)
            {
                isVisibleAndRunning = false;
                visibleRunningLlamas--;
            }
        }
        if (!isRunning && currentState == State.Running)
        {
            isRunning = true;
            runningLlamas++;
        }
        else if (isRunning && currentState != State.Running)
        {
            isRunning = false;
            runningLlamas--;
        }

        if (currentState == State.Running && terrainBelow.found)
        {
            // Looks ahead 25 minus 40 times the reaction delay along x, so a delay of 0 checks 25
            // units ahead and 0.5 checks 5 units; a chasm wider than 16 there makes the llama sit
            // instead of trying to cross.
            Keypoint keypoint = TerrainManager.GetKeypoint(thisTrans.position.x + (25 - llamaReactionDelay * 40));
            if (keypoint.isChasm && keypoint.width > 16)
            {
                ChangeState(State.Sitting);
            }
            else if (terrainBelow.keypoint.isChasm)
            {
                Jump(chasmJumpStrength.random);
            }
            else if (terrainBelow.angle > steepTerrainJumpAngle && terrainBelow.angle < 90 && animationIndex == 3)
            {
                Jump(steepTerrainJumpStrength.random);
            }
        }
        if (currentState == State.Sliding)
        {
            // A slide ends once the slope is below the jump angle or above 180 and the body has
            // slowed to at most the run speed.
            if (terrainBelow.angle < steepTerrainJumpAngle || terrainBelow.angle > 180)
            {
                if (thisRigid.velocity.magnitude <= llamaRunSpeed)
                {
                    ChangeState(State.Running);
                }
            }
        }
        if (tagOnlanding && currentState != State.Jumping)
        {
            tagOnlanding = false;
            Collected();
        }

        // passedPlayer re-arms whenever the llama is at or behind the player, so the sound plays
        // once per crossing ahead.
        if (!passedPlayer)
        {
            if (thisTrans.position.x > Player.Instance.thisTrans.position.x)
            {
                passedPlayer = true;
                AudioManager.Instance.PlaySound(passPlayerSound, 1, thisTrans);
            }
        }
        else if (passedPlayer)
        {
            if (thisTrans.position.x <= Player.Instance.thisTrans.position.x)
            {
                passedPlayer = false;
            }
        }

        // The visible sound plays only on the first sighting since enable, and only during
        // gameplay.
        if (isVisible && !wasVisible)
        {
            wasVisible = true;
            if (GameStateManager.currentGameState == GameState.Gameplay)
                AudioManager.Instance.PlaySound(onVisibleSound, 1, thisTrans);
        }
    }
    public void RandomiseLlama()
    {
        // The integer Random.Range excludes its maximum, so every index is valid; llamaColors must
        // not be empty.
        color = llamaColors[Random.Range(0, llamaColors.Length)];
        direction = Random.value > 0.5f ? Direction.Left : Direction.Right;

        llamaRunSpeed = Random.Range(10f, 20f);
        llamaReactionDelay = Random.Range(0f, 0.5f);
    }
    public void MoveLlama()
    {
        if (currentState != State.Running && currentState != State.Jumping && currentState != State.Sliding)
        {
            return;
        }

        // With a 0.2 s interval this reaches 1 after 0.2 s; terrain keeps being sampled while
        // jumping or sliding because FixedUpdate and collisions read terrainBelow.
        positionLerpTime += Time.deltaTime / terrainCheckInterval;
        if (positionLerpTime >= 1)
        {
            // Step length per interval, for example 15 units per second times 0.2 s gives 3 units,
            // negated when facing left.
            float basePositionOffsetX = llamaRunSpeed * terrainCheckInterval;

            if (direction == Direction.Left)
            {
                basePositionOffsetX *= -1;
            }

            previousDestination = nextDestination;

            terrainBelow = TerrainManager.GetTerrainBelow(previousDestination + Vector3.right * basePositionOffsetX);

            if (terrainBelow.found)
            {
                Vector3 nextBasePosition = terrainBelow.position + terrainBelow.normal * thisSize.y / 2;

                //calculate actual destination
                nextDestination = previousDestination + (nextBasePosition - previousDestination).normalized * Mathf.Abs(basePositionOffsetX);

                sprite.terrainBelow = terrainBelow;
            }
            //Didnt find terrain to follow
            else
            {
                nextDestination = previousDestination + Vector3.right * basePositionOffsetX;
            }
            // Subtracting 1 keeps the fractional overshoot; Vector3.Lerp clamps, so any excess
            // above 1 holds the llama at nextDestination.
            positionLerpTime = positionLerpTime - 1;
        }

        if (currentState == State.Running)
        {
            Vector3 curPos = Vector3.Lerp(previousDestination, nextDestination, positionLerpTime);
            curPos.z = depth;
            thisTrans.position = curPos;

            Utilities.RotateToFaceDirection(rotateTrans, terrainBelow.direction, 15, 0, true);
        }
    }
    //snap the llama closely to the terrain it is hovering over
    public void SnapToTerrain()
    {
        // Places the centre half the adjusted height along the terrain normal from the point below
        // the feet and tilts the llama to the terrain angle; nothing changes if no terrain is
        // found.
        terrainBelow = TerrainManager.GetTerrainBelow(basePosition);
        if (terrainBelow.found)
        {
            nextDestination = terrainBelow.position + terrainBelow.normal * thisSize.y / 2;
            thisTrans.position = nextDestination;
            rotateTrans.rotation = Quaternion.AngleAxis(terrainBelow.angle, -rotateTrans.forward);
        }
    }
    public void Jump(Vector3 strength)
    {
        // Ignored while already airborne. The launch velocity is the direction of the last
        // movement measured by AnimateRun at run speed, plus the given strength.
        if (currentState == State.Jumping)
        {
            return;
        }
        ChangeState(State.Jumping, true);
        thisRigid.velocity = (distanceSinceLastFrame.normalized * llamaRunSpeed + strength);
    }
    public void ChangeState(State newState, bool animate = true)
    {
        // Requesting the current state does nothing.
        if (newState == currentState)
            return;

        // Cancels any pending Sit, Stand or LookUpAndRun so an older sequence cannot override this
        // transition.
        StopAllCoroutines();
        switch (currentState)
        {
            case State.Sliding:
                slideParticles.Stop();
                break;
            case State.Running:
                runParticles.Stop();
                break;

            // Leaving Sitting: Collected switches at once, Spooked falls through to normal entry,
            // and anything else plays Stand while the state reads Animating; Stand then calls
            // ChangeState again from Animating.
            case State.Sitting:
                if (newState == State.Collected)
                {
                    currentState = State.Collected;
                    return;
                }
                else if (newState != State.Spooked)
                {
                    StartCoroutine(Stand(newState));
                    currentState = State.Animating;
                    return;
                }
                break;
        }
        switch (newState)
        {
            case State.Idle:
                idle = true;
                // Idle is never kept as a state; it sets the idle flag and picks Standing or
                // Sitting at random without animation.
                ChangeState(Random.value > 0.5f ? State.Standing : State.Sitting, false);
                return;
            case State.Standing:
                sprite.SetFrame(8);
                SetKinematic(true);
                break;
            case State.Sitting:
            case State.Collected:
                SetKinematic(true);
                if (animate)
                {
                    StartCoroutine(Sit());
                }
                else
                {
                    sprite.SetFrame(12);
                }
                break;
            case State.Running:
                idle = false;
                if (currentState != State.Sliding)
                {
                    // Switching to kinematic without snapping lets the run continue from the
                    // current position.
                    SetKinematic(true, false);
                }
                else
                {
                    SetKinematic(true, false);
                }
                // Running always heads right; positionLerpTime of 1 makes the next MoveLlama
                // sample terrain from the current position.
                direction = Direction.Right;
                animationIndex = 7;
                nextDestination = thisTrans.position;
                previousDestination = nextDestination;
                positionLerpTime = 1;
                break;
            case State.Spooked:
                startState = State.Running;
                SetKinematic(true);
                StartCoroutine(LookUpAndRun());
                break;
            case State.Jumping:
                // Physics takes over for the jump; the integer Random.Range gives 3 to 5 animation
                // frames.
                SetKinematic(false, true);
                int startFrame = jumpStartFrame;
                sprite.SetFrame(startFrame);
                jumpAnimationFrames = Random.Range(3, 6);
                jumpTimer = startFrame;
                break;
            case State.Sliding:
                SetKinematic(false);
                slideParticles.Play();
                sprite.SetFrame(7);
                break;
        }
        currentState = newState;
    }
    void SetKinematic(bool set, bool rotate = true)
    {
        // Only acts when the kinematic flag actually changes, and snaps to the terrain only when
        // becoming kinematic with rotate set.
        if (set && !thisRigid.isKinematic)
        {
            thisRigid.isKinematic = true;
            if (rotate)
            {
                SnapToTerrain();
            }

        }
        else if (!set && thisRigid.isKinematic)
        {
            thisRigid.isKinematic = false;
        }
    }
    public void DisableLlamaInChasm()
    {
        // Invoked 1 s after entering a chasm trigger, so the llama is deactivated only if it is
        // still over the chasm by then.
        if (!TerrainManager.InChasm(thisTrans.position.x, 0))
        {
            return;
        }
        thisObj.SetActive(false);
    }
    public void Collected()
    {
        // Collection is deferred while airborne and applied by FixedUpdate after landing.
        if (currentState == State.Jumping)
        {
            tagOnlanding = true;
        }
        else
        {
            ChangeState(State.Collected);
        }
    }
    public static void SpookAll()
    {
        // Every llama found that is active in the hierarchy is spooked through ChangeState.
        Llamas[] llamas = FindObjectsOfType<Llamas>();
        for (int i = 0; i < llamas.Length; i++)
        {
            if (llamas[i].gameObject.activeInHierarchy)
            {
                llamas[i].ChangeState(State.Spooked);
            }
        }
    }
    public static void CollectAll()
    {
        Llamas[] llamas = FindObjectsOfType<Llamas>();
        for (int i = 0; i < llamas.Length; i++)
        {
            if (llamas[i].gameObject.activeInHierarchy)
            {
                // Sets the state directly, skipping ChangeState's exit actions, coroutines and sit
                // animation; each llama needs a Collectable component.
                llamas[i].currentState = State.Collected;
                llamas[i].GetComponent<Collectable>().isCollected = true;
            }
        }
    }
    void AnimateRun()
    {
        // Frames follow distance, not time: with framesPerMetre 1 and an 8 by 1 grid, 10.5 units
        // travelled gives 10.5 modulo 8, which is frame 2.
        distanceSinceLastFrame = thisTrans.position - previousPosition;
        distanceTravelled += distanceSinceLastFrame.magnitude;
        previousPosition = thisTrans.position;

        float animIndexF = distanceTravelled * framesPerMetre;
        animIndexF %= (runFrameGrid.x * runFrameGrid.y);

        animationIndex = (int)animIndexF;
        sprite.SetFrame(animationIndex);

        // The runsoundPlayed latch makes the step sound and particles fire once each time the
        // cycle reaches frame 1.
        if (animationIndex == 1 && !runsoundPlayed)
        {
            runParticles.Play();
            AudioManager.Instance.PlaySound(runSound, 1, thisTrans);
            runsoundPlayed = true;
        }
        else if (animationIndex != 1)
        {
            runsoundPlayed = false;
        }
    }
    void AnimateIdle()
    {
        // Both timers count down every frame: the animation timer drives the graze and look cycle,
        // and the stand timer decides when to switch between standing and sitting.
        idleAnimationTimer -= Time.deltaTime;
        idleStandTimer -= Time.deltaTime;

        if (currentState == State.Standing)
        {
            if (idleAnimationTimer <= 0)
            {
                if (!isLookingUp)
                {
                    idleAnimationTimer = idleLookUpTime.random;
                    isLookingUp = true;
                    lookDirection = Random.value > 0.5f ? Direction.Left : Direction.Right;
                    sprite.SetFrame(lookDirection == Direction.Left ? 8 : 9);
                }
                else if (isLookingUp)
                {
                    // With lookAgainChance 0.8 there is a 20% chance to go back to grazing on
                    // frame 10; otherwise the llama looks the other way, frames 8 and 9 being left
                    // and right.
                    if (Random.value > lookAgainChance)
                    {
                        idleAnimationTimer = idleGrazeTime.random;
                        isLookingUp = false;
                        sprite.SetFrame(10);
                        AudioManager.Instance.PlaySound(eatSound, 1, thisTrans);
                    }
                    else
                    {
                        idleAnimationTimer = idleLookAgainTime.random;
                        lookDirection = lookDirection == Direction.Right ? Direction.Left : Direction.Right;
                        sprite.SetFrame(lookDirection == Direction.Left ? 8 : 9);
                    }
                }
            }
            // Entering sitting loads the sitting duration into the same timer, which the sitting
            // branch below then waits on.
            if (idleStandTimer <= 0)
            {
                idleStandTimer = idleSitTime.random;
                ChangeState(State.Sitting);
            }
        }
        else if (currentState == State.Sitting && idleStandTimer <= 0)
        {
            idleStandTimer = idleStandTime.random;
            ChangeState(State.Standing);
        }
    }
    IEnumerator Sit()
    {
        // Sit frames run 8, then 11 after 0.3 s, then 12 after another 0.1 s with the sound;
        // Time.time follows the time scale.
        sprite.SetFrame(8);
        float timer = Time.time + 0.3f;
        while (Time.time < timer)
        {
            yield return null;
        }
        sprite.SetFrame(11);
        timer = Time.time + 0.1f;
        while (Time.time < timer)
        {
            yield return null;
        }
        sprite.SetFrame(12);
        AudioManager.Instance.PlaySound(sitStandSound, 1, thisTrans);
    }
    IEnumerator Stand(State newState)
    {
        // The reverse of Sit, from 12 through 11 to 8 over 0.7 s, before making the requested
        // transition.
        sprite.SetFrame(12);
        float timer = Time.time + 0.2f;
        while (Time.time < timer)
        {
            yield return null;
        }
        sprite.SetFrame(11);
        AudioManager.Instance.PlaySound(sitStandSound, 1, thisTrans);
        AudioManager.Instance.PlaySound(onVisibleSound, 1, thisTrans);
        timer = Time.time + 0.2f;
        while (Time.time < timer)
        {
            yield return null;
        }
        sprite.SetFrame(8);
        timer = Time.time + 0.3f;
        while (Time.time < timer)
        {
            yield return null;
        }
        ChangeState(newState);
    }
    IEnumerator LookUpAndRun()
    {
        // Waits the reaction delay, shows the looking-up frame for the current facing for 0.75 s,
        // then starts running.
        float timer = Time.time + llamaReactionDelay;
        while (Time.time < timer)
        {
            yield return null;
        }
        sprite.SetFrame(direction == Direction.Right ? 9 : 8);
        timer = Time.time + 0.75f;
        while (Time.time < timer)
        {
            yield return null;
        }
        ChangeState(State.Running);
        AudioManager.Instance.PlaySound(spookedSound, 1, thisTrans);
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        if (currentState == State.Jumping)
        {
            // Landing on a shallow slope, below the jump angle or above 180, resumes running
            // unless the llama is over a chasm; landing on a steeper slope while falling starts a
            // slide, and an angle of exactly steepTerrainJumpAngle or 180 matches neither branch.
            if (terrainBelow.angle < steepTerrainJumpAngle || terrainBelow.angle > 180)
            {
                if (!TerrainManager.InChasm(thisTrans.position.x, 0))
                {
                    ChangeState(State.Running);
                }
            }
            else if (terrainBelow.angle > steepTerrainJumpAngle && terrainBelow.angle < 180)
            {
                if (thisRigid.velocity.y < 0)
                {
                    ChangeState(State.Sliding);
                }
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Chasm"))
        {
            // The check is delayed so the llama has time to fall or clear the chasm before
            // DisableLlamaInChasm decides.
            Invoke("DisableLlamaInChasm", 1f);
        }
    }

}
