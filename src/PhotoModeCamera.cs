using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives the photo mode camera while enabled. It takes over from CameraScript on the first usable
/// frame and hands control back through a tween when disabled.
/// </summary>
public class PhotoModeCamera : MonoBehaviour {
    public bool panningEnabled = false;

    public static PhotoModeCamera Instance;

    private Vector3 camOffset; // current (eased) camera offset
    private Vector3 marginOffset; // camera offset when springing back to margin
    private Vector3 smoothOffset; // our output for applying springback;
    private float minX; // minimum x-offset (set in terms of margins so the terrain doesn't push into the HUD/UI on the left; not in inspector becuase it has to update with zoom level)
    private float maxX; // maximum x-offset (set in terms of margins so the terrain doesn't push into the HUD/UI on the left; not in inspector becuase it has to update with zoom level)
    
    private Vector2[] originTouches;
    private Vector2[] curTouches;
    private float originFOV;

    private Vector2 originCamOffset;
    private Vector2 originWorldSize;

    [Header("Viewport caging")]
    public Vector2 xRange = new Vector2(-33.5f, 37f); // range over which the camera can be panned horizontally
    public Vector2 yRange = new Vector2(24.9f, 42.2f); // range over which the camera can be panned vertically
    public float terrainPadding = 22f; // the margins of the terrain where the camera is not allowed to go
    public float fovMaxScale = 1.1f; // FOV too wide on default; scaling to 110%. May have to adjust or Hud art cannot.
    public float fovMinScale = 0.9f; // scaling of the minimum FOV to 90%

    [Header("Pan velocity")]
    public float minPanVelocity = 0.1f; // minimum velocity before cutoff
    public float minPanVelocityPinch = 0.2f; // same as above but if pinching (should be higher)
    public float pinchCooldown = 0.3f; // cooldown in seconds before we cancel velocity
    public float maxPanVelocity = 1f; // maximum velocity
    public float panVelocityFriction = 0.1f; // how fast velocity is lost
    public float panVelocityQueueSize = 5f; // the size of the queue that keeps track of panning velocity for easing

    [Header("Pan springback")]
    public float panSpringHMargin = 0.1f; // the horizontal margin (screenspace) before the camera starts easing
    public float panSpringVMargin = 0.1f; // the vertical margin (screenspace) before the camera starts easing
    public float panSpringLazy = 10f; // larger values make camera easing laggier

    [Header("Zoom springback")]
    public float zoomSpringMarginMax = 0.9f; // lower values require zooming to a lower FOV before springback takes effect
    public float zoomSpringMarginMin = 1.1f; // higher values require zooming to a higher FOV before springback takes effect
    public float zoomSpringLazy = 10f; // larger values make camera easing laggier
    public float zoomInPitch = 1.1f;
    public float zoomOutPitch = 0.9f;
    
    // for easing 
    private Queue<Vector2> panVelQueue = new Queue<Vector2>(); // most could be calculated except for velocity
    
    private Camera myCamera;
    private CameraScript cameraScript;
    
    private Bounds terrainBounds; // the bounds of the terrain mesh
    private Vector3 camOrigin; // original camera position
    private float fovOrigin; // original camera FOV

    private Vector3 resumeStartPosition;
    private float resumeStartFOV;

    [Header("Sound")]
    public AudioSource zoomSound;
    private float previousFOV;
    private float zoomPitch;
    private int blendFrame = 0;

    // stored min/max FOVs
    private float maxFOV;
    private float minFOV;

    private bool init = false;
    private bool startedFlying = false;
    private bool useVelocity = false; // for applying panvel resting
    private bool useZoomSpringback = false; // this is tricky to do continuously because it depends on pinching
    private Vector2 panVel; // velocity of the camera (smoothed)

    private float pinchCooldownTimer = 0f; // cooldown timer for after pinch to zoom

    private float fixedUpdateTimer;

    private void Awake()
    {
        cameraScript = GetComponent<CameraScript>();
        Instance = this;
        myCamera = GetComponent<Camera>();
    }

    /// <summary>
    /// Disabling leaves photo mode, so the next enable re-runs init and captures a fresh origin.
    /// </summary>
    private void OnDisable()
    {
        init = false;
        panningEnabled = false;

        // reset from pause screen parameters
        resumeStartPosition = transform.position;
        resumeStartFOV = myCamera.fieldOfView;
        // In the pause screen the resting pose is the pause view, so the tween ends there rather
        // than at the captured origin.
        if (GameStateManager.currentGameState == GameState.Pause)
        {
            camOrigin += cameraScript.pauseOffset;
            fovOrigin = cameraScript.pauseFOV;
        }

        if (Singleton<GUIManager>.Instance != null)
        {
            // The estimated-time flag makes LeanTween run on real time, so the return tween still
            // plays while time is scaled down. CameraScript is re-enabled only once the tween
            // completes, so the two never move the camera at once.
            LeanTween.value(gameObject, SmoothOutUpdate, 0, 1, Singleton<GUIManager>.Instance.defaultTransitionSpeed).setEase(LeanTweenType.easeInOutQuad).setOnComplete(EnableCameraScript).setUseEstimatedTime(true);
        }
    }

    private void Update()
    {
        // Nothing runs during GUI transitions, init included, so the origin is never captured
        // halfway through a transition.
        if(Singleton<GUIManager>.Instance.transitionsInProgress)
        {
            return;
        }

        // init
        if (!init)
        {
            // Init runs once per enable: whatever pose the camera holds now becomes the origin,
            // and every offset below is relative to it.
            panningEnabled = true;

            previousFOV = myCamera.fieldOfView;
            zoomPitch = zoomInPitch;

            // save camera offset and zoom level
            camOrigin = transform.localPosition;
            fovOrigin = myCamera.fieldOfView;

            camOffset = Vector3.zero;

            // make sure camerascript is off so it doesn't conflict with us
            cameraScript.enabled = false;

            // query terrain bounds for camera guards
            terrainBounds = Singleton<MeshGenerator>.Instance.GetTerrainBounds();

            // build the extents of the terrain so that the camera cannot pan horizontally outside of actual terrain
            Vector2 screenExtents = Utilities.ScreenSizeWorld(myCamera, Mathf.Abs(myCamera.transform.position.z));
            Vector2 hudMargins = new Vector2(panSpringHMargin * screenExtents.y, panSpringVMargin * screenExtents.y);
            // The horizontal cage is the tighter of xRange and the padded terrain edges, expressed
            // relative to the origin.
            minX = Mathf.Max(xRange.x, (terrainBounds.min.x + terrainPadding) - camOrigin.x);
            maxX = Mathf.Max((screenExtents.x / 2) + hudMargins.x, Mathf.Min(xRange.y, (terrainBounds.max.x - terrainPadding) - camOrigin.x)); // don't allow maxX to be less than screen's extents

            // done with init
            init = true;
        }

        // do touch controls
        if (panningEnabled)
        {
            HandleUserPanning();
        }

        // fixedupdate locked to 60fps, have to do this to prevent physics spaghetti on sub-60fps
        fixedUpdateTimer += Time.unscaledDeltaTime;
        // Fixed 1/60 s steps on unscaled time. A slow frame runs several steps, a fast one may run
        // none, and the remainder carries over. Easing and coasting therefore keep the same speed
        // whatever the frame rate or time scale.
        while (fixedUpdateTimer >= 0.016666668f)
        {
            fixedUpdateTimer -= 0.016666668f;
            MyFixedUpdate();
        }

        // sound
        UpdateZoomSound();
    }

    private void HandleUserPanning()
    {
        Utilities.TouchEntry[] touches = Utilities.GetTwoTouches();

        pinchCooldownTimer = Mathf.Max(0, pinchCooldownTimer - Time.unscaledDeltaTime);

        // compute screen width in terms of worldspace (for min/max FOV)
        float screenWidth = maxX - minX; // this is the smallest amount the camera can see
        // Gives the cage a height with the screen's aspect. For example, a cage 80 units wide on
        // 1920x1080 gives 45 units. maxFOV is capped at the FOV that shows exactly that much, so
        // zooming out never shows more than the cage width.
        float screenHeight = (screenWidth * Screen.height) / Screen.width;
        float verticalComputedFOV = Utilities.WorldHeightToFOV(myCamera, Mathf.Abs(myCamera.transform.position.z), screenHeight);
        minFOV = cameraScript.minFOV * fovMinScale;
        maxFOV = Mathf.Min(verticalComputedFOV, cameraScript.maxFOV * fovMaxScale);

        Vector2 worldSize = Utilities.ScreenSizeWorld(myCamera, Mathf.Abs(myCamera.transform.position.z));

        useVelocity = false;
        useZoomSpringback = false;
        if (touches[0].used && !touches[1].used)
        {
            // One finger drags the world by the fraction of the screen moved. For example, 192 px
            // on a 1920 px screen with 40 world units visible moves the camera 4 units, opposite
            // to the finger.
            camOffset.x -= (touches[0].touch.position.x - touches[0].oldPosition.x) / Screen.width * worldSize.x;
            camOffset.y -= (touches[0].touch.position.y - touches[0].oldPosition.y) / Screen.height * worldSize.y;

            // push to or reset velocity stack
            if (pinchCooldownTimer <= 0)
            {
                // Velocity is kept in screen heights per second, so it does not depend on zoom. It
                // is turned back into world units by worldSize.y in MyFixedUpdate.
                PushPanVel(-((touches[0].touch.position - touches[0].oldPosition) / Screen.height) / Time.unscaledDeltaTime);
            }

            // reset original touches
            originTouches = null;
            curTouches = null;

            // enable springback
            useZoomSpringback = true;

            startedFlying = true;
        }
        else if (touches[0].used && touches[1].used)
        {
            // The first two-finger frame only records the gesture's starting state. Later frames
            // are computed from that state rather than added up frame by frame, so the pinch
            // cannot drift.
            if (originTouches == null)
            {
                originTouches = new Vector2[2];
                originTouches[0] = touches[0].touch.position;
                originTouches[1] = touches[1].touch.position;

                originFOV = myCamera.fieldOfView;

                originCamOffset = camOffset;
                originWorldSize = worldSize;

                curTouches = new Vector2[2];

                // primes the pan so that it behaves continuously (else there is a jump from stopping)
                camOffset.x -= (touches[0].touch.position.x - touches[0].oldPosition.x + touches[1].touch.position.x - touches[1].oldPosition.x) / Screen.width * worldSize.x;
                camOffset.y -= (touches[0].touch.position.y - touches[0].oldPosition.y + touches[1].touch.position.y - touches[1].oldPosition.y) / Screen.height * worldSize.y;
            }
            else
            {
                // pinch-to-zoom is done relative to center of screen bc consistency is happy place
                Vector2 screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);

                // determine min/max pinch-to-zoom FOV based on ratio of
                float minPinchScale = Mathf.Tan((originFOV * Mathf.Deg2Rad) / 2) / Mathf.Tan((minFOV / 2) * Mathf.Deg2Rad);
                float maxPinchScale = Mathf.Tan((originFOV * Mathf.Deg2Rad) / 2) / Mathf.Tan((maxFOV / 2) * Mathf.Deg2Rad);

                // get translation/scale transform from original to current
                Utilities.TranslateScale2D pinchTransform = Utilities.PinchTranslateScale(originTouches[0] - screenCenter, originTouches[1] - screenCenter, touches[0].touch.position - screenCenter, touches[1].touch.position - screenCenter, maxPinchScale, minPinchScale);
                // Scale acts on tan(FOV/2): tan(new/2) = tan(origin/2) / scale. For example,
                // origin 60 at scale 2 gives about 32.2 degrees.
                float newFOV = 2 * Mathf.Atan(1 / pinchTransform.scale * Mathf.Tan((originFOV * Mathf.Deg2Rad) / 2)) * Mathf.Rad2Deg;
                myCamera.fieldOfView = newFOV;

                // compute zoom margins
                float zoomOutMargin = maxFOV * zoomSpringMarginMax;
                float zoomInMargin = minFOV * zoomSpringMarginMin;

                // ease when zooming in/out
                if (myCamera.fieldOfView > zoomOutMargin)
                {
                    float overhang = myCamera.fieldOfView - zoomOutMargin;
                    float diff = MarginEase(overhang, maxFOV - zoomOutMargin);
                    myCamera.fieldOfView = Mathf.Min(maxFOV, zoomOutMargin + diff);
                }
                else if (myCamera.fieldOfView < zoomInMargin)
                {
                    float overhang = zoomInMargin - myCamera.fieldOfView;
                    float diff = MarginEase(overhang, zoomInMargin - minFOV);
                    myCamera.fieldOfView = Mathf.Max(minFOV, zoomInMargin - diff);
                }

                // apply the translation
                camOffset.x = originCamOffset.x + (pinchTransform.translate.x / Screen.width) * originWorldSize.x;
                camOffset.y = originCamOffset.y + (pinchTransform.translate.y / Screen.height) * originWorldSize.y;

                // primes velocity because touchCount will alternate between 2 and 1 while using both hands
                Vector2 singleVel1 = (touches[0].touch.position - touches[0].oldPosition) / Time.unscaledDeltaTime;
                Vector2 singleVel2 = (touches[1].touch.position - touches[1].oldPosition) / Time.unscaledDeltaTime;

                // convert to viewport coordinates (as panning does not change with distance)
                singleVel1 = singleVel1 / Screen.height;
                singleVel2 = singleVel2 / Screen.height;

                PushPanVel((singleVel1 + singleVel2) / -2.0f);

                pinchCooldownTimer = pinchCooldown;

                startedFlying = true;
            }

            curTouches[0] = touches[0].touch.position;
            curTouches[1] = touches[1].touch.position;
        }
        else
        {
            // one frame after release, if we were in middle of panning...
            if (startedFlying)
            {
                startedFlying = false;

                // cancel if velocity did not exceed threshold
                if (panVel.magnitude < (pinchCooldownTimer <= 0 ? minPanVelocity : minPanVelocityPinch))
                {
                    panVel = Vector2.zero;
                }
            }

            useVelocity = true;
            useZoomSpringback = true;

            // Only the averaging queue is cleared. panVel itself is kept so the camera coasts
            // after release, and the next gesture starts a fresh average.
            ClearPanVel();

            // reset original touches
            originTouches = null;
            curTouches = null;
        }

        // recalculate FOV-derived margins
        worldSize = Utilities.ScreenSizeWorld(myCamera, Mathf.Abs(myCamera.transform.position.z));
        Vector3 camMargin = worldSize / 2;

        // store unclamped camera offset for direction detection
        Vector2 oldOffset = camOffset;

        // force offset into camera guard
        camOffset.x = Mathf.Clamp(camOffset.x, (minX + camMargin.x), (maxX - camMargin.x));
        camOffset.y = Mathf.Clamp(camOffset.y, (yRange.x + camMargin.y), (yRange.y - camMargin.y));

        // hud margin udpate
        Vector2 hudMargins = new Vector2(panSpringHMargin * worldSize.y, panSpringVMargin * worldSize.y); // for pan springback only

        // again, clamp margin offset to cage
        marginOffset.x = Mathf.Clamp(camOffset.x, (minX + hudMargins.x + camMargin.x), (maxX - hudMargins.x - camMargin.x));
        marginOffset.y = Mathf.Clamp(camOffset.y, (yRange.x + hudMargins.y + camMargin.y), (yRange.y - hudMargins.y - camMargin.y));

        // when up against a hard wall, cancel velocity in that direction
        if (oldOffset.x < camOffset.x && panVel.x < 0)
        {
            panVel.x = 0;
        }
        if (oldOffset.x > camOffset.x && panVel.x > 0)
        {
            panVel.x = 0;
        }
        if (oldOffset.y < camOffset.y && panVel.y < 0)
        {
            panVel.y = 0;
        }
        if (oldOffset.y > camOffset.y && panVel.y > 0)
        {
            panVel.y = 0;
        }

        // apply margin transgression ease based on
        smoothOffset = camOffset;
        if (smoothOffset.x < marginOffset.x)
        {
            float overhang = marginOffset.x - smoothOffset.x;
            float diff = MarginEase(overhang, hudMargins.x);
            smoothOffset.x = marginOffset.x - diff;
        }
        if (smoothOffset.x > marginOffset.x)
        {
            float overhang = smoothOffset.x - marginOffset.x;
            float diff = MarginEase(overhang, hudMargins.x);
            smoothOffset.x = marginOffset.x + diff;
        }

        if (smoothOffset.y < marginOffset.y)
        {
            float overhang = marginOffset.y - smoothOffset.y;
            float diff = MarginEase(overhang, hudMargins.y);
            smoothOffset.y = marginOffset.y - diff;
        }

        if (smoothOffset.y > marginOffset.y)
        {
            float overhang = smoothOffset.y - marginOffset.y;
            float diff = MarginEase(overhang, hudMargins.y);
            smoothOffset.y = marginOffset.y + diff;
        }

        // apply final offset; other stuff is done in fixedupdate (physics)
        transform.localPosition = camOrigin + smoothOffset;
    }

    private void SmoothOutUpdate(float value)
    {
        transform.localPosition = Vector3.Lerp(resumeStartPosition, camOrigin, value);
        myCamera.fieldOfView = Mathf.Lerp(resumeStartFOV, fovOrigin, value);
    }

    private void EnableCameraScript()
    {
        cameraScript.enabled = true;
    }

    private void UpdateZoomSound()
    {
        bool play = false;
        // Sound only plays during two-finger zooming.
        if (Input.touchCount == 2)
        {
            if (myCamera.fieldOfView != previousFOV)
            {
                // Pitch slides toward the in or out pitch at 5 units per second, so going from 0.9
                // to 1.1 takes 0.04 s.
                zoomPitch = Mathf.MoveTowards(zoomPitch, (myCamera.fieldOfView < previousFOV) ? zoomInPitch : zoomOutPitch, Time.unscaledDeltaTime / 0.2f);

                play = true;
                previousFOV = myCamera.fieldOfView;

                // Keeps the sound going for 3 frames after the FOV stops changing, so brief pauses
                // in a pinch do not cut it off.
                blendFrame = 3;
            }
            else
            {
                if (blendFrame > 0)
                {
                    blendFrame--;
                    play = true;
                }
            }
        }

        if (play && !zoomSound.isPlaying)
        {
            zoomSound.Play();
        }
        else if (!play && zoomSound.isPlaying)
        {
            zoomSound.Stop();
        }

        if (zoomSound.isPlaying)
        {
            zoomSound.pitch = zoomPitch;
        }

    }

    private void MyFixedUpdate()
    {
        // get how much world-space units constitutes a horizontal screenwidth
        Vector2 worldSize = Utilities.ScreenSizeWorld(myCamera, Mathf.Abs(myCamera.transform.position.z));

        float frame = 0.016666668f;

        if (useVelocity)
        {
            // Each step closes 1/panSpringLazy of the gap to the soft cage. With 10, that is 10%
            // per 1/60 s step.
            camOffset += (marginOffset - camOffset) / panSpringLazy; // ease back to margin (distance is already accounted for)
            camOffset += (Vector3)(frame * worldSize.y * panVel);
            // Friction removes a fixed fraction per step. With 0.1, speed keeps 90% each step,
            // about 0.2% after one second.
            panVel -= panVel * panVelocityFriction;
        }

        // since we always know the FOV we can do this
        if (useZoomSpringback)
        {
            float zoomOutMargin = maxFOV * zoomSpringMarginMax;
            float zoomInMargin = minFOV * zoomSpringMarginMin;
            if (myCamera.fieldOfView > zoomOutMargin)
            {
                myCamera.fieldOfView += (zoomOutMargin - myCamera.fieldOfView) / zoomSpringLazy;
            }
            else if (myCamera.fieldOfView < zoomInMargin)
            {
                myCamera.fieldOfView += (zoomInMargin - myCamera.fieldOfView) / zoomSpringLazy;
            }
        }
    }

    private void PushPanVel(Vector2 vel)
    {
        // Newer samples weigh more: the n-th oldest gets weight n/panVelocityQueueSize. A full
        // queue of 5 gives weights 0.2 to 1.0, summing to 3, so the newest sample makes up a third
        // of panVel.
        panVelQueue.Enqueue(vel);

        // keep size
        if (panVelQueue.Count > panVelocityQueueSize)
        {
            panVelQueue.Dequeue();
        }

        // average out
        Vector2 vTotal = Vector2.zero;
        float weight = 0;
        int idx = 0;
        foreach (Vector2 v in panVelQueue)
        {
            float w = ((float)(++idx)) / panVelocityQueueSize;
            vTotal += v * w;
            weight += w;
        }

        // set
        panVel = vTotal / weight;
    }

    private void ClearPanVel()
    {
        if (panVelQueue.Count == 0)
        {
            return;
        }

        panVelQueue.Clear();
    }

    private void OnDrawGizmos()
    {
        if (!panningEnabled)
        {
            return;
        }

        // lazy
        if (myCamera == null)
        {
            myCamera = GetComponent<Camera>();
        }

        // player box
        Vector3 centerPos = new Vector3((xRange.x + xRange.y) / 2, (yRange.x + yRange.y) / 2, 0);

        Gizmos.color = Color.blue;
        Vector3 planeSize = new Vector3(xRange.y - xRange.x, yRange.y - yRange.x, 0);
        Gizmos.DrawWireCube(camOrigin + centerPos, planeSize);

        // camera box
        Vector3 cameraCenterPos = new Vector3((minX + maxX) / 2, (yRange.x + yRange.y) / 2, 0);

        Gizmos.color = new Color(0.5f, 0.5f, 1f);
        Vector3 cameraPlaneSize = new Vector3(maxX - minX, yRange.y - yRange.x, 0);
        Gizmos.DrawWireCube(camOrigin + cameraCenterPos, cameraPlaneSize);

        // camera viewport
        Vector2 worldSize = Utilities.ScreenSizeWorld(myCamera, Mathf.Abs(myCamera.transform.position.z));

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(camOrigin + camOffset, worldSize);

        Gizmos.color = Color.black;
        Gizmos.DrawWireCube(camOrigin + marginOffset, worldSize);

        Gizmos.color = new Color(1.0f, 0.5f, 0);
        Gizmos.DrawWireCube(camOrigin + smoothOffset, worldSize);

        // hud margins (springback)
        Vector2 hudMargins = new Vector2(panSpringHMargin * worldSize.y, panSpringVMargin * worldSize.y);
        Vector3 borderSize = planeSize - (Vector3)(hudMargins * 2);

        Gizmos.color = Color.gray;
        Gizmos.DrawWireCube(camOrigin + centerPos, borderSize);

        // draw touches
        if (originTouches != null && originTouches.Length >= 2) {
            Gizmos.color = Color.green;

            Gizmos.DrawWireSphere(Camera.main.ScreenToWorldPoint(new Vector3(originTouches[0].x, originTouches[0].y, Camera.main.nearClipPlane)), 0.1f);
            Gizmos.DrawWireSphere(Camera.main.ScreenToWorldPoint(new Vector3(originTouches[1].x, originTouches[1].y, Camera.main.nearClipPlane)), 0.1f);
        }

        // current
        if (curTouches != null && curTouches.Length >= 2)
        {
            Gizmos.color = Color.yellow;

            Gizmos.DrawWireSphere(Camera.main.ScreenToWorldPoint(new Vector3(curTouches[0].x, curTouches[0].y, Camera.main.nearClipPlane)), 0.1f);
            Gizmos.DrawWireSphere(Camera.main.ScreenToWorldPoint(new Vector3(curTouches[1].x, curTouches[1].y, Camera.main.nearClipPlane)), 0.1f);
        }

        // velocity
        Gizmos.color = Color.cyan;
        Vector3 borderViewportCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, Camera.main.nearClipPlane));
        Gizmos.DrawLine(borderViewportCenter, borderViewportCenter + new Vector3(panVel.x * worldSize.y, panVel.y * worldSize.y));

        // fov (vertical FOV drawn as radius)
        float sphereScale = 0.1f;
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(borderViewportCenter, myCamera.fieldOfView * sphereScale);

        // fov springback zones
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(borderViewportCenter, maxFOV * zoomSpringMarginMax * sphereScale);
        Gizmos.DrawWireSphere(borderViewportCenter, minFOV * zoomSpringMarginMin * sphereScale);

        // fov hard zones
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(borderViewportCenter, minFOV * sphereScale);
        Gizmos.DrawWireSphere(borderViewportCenter, maxFOV * sphereScale);
    }

    /// <summary>
    /// Soft resistance: pct - pct^2/2 rises with slope 1 at zero and flattens out at overhang =
    /// max. There it returns max/2. For example, max 2 and overhang 1 return 0.75.
    /// </summary>
    private float MarginEase(float overhang, float max)
    {
        float pct = overhang / max;
        float diffPct = pct - (pct * pct) / 2;
        return diffPct * max;
    }

}
