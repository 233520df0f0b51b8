using System.Collections;
using UnityEngine;

/// <summary>
/// Chaser that sleeps until a trigger hits it, then follows the terrain behind the player at a
/// speed derived from the player's velocity, swipes when close and falls back on boosts.
/// </summary>
public class Elder : MonoBehaviour
{
    /// <summary>
    /// The current difficulty settings.
    /// </summary>
    public Difficulty difficulty;

    #region STATE

    /// <summary>
    /// Possible Llama states.
    /// </summary>
    public enum State
    {
        sleeping,
        alarmed,
        chasing,
        stopping,
        stopped
    }

    public State changeToState;

    [Header("State")]
    public State currentState;

    #endregion

    #region FIELDS

    [ReadOnly]
    public float elderSpeed;
    
    [ReadOnly]
    public float distanceFromPlayer;

    [ReadOnly]
    public bool isVisible;

    public bool canLoseWithDistance;

    [ReadOnly]
    public bool swiping;

    public PopupNotification.Settings elderPopupSettings;

    public GameObject stickTrail;
    public GameObject stickCollider;

    #endregion

    #region FIELDS PRIVATE

    private float fallbackTarget;
    private float fallbackTimer;

    private bool fallingBack;

    private float waitForNextSwipeTimer;
    private float swipeDelayTimer;

    private float popupUpdateTimer;

    private TerrainInfo terrainBelow;

    private int animationIndex;

    private float distanceTravelled;

    private float armRaiseRotation;

    private Quaternion bodyRotation;
    private Quaternion headRotation;
    private Quaternion armRotation;
    
    private Quaternion stickRotation;

    #endregion

    [Header("State Objects")]
    public GameObject sleepingObj;
    public GameObject runningObj;

    [Header("Transforms")]
    public Transform spriteTrans;
    public Transform bodyTrans;
    public Transform headTrans;
    public Transform armTrans;
    public Transform stickTrans;

    [Header("Effects")]
    public SpriteInstance llamaSprite;
    public ParticleSystem runParticles;
    public TimedTrailRenderer stickTrailScript;
    public SpriteInstance[] sprites;
    public Vector2[] spritePositions;
    public float[] spriteRotations;
    public bool adjustSprites;

    [Header("Color")]
    public Material elderMaterial;
    public SpriteInstance standingLlama;
    public VertexColorGlobal flag;
    public ScarfCustomLine[] scarfs;

    #region SETTINGS

    [Header("Speed")]
    public float minElderSpeed = 15f;
    public float lerpSpeed = 6f;
    public MinMaxFloat slowApproachRange = new MinMaxFloat(1f, 5f);
    public float maxEscapeSpeed = 15f;
    public float stopSpeed = 4f;
    public float offscreenSpeedMultiplier = 2.5f;

    [Header("Fallback / Holding")]
    public float fallbackIncrement = 8f;
    public float fallbackTime = 2f;

    public float targetPlayerDistance = 1f;
    public bool holdWhileAirborne = true;
    public float holdbackDistance = 4f;
    public float holdbackAngleModifier = 0.2f;

    [Header("Swipe")]
    public float swipeDistance = 2f;
    public float swipeAngle = -100f;
    public float swipeSpeed = 15f;

    [Header("Popup")]
    public float popupUpdateInterval = 0.5f;

    [Header("Terrain / Raycast")]
    public float terrainCheckInterval = 0.1f;
    public float terrainAngleHeightOffset = 0.01f;

    [Header("Animation")]
    //length of the run animation
    public Vector2 runFrameGrid = new Vector2(8, 1);
    public float framesPerMetre = 0.4f;
    public float animBlendSpeed = 30f;
    public float animBlendAmount = 0.5f;

    [Header("Body Part Lerp")]
    public float mainLerp = 20f;
    public float bodyLerp = 5f;
    public float headLerp = 5f;
    public float armLerp = 5f;
    public float stickLerp = 5f;

    [Header("Arm Raise")]
    public float armRaiseAngle = 75f;
    public float armLowerAngle = -20f;
    public float armRotationSpeed = 10f;
    public float armRaiseDistance = 8f;
    public float armRaisePlayerHeight = 6f;

    #endregion

    [System.Serializable]
    public class Difficulty
    {
        public string name;

        [Header("Color")]
        public Color elderColor;
        public Color elderLlamaColor;

        [Header("Speed")]
        public float maxCatchupSpeed = 8f;
        public float loseDistance = 50f;
        public float noChasmDistance = 1000f;

        [Header("Swipe")]
        public float waitForNextSwipe = 1f;
        public float swipeDelay = 0.6f;
    }

    //position of the bottom of the square, used if angle of terrain is greater than 0
    public Vector3 basePosition
    {
        get
        {
            return thisTrans.position - thisTrans.up * thisSize.y / 2f;
        }
    }

    //used to lerp smoothly to the destination
    private Vector3 currentPosition;
    private Vector3 previousPosition;
    private Vector3 distanceSinceLastFrame;
    private Vector3 nextDestination;
    private Vector3 previousDestination;
    private float positionLerpTime;

    private float timeleft;

    //Popup
    private PopupNotification elderPopup = null;

    //Was his spirite visible
    private bool seenOnce;

    /// <summary>
    /// Cached transform reference
    /// </summary>
    private Transform thisTrans;
    /// <summary>
    /// Cached player transform reference
    /// </summary>
    private Transform playerTrans;
    /// <summary>
    /// Cached size (from spriteManager attached to llama
    /// </summary>
    private Vector2 thisSize;
    /// <summary>
    /// Cached camScript attached to the main camera
    /// </summary>
    private CameraScript camScript;


    private bool runsoundPlayed;

    private void Awake()
    {
        thisTrans = transform;
        playerTrans = Singleton<Player>.Instance.transform;
        camScript = Camera.main.GetComponent<CameraScript>();
        thisSize = llamaSprite.planeSize;
    }

    /// <summary>
    /// Gets a new settings level default, subscribes the boostevent
    /// </summary>
    void OnEnable()
    {
        Player.boostEvent += BoostEvent;
        ResetElder();
        Singleton<ElderManager>.Instance.activeElder = this;
        difficulty = Singleton<ElderManager>.Instance.GetDifficulty();
        SetColor();
    }

    void OnDisable()
    {
        Player.boostEvent -= BoostEvent;
        HidePopup();
        seenOnce = false;
    }

    void ResetElder()
    {
        distanceFromPlayer = 0f;
        ChangeState(State.sleeping);
        swipeDelayTimer = difficulty.swipeDelay;
        previousDestination = thisTrans.position;
        nextDestination = previousDestination;
        positionLerpTime = 1f;
    }

    void Update()
    {
        //Game is paused or is on slomo very low (The using of waitforsecondsrealtime breaks this, or so people say on unity answers)
        if (Time.timeScale <= 0f || float.IsNaN(Singleton<Player>.Instance.currentVelocity.x))
        {
            return;
        }

        //apparent distance from player
        distanceFromPlayer = playerTrans.position.x - thisTrans.position.x;

        //can llama's sprite be seen on the screen?
        isVisible = thisTrans.position.x + thisSize.x >= camScript.cameraBounds.min.x;        

        if (!swiping)
        {
            //is the player able to be hit?
            bool playerCanBeRaisedAgainst = Singleton<Player>.Instance.currentPlayerState != Player.PlayerState.sitting
                && Singleton<Player>.Instance.terrainBelow.height <= armRaisePlayerHeight
                && distanceFromPlayer <= armRaiseDistance
                && distanceFromPlayer > 0f;

            float targetAngle = playerCanBeRaisedAgainst ? armRaiseAngle : armLowerAngle;

            armRaiseRotation = Mathf.Lerp(armRaiseRotation, targetAngle, Time.deltaTime * armRotationSpeed);
        }

        if(currentState == State.alarmed)
        {
            // An alarmed elder keeps showing "!" until he drops off the left edge of the screen;
            // only then does the chase begin.
            if(!isVisible)
            {
                ChangeState(State.chasing);
            }
        }
        else if(currentState == State.chasing)
        {
            // seenOnce gates both the distance loss and boost fallbacks, so an elder that has
            // never been on screen cannot be escaped by distance or pushed back by a boost.
            if(!seenOnce && isVisible)
            {
                seenOnce = true;
            }

            //lose the chase if the player gets too far ahead
            if (canLoseWithDistance && distanceFromPlayer > difficulty.loseDistance && seenOnce)
            {
                Escape(true);
            }

            //lose when player falls into chasm
            if (Singleton<Player>.Instance.inChasm || TerrainManager.InChasm(thisTrans.position.x, 30f))
            {
                Escape(false);
            }

            //check of we can swipe the player, need to be at correct distance behind the player and there needs to be terrain below them
            if (!swiping && waitForNextSwipeTimer <= 0f && distanceFromPlayer <= swipeDistance && distanceFromPlayer > 0f
                && Singleton<Player>.Instance.terrainBelow.height <= armRaisePlayerHeight)
            {
                if(swipeDelayTimer <= 0f)
                {
                    StartCoroutine(SwipeAtPlayer());
                }
                else
                {
                    swipeDelayTimer -= Time.deltaTime;
                }
            }
            else
            {
                swipeDelayTimer = difficulty.swipeDelay;
            }

            //cannot spawn 2 swipes on top of each other
            if (waitForNextSwipeTimer > 0f)
            {
                waitForNextSwipeTimer -= Time.deltaTime;
            }

            //calculates the speed adjsutment based off the player's current speed, by taking away from the elder speed
            float calculatedSpeed;
            // When the player is crashed or falling, a slow elder is forced up to minElderSpeed
            // instead of matching a player velocity that may be near zero.
            if (Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.sitting || Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.falling)
            {
                if (elderSpeed < minElderSpeed)
                {
                    calculatedSpeed = minElderSpeed;
                }
                else
                {
                    calculatedSpeed = Singleton<Player>.Instance.currentVelocity.x + GetElderSpeedDiff(distanceFromPlayer);
                }
            }
            else
            {
                calculatedSpeed = Singleton<Player>.Instance.currentVelocity.x + GetElderSpeedDiff(distanceFromPlayer);
            }

            // Anything at or below stopSpeed becomes a full stop; the lerp then eases toward zero
            // rather than crawling.
            if (calculatedSpeed <= stopSpeed)
            {
                calculatedSpeed = 0f;
            }

            //apply the new elder speed
            elderSpeed = Mathf.Lerp(elderSpeed, calculatedSpeed, Time.deltaTime * lerpSpeed);
        }
        else if(currentState == State.stopping)
        {
            // Fixed decay rate of 2 per second; once speed dips to stopSpeed the state flips to
            // stopped and the idle frame is held.
            elderSpeed = Mathf.Lerp(elderSpeed, 0f, Time.deltaTime * 2f);

            if(elderSpeed <= stopSpeed)
            {
                ChangeState(State.stopped);
            }

            HidePopup();
        }
        else if(currentState == State.stopped)
        {
            elderSpeed = 0f;
            llamaSprite.SetFrame(8);

            if (!isVisible)
            {
                // Deactivates the parent, not this object, so the whole spawned sequence
                // disappears once the stopped elder is offscreen.
                thisTrans.parent.gameObject.SetActive(false);
            }
        }
        else if(currentState == State.sleeping && distanceFromPlayer > difficulty.loseDistance)
        {
            Escape(false);

            if (!isVisible)
            {
                thisTrans.parent.gameObject.SetActive(false);
            }
        }

        if (currentState == State.chasing || currentState == State.stopping)
        {
            MoveElder();
            AnimateSprites();
        }

        UpdatePopup();

        // Child sprites copy terrainBelow each frame so they follow the same terrain the body was
        // placed on.
        if(runningObj.activeSelf && llamaSprite.spriteManager != null)
        {
            //Normal Treatment, just call UpdateTransform because we don't want shortcuts here
            llamaSprite.UpdateTransform();
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].UpdateTransform();
                sprites[i].terrainBelow = terrainBelow;
            }
        }
    }

    /// <summary>
    /// Finds the current terrainBelow and follows it like Sonic
    /// </summary>
    void MoveElder()
    {
        //don't raycast every frame
        positionLerpTime += Time.deltaTime / terrainCheckInterval;

        if (positionLerpTime >= 1f)
        {
            //find the distance we will travel in terrainCheckInterval seconds
            float distanceToTravel = elderSpeed * terrainCheckInterval;

            //update destinations
            previousDestination = thisTrans.position;

            //get the terrain beneath at the next destination point
            terrainBelow = TerrainManager.GetTerrainBelowRay(this.basePosition + Vector3.right * distanceToTravel);

            //we found terrain
            if (terrainBelow.found)
            {
                //move the llama up to be standing on top of the terrain
                nextDestination = terrainBelow.position + terrainBelow.normal * thisSize.y / 2f;
            }//no terrain found
            else
            {
                //do not change height
                nextDestination = previousDestination + Vector3.right * distanceToTravel;
            }

            // Restarting at this frame's fraction rather than 0 keeps the movement from stalling
            // for one frame after each new sample.
            positionLerpTime = Time.deltaTime / terrainCheckInterval;
        }

        //lerp to the next position and rotate
        thisTrans.position = Vector3.Lerp(previousDestination, nextDestination, positionLerpTime);

        //face the llama to the terrain
        Utilities.RotateToFaceDirection(thisTrans, terrainBelow.direction, 15);
    }

    /// <summary>
    /// Gets the speed offset from zero that is added or taken away from the player's current speed.
    /// If fallback === true the the elder will stop running and slow down back from the player
    /// </summary>
    /// <param name="distanceFromPlayer">distance between the llama and the player</param>
    /// <returns>returns the speed adjustment</returns>
    float GetElderSpeedDiff(float distanceFromPlayer)
    {
        float adjustment = 0f;

        //the elder has been boosted, hence jump backwards
        if (fallingBack)
        {
            //move the elder away from the llama
            if (distanceFromPlayer < fallbackTarget)
            {
                adjustment = -maxEscapeSpeed;
            }
            else
            {
                adjustment = 0f;
            }

            //return to default once timer is up
            if (fallbackTimer <= 0f && distanceFromPlayer > fallbackTarget)
            {
                fallingBack = false;
            }

            fallbackTimer -= Time.deltaTime;
        }
        else//not boosted
        {
            float targetDistanceToMe;

            //if the player is high in the air, hold back in proportion to the player's height
            if (Singleton<Player>.Instance.currentPlayerState != Player.PlayerState.boarding
                && Singleton<Player>.Instance.currentPlayerState != Player.PlayerState.grinding
                && Singleton<Player>.Instance.terrainBelow.height > 5f)
            {
                // Height above 5 is mapped to 0..1 over the next 20 units; a player 15 high gives
                // factor 0.5 and adds half of holdbackDistance.
                float heightFactor = Mathf.Clamp(Singleton<Player>.Instance.terrainBelow.height - 5f, 0f, 20f) / 20f;
                targetDistanceToMe = targetPlayerDistance + holdbackDistance * heightFactor;

                // Only slopes strictly between 0 and 90 degrees add extra holdback, scaled by
                // holdbackAngleModifier.
                if (terrainBelow.angle > 0f && terrainBelow.angle < 90f)
                {
                    targetDistanceToMe += terrainBelow.angle * holdbackAngleModifier;
                }
            }
            //If the player is grinding, use target distance + holdbackdistance
            else if (Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.grinding)
            {
                targetDistanceToMe = targetPlayerDistance + holdbackDistance;

                if (terrainBelow.angle > 0f && terrainBelow.angle < 90f)
                {
                    targetDistanceToMe += terrainBelow.angle * holdbackAngleModifier;
                }
            }
            else 
            {
                targetDistanceToMe = targetPlayerDistance;
            }

            float distance = Mathf.Abs(targetDistanceToMe - distanceFromPlayer);
            // slowMargin shrinks as the gap to the target distance closes, so the elder eases into
            // position rather than oscillating.
            float slowMargin = slowApproachRange.Scale(distance);
            // Off the item camera bounds the catch-up is multiplied by offscreenSpeedMultiplier so
            // a far-behind elder closes the gap faster.
            float offscreenMultiplier = thisTrans.position.x + thisSize.x >= camScript.cameraBoundsItems.min.x ? 1f : offscreenSpeedMultiplier;

            //speed up to catch up the player
            if (targetDistanceToMe < distanceFromPlayer)
            {
                adjustment = difficulty.maxCatchupSpeed * slowMargin * offscreenMultiplier;
            }
            else if (targetDistanceToMe > distanceFromPlayer)
            {
                adjustment = -maxEscapeSpeed * slowMargin;
            }
        }

        return adjustment;
    }

    /// <summary>
    /// The player has been boosted, if the Elder is seen then add the speed, hence make the elder falter in speed momentarily
    /// </summary>
    /// <param name="levelAdded">The amount of boosts added</param>
    void BoostEvent(int levelAdded)
    {
        if (!seenOnce)
        {
            return;
        }

        // Target is the current gap (never negative) plus fallbackIncrement per boost level; a gap
        // of 3 and level 2 with increment 8 gives 19.
        fallbackTarget = Mathf.Max(distanceFromPlayer, 0f) + (fallbackIncrement * levelAdded);
        fallbackTimer = fallbackTime;
        fallingBack = true;
    }

    /// <summary>
    /// Animates the sprite based on the speed of the elder
    /// </summary>
    void AnimateSprites()
    {
        // Frame 8 is used as the idle frame whenever the elder is at or below stopSpeed.
        if (elderSpeed <= stopSpeed)
        {
            llamaSprite.SetFrame(8);//idle animation
            return;
        }

        currentPosition = thisTrans.position;
        distanceSinceLastFrame = currentPosition - previousPosition;
        // Blends real movement with a fixed per-frame step so the run cycle keeps moving when
        // lerped positions stutter.
        distanceTravelled += Mathf.Lerp(distanceSinceLastFrame.magnitude, animBlendSpeed * Time.deltaTime, animBlendAmount);
        float frame = distanceTravelled * framesPerMetre;
        // Wraps to the frame count of the grid; the default 8 by 1 grid yields indices 0 to 7.
        frame %= runFrameGrid.x * runFrameGrid.y;
        animationIndex = (int)frame;

        llamaSprite.SetFrame(animationIndex);

        //adjust the sprites positions for rotations on certain frames - these are stored on the children sprites of llamaSprite
        if (animationIndex < spritePositions.Length)
        {
            spriteTrans.localPosition = Vector3.Lerp(spriteTrans.localPosition, spritePositions[animationIndex], Time.deltaTime * mainLerp);
        }

        if (animationIndex < spriteRotations.Length)
        {
            spriteTrans.localRotation = Quaternion.Lerp(spriteTrans.localRotation, Quaternion.AngleAxis(spriteRotations[animationIndex], Vector3.forward), Time.deltaTime * mainLerp);
        }

        //do rotations after the vertex shader has had a chance to run on the sprite, so the rotations are not out of phase

        bodyRotation = Quaternion.Lerp(bodyRotation, spriteTrans.rotation, Time.deltaTime * bodyLerp);
        bodyTrans.rotation = bodyRotation;

        headRotation = Quaternion.Lerp(headRotation, bodyTrans.rotation, Time.deltaTime * headLerp);
        headTrans.rotation = headRotation;

        armRotation = Quaternion.Lerp(armRotation, bodyTrans.rotation, Time.deltaTime * armLerp);
        armTrans.rotation = armRotation * Quaternion.AngleAxis(armRaiseRotation, Vector3.forward);

        //can't just make stick a child of arm, because if arm is not rotated properly stick will not lag behind arm, look weird
        if (!swiping)
        {
            stickRotation = Quaternion.Lerp(stickRotation, armTrans.rotation, Time.deltaTime * stickLerp);
            stickTrans.rotation = stickRotation;
        }

        // The run sound and particles fire once per cycle on frame 1; the flag resets on any other
        // frame so they repeat next lap.
        if (animationIndex == 1 && !runsoundPlayed)
        {
            runParticles.Play();
            Singleton<AudioManager>.Instance.PlaySound("Llama Run", 1f, thisTrans);
            runsoundPlayed = true;
        }
        else if (animationIndex != 1)
        {
            runsoundPlayed = false;
        }

        previousPosition = currentPosition;
    }

    /// <summary>
    /// Sets the elder color based off the current difficulty.
    /// </summary>
    public void SetColor()
    {
        elderMaterial.SetColor("_TextureColor", difficulty.elderColor);
        llamaSprite.SetColor(difficulty.elderLlamaColor);

        if(standingLlama != null)
        {
            standingLlama.SetColor(difficulty.elderLlamaColor);
        }

        if (flag != null)
        {
            flag.color = difficulty.elderColor;
        }

        for (int i = 0; i < scarfs.Length; i++)
        {
            if (scarfs[i] != null)
            {
                scarfs[i].SetColor(difficulty.elderColor);
            }
        }
    }

    public void ChangeState(State newState)
    {
        // Same-state calls return early so re-alarming cannot spawn a second popup or double-count
        // stats.
        if(newState == currentState)
        {
            return;
        }

        if(newState == State.alarmed)
        {
            //spawn popup notification
            elderPopup = Singleton<PopupNotificationManager>.Instance.SpawnPopup(elderPopupSettings);
            elderPopup.disableIfHidden = false;
            elderPopup.settings.screenPaddingOffset.y = 0;

            Singleton<StatsManager>.Instance.currentRun.eldersWoken++;
            Singleton<StatsManager>.Instance.statsProfile.eldersWoken++;

            Singleton<ElderManager>.Instance.ElderAlarmed();
        }

        if(newState == State.sleeping || newState == State.alarmed)
        {
            sleepingObj.SetActive(true);
            runningObj.SetActive(false);
        }
        else
        {
            sleepingObj.SetActive(false);
            runningObj.SetActive(true);
            // Started by name, so the method name string must match SetSpriteOrder.
            StartCoroutine("SetSpriteOrder");
        }

        currentState = newState;
    }

    /// <summary>
    /// Makes the llama lose the chase
    /// </summary>
    /// <param name="withSpeed">Did the player lose him because he was too far away</param>
    void Escape(bool withSpeed)
    {
        // ChangeState ignores repeats but ElderEscaped still runs on each call, so callers can
        // fire it more than once in one frame.
        ChangeState(State.stopping);
        Singleton<ElderManager>.Instance.ElderEscaped(withSpeed);
    }

    IEnumerator SwipeAtPlayer()
    {
        swiping = true;

        float timer = 0f;
        stickTrail.SetActive(true);
        stickCollider.SetActive(true);
        stickTrailScript.lifeTime = 1f;

        //lerp swipe angle and quickly with timer - warnnig elder won't come towards you while this is happening!
        Singleton<AudioManager>.Instance.PlaySound("ElderSwipe", 1f, thisTrans);

        // Swipe lasts 0.8 s; the trail and collider turn off after 0.5 s so only the first part of
        // the swing can hit.
        while(timer < .8f)
        {
            armRaiseRotation = Mathf.Lerp(armRaiseRotation, swipeAngle, Time.deltaTime * swipeSpeed);
            stickTrans.localRotation = Quaternion.Lerp(stickTrans.localRotation, Quaternion.AngleAxis(-65f, Vector3.forward), Time.deltaTime * swipeSpeed);
            stickTrailScript.lifeTime = Mathf.Lerp(stickTrailScript.lifeTime, 0f, Time.deltaTime * swipeSpeed);

            if(timer > 0.5f)
            {
                stickTrail.SetActive(false);
                stickCollider.SetActive(false);
            }

            // The collider is re-parented and aligned every frame so its hitbox follows the stick
            // during the swing.
            stickCollider.transform.parent = stickTrans;
            stickCollider.transform.rotation = stickTrans.rotation;
            timer += Time.deltaTime;

            yield return null;
        }

        // Syncing stickRotation stops the stick snapping back when the normal lag from
        // AnimateSprites resumes.
        stickRotation = stickTrans.rotation;
        swiping = false;
        waitForNextSwipeTimer = difficulty.waitForNextSwipe;
    }

    IEnumerator SetSpriteOrder()
    {
        // Waits one frame after activation, then moves one sprite to front per frame so the draw
        // order ends in array order.
        yield return null;

        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].spriteManager.MoveToFront(sprites[i].thisSprite);
            yield return null;
        }
    }

    void UpdatePopup()
    {
        //no popup found
        if (elderPopup == null || elderPopup.settings == null)
        {
            return;
        }

        //slide the popup in over time
        if (elderPopup.settings.screenPaddingOffset.y < 170f)
        {
            // Slides the popup offset from 0 to 170 at 85 per second, about two seconds.
            elderPopup.settings.screenPaddingOffset.y = Mathf.MoveTowards(elderPopup.settings.screenPaddingOffset.y, 170f, Time.deltaTime * 170f * 0.5f);
        }

        //display ! if he alarmed
        if (currentState == State.alarmed)
        {
            elderPopup.message = "!";
        }
        else
        {
            //show the popup only while the llama is offscreen
            elderPopup.alpha = Mathf.Lerp(elderPopup.alpha, (thisTrans.position.x >= camScript.cameraBounds.min.x) ? 0 : 1, Time.deltaTime * 5f);

            //Update popup
            if (popupUpdateTimer <= 0f)
            {
                // Each position is truncated to int before subtracting, so the shown metres can
                // differ by one from the true gap.
                elderPopup.message = ((int)playerTrans.position.x - (int)thisTrans.position.x) + "m";
                popupUpdateTimer = popupUpdateInterval;
            }
            else
            {
                popupUpdateTimer -= Time.deltaTime;
            }
        }
    }

    public void HidePopup()
    {
        if (elderPopup == null)
        {
            return;
        }

        elderPopup.Hide(true);
        elderPopup = null;
    }

    /// <summary>
    /// Any trigger entry wakes a sleeping elder; other states ignore it.
    /// </summary>
    void OnTriggerEnter2D()
    {
        //hit by stick or arm!
        if (currentState == State.sleeping)
        {
            ChangeState(State.alarmed);
        }
    }
}
