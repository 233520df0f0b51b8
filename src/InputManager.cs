/*
 * Reads keyboard, mouse, touch and the active InControl device every frame and turns them into
 * game actions: pause and resume, page flips in menus, the wingsuit toggle, back navigation by
 * game state, the exit dialog, and jump press, hold and release sent to Player. It subscribes to
 * InControl device events, and when the active device changes it starts a coroutine that switches
 * UICamera's input scheme. In the Controller scheme, ControllerInput is installed as
 * UICamera.onCustomInput and turns Action1 and the D-pad into touches and OnNavigate messages on
 * the hovered UI object. activeDevice falls back to a placeholder device, so button reads need no
 * null checks.
 */
using UnityEngine;
using InControl;
using System.Collections.Generic;
using System.Collections;

public class InputManager : Singleton<InputManager>
{
    public enum InputType
    {
        Touch,
        SiriRemote,
        Controller
    }

    public bool debugLogButtonPresses;
    /// <summary>
    /// Updated only by ChangeInputType after its wait for UICamera.eventHandler, so it can lag
    /// behind a device change by a few frames.
    /// </summary>
    public InputType currentInputType = InputType.Touch;
    private static InputDevice _activeDevice;

    private static float timeSinceNavigate = 0f;

    public static bool  touching = false;
    public static Vector2 touchPosition;
    public static Vector2 touchStart;
    public static Vector2 touchCenter;
    public static Vector2 touchDelta;
    static Vector2 absoluteTouchDistance;
    static Vector2 centeredTouchDistance;
    static Vector2 scaledTouchDistance;

    public bool CommandPressedOnAndroid { get; private set; }
    
    /// <summary>
    /// The getter returns nullDevice while no device has been assigned, so code such as
    /// activeDevice.Action1.IsPressed can run before any device event arrives.
    /// </summary>
    public static InputDevice activeDevice
    {
        get
        {
            if (_activeDevice != null)
            {
                return _activeDevice;
            }
            return nullDevice;
        }
        set
        {
            _activeDevice = value;
        }
    }

    public string onNavigateSound = "UI Tap";
    public string onBackSound = "UI Back";

    [Header("Apple TV Parallax")]
    public float buttonParallaxScale = 15f;
    public float buttonParallaxSpeedActive = 30f;
    public float buttonParallaxSpeedPassive = 2f;
    public MinMaxFloat navigateDeltaRange = new MinMaxFloat();
    /// <summary>
    /// Only .min is read in the code shown; buttonParallax divides the scaled touch distance by it.
    /// </summary>
    public MinMaxFloat nagivateThreshold = new MinMaxFloat(0.4f, 0.2f);
    public float minimumNavigationTime = 0.1f;

    /// <summary>
    /// Placeholder returned by activeDevice when none is set; OnActiveDeviceChanged compares
    /// against it by reference.
    /// </summary>
    static InputDevice nullDevice = new InputDevice("null");

	public static bool siriRemoveNavigationEnabled = true;

    /// <summary>
    /// Each axis of scaledTouchDistance is divided by nagivateThreshold.min, clamped to [-1, 1] and
    /// multiplied by buttonParallaxScale; touch y tilts around x and negated touch x tilts around
    /// y. With min 0.2, y 0.1 and scale 15: 0.1 / 0.2 = 0.5, giving 7.5 degrees about x.
    /// </summary>
    public static Quaternion buttonParallax
    {
        get
        {
            return Quaternion.Euler(new Vector3(
                (Mathf.Clamp(scaledTouchDistance.y / Singleton<InputManager>.Instance.nagivateThreshold.min, -1f, 1f)) * Singleton<InputManager>.Instance.buttonParallaxScale,
                -Mathf.Clamp(scaledTouchDistance.x / Singleton<InputManager>.Instance.nagivateThreshold.min, -1f, 1f) * Singleton<InputManager>.Instance.buttonParallaxScale,
                0f
            ));
        }
    }

    public bool anyInput
    {
        get
        {
            return Input.anyKey || activeDevice.AnyButton.IsPressed;
        }
    }

    public bool getJumpButton
    {
        get
        {
            // Jump is suppressed while time is stopped, outside Gameplay, while a popup is shown,
            // or while the tutorial blocks jumping, unless the player is boarding.
            if (Time.timeScale <= 0 || GameStateManager.currentGameState != GameState.Gameplay || (Singleton<TutorialManager>.Instance.preventJump && Singleton<Player>.Instance.currentPlayerState != Player.PlayerState.boarding) || Singleton<PopupNotificationManager>.Instance.popupActive)
                return false;

            // A single-finger touch over UI does not count as a mouse press, so tapping a UI
            // button does not also jump.
            bool mouse = Input.GetMouseButton(0) && !(Input.touchCount == 1 && UICamera.isOverUI);
            return mouse || activeDevice.Action1.IsPressed;
        }
    }

    private bool getJumpButtonDown
    {
        get
        {
            // Not gated like getJumpButton; Update only acts on it together with getJumpButton.
            return (Input.GetMouseButtonDown(0) && !UICamera.isOverUI) || activeDevice.Action1.WasPressed;
        }
    }
    
    public static float tapTime = 0.2f;
    static float tapTimer = 0;
    bool jumpButtonWasPressed = false;

    void Awake()
    {
    }

    void Start()
    {
        // Play always starts in the Touch scheme until a device event switches it.
        StartCoroutine(ChangeInputType(InputType.Touch));
    }

    void OnEnable()
    {
        // OnEnable and OnDisable add and remove the same three handlers, so toggling the component
        // never stacks duplicate subscriptions.
        CreateEventListeners(true);
    }

    void OnDisable()
    {
        CreateEventListeners(false);
    }

    void Update()
    {
        // Cleared at the top of every frame, so the flag is true only during the frame in which a
        // back release happened in EndOfRun, LevelUp or GameOver.
        CommandPressedOnAndroid = false;

        // During Intro any key or device button skips the intro, but only after the tutorial has
        // been completed.
        bool hasPressedAnyInputDuringIntro = (anyInput && GameStateManager.currentGameState == GameState.Intro && Singleton<TutorialManager>.Instance.tutorialComplete);
        if (hasPressedAnyInputDuringIntro)
        {
            Singleton<GameStateManager>.Instance.SkipIntro();
        }

        // Escape or Command release, ignored while GUI transitions run. The same release also
        // reaches the back-key block below in this frame, after this block has possibly changed
        // state: in Gameplay this block pauses, and the later block then sees Pause, matches no
        // branch and plays no sound.
        bool pressedBack = (Input.GetKeyUp(KeyCode.Escape) || activeDevice.Command.WasReleased) && !Singleton<GUIManager>.Instance.transitionsInProgress;

        if (pressedBack)
        {
            if (GameStateManager.currentGameState == GameState.Gameplay)
            {
                Singleton<GameStateManager>.Instance.ChangeGameState(GameState.Pause);
                Singleton<AudioManager>.Instance.PlaySound(onNavigateSound);
            }
            else if (GameStateManager.currentGameState == GameState.Pause)
            {
                Singleton<GameStateManager>.Instance.ChangeGameState(GameState.Gameplay);
                Singleton<AudioManager>.Instance.PlaySound(onBackSound);
            }
            else if (GameStateManager.currentGameState == GameState.TitleScreen && Singleton<DialogBox>.Instance.dialogScreen.screenTransition.currentAnimationValue <= 0)
            {
                Singleton<AudioManager>.Instance.PlaySound(onBackSound);
                StartCoroutine(ShowExitDialog());
            }
        }

        // Triggers and bumpers both flip pause-menu pages, in Pause and Menu only.
        if (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.Menu)
        {
            bool leftTrigger = activeDevice.LeftTrigger.WasPressed || activeDevice.LeftBumper.WasPressed;
            bool rightTrigger = activeDevice.RightTrigger.WasPressed || activeDevice.RightBumper.WasPressed;

            if (leftTrigger)
            {
                Singleton<GuiPauseMenu>.Instance.PreviousPage();
                Singleton<AudioManager>.Instance.PlaySound(Singleton<InputManager>.Instance.onNavigateSound);
            }
            if (rightTrigger)
            {
                Singleton<GuiPauseMenu>.Instance.NextPage();
                Singleton<AudioManager>.Instance.PlaySound(Singleton<InputManager>.Instance.onNavigateSound);
            }
        }

        // The wingsuit toggles only in Gameplay and only when it is both available and charged.
        if (activeDevice.Action2.WasPressed && GameStateManager.currentGameState == GameState.Gameplay
            && Singleton<Player>.Instance.wingsuitAvailable && Singleton<Player>.Instance.wingsuitCharged)
        {
            Singleton<Player>.Instance.ToggleWingsuit();
        }

        bool maskTransitionsInProgress = Singleton<GUIManager>.Instance.transitionsInProgress;
        if (!maskTransitionsInProgress)
        {
            // Action2 release also counts as back here, alongside Command and Escape.
            bool androidBackKey = (activeDevice.Command.WasReleased || activeDevice.Action2.WasReleased || Input.GetKeyUp(KeyCode.Escape));
            if (androidBackKey)
            {
                // Order of priority: close the achievement overlay, else dismiss an open dialog as
                // a negative answer, else step back by game state.
                if (AchievementManager.overlayOpen)
                {
                    AchievementManager.overlayOpen = false;
                }
                else if (Singleton<DialogBox>.Instance.gameObject.activeSelf)
                {
                    Singleton<DialogBox>.Instance.Show(false);
                    Singleton<DialogBox>.Instance.ResponseNegative();
                }
                else
                {
                    // previousState lets the back sound play only when the state really changed;
                    // the EndOfRun, LevelUp and GameOver branch sets a flag instead, so it makes
                    // no sound.
                    GameState previousState = GameStateManager.currentGameState;
                    if (GameStateManager.currentGameState == GameState.Menu)
                    {
                        Singleton<GameStateManager>.Instance.ChangeGameState(GameState.TitleScreen);
                    }
                    else if (GameStateManager.currentGameState == GameState.CharacterSelect)
                    {
                        Singleton<GameStateManager>.Instance.ChangeGameState(GameState.TitleScreen);
                    }
                    else if (GameStateManager.currentGameState == GameState.Store)
                    {
                        Singleton<GameStateManager>.Instance.ChangeGameState(GameState.TitleScreen);
                    }
                    else if (GameStateManager.currentGameState == GameState.CharacterSelectEnd)
                    {
                        Singleton<GameStateManager>.Instance.ChangeGameState(GameState.EndOfRun);
                    }
                    else if (GameStateManager.currentGameState == GameState.StoreEnd)
                    {
                        Singleton<GameStateManager>.Instance.ChangeGameState(GameState.EndOfRun);
                    }
                    else if (GameStateManager.currentGameState == GameState.EndOfRun || GameStateManager.currentGameState == GameState.LevelUp || GameStateManager.currentGameState == GameState.GameOver)
                    {
                        Debug.Log("[InputManager] command pressed on android is true");
                        CommandPressedOnAndroid = true;
                    }

                    if (previousState != GameStateManager.currentGameState)
                    {
                        Singleton<AudioManager>.Instance.PlaySound(onBackSound);
                    }
                }
            }
        }

        // Jump edges: a fresh press while jumping is allowed sends TouchDown and latches; once
        // getJumpButton is false while latched, TouchUp is sent once; every other frame reports
        // the held state. Because getJumpButton is also false when leaving Gameplay, holding the
        // button into a pause still produces TouchUp.
        if (getJumpButton && getJumpButtonDown)
        {
            Singleton<Player>.Instance.TouchDown();
            jumpButtonWasPressed = true;
        }
        else if (!getJumpButton && jumpButtonWasPressed)
        {
            Singleton<Player>.Instance.TouchUp();
            jumpButtonWasPressed = false;
        }
        else
        {
            Singleton<Player>.Instance.Touching(getJumpButton);
        }

        if (debugLogButtonPresses)
        {
            // Scans joysticks 1 to 4 and buttons 0 to 19 through Unity's "joystick N button M" key
            // names, logging each button pressed this frame.
            for (int controller = 1; controller < 5; controller++)
            {
                for (int button = 0; button < 20; button++)
                {
                    if (Input.GetKeyDown(string.Format("joystick {0} button {1}", controller, button)))
                    {
                        Debug.Log((string.Format("joystick {0} button {1}", controller, button)));
                    }
                }
            }

            if (activeDevice != null)
            {
                if (activeDevice.Command.WasPressed)
                    Debug.Log("Command");
                if (activeDevice.DPadUp.WasPressed)
                    Debug.Log("DPadUp");
                if (activeDevice.DPadDown.WasPressed)
                    Debug.Log("DPadDown");
                if (activeDevice.DPadLeft.WasPressed)
                    Debug.Log("DPadLeft");
                if (activeDevice.DPadRight.WasPressed)
                    Debug.Log("DPadRight");
                if (activeDevice.Action1.WasPressed)
                    Debug.Log("Action1");
                if (activeDevice.Action2.WasPressed)
                    Debug.Log("Action2");
                if (activeDevice.Action3.WasPressed)
                    Debug.Log("Action3");
                if (activeDevice.Action4.WasPressed)
                    Debug.Log("Action4");
                if (activeDevice.LeftTrigger.WasPressed)
                    Debug.Log("LeftTrigger");
                if (activeDevice.RightTrigger.WasPressed)
                    Debug.Log("RightTrigger");
                if (activeDevice.LeftBumper.WasPressed)
                    Debug.Log("LeftBumper");
                if (activeDevice.RightBumper.WasPressed)
                    Debug.Log("RightBumper");
                if (activeDevice.LeftStickButton.WasPressed)
                    Debug.Log("LeftStickButton");
                if (activeDevice.RightStickButton.WasPressed)
                    Debug.Log("RightStickButton");
            }
        }
    }

    /// <summary>
    /// Waits one frame, shows a yes/no confirm dialog, polls dialogClicked every frame until
    /// answered, then quits the application on yes or hides the dialog on no.
    /// </summary>
    public IEnumerator ShowExitDialog()
    {
        // StartCoroutine runs up to the first yield at once; without this yield ShowDialog would
        // run inside Update, before the back-key block there checks whether the DialogBox is
        // active.
        yield return 0;

        Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Confirm, "Exit", "Are you sure you want to exit Alto's Adventure?", "Yes", "No", false);

        while (!Singleton<DialogBox>.Instance.dialogClicked)
        {
            yield return 0;
        }

        if (Singleton<DialogBox>.Instance.dialogResponse)
        {
            Debug.Log("[InputManager] Quit");
            Application.Quit();
        }
        else
        {
            Debug.Log("[InputManager] Hide Dialog");
            Singleton<DialogBox>.Instance.Hide();
        }
    }

    /// <summary>
    /// Waits until UICamera.eventHandler exists, turns off its mouse, touch, keyboard and
    /// controller input, then enables what the chosen type needs. SiriRemote matches no case, so
    /// all four flags stay off and onCustomInput and currentScheme keep their earlier values.
    /// </summary>
    IEnumerator ChangeInputType(InputType type)
    {
        //wait for ui camera event handler to be assigned
        while (UICamera.eventHandler == null)
        {
            yield return 0;
        }

        currentInputType = type;

        UICamera.eventHandler.useMouse        = false;
        UICamera.eventHandler.useTouch        = false;
        UICamera.eventHandler.useKeyboard     = false;
        UICamera.eventHandler.useController   = false;

        switch (type)
        {
            case InputType.Touch:
                // Touch removes the custom input hook; Controller installs ControllerInput so it
                // runs as UICamera's input step.
                UICamera.onCustomInput = null;
                UICamera.eventHandler.useTouch = true;
                UICamera.eventHandler.useController = true;
                UICamera.currentScheme = UICamera.ControlScheme.Touch;
                break;
            case InputType.Controller:
                UICamera.onCustomInput = ControllerInput;
                UICamera.eventHandler.useTouch = true;
                UICamera.eventHandler.useController = true;
                UICamera.currentScheme = UICamera.ControlScheme.Controller;
                break;
        }

        // Drops the object the current touch points at, so nothing targeted under the old scheme
        // stays selected.
        if (UICamera.currentTouch != null)
        {
            UICamera.currentTouch.current = null;
        }

        // In the Controller scheme scroll bars appear whenever content overflows; otherwise only
        // while dragging.
        for (var i = 0; i < GUIManager.scrollViews.Length; i++)
        {
            GUIManager.scrollViews[i].showScrollBars = (UICamera.currentScheme == UICamera.ControlScheme.Controller) ? UIScrollView.ShowCondition.OnlyIfNeeded : UIScrollView.ShowCondition.WhenDragging;
        }
    }

    void CreateEventListeners(bool enable)
    {
        if (enable)
        {
            InControl.InputManager.OnDeviceAttached += OnDeviceAttached;
            InControl.InputManager.OnDeviceDetached += OnDeviceDetached;
            InControl.InputManager.OnActiveDeviceChanged += OnActiveDeviceChanged;
        }
        else
        {
            InControl.InputManager.OnDeviceAttached -= OnDeviceAttached;
            InControl.InputManager.OnDeviceDetached -= OnDeviceDetached;
            InControl.InputManager.OnActiveDeviceChanged -= OnActiveDeviceChanged;
        }
    }

    void OnDeviceAttached(InputDevice inputDevice)
    {
        Debug.Log("Device Attached: " + inputDevice.Name);
    }

    void OnDeviceDetached(InputDevice inputDevice)
    {
        Debug.Log("Device Detached: " + inputDevice.Name);
    }

    /// <summary>
    /// activeDevice is set before the scheme coroutines start, so ControllerInput reads the new
    /// device once the Controller scheme is active.
    /// </summary>
    void OnActiveDeviceChanged(InputDevice inputDevice)
    {
        Debug.Log("Device Changed: " + inputDevice.Name + ", " + inputDevice.Meta);
        activeDevice = inputDevice;

        if (inputDevice == nullDevice)
        {
            StartCoroutine(ChangeInputType(InputType.Touch));
        }

        // A device named "AppleTV Remote" selects SiriRemote; every other device selects
        // Controller.
        if (string.Equals("AppleTV Remote", inputDevice.Name))
        {
            StartCoroutine(ChangeInputType(InputType.SiriRemote));
        }
        else
        {
            StartCoroutine(ChangeInputType(InputType.Controller));
        }
    }

    /// <summary>
    /// Zeroes the scaled distance, which flattens buttonParallax to no rotation, and takes the
    /// current absolute distance as the new centre.
    /// </summary>
    public static void RecenterAxis()
    {
        scaledTouchDistance = Vector2.zero;
        touchCenter = absoluteTouchDistance;
    }

    /// <summary>
    /// Runs as UICamera.onCustomInput in the Controller scheme. It makes the controller the current
    /// touch; if it targets nothing or an inactive object, it falls back to
    /// controllerNavigationObject and sends it OnHover.
    /// </summary>
    public static void ControllerInput()
    {
        UICamera.currentTouch = UICamera.controller;

        if (UICamera.currentTouch.current == null || !UICamera.currentTouch.current.activeInHierarchy)
        {
            UICamera.currentTouch.current = UICamera.controllerNavigationObject;
            UICamera.Notify(UICamera.currentTouch.current, "OnHover", true);
        }

        var currentObject = UICamera.hoveredObject;

        // With nothing hovered, or while GUI transitions run, no press, release or navigation is
        // processed this call.
        if (currentObject == null || Singleton<GUIManager>.Instance.transitionsInProgress)
            return;

        // Cleared on every call, so UICamera has no primary cancel key while this hook drives
        // input.
        UICamera.current.cancelKey1 = KeyCode.None;

        bool actionButtonPressed = activeDevice.Action1.WasPressed;
        bool actionButtonReleased = activeDevice.Action1.WasReleased;

        // Action1 press and release are replayed as a touch down or up on the hovered object
        // through ProcessTouch, and the object is recorded as the last touched.
        if (actionButtonPressed)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.currentTouch.current = currentObject;
            UICamera.current.ProcessTouch(true, false);
            UICamera.currentTouch.last = UICamera.currentTouch.current;
        }
        else if (actionButtonReleased)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.currentTouch.current = currentObject;
            UICamera.current.ProcessTouch(false, true);
            UICamera.currentTouch.last = UICamera.currentTouch.current;
        }

        // D-pad presses send OnNavigate with arrow key codes to the hovered object; left and right
        // also send OnPan of -0.0666 or +0.0666 along x.
        if (activeDevice.DPadUp.WasPressed)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.hoveredObject.SendMessage("OnNavigate", KeyCode.UpArrow);
        }

        if (activeDevice.DPadDown.WasPressed)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.hoveredObject.SendMessage("OnNavigate", KeyCode.DownArrow);
        }

        if (activeDevice.DPadRight.WasPressed)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.hoveredObject.SendMessage("OnNavigate", KeyCode.RightArrow);
            UICamera.Notify(currentObject, "OnPan", Vector2.right * 0.0666f);
        }

        if (activeDevice.DPadLeft.WasPressed)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.hoveredObject.SendMessage("OnNavigate", KeyCode.LeftArrow);
            UICamera.Notify(currentObject, "OnPan", Vector2.right * -0.0666f);
        }

        // currentObject was captured before navigation, so a different hovered object now means
        // the selection moved, and only then does the navigate sound play.
        if (UICamera.hoveredObject != currentObject)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<InputManager>.Instance.onNavigateSound);
        }
    }
}
