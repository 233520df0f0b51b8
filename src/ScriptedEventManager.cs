/*
 * Plays back a timed list of scripted events in play mode. Each frame Update runs, once, every
 * event whose delayTime plus eventStartDelay has passed; each event changes the player, creatures,
 * weather, camera, recording or time scale. When scripted events are active, Awake and Start put
 * the game into a quick-start capture state with a set time of day and weather. Camera tweens
 * write camFov and slow-motion tweens write newTimeScale, and LateUpdate applies both every frame.
 * Ticking saveEvents in the inspector writes the event list to XML.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System.Xml.Serialization;





/// <summary>
/// Runs in edit mode too, so the saveEvents toggle works outside play mode; the gameplay branches
/// check Application.isPlaying.
/// </summary>
[ExecuteInEditMode]
public class ScriptedEventManager : Singleton<ScriptedEventManager>
{
    /// <summary>
    /// When false, Awake and Start skip their setup and Update runs no events, but saveEvents still
    /// works.
    /// </summary>
    public bool scriptedEventsActive;
    [Time]
    public float startTime;
    public LightingManager.Hemisphere startHemisphere;
    public float clockSpeed;
    [Weather]
    public int startWeather;
    [Range(0, 1)]
    public float startWeatherStrength;
    /// <summary>
    /// Added to every event's delayTime, both when deciding whether it fires and when computing
    /// maxTime.
    /// </summary>
    public float eventStartDelay;
    /// <summary>
    /// Field of view that LateUpdate forces onto the main camera while events are active; Awake
    /// copies it from the camera and CameraTrack tweens change it through UpdateFov.
    /// </summary>
    float camFov;
    /// <summary>
    /// Time scale that LateUpdate hands to timeRequest; Awake copies Time.timeScale and SlowMotion
    /// tweens change it through UpdateTimeScale.
    /// </summary>
    public float newTimeScale;
    /// <summary>
    /// Inspector button: Update sets it back to false and serializes scriptedEvents to XML.
    /// </summary>
    [Button]
    public bool saveEvents;
    [ArrayAttribute(ArrayOption.DefaultDrawer)]
    public ScriptedEvent[] scriptedEvents;
    public CustomSequence scriptedEventSequence;
    public bool previewSequence, previewEveryFrame;
    /// <summary>
    /// Latest trigger time, used only by the progress log; delays 2 and 10 with eventStartDelay 3
    /// give 13.
    /// </summary>
    float maxTime;
    /// <summary>
    /// Created in Start from TimeManager; LateUpdate sets its scale.
    /// </summary>
    TimeManager.TimeRequest timeRequest;
    /// <summary>
    /// One timed action; type picks which fields Execute reads, and each ShowIfEnum lists the
    /// numeric type values that show that field in the inspector.
    /// </summary>
    [Serializable]
    [XmlRootAttribute("ScriptedEvent")]
    public class ScriptedEvent
    {
        /// <summary>
        /// The values are written out because the ShowIfEnum attributes refer to them by number, so
        /// renumbering would show the wrong fields.
        /// </summary>
        public enum Type
        {
            PlayerStart = 0,
            PlayerJump = 1,
            LlamaStart = 2,
            ElderStart = 3,
            WeatherChange = 4,
            CameraTrack = 5,
            LightningStrike = 6,
            CameraPan = 7,
            Record = 8,
            MoveBird = 9,
            SlowMotion = 10,
            BirdReturn = 11,
            BirdFlutter = 12,
        }
        public string name;
        /// <summary>
        /// Set as Execute starts, so Update fires each event only once per play session.
        /// </summary>
        public bool executed;
        /// <summary>
        /// Seconds of Time.time, plus eventStartDelay, that must be strictly exceeded before the
        /// event fires.
        /// </summary>
        public float delayTime;
        public Type type;
        // Player
        [ShowIfEnum("type", 0, 2, 3, 9)]
        public Vector3 startPosition;
        [ShowIfEnum("type", 0, 2, 3)]
        public float startCustomSpeed;
        // Llama && Elder
        [ShowIfEnum("type", 2, 3)]
        public bool spawnNew;
        [ShowIfEnumAndBool("type", 2, 3, "spawnNew", true)]
        public int spawnCount;
        // Bird
        [ShowIfEnum("type", 9, 11, 12)]
        [XmlIgnore]
        public Birds bird;
        [ShowIfEnum("type", 11)]
        public float returnTime;
        [ShowIfEnum("type", 12)]
        public float flutterTimer;
        // Player
        [ShowIfEnum("type", 0)]
        public Vector3 startVelocity;
        [ShowIfEnum("type", 0)]
        public float startRotation;
        [ShowIfEnum("type", 0)]
        public Player.PlayerState startState;
        [ShowIfEnum("type", 0)]
        public float scarfLength;
        [ShowIfEnum("type", 0)]
        public int boostLevel;
        // Jump
        [ShowIfEnum("type", 1)]
        public float jumpHoldTime;
        // Llama && Elder
        [ShowIfEnum("type", 2)]
        public bool randomInit;
        // Weather
        [ShowIfEnum("type", 4)]
        public int newWeather;
        [ShowIfEnum("type", 4)]
        public float newStrength;
        [ShowIfEnum("type", 4)]
        public float changeSpeed;
        [ShowIfEnum("type", 4)]
        public bool allowLightning;
        // Camera
        [ShowIfEnum("type", 5)]
        public bool trackPlayer;
        [ShowIfEnum("type", 5)]
        public bool backgroundFollow;
        [ShowIfEnum("type", 5)]
        public Vector3 targetPosition;
        [ShowIfEnum("type", 5)]
        public Vector3 targetRotation;
        [ShowIfEnum("type", 5)]
        public float targetFov;
        [ShowIfEnum("type", 5, 10)]
        public float animationTime;
        [ShowIfEnum("type", 5)]
        public float animationTimeX;
        [ShowIfEnum("type", 5)]
        public float animationTimeY;
        [ShowIfEnum("type", 5)]
        public float animationTimeRotationX;
        [ShowIfEnum("type", 5)]
        public float animationTimeRotationY;
        [ShowIfEnum("type", 5)]
        public LeanTweenType easeTypeX;
        [ShowIfEnum("type", 5)]
        public LeanTweenType easeTypeY;
        [ShowIfEnum("type", 5)]
        public LeanTweenType easeTypeRotateX;
        [ShowIfEnum("type", 5)]
        public LeanTweenType easeTypeRotateY;
        /// <summary>
        /// Pre-placed llamas that LlamaStart activates when spawnNew is false; every entry must be
        /// set.
        /// </summary>
        [XmlIgnore]
        public Llamas[] llamas;
        [XmlIgnore]
        public Elder[] elders;
        // Recording
        [ShowIfEnum("type", 8)]
        public bool record;
        /// <summary>
        /// Copied into ScreenshotMovie together with recordAA and sizeMultiplier when a Record
        /// event runs.
        /// </summary>
        [ShowIfEnum("type", 8)]
        public int frameRate = 30;
        [ShowIfEnum("type", 8)]
        public int recordAA = 8;
        [ShowIfEnum("type", 8)]
        public int sizeMultiplier = 1;
        // Timescale
        [ShowIfEnum("type", 10)]
        public float targetTimeScale;
        [ShowIfEnum("type", 10)]
        public LeanTweenType timeEaseType;
        /// <summary>
        /// Marks the event executed, then branches on type and reaches the game through singletons.
        /// Types 11 and 12 change nothing here. Tweens started here target this manager's fields
        /// rather than the camera or Time directly.
        /// </summary>
        public void Execute()
        {
            executed = true;
            if (type == Type.PlayerStart)
            {
                Player player = Singleton<Player>.Instance;
                player.transform.position = startPosition;
                // The player turns about the z axis, so startRotation is an angle in degrees in
                // the 2D plane.
                player.thisTrans.rotation = Quaternion.AngleAxis(startRotation, Vector3.forward);
                player.GetComponent<Rigidbody2D>().velocity = startVelocity;
                player.snowboard.playerSpeed = startCustomSpeed;
                // Kept in step with the transform so the player's tracked position matches where
                // it was placed.
                player.currentPosition = startPosition;
                // State is set after position and velocity, once the player has been placed.
                player.snowboard.ChangePlayerState(startState);
                player.snowboard.currentBoostLevel = boostLevel;
            }
            else if (type == Type.PlayerJump)
            {
                // The event class is not a MonoBehaviour, so the coroutine is started on the
                // manager instance.
                Singleton<ScriptedEventManager>.Instance.StartCoroutine(Singleton<ScriptedEventManager>.Instance.Jump(jumpHoldTime));
            }
            else if (type == Type.ElderStart)
            {
                if (spawnNew)
                {
                }
                else
                {
                    // Each listed elder is switched on, set to chasing and given startCustomSpeed.
                    for (int i = 0; i < elders.Length; ++i)
                    {
                        elders[i].gameObject.SetActive(true);
                        elders[i].ChangeState(Elder.State.chasing);
                        elders[i].elderSpeed = startCustomSpeed;
                    }
                }
            }
            else if (type == Type.LlamaStart)
            {
                if (spawnNew)
                {
                }
                else
                {
                    // Each listed llama is switched on and put straight into the Spooked state.
                    for (int i = 0; i < llamas.Length; ++i)
                    {
                        llamas[i].gameObject.SetActive(true);
                        llamas[i].ChangeState(Llamas.State.Spooked, true);
                    }
                }
            }
            else if (type == Type.WeatherChange)
            {
                // Turns automatic weather back on, with weatherTimer reset to 0 and
                // nextWeatherTime set to 100000, and switches to newWeather at newStrength,
                // blending at changeSpeed.
                Singleton<LightingManager>.Instance.autoWeather = true;
                Singleton<LightingManager>.Instance.weatherLerpSpeed = changeSpeed;
                Singleton<LightingManager>.Instance.weatherTimer = 0;
                Singleton<LightingManager>.Instance.nextWeatherTime = 100000;
                Singleton<LightingManager>.Instance.currentWeatherIndex = newWeather;
                Singleton<LightingManager>.Instance.currentWeatherStrength = newStrength;
                // newWeather indexes weatherSystems, so it must lie inside that array.
                Singleton<LightingManager>.Instance.weatherSystems[newWeather].hasLightningStorm = allowLightning;
            }
            else if (type == Type.LightningStrike)
            {
                Singleton<LightingManager>.Instance.LightningStrike();
            }
            else if (type == Type.CameraTrack)
            {
                // Both objects are found by name on every CameraTrack event, so scenes must
                // contain "Background" and "Tracking Sphere".
                Follow background = GameObject.Find("Background").GetComponent<Follow>();
                Transform camTrack = GameObject.Find("Tracking Sphere").transform;
                background.enabled = backgroundFollow;
                // X and Y position and X and Y rotation each tween with their own duration and
                // ease; Z is left unchanged.
                LeanTween.moveX(camTrack.gameObject, targetPosition.x, animationTimeX).setEase(easeTypeX);
                LeanTween.moveY(camTrack.gameObject, targetPosition.y, animationTimeY).setEase(easeTypeY);
                LeanTween.rotateX(Camera.main.gameObject, targetRotation.x, animationTimeRotationX).setEase(easeTypeRotateX);
                LeanTween.rotateY(Camera.main.gameObject, targetRotation.y, animationTimeRotationY).setEase(easeTypeRotateY);
                // The tween feeds UpdateFov, not the camera, because LateUpdate overwrites
                // fieldOfView with camFov every frame.
                LeanTween.value(Singleton<ScriptedEventManager>.Instance.gameObject, Singleton<ScriptedEventManager>.Instance.UpdateFov, Camera.main.fieldOfView, targetFov, animationTime).setEase(LeanTweenType.linear);
            }
            else if (type == Type.Record)
            {
                Singleton<ScreenshotMovie>.Instance.sizeMultiplier = sizeMultiplier;
                Singleton<ScreenshotMovie>.Instance.frameRate = frameRate;
                Singleton<ScreenshotMovie>.Instance.recordAA = recordAA;
                // The record flag both enables the ScreenshotMovie component and sets its
                // autoCapture.
                Singleton<ScreenshotMovie>.Instance.enabled = record;
                Singleton<ScreenshotMovie>.Instance.autoCapture = record;
            }
            else if (type == Type.MoveBird)
            {
                // The bird is placed at startPosition first, so FlyHome starts from there.
                bird.transform.position = startPosition;
                bird.FlyHome();
            }
            else if (type == Type.BirdReturn || type == Type.BirdFlutter)
            {
            }
            else if (type == Type.SlowMotion)
            {
                // Tweens from the current Time.timeScale to targetTimeScale over animationTime;
                // the value reaches the game through newTimeScale and timeRequest in LateUpdate.
                LeanTween.value(Singleton<ScriptedEventManager>.Instance.gameObject, Singleton<ScriptedEventManager>.Instance.UpdateTimeScale, Time.timeScale, targetTimeScale, animationTime).setEase(timeEaseType);
            }
        }
    }
    /// <summary>
    /// The quick-start flags are set only in active play mode, but the FOV and time-scale defaults
    /// are always cached so LateUpdate has starting values.
    /// </summary>
    void Awake()
    {
        if (scriptedEventsActive && Application.isPlaying)
        {
            Singleton<AudioManager>.Instance.musicStarted = true;
            Singleton<GameStateManager>.Instance.quickStart = true;
        }
        camFov = Camera.main.fieldOfView;
        newTimeScale = Time.timeScale;
    }
    void Start()
    {
        // The time request is made even when events are inactive.
        timeRequest = Singleton<TimeManager>.Instance.MakeRequest(gameObject);
        if (scriptedEventsActive && Application.isPlaying)
        {
            // The player is parked 1000 units up until a PlayerStart event places it.
            Singleton<Player>.Instance.transform.position = Vector3.up * 1000;
            Singleton<LightingManager>.Instance.hemisphere = startHemisphere;
            Singleton<LightingManager>.Instance.currentTime = startTime;
            Singleton<LightingManager>.Instance.clockSpeed = clockSpeed;
            Singleton<LightingManager>.Instance.autoWeather = false;
            // Weather 0 gets strength 1, startWeather gets startWeatherStrength and the rest get
            // 0, with lightning off on all; if startWeather is 0, index 0 still gets 1 because
            // that check comes first.
            for (int i = 0; i < Singleton<LightingManager>.Instance.weatherSystems.Length; ++i)
            {
                if (i == 0)
                    Singleton<LightingManager>.Instance.weatherSystems[i].strength = 1;
                else if (i == startWeather)
                    Singleton<LightingManager>.Instance.weatherSystems[i].strength = startWeatherStrength;
                else
                    Singleton<LightingManager>.Instance.weatherSystems[i].strength = 0;
                Singleton<LightingManager>.Instance.weatherSystems[i].hasLightningStorm = false;
            }
            Singleton<GameStateManager>.Instance.Init();
            // The game goes to TitleScreen before Capture, in that order.
            Singleton<GameStateManager>.Instance.ChangeGameState(GameState.TitleScreen);
            Singleton<GameStateManager>.Instance.ChangeGameState(GameState.Capture);
            Camera.main.GetComponent<CameraScript>().TrackPlayer(false, 0, 0);
            Singleton<GraphicsManager>.Instance.SetTextureResolution(GraphicsManager.ResolutionMode.UD);
        }
        // maxTime is computed in every mode, including when events are inactive.
        for (int i = 0; i < scriptedEvents.Length; ++i)
        {
            maxTime = Mathf.Max(maxTime, scriptedEvents[i].delayTime+eventStartDelay);
        }
    }

    void Update()
    {
        if (saveEvents)
        {
            saveEvents = false;
            Utilities.SerializeToXML(scriptedEvents);
        }
        if (scriptedEventsActive)
        {
            if (!Application.isPlaying)
            {
                if (previewSequence || previewEveryFrame)
                {
                    previewSequence = false;
                }
            }
            if (Application.isPlaying)
            {
                Singleton<LightingManager>.Instance.CalculateLighting(true);
                for (int i = 0; i < scriptedEvents.Length; ++i)
                {
                    // Every event is checked every frame in array order, so several can fire in
                    // one frame; delayTime 5 with eventStartDelay 2 fires on the first frame where
                    // Time.time is above 7.
                    if (!scriptedEvents[i].executed && Time.time > scriptedEvents[i].delayTime + eventStartDelay)
                    {
                        scriptedEvents[i].Execute();
                    }
                }
                // The percentage keeps rising past 100 after the last event's time.
                Debug.Log("Scripted event progress: " + (int)Time.time + " - " + (int)((Time.time/maxTime)*100) + "%");
            }
        }
    }

    /// <summary>
    /// Runs after Update and the tweens, so these values win over any other field-of-view or
    /// time-scale writes made earlier in the frame.
    /// </summary>
    void LateUpdate()
    {
        if (scriptedEventsActive && Application.isPlaying)
        {
            Camera.main.fieldOfView = camFov;
            timeRequest.scale = newTimeScale;
        }
    }

    void UpdateFov(float value)
    {
        camFov = value;
    }
    void UpdateTimeScale(float value)
    {
        newTimeScale = value;
    }

    /// <summary>
    /// Counts time down by Time.deltaTime, yielding one frame per step, until it reaches zero or
    /// below.
    /// </summary>
    IEnumerator Jump(float time)
    {
        while (time>0)
        {
            time -= Time.deltaTime;
            yield return null;
        }
    }
}
