/*
 * A keyboard-driven camera tool for capturing gameplay footage. LateUpdate reads hotkeys every
 * frame: R records while held, O takes a screenshot, C toggles capture mode, and U or Y turns it
 * on. In capture mode CaptureUpdate moves a free camera from panStart with eased arrow-key input
 * and changes field of view and time scale. While T, Y or U is held it sweeps the camera toward
 * panStart plus panningDistance, optionally blending rain and snow. On release it restores the
 * saved player, time of day, weather and the pooled items that were active when the pan began, so
 * the same pan can be taken again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class VideoCaptureManager : Singleton<VideoCaptureManager>
{
    public bool captureModeEnabled;
    public bool enableScoutMode;
    public float scoutFOV;
    public Vector3 scoutOffset;
    public float manualTrackingSpeed;
    public float manualZoomSpeed;
    public float shiftSpeedModifier;

    public Vector3 panningStartOffset;
    public Vector3 panningDistance;
    public float panningSpeed;
    public float panningTimescale;
    public float panningFOV;
    /// <summary>
    /// Lerp factor of the current pan, reset to 0 when a pan key goes down; Vector3.Lerp clamps it,
    /// so the camera stops at the end of panningDistance.
    /// </summary>
    float panningTimer;
    /// <summary>
    /// Camera position in capture mode: the base for manual moves and the start of each pan.
    /// </summary>
    Vector3 panStart;
    /// <summary>
    /// Once true, starting a pan keeps the hand-placed panStart and FOV instead of jumping to the
    /// player offset and panningFOV.
    /// </summary>
    bool panInit;

    /// <summary>
    /// Extra factor on pan speed, used only while T is held.
    /// </summary>
    public float recordTimeMultiplier;

    float currentCaptureFOV;
    float currentCaptureTimescale;
    /// <summary>
    /// Time of day saved when a pan starts and put back on release.
    /// </summary>
    float startTime;

    public bool animateWeather;
    public float targetRain, targetSnow;
    public float maxRain, maxSnow;
    /// <summary>
    /// Strengths of weatherSystems[1] and [2] saved when a pan starts and restored on release.
    /// </summary>
    float startRain, startSnow;

    Camera mainCam;
    Transform camTrans;
    GameObject playerObj;
    Transform playerTrans;
    Player playerScript;
    ScreenshotMovie captureScript;

    // save player state
    public Vector3 playerStartPos;
    public Vector3 playerStartVelocity;
    public float playerStartSpeed;
    Quaternion playerStartRotation;
    /// <summary>
    /// Per-axis eased input, kept within about -1 to 1; it ramps while an arrow is held and decays
    /// toward 0 when released.
    /// </summary>
    Vector3 panEase;

    // active items state
    [Serializable]
    public class ActiveItems
    {
        public GameObject obj;
        public Transform trans;
        public Vector3 pos;
        public Quaternion rot;
    }
    public List<ActiveItems> activeItems = new List<ActiveItems>();

    /// <summary>
    /// Needs Camera.main to carry a ScreenshotMovie and the Player singleton to exist.
    /// </summary>
    void Start()
    {
        mainCam = Camera.main;
        camTrans = mainCam.transform;
        captureScript = mainCam.gameObject.GetComponent<ScreenshotMovie>();
        playerObj = Singleton<Player>.Instance.gameObject;
        playerTrans = playerObj.transform;
        playerScript = playerObj.GetComponent<Player>();
    }

    void LateUpdate()
    {
        if(Input.GetKeyDown("r"))
        {
            captureScript.enabled = true;
        }
        if(Input.GetKeyUp("r"))
        {
            captureScript.enabled = false;
        }
        if(Input.GetKeyDown("o"))
        {
            // In capture mode O also restores the player state in the same frame.
            captureScript.ScreenShot();
        }

        if(Input.GetKeyDown("c"))
        {
            ToggleCaptureMode();
            // Entering with C sets panInit, so the first pan starts from the current camera
            // position; entering with U or Y does not, so that pan begins at the player offset.
            if(captureModeEnabled==true)
                panInit = true;
        }
        if (!captureModeEnabled)
        {
            // The same key press then reaches CaptureUpdate as a key-down and starts a pan at
            // once.
            if (Input.GetKeyDown("u") || Input.GetKeyDown("y"))
                SetCaptureMode(true);
        }

        if(enableScoutMode)
        {
            // Applied before CaptureUpdate, which can then overwrite the position and FOV.
            mainCam.fieldOfView = scoutFOV;
            camTrans.position = playerTrans.position + scoutOffset;
        }

        if (captureModeEnabled)
            CaptureUpdate();

        if(Input.GetKey("r") )
        {
            captureScript.Capture();
        }
    }

    void ToggleCaptureMode()
    {
        captureModeEnabled = !captureModeEnabled;
        SetCaptureMode(captureModeEnabled);
    }

    /// <summary>
    /// Turning on stops game over, saves the player and starts the free camera from the current
    /// camera position and FOV; turning off clears panInit.
    /// </summary>
    void SetCaptureMode(bool enable)
    {
        captureModeEnabled = enable;
        if (enable)
        {
            Singleton<DebugManager>.Instance.disableGameOver = true;
            SavePlayerState();
            panStart = camTrans.position;
            currentCaptureFOV = mainCam.fieldOfView;
        }
        else
        {
            panInit = false;
        }
    }

    void CaptureUpdate()
    {
        if (Input.GetKeyDown("t"))
        {
            captureScript.enabled = true;
        }
        if (Input.GetKeyUp("t"))
        {
            captureScript.enabled = false;
        }

        // Holding Left Shift multiplies move speed by shiftSpeedModifier.
        float moveSpeed = manualTrackingSpeed * (Input.GetKey(KeyCode.LeftShift) ? shiftSpeedModifier : 1);
        if (Input.GetKey(KeyCode.UpArrow) && panEase.y < 1)
        {
            // Steps use Time.fixedDeltaTime, a fixed amount per rendered frame; at 0.02 full ease
            // takes 50 frames.
            panEase.y += Time.fixedDeltaTime;
        }
        else if (Input.GetKey(KeyCode.DownArrow) && panEase.y > -1)
        {
            panEase.y -= Time.fixedDeltaTime;
        }
        if (!Input.GetKey(KeyCode.DownArrow) && !Input.GetKey(KeyCode.UpArrow))
            panEase.y = Mathf.Lerp(panEase.y, 0, Time.fixedDeltaTime * 3);
        if (Input.GetKey(KeyCode.RightArrow) && panEase.x < 1)
        {
            panEase.x += Time.fixedDeltaTime;
        }
        else if (Input.GetKey(KeyCode.LeftArrow) && panEase.x > -1)
        {
            panEase.x -= Time.fixedDeltaTime;
        }
        if (!Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow))
            panEase.x = Mathf.Lerp(panEase.x, 0, Time.fixedDeltaTime * 3);
        panStart += panEase * moveSpeed * Time.fixedDeltaTime;
        if (Input.GetKey(KeyCode.RightBracket))
        {
            // Square brackets move the camera along Z.
            panStart += Vector3.forward * moveSpeed * Time.fixedDeltaTime;
        }
        if (Input.GetKey(KeyCode.LeftBracket))
        {
            panStart -= Vector3.forward * moveSpeed * Time.fixedDeltaTime;
        }

        if (Input.GetKey(KeyCode.Equals))
        {
            // Equals narrows the field of view (zooms in) and Minus widens it.
            currentCaptureFOV -= manualZoomSpeed*Time.fixedDeltaTime;
        }
        if (Input.GetKey(KeyCode.Minus))
        {
            currentCaptureFOV += manualZoomSpeed * Time.fixedDeltaTime;
        }
        if(Input.GetKeyDown("p"))
        {
            // P shows or hides the player object.
            playerObj.SetActive(!playerObj.activeSelf);
        }
        if (Input.GetKeyDown("i"))
        {
            SavePlayerState();
        }
        if (Input.GetKeyDown("o"))
        {
            RestorePlayerState();
        }
        if (Input.GetKey(KeyCode.Comma))
        {
            // Comma and Period lower and raise Time.timeScale by 10 × fixedDeltaTime per frame.
            Time.timeScale -=  10 * Time.fixedDeltaTime;
        }
        if (Input.GetKey(KeyCode.Period))
        {
            Time.timeScale +=  10 * Time.fixedDeltaTime;
        }
        if (Input.GetKeyDown("t") || Input.GetKeyDown("y") || Input.GetKeyDown("u"))
        {
            // The first pan after entering without panInit jumps to the player offset and
            // panningFOV; later pans reuse the current panStart.
            if (!panInit)
            {
                panInit = true;
                currentCaptureFOV = panningFOV;
                panStart = playerTrans.position + panningStartOffset;
            }
            panningTimer = 0;
            startTime = Singleton<LightingManager>.Instance.currentTime;
            startSnow = Singleton<LightingManager>.Instance.weatherSystems[2].strength;
            startRain = Singleton<LightingManager>.Instance.weatherSystems[1].strength;

            // cache active pool objects
            activeItems.Clear();
            // Only pooled instances active at this moment are recorded for reset.
            foreach(ItemPoolManager.ItemPool pool in Singleton<ItemPoolManager>.Instance.itemPools)
            {
                foreach(GameObject g in pool.instances)
                {
                    if(g.activeSelf)
                    {
                        ActiveItems a = new ActiveItems();
                        a.obj = g;
                        a.trans = g.transform;
                        a.pos = g.transform.position;
                        a.rot = g.transform.rotation;
                        activeItems.Add(a);
                    }
                }
            }
        }
        if (Input.GetKey("t") || Input.GetKey("y") || Input.GetKey("u"))
        {
            float speedMultiplier = 1;
            // U is checked first, so holding U with T keeps the multiplier at 1.
            if(Input.GetKey("u"))
            {
            }
            else if(Input.GetKey("t"))
            {
                speedMultiplier = recordTimeMultiplier;
            }
            else if(Input.GetKey("y"))
            {
            }
            // The camera follows the pan while any pan key is held.
            camTrans.position = Vector3.Lerp(panStart, panStart + panningDistance, panningTimer);
            if (animateWeather)
            {
                // Example: startSnow 0.2, targetSnow 1, maxSnow 0.6 at panningTimer 0.5 gives a
                // lerp of 0.6, which the clamp keeps at 0.6.
                Singleton<LightingManager>.Instance.weatherSystems[2].strength = Mathf.Clamp(Mathf.Lerp(startSnow, targetSnow, panningTimer), 0, maxSnow);
                Singleton<LightingManager>.Instance.weatherSystems[1].strength = Mathf.Clamp(Mathf.Lerp(startRain, targetRain, panningTimer), 0, maxRain);
            }
            // Dividing the scaled deltaTime by timeScale gives real elapsed time, so slow motion
            // does not slow the pan; panningSpeed 0.1 crosses the distance in 10 real seconds.
            panningTimer += (Time.deltaTime / Time.timeScale) * (panningSpeed*speedMultiplier);
        }
        else
        {
            // With no pan key held the camera sits at panStart.
            camTrans.position = panStart;
        }
        if (Input.GetKeyUp("t") || Input.GetKeyUp("y") || Input.GetKeyUp("u"))
        {
            RestorePlayerState();
            Singleton<LightingManager>.Instance.currentTime = startTime;
            Singleton<LightingManager>.Instance.weatherSystems[2].strength = startSnow;
            Singleton<LightingManager>.Instance.weatherSystems[1].strength = startRain;

            // Stop, Clear then Play removes the rain and snow particles emitted during the pan.
            Singleton<LightingManager>.Instance.weatherSystems[2].weatherGrid.Stop();
            Singleton<LightingManager>.Instance.weatherSystems[1].weatherGrid.Stop();
            Singleton<LightingManager>.Instance.weatherSystems[2].weatherGrid.Clear();
            Singleton<LightingManager>.Instance.weatherSystems[1].weatherGrid.Clear();
            Singleton<LightingManager>.Instance.weatherSystems[2].weatherGrid.Play();
            Singleton<LightingManager>.Instance.weatherSystems[1].weatherGrid.Play();

            // reset active items 
            foreach (ActiveItems a in activeItems)
            {
                // Only llamas, collectables, birds and flags are reset, each switched off, moved
                // back and switched on again.
                bool reactivate = false;
                if(
                    a.obj.GetComponent<Llamas>() != null
                || a.obj.GetComponent<Collectable>() != null
                || a.obj.GetComponent<Birds>() != null
                || a.obj.GetComponent<Flag>() != null
                )
                {
                    reactivate = true;
                }

                if(reactivate)
                {
                    a.obj.SetActive(false);
                    a.trans.position = a.pos;
                    a.trans.rotation = a.rot;
                    a.obj.SetActive(true);
                }
            }
        }
        // Capture mode sets the field of view every frame, overriding other writes made earlier.
        mainCam.fieldOfView = currentCaptureFOV;

        if (Input.GetKey("t"))
        {
            captureScript.Capture();
        }
    }

    void SavePlayerState()
    {
        playerStartPos = playerTrans.position;
        playerStartRotation = playerScript.thisTrans.rotation;
        playerStartVelocity = playerScript.GetComponent<Rigidbody2D>().velocity;
        playerStartSpeed = playerScript.snowboard.playerSpeed;
    }

    void RestorePlayerState()
    {
        playerTrans.position = playerStartPos;
        playerScript.thisTrans.rotation = playerStartRotation;
        playerScript.GetComponent<Rigidbody2D>().velocity = playerStartVelocity;
        playerScript.snowboard.playerSpeed = playerStartSpeed;
        playerScript.currentPosition = playerStartPos;
        // The restored player is always put in the boarding state.
        playerScript.currentPlayerState = Player.PlayerState.boarding;
    }











}
