/*
 * Persistent singleton that spawns the GUI screen prefabs once, keeps cached screen and UI sizes
 * current, and shows or hides screens through delayed coroutines. Awake in play mode spawns
 * screens only while the static screensSpawned flag is unset, and any later copy destroys itself.
 * Because of ExecuteInEditMode, Update's resize check also runs in the editor, while input gating
 * and night switching run only in play. Registered invert widgets share one static list and are
 * all driven by one tween value whenever LightingManager's lightsOn flips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GUIManager : Singleton<GUIManager>
{

    // Manages the disaplay of various GUI screens

    static bool screensSpawned = false;

    /// <summary>
    /// Each entry is spawned once by SpawnScreens; the static screensSpawned flag stops later
    /// copies of this object from spawning them again.
    /// </summary>
    public GuiScreenPrefab[] screenPrefabs;
    public UIRoot uiRoot;
    public UICamera uiCamScript;
    public Camera uiCamera;

    public GuiScreen fadeToBlack;
    public float defaultTransitionSpeed = 0.5f;

    /// <summary>
    /// While any object sits in this list, Update disables uiCamScript.
    /// GameStateManager.ResetToTitle adds itself here and removes itself at the end of the reset.
    /// </summary>
    public List<GameObject> currentTransitions = new List<GameObject>();
    public bool transitionsInProgress
    {
        get
        {
            return currentTransitions.Count > 0;
        }
    }

    public float dpi
    {
        get
        {
            return Screen.dpi;
        }
    }

    /// <summary>
    /// True when the pixel height is an exact multiple of the UI height, e.g. 1536 % 768 == 0, but
    /// 1080 % 768 != 0.
    /// </summary>
    public bool isPixelPerfect
    {
        get
        {
            return screenSizePixels.y % screenSizeUI.y == 0f;
        }
    }

    public bool useManualDPI = false;
    public float manualDPI = 92f;
    /// <summary>
    /// Runtime-derived values, filled by ScreenResizeEvent and never serialized.
    /// </summary>
    [System.NonSerialized]
    public Vector2 screenSizePixels;
    [System.NonSerialized]
    public Vector2 screenSizeUI;
    [System.NonSerialized]
    public float screenScaleFactor;
    [System.NonSerialized]
    public float screenRatio;

    // Used for determining which sets of progress sliders to load in pause and gameover menus
    public MinMaxFloat deviceDiagonalContraints = new MinMaxFloat(5.5f, 7f); // Unity iPhone 5 = 5.02, iPhone 6 = 5.16, don't forget the decimal point!

    /// <summary>
    /// Static, so registrations outlive any one GUIManager instance. RegisterInvertWidget keeps
    /// entries unique.
    /// </summary>
    static List<GuiInvertWidget> invertWidgets = new List<GuiInvertWidget>();
    /// <summary>
    /// Mirrors lm.lightsOn; Update compares the two so a fade tween starts only when the lighting
    /// actually changes.
    /// </summary>
    bool isNight = false;
    public float invertFadeSpeed = 2f;
    public Color dayBold = new Color(0, 0, 0, 0.8f);
    public Color nightBold = new Color(1, 1, 1, 0.6f);
    public Color dayLight = new Color(0, 0, 0, 0.6f);
    public Color nightLight = new Color(1, 1, 1, 0.4f);
    public Color dayLighter = new Color(0, 0, 0, 0.1f);
    public Color nightLighter = new Color(1, 1, 1, 0.1f);
    LightingManager lm;

    public static UIScrollView[] scrollViews = new UIScrollView[0];

    void Awake()
    {
        // In the editor, only Update's resize check runs; no screens are spawned and lm stays
        // unset.
        if (!Application.isPlaying) return;

        if (!screensSpawned)
        {
            // Screens spawn before this object is marked persistent; the flag is set inside
            // SpawnScreens.
            SpawnScreens();
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        // Fills screenSizePixels, screenSizeUI and the scale fields before anything reads them.
        ScreenResizeEvent();
        lm = LightingManager.Instance;
        // Passing true also collects scroll views on inactive children.
        scrollViews = GetComponentsInChildren<UIScrollView>(true);
    }

    void OnLevelWasLoaded(int level)
    {
        if ((GuiPauseMenu.Instance != null))
        {
            // Clears both default-page flags on the pause menu after each scene load.
            GuiPauseMenu.Instance.defaultPagePauseSet = false;
            GuiPauseMenu.Instance.defaultPageMenuSet = false;
        }
        // Re-reads LightingManager.Instance after each load, so lm follows the instance that is
        // current then.
        lm = LightingManager.Instance;
    }

    void Update()
    {
        // Polls the cached size against Screen every frame; a mismatch triggers a full
        // recalculation.
        if (Screen.width != screenSizePixels.x || Screen.height != screenSizePixels.y)
        {
            ScreenResizeEvent();
        }

        if (Application.isPlaying)
        {
            uiCamScript.enabled = !transitionsInProgress;

            if (lm.lightsOn && !isNight)
            {
                isNight = true;
                // Lights on: the value sent to every widget runs from 1 to 0 over invertFadeSpeed.
                // Lights off runs the reverse.
                LeanTween.value(gameObject, UpdateInvertWidgets, 1, 0, invertFadeSpeed).setUseManualTime(true);
            }
            else if (!lm.lightsOn && isNight)
            {
                isNight = false;
                LeanTween.value(gameObject, UpdateInvertWidgets, 0, 1, invertFadeSpeed).setUseManualTime(true);
            }
        }
    }

    void SpawnScreens()
    {
        for (int i = 0; i < screenPrefabs.Length; i++)
        {
            screenPrefabs[i].Spawn();
        }
        screensSpawned = true;
    }

    public void ScreenResizeEvent()
    {
        screenSizePixels.x = Screen.width;
        screenSizePixels.y = Screen.height;
        if ((GraphicsManager.Instance != null))
        {
            // GraphicsManager is null-checked, while AtlasSwitcher is called directly.
            GraphicsManager.Instance.DetectTextureResolution();
        }
        AtlasSwitcher.Instance.AutoDetectUIHeight(screenSizePixels.y);
        AtlasSwitcher.Instance.AutoDetectResolution(screenSizePixels.y);
        // Example: activeHeight 768 on a 1920x1080 screen gives a factor of about 0.711,
        // screenSizeUI about 1365x768, and screenRatio about 1.78.
        screenScaleFactor = uiRoot.activeHeight / screenSizePixels.y;
        screenSizeUI = screenSizePixels * screenScaleFactor; // This should give a good approximation of what resolution the UI will be drawn at.
        screenRatio = screenSizePixels.x / screenSizePixels.y;

        // Only pages that are currently active get resized.
        if ((GuiPauseMenu.Instance != null) && GuiPauseMenu.Instance.gameObject.activeSelf)
        {
            GuiPauseMenu.Instance.ResizePages(screenSizeUI);
        }

        if ((GuiTitleScreen.Instance != null) && GuiTitleScreen.Instance.gameObject.activeSelf)
        {
            GuiTitleScreen.Instance.ResizePanel();
        }
    }

    public void FadeToBlack(bool show, float duration = -1, float delay = 0)
    {
        StartCoroutine(ShowScreenWithDelay(fadeToBlack, show, duration, delay));
    }

    // Appear and disappear gui pages etc.
    public void ShowScreen(GuiScreen guiScreen, bool show, float duration = -1, float delay = 0)
    {
        StartCoroutine(ShowScreenWithDelay(guiScreen, show, duration, delay));
    }

    /// <summary>
    /// The delay is measured in unscaled time, so Time.timeScale does not stretch it. With a delay
    /// of 0 or less, Show or Hide runs in the same frame.
    /// </summary>
    IEnumerator ShowScreenWithDelay(GuiScreen guiScreen, bool show, float duration = -1, float delay = 0)
    {
        // Wait
        if (delay > 0)
        {
            float wait = Time.unscaledTime + delay;
            while (Time.unscaledTime < wait) { yield return 0; }
        }

        if (show)
        {
            guiScreen.screenTransition.Show(duration);
        }
        else
        {
            guiScreen.screenTransition.Hide(duration);
        }
    }

    /// <summary>
    /// Adds the widget only if it is not already listed. Preset colours are applied on every call,
    /// and a widget with usePreset off keeps its own colours.
    /// </summary>
    public void RegisterInvertWidget(GuiInvertWidget newWidget)
    {
        if (!invertWidgets.Contains(newWidget))
        {
            invertWidgets.Add(newWidget);
        }

        if (newWidget.usePreset)
        {
            if (newWidget.preset == GuiInvertWidget.Type.Bold)
            {
                newWidget.dayColor = dayBold;
                newWidget.nightColor = nightBold;
            }
            else if (newWidget.preset == GuiInvertWidget.Type.Light)
            {
                newWidget.dayColor = dayLight;
                newWidget.nightColor = nightLight;
            }
            else if (newWidget.preset == GuiInvertWidget.Type.Lighter)
            {
                newWidget.dayColor = dayLighter;
                newWidget.nightColor = nightLighter;
            }
        }
    }

    void UpdateInvertWidgets(float value)
    {
        // Every registered widget receives the same tween value in the same frame.
        for (int i = 0; i < invertWidgets.Count; i++)
        {
            invertWidgets[i].UpdateColor(value);
        }
    }
}
