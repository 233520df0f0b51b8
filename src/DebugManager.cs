/*
 * Draws an in-game debug overlay and a paged debug menu with Unity's immediate-mode GUI, so
 * testers can read and edit live values held by the game's managers. Awake and every OnGUI call
 * derive one uniform scale from the screen width against originalWidth, so the layout is drawn at
 * a fixed logical width. Update keeps an averaged frame rate that the overlay prints. When the
 * game state is Debug, or in the editor outside play mode, OnGUI draws a top bar, the page chosen
 * by currentPage and a page counter; each page reads a value, shows a control for it and writes
 * the result back in the same call. Save data reports are built in the shared _sb builder through
 * the sb property, whose setter appends, and can be sent as a mailto link through SendEmail.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

/// <summary>
/// Keeps navigation, overlay flags and cached scene references between OnGUI calls; skin,
/// originalWidth and totalPages come from the inspector and must be set before the menu draws,
/// because OnGUI divides by originalWidth and clamps pages to totalPages.
/// </summary>
public class DebugManager : Singleton<DebugManager>
{
    #region Variables: Private
    /// <summary>
    /// Scroll offset of the page area; it is stored because an immediate-mode scroll view hands
    /// back its new offset on each call and would lose it otherwise.
    /// </summary>
    private Vector2 			scrollPos;
	/// <summary>
	/// Shared by the Save Log, Save Profiles, the first legacy column and the exception view, so
	/// moving among those views keeps one offset.
	/// </summary>
	private Vector2 			scrollPosCode;
	/// <summary>
	/// Offset of the second column on the legacy save page, kept apart so the two columns scroll
	/// independently.
	/// </summary>
	private Vector2 			scrollPosCode2;
	/// <summary>
	/// Set by the page body after the top bar has already drawn it, so the title shown comes from
	/// the previous OnGUI call; it stays null until a page has drawn once.
	/// </summary>
	private string 				pageTitle;
	private bool 				showDetailedCloudLog;
	/// <summary>
	/// These three flags pick which terrain-selector grid is open; the chooser at the end of that
	/// block sets at most one of them, and a grid clears its own flag once an entry is picked.
	/// </summary>
	private bool 				sequenceDropDown;
	private bool 				terrainDropDown;
	private bool 				itemZoneDropDown;
    /// <summary>
    /// Filled by Init from scene objects found by name; the Player Interpolation and Blur pages use
    /// these references directly.
    /// </summary>
    private SmoothMotion      	smoothMotion;
    private Player              playerScript;
    private Blur                blurScript;
    /// <summary>
    /// Index chosen in the two-option grids of the Save Profiles and legacy pages; both pages write
    /// this one field, so a choice made on one page carries over to the other.
    /// </summary>
    private int					currentSaveManager;
    /// <summary>
    /// Last averaged frame rate, rounded to a whole number and refreshed by Update once per
    /// updateInterval.
    /// </summary>
    private float 				fps;
    /// <summary>
    /// Averaging window in seconds for the frame-rate readout.
    /// </summary>
    private float 				updateInterval 		= 1;
    /// <summary>
    /// Running sum of per-frame rates since the last refresh; it is divided by frames and then
    /// reset.
    /// </summary>
    private float 				accum;
    private int 				frames;
    /// <summary>
    /// Seconds left in the current averaging window; Start seeds it with updateInterval.
    /// </summary>
    private float 				timeleft;
    /// <summary>
    /// Records whether the flip has been applied and picks the x factor in FlipCamera: -1 while
    /// false, 1 while true.
    /// </summary>
    private bool 				mirror 				= false;
    #endregion

    #region Variables: Protected
    #endregion

    #region Variables: Public
    /// <summary>
    /// Must define the styles named in the calls below, such as "EmptyBox", "Debug Stats", "Label
    /// Right" and "Code"; GUI.skin is set to it on every OnGUI call.
    /// </summary>
    public GUISkin 				skin;
    /// <summary>
    /// Page shown in the menu; OnGUI clamps it into 1..totalPages before drawing the top bar.
    /// </summary>
    [IntIncAttribute()]
    public int 					currentPage;
    /// <summary>
    /// The page body defines nineteen numbered pages, counting ReplayKit; the arrow buttons never
    /// go past this value, so pages beyond it cannot be reached from the menu.
    /// </summary>
    public int 					totalPages;
    /// <summary>
    /// Logical layout width; the GUI is scaled by Screen.width divided by this value, so it must be
    /// positive for a finite scale.
    /// </summary>
    public int 					originalWidth;
    /// <summary>
    /// Uniform x and y scale fed into the GUI matrix; z stays 1.
    /// </summary>
    public Vector3 				screenScale;
    /// <summary>
    /// Screen size in logical units after dividing by screenScale.
    /// </summary>
    public Vector2 				screenSize;
    [Space(10)]
    public bool 				showDeviceFPS;
    public bool 				showPowerUps;
    public bool 				showKeypointList;
    public bool 				showTerrainSelectors;
    public bool 				showDebugMessages;
    [Space(10)]
    public bool 				disableGameOver;
    public bool 				debugTerrainZones;
    /// <summary>
    /// State the close button returns to when leaving the debug menu.
    /// </summary>
    [HideInInspector] public GameState 		previousGameState;
    /// <summary>
    /// Shared builder behind sb; each report clears it by setting Length to 0 before appending.
    /// </summary>
    public StringBuilder 		_sb 				= new StringBuilder();
    public GameObject 			hiddenDebugMenu;
    public GameObject[] 		debugMenuButtons;
    #endregion

    #region Getters / Setters
    /// <summary>
    /// Reading returns the whole accumulated text, while assigning appends to it, so each "sb = x"
    /// line below adds x instead of replacing the contents.
    /// </summary>
    public string sb {
        get {
            return _sb.ToString();
        }
        set {
            _sb.Append(value);
        }
    }
    #endregion

    #region Events
    /// <summary>
    /// Negates the x axis of the main camera's projection while mirror is false and multiplies by
    /// identity while it is true, toggling mirror on every call.
    /// </summary>
    [ExposeMethodInEditor()]
    public void FlipCamera()
    {
        // Matrix4x4 is a struct, so this read gives a copy; the assignment two lines down is what
        // applies the change to the camera.
        var mat = Camera.main.projectionMatrix;
        mat *= Matrix4x4.Scale(new Vector3(mirror ? 1 : -1, 1, 1));
        Camera.main.projectionMatrix = mat;
        mirror = !mirror;
    }
    /// <summary>
    /// Computes the logical screen size once at startup; OnGUI repeats the same steps each call so
    /// resolution changes are picked up.
    /// </summary>
    public void Awake()
    {
        screenSize.x = Screen.width;
        screenSize.y = Screen.height;

        // Only the width sets the scale: a 2048x1536 screen with originalWidth 1024 gives scale 2
        // on both axes.
        screenScale.x = screenSize.x / originalWidth;
        screenScale.y = screenScale.x;
        screenScale.z = 1;

        // Converts to logical units; in the example above the size becomes 1024x768.
        screenSize.x /= screenScale.x;
        screenSize.y /= screenScale.y;
    }

    public void Start()
    {
        // Starts the first averaging window before Update first runs.
        timeleft = updateInterval;
        Init();
    }
    /// <summary>
    /// Called by Unity after a scene loads; rerunning Init replaces references that pointed at
    /// objects of the previous scene.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        Init();
    }
    /// <summary>
    /// Looks up the camera and buffer objects by exact name; if either is absent, Find returns null
    /// and the GetComponent call throws.
    /// </summary>
    void Init()
    {
        // main elements
        blurScript = GameObject.Find("Main Camera").GetComponent<Blur>();
        smoothMotion = GameObject.Find("SmoothBuffer").GetComponent<SmoothMotion>();
    }
    /// <summary>
    /// Averages the per-frame rate over updateInterval seconds instead of using one frame, which
    /// gives a steadier readout.
    /// </summary>
    private void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds the instant rate of this frame scaled by timeScale; at timeScale 1 and deltaTime
        // 1/60 each frame adds 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (timeleft <= 0.0)
        {
            // After one second of 60 frames at 60 each, accum is 3600 and frames 60, giving 60; at
            // timeScale 0 the value drops to 0.
            fps = Mathf.Round(accum / frames);
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }


    #region OnGUI
    /// <summary>
    /// Unity calls this several times per frame, once per GUI event, so every control here is
    /// rebuilt and its return value written back on each call.
    /// </summary>
    private void OnGUI()
    {
        // Recomputes scale and logical size on each call, using the same steps as Awake.
        screenSize.x = Screen.width;
        screenSize.y = Screen.height;

        screenScale.x = screenSize.x / originalWidth;
        screenScale.y = screenScale.x;
        screenScale.z = 1;

        screenSize.x /= screenScale.x;
        screenSize.y /= screenScale.y;

        // Depth 0 for this GUI, used by Unity to order it against other OnGUI scripts.
        GUI.depth = 0;
        // GUIMatrix controlls the scaling
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, screenScale);
        GUI.skin = skin;
        GUI.contentColor = Color.white;

        // Width minus a 75-unit margin, used for the proportional column widths on some pages.
        var contentSize = screenSize;
        contentSize.x -= 75;

        // Outer column spanning the logical screen; it is closed by the EndVertical at the end of
        // OnGUI, so every branch between must leave begin and end calls balanced.
        GUILayout.BeginVertical("EmptyBox", GUILayout.Width(screenSize.x), GUILayout.Height(screenSize.y));



        // Overlay shown during normal play; it is built from device text, the averaged fps and the
        // keypoint list.
        if ( showDeviceFPS || showKeypointList)
		{
			// Hidden while the full debug menu is open, so the two do not overlap.
			if ( GameStateManager.currentGameState != GameState.Debug )
			{
				var labelContent = string.Empty;

				
				if (showDeviceFPS)
				{	
					labelContent += GraphicsManager.Instance.deviceString + "\n";
					labelContent += fps + " fps\n\n";
				}
				
				if (showKeypointList)
				{
					labelContent += TerrainManager.keypoints.ToString();
				}
				

				// Draws all collected lines as a single label in the "Debug Stats" style.
				GUILayout.Label(labelContent, "Debug Stats");
			}
		}
		// Terrain selector bar: a chooser grid that pauses the game and opens one of three
		// sub-grids; picking an entry applies it and resumes.
		if (showTerrainSelectors )
		{
			if ( GameStateManager.currentGameState != GameState.Debug )
			{
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();

				// Only one sub-grid is drawn, in the order sequence, item zone, terrain, then the
				// chooser.
				if (sequenceDropDown)
				{
					// Passing -1 as the selection draws the grid with nothing selected, so the
					// call returns -1 until an entry is clicked in this GUI event.
					int drop = -1;
				
					string[] sequenceNames = new string[TerrainManager.Instance.customSequences.Length];
					for (int i = 0; i < TerrainManager.Instance.customSequences.Length; i++)
					{
						sequenceNames[i] = TerrainManager.Instance.customSequences[i].sequenceName;
					}
					
					// Three columns; the returned index maps straight into customSequences.
					drop = GUILayout.SelectionGrid(drop, sequenceNames, 3);
					if (drop > -1)
					{
                        TerrainManager.Instance.InsertCustomSequence(TerrainManager.Instance.customSequences[drop]);
                        sequenceDropDown = false;
                        // Resumes the game paused when the chooser opened this grid.
                        GameStateManager.Instance.PauseGame (false);
					}
				}
				else if (itemZoneDropDown)
				{
					int drop = -1;

					string[] itemNames = new string[ItemZoneManager.Instance.itemZones.Length];
					for (int i = 0; i < ItemZoneManager.Instance.itemZones.Length; i++)
					{
						// Names come from the zone objects' name fields through ToString.
						itemNames[i] = ItemZoneManager.Instance.itemZones[i].name.ToString();
					}
					
					drop = GUILayout.SelectionGrid(drop, itemNames, 3);
					if (drop > -1)
					{
                        // Passes the grid index, which is also the zone's index in itemZones.
                        ItemZoneManager.Instance.InsertItemZone(drop);
                        itemZoneDropDown = false;
                        GameStateManager.Instance.PauseGame (false);
						// Reads the zone name with the same index to confirm the change in the
						// message list.
						MessageList.Instance.AddMessage("Changed Item Zone to  \"" + ItemZoneManager.Instance.itemZones[drop].name + "\"");
					}
				}
				else if (terrainDropDown)
				{
					int drop = -1;
					
					// First pass counts enabled zones so the name array has no gaps; disabled
					// zones are not offered.
					int enabledCount = 0;
					for (int i = 0; i < TerrainManager.Instance.terrainZones.Length; i++)
					{
						if (TerrainManager.Instance.terrainZones[i].enabled) enabledCount++;
					}

					string[] terrainNames = new string[enabledCount];

					for (int i = 0, k = 0; i < TerrainManager.Instance.terrainZones.Length; i++)
					{
						// k indexes the compacted name array and advances only on enabled zones.
						if (TerrainManager.Instance.terrainZones[i].enabled) terrainNames[k++] = TerrainManager.Instance.terrainZones[i].name;
					}

					drop = GUILayout.SelectionGrid(drop, terrainNames, 3);
					if (drop > -1)
					{
						terrainDropDown = false;
                        GameStateManager.Instance.PauseGame (false);
                        int zone = -1;
                        // Maps the grid index back to a zone index by walking to the drop-th
                        // enabled zone; with enabled flags false, true, true and drop 1, zone goes
                        // 0 (skipped), 1 (k 0), 2 (k 1), giving zone 2.
                        for (int k = -1; k < drop; ) if (TerrainManager.Instance.terrainZones[++zone].enabled) k++;
                        TerrainManager.Instance.ChangeTerrainZone (zone);
					}
				}
				else
				{
					// Chooser grid with three options whose indexes 0, 1 and 2 match the flags set
					// below.
					int drop = -1;
					
					string[] options = new string[] {"Custom Sequences", "Item Zones", "Terrain Types"};

					drop = GUILayout.SelectionGrid(drop, options, 3);
					if (drop > -1)
					{
                        // Pauses the game while a sub-grid is open; each sub-grid unpauses after
                        // its choice.
                        GameStateManager.Instance.PauseGame (true);
					}
					// Runs on every call: while nothing is clicked, drop stays -1 and all three
					// flags stay false, so the chooser keeps showing.
					sequenceDropDown = (drop == 0);
					itemZoneDropDown = (drop == 1);
					terrainDropDown = (drop == 2);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
        }


        #region Main Debug Screen
        // The menu also draws in the editor outside play mode, which is why the Graphics page
        // checks Application.isPlaying before propagating settings.
        if (GameStateManager.currentGameState == GameState.Debug || (Application.isEditor && !Application.isPlaying))
        {
            #region Top Bar
            GUILayout.BeginHorizontal();

            // Clamp into 1..totalPages; if totalPages is 0, the first line sets 1 and the second
            // sets 0, and then no page body matches.
            if (currentPage <= 0) currentPage = 1;
            if (currentPage > totalPages) currentPage = totalPages;

            // Two fixed spaces on the left match the space and close button on the right, keeping
            // the title centred.
            GUILayout.Space(80);

            GUILayout.Space(80);

            // The back arrow appears only above page 1; otherwise a space of the same width holds
            // the layout.
            if (currentPage > 1)
            {
                if (GUILayout.Button("<", GUILayout.Height(50), GUILayout.Width(60)))
                {
                    currentPage--;
                }
            }
            else
            {
                GUILayout.Space(80);
            }

            GUILayout.FlexibleSpace();
            // Rich text tags set colour and size; the title is the one stored by the previous page
            // draw.
            GUILayout.Label("<color=black><size=35>" + pageTitle + "</size></color>");
            GUILayout.FlexibleSpace();

            // The forward arrow appears only below totalPages, mirroring the back arrow.
            if (currentPage < totalPages)
            {
                if (GUILayout.Button(">", GUILayout.Height(50), GUILayout.Width(60)))
                {
                    currentPage++;
                }
            }
            else
            {
                GUILayout.Space(80);
            }

            GUILayout.Space(80);

            // Closes the menu by restoring previousGameState.
            if (GUILayout.Button("x", GUILayout.Height(50), GUILayout.Width(60)))
            {
                GameStateManager.Instance.ChangeGameState(previousGameState);
                // Disables the component only when no overlay needs it; a disabled behaviour gets
                // no Update or OnGUI calls, so it must be re-enabled from outside to show anything
                // again.
                if (!showDeviceFPS && !showKeypointList && !showTerrainSelectors)
                {
                    enabled = false;
                }
            }
            GUILayout.EndHorizontal();
            #endregion

            // Scroll view for the page body, closed after the try/catch so it ends on both the
            // normal and the exception path.
            scrollPos = GUILayout.BeginScrollView(scrollPos, "Box");

            // Any exception from a page is caught and shown in place of the page, with a button to
            // mail the text.
            try
            {
                // Each page test compares and then increments, so pages are numbered in source
                // order starting at 1.
                int pageCounter = 1;

                #region Device Info
                // Read-only list of hardware facts from SystemInfo.
                if (currentPage == pageCounter++)
                {
                    pageTitle = "Device Info";
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);

                    GUILayout.BeginVertical("Box");


                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Device:");
                    GUILayout.Label(SystemInfo.deviceModel.ToString(), "Label Right");
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("CPU:");
                    GUILayout.Label(SystemInfo.processorType.ToString(), "Label Right");
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Memory:");
                    GUILayout.Label(SystemInfo.systemMemorySize.ToString() + " MB", "Label Right");
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Graphics Driver:");
                    GUILayout.Label(SystemInfo.graphicsDeviceVersion.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Architecture:");
                    // Pointer size of the running process: 4 bytes means a 32-bit build, anything
                    // else is reported as 64-bit.
                    GUILayout.Label(IntPtr.Size == 4 ? "32-bit" : "64-bit", "Label Right");
                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();

                }
                #endregion

                #region Inventory
                if (currentPage == pageCounter++)
                {
                    // Coins and shop product counts, each with minus and plus buttons that change
                    // the stored value directly.
                    pageTitle = "Inventory";

                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);
                    GUILayout.BeginVertical("EmptyBox");

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Coins");
                    // "n0" formats with thousands separators and no decimals, so 12500 shows as
                    // 12,500 in an invariant-style culture.
                    GUILayout.Label(StatsManager.Instance.statsProfile.coins.ToString("n0"), "Label Right");


                    // Greys out the minus button at zero coins; GUI.enabled is set back to true
                    // right after so later controls stay active.
                    if (StatsManager.Instance.statsProfile.coins == 0) GUI.enabled = false;
                    // Steps of 1000 per press.
                    if (GUILayout.Button("-", GUILayout.Width(50), GUILayout.Height(40))) StatsManager.Instance.statsProfile.coins -= 1000;
                    GUI.enabled = true;


                    if (GUILayout.Button("+", GUILayout.Width(50), GUILayout.Height(40))) StatsManager.Instance.statsProfile.coins += 1000;

                    // Subtracting a negative value from itself yields zero: 500 coins minus 1000
                    // gives -500, and -500 - (-500) gives 0.
                    if (StatsManager.Instance.statsProfile.coins < 0) StatsManager.Instance.statsProfile.coins -= StatsManager.Instance.statsProfile.coins;

                    GUILayout.EndHorizontal();


                    // One row per shop product, with the label and limits depending on the product
                    // type.
                    for (int i = 0; i < ShopManager.Instance.products.Length; i++)
                    {
                        GUILayout.BeginHorizontal();
                        // Consumables are labelled with their localised plural key, other types
                        // with their name key.
                        if (ShopManager.Instance.products[i].type == ShopProduct.Type.Consumable)
                        {
                            GUILayout.Label(Localization.Get(ShopManager.Instance.products[i].plural));
                        }
                        else
                        {
                            GUILayout.Label(Localization.Get(ShopManager.Instance.products[i].name));
                        }
                        GUILayout.Label(ShopManager.Instance.products[i].value.ToString("n0"), "Label Right");


                        // The minus button is disabled at zero, so a single press cannot take the
                        // count below zero.
                        if (ShopManager.Instance.products[i].value == 0) GUI.enabled = false;
                        if (GUILayout.Button("-", GUILayout.Width(50), GUILayout.Height(40))) ShopManager.Instance.products[i].value -= 1;
                        GUI.enabled = true;

                        // Plus is disabled once a LevelUp product reaches its max, or once a
                        // NonConsumable is owned, so the latter stays at 0 or 1.
                        if ((ShopManager.Instance.products[i].type == ShopProduct.Type.LevelUp && ShopManager.Instance.products[i].value >= ShopManager.Instance.products[i].max) || (ShopManager.Instance.products[i].type == ShopProduct.Type.NonConsumable && ShopManager.Instance.products[i].value >= 1)) GUI.enabled = false;
                        if (GUILayout.Button("+", GUILayout.Width(50), GUILayout.Height(40))) ShopManager.Instance.products[i].value += 1;
                        GUI.enabled = true;
                        GUILayout.EndHorizontal();
                    }


                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region ReplayKit
                // This page only sets its title and draws nothing else.
                if (currentPage == pageCounter++)
                {
                    pageTitle = "ReplayKit";
                }
                #endregion

                #region Player Interpolation
                else if (currentPage == pageCounter++)
                {
                    // This page and those down to Elder Settings form one else-if chain under
                    // ReplayKit; once a page matches, the chain stops incrementing pageCounter,
                    // but the counter already exceeds currentPage, so the separate page tests from
                    // Social API onward cannot match on the same call.
                    pageTitle = "Player Interpolation";

                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);
                    GUILayout.BeginVertical("EmptyBox");

                    // Toggles write straight into the live components, so changes take effect
                    // while playing.
                    TimeManager.Instance.useSmoothUnscaledDeltaTime = GUILayout.Toggle(TimeManager.Instance.useSmoothUnscaledDeltaTime, "Smooth GUI Animations");
                    // Enabling or disabling the component itself; the sliders below only appear
                    // while it is enabled.
                    smoothMotion.enabled = GUILayout.Toggle(smoothMotion.enabled, "Use Smooth Motion Script");

                    if (smoothMotion.enabled)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Correction Distance:");
                        GUILayout.Label(string.Format("{0}-{1}m", smoothMotion.correctionDistance.min, smoothMotion.correctionDistance.max), "Label Right");
                        GUILayout.EndHorizontal();

                        // Both ends of each range share a 0 to 5 slider scale.
                        smoothMotion.correctionDistance.min = GUILayout.HorizontalSlider(smoothMotion.correctionDistance.min, 0, 5);
                        smoothMotion.correctionDistance.max = GUILayout.HorizontalSlider(smoothMotion.correctionDistance.max, 0, 5);
                        // Keeps max no lower than min: dragging min to 3 while max is 2 pulls max
                        // up to 3.
                        smoothMotion.correctionDistance.max = Mathf.Clamp(smoothMotion.correctionDistance.max, smoothMotion.correctionDistance.min, 5);

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Correction Speed:");
                        GUILayout.Label(string.Format("{0}-{1}m", smoothMotion.correctionSpeed.min, smoothMotion.correctionSpeed.max), "Label Right");
                        GUILayout.EndHorizontal();

                        smoothMotion.correctionSpeed.min = GUILayout.HorizontalSlider(smoothMotion.correctionSpeed.min, 0, 20);
                        smoothMotion.correctionSpeed.max = GUILayout.HorizontalSlider(smoothMotion.correctionSpeed.max, 0, 20);
                        // Same rule for speed, on a 0 to 20 slider scale.
                        smoothMotion.correctionSpeed.max = Mathf.Clamp(smoothMotion.correctionSpeed.max, smoothMotion.correctionSpeed.min, 20);
                    }

                    GUILayout.Label("Player Interpolation");
                    // The enum value is used as the grid index, which relies on the names from
                    // Enum.GetNames following the enum values 0, 1, 2 in order.
                    int option = (int)Player.Instance.GetComponent<Rigidbody2D>().interpolation;
                    option = GUILayout.SelectionGrid(option, Enum.GetNames(typeof(RigidbodyInterpolation2D)), 3);
                    // Writes the selection back to the player's Rigidbody2D on every call, whether
                    // or not it changed.
                    Player.Instance.GetComponent<Rigidbody2D>().interpolation = (RigidbodyInterpolation2D)option;

                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Debug Settings
                else if (currentPage == pageCounter++)
                {
                    pageTitle = "Debug Settings";
                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical("EmptyBox");

                    // Overlay and message flags; the FPS and keypoint toggles feed the overlay at
                    // the top of OnGUI.
                    showDebugMessages = GUILayout.Toggle(showDebugMessages, "Show Debug Messages");
                    showDeviceFPS = GUILayout.Toggle(showDeviceFPS, "Show Device FPS");
                    showKeypointList = GUILayout.Toggle(showKeypointList, "Show Keypoint List");

                    TutorialManager.Instance.tutorialComplete = GUILayout.Toggle(TutorialManager.Instance.tutorialComplete, "Tutorial Complete");
                    // Mirrors the toggle into the stats profile as 1 or 0, so the saved value
                    // follows the toggle on every draw.
                    StatsManager.Instance.statsProfile.tutorialComplete = TutorialManager.Instance.tutorialComplete ? 1 : 0;

                    TutorialManager.Instance.wingsuitTutorialComplete = GUILayout.Toggle(TutorialManager.Instance.wingsuitTutorialComplete, "Wingsuit Tutorial Complete");
                    StatsManager.Instance.statsProfile.wingsuitTutorialComplete = TutorialManager.Instance.wingsuitTutorialComplete ? 1 : 0;

                    if (GUILayout.Button("Reset Wingsuit Tutorial"))
                    {
                        // Passes true to WingsuitTutorialToggle on press.
                        TutorialManager.Instance.WingsuitTutorialToggle(true);
                    }

                    GUILayout.EndVertical();


                    GUILayout.BeginVertical("EmptyBox");
                    disableGameOver = GUILayout.Toggle(disableGameOver, "Disable Game Over");

                    // Showing the terrain selectors also keeps the component alive after the menu
                    // closes.
                    showTerrainSelectors = GUILayout.Toggle(showTerrainSelectors, "Show Terrain Selectors");

                    debugTerrainZones = GUILayout.Toggle(debugTerrainZones, "Show Item Zones");

                    Player.Instance.wingsuitAvailable = GUILayout.Toggle(Player.Instance.wingsuitAvailable, "Wingsuit available");
                    // Same 1 or 0 mirroring into the profile for wingsuit availability.
                    StatsManager.Instance.statsProfile.wingsuit = Player.Instance.wingsuitAvailable ? 1 : 0;


                    GUILayout.EndVertical();

                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Language
                else if (currentPage == pageCounter++)
                {
                    pageTitle = "Language";

                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);

                    GUILayout.BeginVertical("EmptyBox");


                    // Builds the name list and finds the grid index of the current language; if
                    // none matches, index 0 is marked.
                    string[] languageNames = new string[LocalisationManager.Instance.languages.Length];
                    int currentLanguageIndex = 0;
                    for (int i = 0; i < LocalisationManager.Instance.languages.Length; i++)
                    {
                        languageNames[i] = LocalisationManager.Instance.languages[i].name;
                        if (LocalisationManager.Instance.currentLanguage == LocalisationManager.Instance.languages[i]) currentLanguageIndex = i;
                    }
                    // Two columns; the grid returns the old index unless another entry is clicked.
                    int languageIndex = GUILayout.SelectionGrid(currentLanguageIndex, languageNames, 2);
                    if (currentLanguageIndex != languageIndex)
                    {
                        // SetLanguage is called only when the selection changed, not on every
                        // draw.
                        LocalisationManager.Instance.SetLanguage(LocalisationManager.Instance.languages[languageIndex]);
                    }
                    GUILayout.EndVertical();

                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Goals
                else if (currentPage == pageCounter++)
                {
                    pageTitle = "Goals";

                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);
                    GUILayout.BeginVertical("EmptyBox");

                    // Level controls: changing the level resets every goal returned by
                    // currentGoalLevel after the change.
                    GUILayout.Label("Current Level: " + GoalManager.Instance.currentLevel);
                    GUILayout.BeginHorizontal();
                    // The button is evaluated before the level check, so it is always drawn; at
                    // level 0 a press does nothing.
                    if (GUILayout.Button("-") && GoalManager.Instance.currentLevel > 0)
                    {
                        GoalManager.Instance.currentLevel--;
                        for (int g = 0; g < GoalManager.Instance.currentGoalLevel.goals.Length; g++){
                            GoalManager.Instance.currentGoalLevel.goals[g].ResetGoal();
                        }
                    }
                    // Raising the level is blocked once goalsComplete is true.
                    if (GUILayout.Button("+") && GoalManager.Instance.goalsComplete == false)
                    {
                        GoalManager.Instance.currentLevel++;
                        for (int g = 0; g < GoalManager.Instance.currentGoalLevel.goals.Length; g++){
                            GoalManager.Instance.currentGoalLevel.goals[g].ResetGoal();
                        }
                    }
                    GUILayout.EndHorizontal();


                    // While goals remain, each goal gets a toggle that can mark it complete or
                    // undo it.
                    if ( ! GoalManager.Instance.goalsComplete)
                    {
                        for (int g = 0; g < GoalManager.Instance.currentGoalLevel.goals.Length; g++)
                        {
                            var goalComplete = GoalManager.Instance.currentGoalLevel.goals[g].complete;
                            // The toggle label is the goal's own ToString.
                            GoalManager.Instance.currentGoalLevel.goals[g].complete = GUILayout.Toggle(goalComplete, GoalManager.Instance.currentGoalLevel.goals[g].ToString() );

                            // Only a change from complete to not complete resets the goal and
                            // zeroes its progress; checking a goal just sets the flag.
                            if( goalComplete && !GoalManager.Instance.currentGoalLevel.goals[g].complete )
                            {
                                GoalManager.Instance.currentGoalLevel.goals[g].ResetGoal();
                                GoalManager.Instance.currentGoalLevel.goals[g].progressValue = 0;
                            }
                        }
                    }
                    else
                    {
                        GUILayout.Label( Localization.Get("level_complete"));
                    }

                    GUILayout.Label("Goal List Type:");   
                    GUILayout.BeginHorizontal();
                    // The option already selected is drawn at half alpha; the colour is reset to
                    // white after both buttons.
                    if (GoalManager.Instance.goalListType == GoalManager.GoalListType.Press) GUI.color = new Color(1,1,1,0.5f);
                    else GUI.color = Color.white;
                    if (GUILayout.Button("Preview Goals")) GoalManager.Instance.goalListType = GoalManager.GoalListType.Press;
                    if (GoalManager.Instance.goalListType == GoalManager.GoalListType.Release) GUI.color = new Color(1,1,1,0.5f);
                    else GUI.color = Color.white;
                    if (GUILayout.Button("Release Goals")) GoalManager.Instance.goalListType = GoalManager.GoalListType.Release;
                    GUI.color = Color.white;
                    GUILayout.EndHorizontal();               
                    



                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Difficulty Settings
                else if (currentPage == pageCounter++)
                {
                    pageTitle = "Difficulty Settings";
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);

                    // Cached manager and the player's x position, used as travelled distance for
                    // the readout.
                    var DM = DifficultyManager.Instance;
                    var distance = Player.Instance.thisTrans.position.x;

                    GUILayout.BeginVertical("EmptyBox");
                    GUILayout.BeginHorizontal( "Box");
                    GUILayout.Label("Player distance:\nDifficulty:\nRock spacing:");
                    // Difficulty is distance over distanceRange clamped to 0..1: 2500 m of a 10000
                    // m range shows 25%, and anything past the range shows 100%; spacing values
                    // are shown doubled.
                    GUILayout.Label(string.Format("{0} \n{1}% \n{2}-{3}m", ((int)distance).ToString("n0", LocalisationManager.currentCulture), (int)(Mathf.Clamp01(distance / DM.distanceRange) * 100), DM.currentObstacleSpacing.min * 2, DM.currentObstacleSpacing.max * 2), "Label Right");
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Easy:");
                    GUILayout.Label(string.Format("{0}-{1}m", DM.obstacleSpacingStart.min * 2, DM.obstacleSpacingStart.max * 2), "Label Right");
                    GUILayout.EndHorizontal();
                    // Sliders run from 2 to 100 and are truncated to whole numbers.
                    DM.obstacleSpacingStart.min = (int)GUILayout.HorizontalSlider(DM.obstacleSpacingStart.min, 2, 100);
                    DM.obstacleSpacingStart.max = (int)GUILayout.HorizontalSlider(DM.obstacleSpacingStart.max, 2, 100);
                    // Keeps max no lower than min for the easy range; the hard range below follows
                    // the same rule.
                    DM.obstacleSpacingStart.max = Mathf.Clamp(DM.obstacleSpacingStart.max, DM.obstacleSpacingStart.min, 100);

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Hard:");
                    GUILayout.Label(string.Format("{0}-{1}m", DM.obstacleSpacingEnd.min * 2, DM.obstacleSpacingEnd.max * 2), "Label Right");
                    GUILayout.EndHorizontal();
                    DM.obstacleSpacingEnd.min = (int)GUILayout.HorizontalSlider(DM.obstacleSpacingEnd.min, 2, 100);
                    DM.obstacleSpacingEnd.max = (int)GUILayout.HorizontalSlider(DM.obstacleSpacingEnd.max, 2, 100);
                    DM.obstacleSpacingEnd.max = Mathf.Clamp(DM.obstacleSpacingEnd.max, DM.obstacleSpacingEnd.min, 100);


                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Distance Range:");
                    GUILayout.Label(string.Format("{0}m", DM.distanceRange.ToString("n0", LocalisationManager.currentCulture)), "Label Right");
                    GUILayout.EndHorizontal();
                    // The slider works in thousands from 1 to 50, is truncated to an int and
                    // scaled back, so dragging to 7.8 stores 7000.
                    DM.distanceRange = (int)GUILayout.HorizontalSlider(DM.distanceRange / 1000, 1, 50) * 1000f;


                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Lighting
                else if (currentPage == pageCounter++)
                {

                    // Left column sets hemisphere and clock; right column sets weather strengths.
                    pageTitle = "Lighting / Weather";
                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical("EmptyBox");

                    GUILayout.Label("Hemisphere:");

                    // Maps the hemisphere enum to grid index 0 (Northern) or 1 (Southern) and back
                    // after the grid.
                    int northSouth = LightingManager.Instance.hemisphere == LightingManager.Hemisphere.Southern ? 1 : 0;
                    string[] hemisphereString = new string[] { "Northern", "Southern" };
                    northSouth = GUILayout.SelectionGrid(northSouth, hemisphereString, 2);
                    LightingManager.Instance.hemisphere = (northSouth == 0 ? LightingManager.Hemisphere.Northern : LightingManager.Hemisphere.Southern);

                    GUILayout.Label("Time of day:");
                    // Time of day on a 0 to 360 slider.
                    LightingManager.Instance.currentTime = GUILayout.HorizontalSlider(LightingManager.Instance.currentTime, 0f, 360f);

                    GUILayout.Label("Clock speed:");
                    // Clock speed from -10000 to 10000; the two buttons set 200 or 0 directly.
                    LightingManager.Instance.clockSpeed = GUILayout.HorizontalSlider(LightingManager.Instance.clockSpeed, -10000f, 10000f);
                    if (GUILayout.Button("Default Clock speed")) LightingManager.Instance.clockSpeed = 200f;
                    if (GUILayout.Button("Pause Clock speed")) LightingManager.Instance.clockSpeed = 0f;
                    GUILayout.EndVertical();


                    GUILayout.BeginVertical("EmptyBox", GUILayout.Width(contentSize.x * 0.4f));
                    GUILayout.Label("Weather");
                    // Starts at index 1, so the weather system at index 0 gets no slider.
                    for (var w = 1; w < LightingManager.Instance.weatherSystems.Length; w++)
                    {
                        var weatherName = LightingManager.Instance.weatherSystems[w].name;
                        // Marks the entry whose index equals currentWeatherIndex.
                        var weatherActive = w == LightingManager.Instance.currentWeatherIndex ? " (Active)" : string.Empty;
                        GUILayout.Label(weatherName + weatherActive);
                        // Strength slider from 0 to 0.8.
                        LightingManager.Instance.weatherSystems[w].strength = GUILayout.HorizontalSlider(LightingManager.Instance.weatherSystems[w].strength, 0f, 0.8f);
                    }
                    LightingManager.Instance.autoWeather = GUILayout.Toggle(LightingManager.Instance.autoWeather, "Auto Weather");
                    GUILayout.EndVertical();


                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Game GUI
                else if (currentPage == pageCounter++)
                {
                    // Pause-menu style switches; drawn only when a pause menu instance exists.
                    pageTitle = "UI";

                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);
                    GUILayout.BeginVertical("EmptyBox");

                    GUILayout.Label("Pause menu clipping style:");
                    // Without this check the page would throw when no pause menu is loaded and
                    // fall into the exception view.
                    if ( GuiPauseMenu.Instance != null)
                    {
                        var option = (int)GuiPauseMenu.Instance.clippingType;
                        // Grid index maps straight to the clipping enum value in two columns.
                        option = GUILayout.SelectionGrid(option, Enum.GetNames(typeof(UIDrawCall.Clipping)), 2);
                        GuiPauseMenu.Instance.clippingType = (UIDrawCall.Clipping)option;

                        GuiPauseMenu.Instance.panelHiding = GUILayout.Toggle(GuiPauseMenu.Instance.panelHiding, "panelHiding");
                        GuiPauseMenu.Instance.titleScrolling = GUILayout.Toggle(GuiPauseMenu.Instance.titleScrolling, "titleScrolling");
                        GuiPauseMenu.Instance.titleFading = GUILayout.Toggle(GuiPauseMenu.Instance.titleFading, "titleFading");
                        GuiPauseMenu.Instance.enableNestedPanels = GUILayout.Toggle(GuiPauseMenu.Instance.enableNestedPanels, "enableNestedPanels");
                    }
                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Blur
                else if (currentPage == pageCounter++)
                {
                    // Settings of the blur component on the main camera, found by Init.
                    pageTitle = "Blur";
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);
                    GUILayout.BeginVertical("EmptyBox");

                    blurScript.blurEnabled = GUILayout.Toggle(blurScript.blurEnabled, "blur enabled");
                    // The component's enabled flag follows blurEnabled, so turning blur off also
                    // stops the component.
                    blurScript.enabled = blurScript.blurEnabled;

                    // While blur is off, the controls below are greyed until a later line sets
                    // GUI.enabled back to true.
                    if (!blurScript.blurEnabled) GUI.enabled = false;

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Target Blur:");
                    GUILayout.Label(blurScript.targetBlur.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    blurScript.targetBlur = GUILayout.HorizontalSlider(blurScript.targetBlur, 0.0f, 30.0f);

                    blurScript.scaleWithScreenWidth = GUILayout.Toggle(blurScript.scaleWithScreenWidth, "Scale With Screen Width");
                    blurScript.applyScale = GUILayout.Toggle(blurScript.applyScale, "Animate transition scale");
                    blurScript.smartScaling = GUILayout.Toggle(blurScript.smartScaling, "Smart scaling (stepped)");

                    if (blurScript.smartScaling)
                    {
                        GUILayout.Label("Smart scaling mode:");
                        blurScript.smartScalingMode = (Blur.SmartScalingMode)GUILayout.SelectionGrid((int)blurScript.smartScalingMode, Enum.GetNames(typeof(Blur.SmartScalingMode)), 4);
                        // With smart scaling on, downsample, iterations and size are greyed; the
                        // next re-enable restores input for the controls after them.
                        GUI.enabled = false;
                    }

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Downsample:");
                    GUILayout.Label(blurScript.downsample.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    // Integer settings use float sliders and truncate the result, so dragging to
                    // 2.9 stores 2.
                    blurScript.downsample = (int)GUILayout.HorizontalSlider((float)blurScript.downsample, 0.0f, 5.0f);

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Iterations:");
                    GUILayout.Label(blurScript.blurIterations.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    blurScript.blurIterations = (int)GUILayout.HorizontalSlider((float)blurScript.blurIterations, 0.0f, 5.0f);

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Size:");
                    GUILayout.Label(blurScript.blurSize.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    blurScript.blurSize = GUILayout.HorizontalSlider(blurScript.blurSize, 0.0f, 20.0f);

                    // Re-enables input after the block greyed for smart scaling, but only when
                    // blur itself is on.
                    if (blurScript.smartScaling && blurScript.blurEnabled) GUI.enabled = true;

                    GUILayout.Label("Gauss Type:");
                    // Maps the blur type to grid index 0 for StandardGauss and 1 for every other
                    // value, then back.
                    int gaussType = (blurScript.blurType == Blur.BlurType.StandardGauss) ? 0 : 1;
                    string[] gaussOptions = new string[] { "Standard Gauss", "SGX Gauss" };
                    gaussType = GUILayout.SelectionGrid(gaussType, gaussOptions, 2);
                    blurScript.blurType = (gaussType == 0) ? Blur.BlurType.StandardGauss : Blur.BlurType.SgxGauss;

                    // FilterMode values are used directly as grid indexes in three columns.
                    blurScript.filterMode = (FilterMode)GUILayout.SelectionGrid((int)blurScript.filterMode, Enum.GetNames(typeof(FilterMode)), 3);

                    blurScript.fragDownSample = GUILayout.Toggle(blurScript.fragDownSample, "Frag DownSample");

                    blurScript.autoFrameRate = GUILayout.Toggle(blurScript.autoFrameRate, "Auto Frame Rate");
                    // Auto frame rate shows three per-state rates and then greys the fixed FPS
                    // slider.
                    if (blurScript.autoFrameRate)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Paused:");
                        GUILayout.Label(blurScript.pausedFrameRate.ToString(), "Label Right");
                        GUILayout.EndHorizontal();
                        blurScript.pausedFrameRate = (int)GUILayout.HorizontalSlider((float)blurScript.pausedFrameRate, 0.0f, 60.0f);

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Unpaused:");
                        GUILayout.Label(blurScript.unpausedFrameRate.ToString(), "Label Right");
                        GUILayout.EndHorizontal();
                        blurScript.unpausedFrameRate = (int)GUILayout.HorizontalSlider((float)blurScript.unpausedFrameRate, 0.0f, 60.0f);

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Transition:");
                        GUILayout.Label(blurScript.transitionFrameRate.ToString(), "Label Right");
                        GUILayout.EndHorizontal();
                        blurScript.transitionFrameRate = (int)GUILayout.HorizontalSlider((float)blurScript.transitionFrameRate, 0.0f, 60.0f);

                        // Greys the manual FPS slider that follows, since auto mode supplies the
                        // rate.
                        GUI.enabled = false;
                    }

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("FPS:");
                    GUILayout.Label(blurScript.updateFrameRate.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    blurScript.updateFrameRate = (int)GUILayout.HorizontalSlider((float)blurScript.updateFrameRate, 0.0f, 60.0f);

                    // Restores input after the FPS slider when it was greyed by blur being off or
                    // by auto frame rate.
                    if (!blurScript.blurEnabled || blurScript.autoFrameRate) GUI.enabled = true;

                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Graphics
                else if (currentPage == pageCounter++)
                {
                    // Preset buttons, then individual graphics settings written into
                    // currentGraphicsSettings and applied at the end of the page.
                    pageTitle = "Graphics";

                    GUILayout.BeginHorizontal();
                    for (var i = 0; i < GraphicsManager.Instance.graphicsLevels.Length; i++)
                    {
                        // One button per graphics level, labelled by its description.
                        if (GUILayout.Button(GraphicsManager.Instance.graphicsLevels[i].description))
                        {
                            GraphicsManager.Instance.SetGraphicsLevel(GraphicsManager.Instance.graphicsLevels[i]);
                        }
                    }
                    GUILayout.EndHorizontal();


                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical("EmptyBox");

                    GraphicsManager.Instance.currentGraphicsSettings.enableLightFlares = GUILayout.Toggle(GraphicsManager.Instance.currentGraphicsSettings.enableLightFlares, "Light Flares");
                    GraphicsManager.Instance.currentGraphicsSettings.enableShadows = GUILayout.Toggle(GraphicsManager.Instance.currentGraphicsSettings.enableShadows, "Shadows");

                    GUILayout.Label("VSync");
                    // vSyncCount 0, 1 or 2 is used directly as the grid index.
                    int vsyncSetting = QualitySettings.vSyncCount;
                    vsyncSetting = GUILayout.SelectionGrid(vsyncSetting, new [] { "Off", "1", "2" }, 3);
                    QualitySettings.vSyncCount = vsyncSetting;

                    GUILayout.Label("FPS");
                    int framerateSetting = 0;
                    // Stored rates 30 and 60 map to grid 1 and 2; any other value, such as 45 or
                    // -1, shows as Unlock.
                    if (GraphicsManager.Instance.currentGraphicsSettings.framerate == 30) framerateSetting = 1;
                    else if (GraphicsManager.Instance.currentGraphicsSettings.framerate == 60) framerateSetting = 2;
                    var options = new [] { "Unlock", "30", "60" };
                    framerateSetting = GUILayout.SelectionGrid(framerateSetting, options, 3);
                    // Unlock writes -1; since this runs on every draw, a stored rate other than 30
                    // or 60 is replaced by -1 as soon as the page is shown.
                    if (framerateSetting == 0)
                    {
                        GraphicsManager.Instance.currentGraphicsSettings.framerate = -1;
                    }
                    else if (framerateSetting == 1)
                    {
                        GraphicsManager.Instance.currentGraphicsSettings.framerate = 30;
                    }
                    else if (framerateSetting == 2)
                    {
                        GraphicsManager.Instance.currentGraphicsSettings.framerate = 60;
                    }

                    // The toggle is labelled as disabling stripes and sets
                    // terrainUseSharedMaterial.
                    GraphicsManager.Instance.currentGraphicsSettings.terrainUseSharedMaterial = GUILayout.Toggle(GraphicsManager.Instance.currentGraphicsSettings.terrainUseSharedMaterial, "Disable Terrain Stripes");


                    GUILayout.EndVertical();
                    GUILayout.BeginVertical("EmptyBox", GUILayout.Width(contentSize.x * 0.6f));
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Trail Particles:");
                    GUILayout.Label( GraphicsManager.Instance.currentGraphicsSettings.playerTrailParticles.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    // Whole particle count from 0 to 300.
                    GraphicsManager.Instance.currentGraphicsSettings.playerTrailParticles = (int) GUILayout.HorizontalSlider( (float)GraphicsManager.Instance.currentGraphicsSettings.playerTrailParticles, 0, 300);                    

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Anti Alaising:");
                    GUILayout.Label(QualitySettings.antiAliasing.ToString()+"xAA", "Label Right");
                    GUILayout.EndHorizontal();
                    // The slider works in powers of two from 0 to 3: 4x AA gives log2 level 2 and
                    // Pow(2, 2) gives 4 back; level 3 is 8x.
                    var level = GUILayout.HorizontalSlider(Mathf.Log(QualitySettings.antiAliasing) / Mathf.Log(2.0f), 0.0f, 3);
                    GraphicsManager.Instance.currentGraphicsSettings.antiAliasing = (int)Mathf.Pow(2.0f, level);

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Fixed Timestep:");
                    GUILayout.Label(Time.fixedDeltaTime.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    // Time step values are written straight into Time and act at once.
                    Time.fixedDeltaTime = GUILayout.HorizontalSlider( Time.fixedDeltaTime, 0.01f, 1);

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Max Timestep:");
                    GUILayout.Label(Time.maximumDeltaTime.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    Time.maximumDeltaTime = GUILayout.HorizontalSlider( Time.maximumDeltaTime, 0.01f, 1);

                    GUILayout.BeginHorizontal();
                    // The current texture resolution mode is drawn at half alpha.
                    if (GraphicsManager.Instance.currentResolutionMode == GraphicsManager.ResolutionMode.HD) GUI.color = new Color(1, 1, 1, 0.5f);
                    else GUI.color = Color.white;
                    if (GUILayout.Button("HD")) GraphicsManager.Instance.SetTextureResolution(GraphicsManager.ResolutionMode.HD);
                    if (GraphicsManager.Instance.currentResolutionMode == GraphicsManager.ResolutionMode.UD) GUI.color = new Color(1, 1, 1, 0.5f);
                    else GUI.color = Color.white;
                    if (GUILayout.Button("UD")) GraphicsManager.Instance.SetTextureResolution(GraphicsManager.ResolutionMode.UD);
                    GUI.color = Color.white;
                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();

                    // Pushes the edited settings only in play mode, since this page can also draw
                    // in the editor outside play.
                    if (Application.isPlaying) GraphicsManager.Instance.PropagateGraphicsSettings();
                }
                #endregion

                #region Player Settings
                else if (currentPage == pageCounter++)
                {
                    pageTitle = "Player Settings";
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);

                    GUILayout.BeginVertical("EmptyBox");

                    // Character selection grid over the Character.Type names; the stats shown are
                    // read from currentCharacterStats.
                    var characterID = (int)CharacterManager.Instance.currentCharacter;
                    CharacterManager.Instance.currentCharacter = (Character.Type)GUILayout.SelectionGrid(characterID, Enum.GetNames(typeof(Character.Type)), 3);

                    GUILayout.BeginHorizontal();
                    string labels = "Player Name:\n";
                    labels += "Speed Limit:\n";
                    labels += "Sonic Boom Time:\n";
                    labels += "Boost Time:\n";
                    labels += "Backflip Speed:\n";
                    labels += "Unwind Speed:\n";
                    labels += "Jump Strength:\n";
                    labels += "Sitting Jump Strength:\n";
                    labels += "Landing Target Size:\n";
                    labels += "Default Air Drag:\n";
                    labels += "Flipping Air Drag:\n";
                    labels += "Acceleration Speed:\n";
                    labels += "Hill Momentum Factor:\n";
                    labels += "Gravity Scale:\n";
                    GUILayout.Label(labels);

                    // Uses the index read before the grid, so on a click this label shows the
                    // previous character until the next draw.
                    labels = string.Format("{0}\n", Enum.GetNames(typeof(Character.Type))[characterID]);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.speedLimit);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.sonicBoomTime);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.boostTime);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.backflipSpeed);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.unwindSpeed);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.jumpStrength);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.sittingJumpStrength);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.landingTargetSize);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.defaultAirDrag);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.flippingAirDrag);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.accelerationSpeed);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.hillMomentumFactor);
                    labels += string.Format("{0}\n", CharacterManager.Instance.currentCharacterStats.gravityScale);

                    GUILayout.Label(labels);
                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Elder Settings
                else if (currentPage == pageCounter++)
                {
                    pageTitle = "Elder Settings";
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(200);
                    GUILayout.BeginVertical("EmptyBox");

                    // Elder spawn settings; the spawn button calls InsertElder directly.
                    ElderManager.Instance.eldersEnabled = GUILayout.Toggle(ElderManager.Instance.eldersEnabled, "Elders Enabled");

                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("Spawn Elder")) ElderManager.Instance.InsertElder();
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("First Elder Spacing: ");
                    GUILayout.Label(ElderManager.Instance.firstElderInsert.ToString(), "Label Right");
                    GUILayout.EndHorizontal();
                    // First elder distance on a 0 to 10000 slider.
                    ElderManager.Instance.firstElderInsert = GUILayout.HorizontalSlider(ElderManager.Instance.firstElderInsert, 0, 10000);

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Elder Spacing: ");
                    // Spacing is shown as min to min plus range.
                    GUILayout.Label(ElderManager.Instance.elderSpacing.min + " - " + (ElderManager.Instance.elderSpacing.min + ElderManager.Instance.elderSpacing.range), "Label Right");
                    GUILayout.EndHorizontal();
                    ElderManager.Instance.elderSpacing.min = GUILayout.HorizontalSlider(ElderManager.Instance.elderSpacing.min, 0, 10000);
                    ElderManager.Instance.elderSpacing.range = GUILayout.HorizontalSlider(ElderManager.Instance.elderSpacing.range, 0, 10000);

                    // Read-only readout of the next elder insert value.
                    GUILayout.Label("Next Elder Insert: " + ElderManager.Instance.nextElderInsert);


                    GUILayout.EndVertical();
                    GUILayout.Space(200);
                    GUILayout.EndHorizontal();
                }
                #endregion
                #region Social API
                if (currentPage == pageCounter++)
                {
                    // Social platform test page: shows the local user id and sends test
                    // achievement reports.
                    pageTitle = "Social API (Game Center)";
                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical();

                    GUILayout.Label(Social.localUser.id, "Box");
                    // The toggle's return value is ignored, so it only displays the authentication
                    // state.
                    GUILayout.Toggle(AchievementManager.Instance.isAuthenticated, "Player Authenticated");

                    GUILayout.Label("Player Consent:");
                    string[] consentOptions = new string[] { "Declined", "Not Asked", "Accepted" };
                    // The stored consent runs from -1 to 1 and is shifted by one for the grid: -1
                    // shows Declined at index 0, and picking Accepted (2) stores 1.
                    StatsManager.Instance.statsProfile.useGameCenter = GUILayout.SelectionGrid(StatsManager.Instance.statsProfile.useGameCenter + 1, consentOptions , 3) - 1;


                    if (GUILayout.Button("Authenticate with Consent"))
                    {
                        AchievementManager.Instance.AuthenticateAndGiveConsent();
                    }
                    if (GUILayout.Button("Get Achievements"))
                    {
                        Social.LoadAchievements(AchievementManager.Instance.AchievementsLoaded);
                    }
                    if (GUILayout.Button("Submit Test Achievement"))
                    {
                        // Reports 100% for one named test achievement; the button below reports 0%
                        // for it.
                        UnityEngine.SocialPlatforms.GKAchievementReporter.ReportAchievement("playerTime3days", 100.0f, true);
                    }

                    if (GUILayout.Button("Reset Test Achievement"))
                    {
                        UnityEngine.SocialPlatforms.GKAchievementReporter.ReportAchievement("playerTime3days", 0.0f, true);
                    }
                    if (GUILayout.Button("Reset Achievements"))
                    {
                        // Resets every achievement condition locally and reports 0% for its id.
                        for (int i = 0; i < AchievementManager.Instance.achievementConditions.Length; i++)
                        {
                            AchievementManager.Instance.achievementConditions[i].ResetGoal();
                            UnityEngine.SocialPlatforms.GKAchievementReporter.ReportAchievement(AchievementManager.Instance.achievementConditions[i].id, 0.0f, true);
                        }
                    }
                    if (GUILayout.Button("Open Overlay"))
                    {
                        Social.ShowAchievementsUI();
                    }
                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                }
                #endregion

                #region Save / Load
                if (currentPage == pageCounter++)
                {
                    // Left half of the content width holds the profile load, save and delete
                    // controls.
                    pageTitle = "Save / Load";
					GUILayout.BeginHorizontal();
					GUILayout.BeginVertical( GUILayout.Width(contentSize.x * 0.5f));
					GUILayout.Label("Player Prefs");
					if (GUILayout.Button ("Load Profile from PlayerPrefs"))
					{
						SaveManager.Instance.LoadProfile();
					}
					if (GUILayout.Button ("Save Profile to PlayerPrefs"))
					{
						SaveManager.Instance.SaveProfile(true);
					}
					// The toggle shows whether the profile key exists; its returned value is
					// compared below to detect an uncheck.
					var profileExists = GUILayout.Toggle(PlayerPrefs.HasKey(SaveManager.Instance.profileKey), "Has Local Profile");

					// Only unchecking an existing profile deletes anything; checking it when no
					// key exists has no effect.
					if (PlayerPrefs.HasKey(SaveManager.Instance.profileKey) && !profileExists)
					{
						PlayerPrefs.DeleteKey(SaveManager.Instance.profileKey);

						// Deletes the per-field keys as well, one for each int field of
						// StatProfileNew whose name lacks "_Max".
						foreach (var field in typeof(StatProfileNew).GetFields())
						{
							if (field.FieldType == typeof(int) && !field.Name.Contains("_Max"))
							{
								// Per-field keys use the form profileKey.FieldName, the same
								// format read by the legacy page and the diagnostic mail.
								var key = string.Format("{0}.{1}", SaveManager.Instance.profileKey, field.Name);
								PlayerPrefs.DeleteKey(key);
							}
						}
					}


					// Toggles autoSaveLoad on the save manager.
					SaveManager.Instance.autoSaveLoad = GUILayout.Toggle(SaveManager.Instance.autoSaveLoad, "Auto Sync");



                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();

                }
                #endregion

                #region Save Log
                if (currentPage == pageCounter++)
                {	
					pageTitle = "Save Log";
					GUILayout.BeginHorizontal();
					// Half-width scroll view showing the save manager's log text in the "Code"
					// style.
					scrollPosCode = GUILayout.BeginScrollView(scrollPosCode, "Box", GUILayout.Width(contentSize.x * 0.5f));

					var logString = "Save Manager Log: \n";
					logString += "=================\n\n";
					logString += SaveManager.Instance.log;

					GUILayout.Label(logString, "Code");
					GUILayout.EndScrollView();

					GUILayout.EndHorizontal();
				}
				#endregion

				#region Save Serialized Data
				if (currentPage == pageCounter++)
				{	
					// Builds a two-column text dump of the active profile's int fields on every
					// draw.
					pageTitle = "Save Profiles";

					string[] options = new string[]{ "Active Profile", "Legacy Profiles"};
					// Shares currentSaveManager with the legacy page, so the grid shows the choice
					// last made on either page.
					currentSaveManager = GUILayout.SelectionGrid(currentSaveManager, options , 2);


                    scrollPosCode = GUILayout.BeginScrollView(scrollPosCode, "Box");

                    if (currentSaveManager == 0)
                    {

						// Clears the builder before rebuilding, since every sb assignment below
						// appends.
						_sb.Length = 0;
						if (SaveManager.Instance.profilesHaveBeenLoaded == false)
						{
							// Appended instead of the table when profiles have not been loaded
							// yet.
							sb = "Profile has not yet been loaded \n";
						}
						else
						{
							var userProfile = StatsManager.Instance.statsProfile;
							// Reflection lists public fields of StatProfileNew; only int fields
							// without "_Max" in their name are shown.
							foreach (FieldInfo field in typeof(StatProfileNew).GetFields())
							{
								if (field.FieldType == typeof(int) && !field.Name.Contains("_Max"))
								{
									var name = Utilities.FormatVariableName(field.Name);
									sb = name;

									// Pads the name to 28 columns: a 10-character name gets 18
									// spaces, and names of 28 or more get none.
									for (var j = 0; j < 28 - name.Length; j++)
									{
										sb = " ";
									}

									// The field is read from the live profile and unboxed as an
									// int, which the type check above allows.
									var value = (int)field.GetValue(userProfile);

									sb = "  ";

									// After two separator spaces, the value is right-aligned in 9
									// columns: 1200 gets 5 spaces, so the value column ends at
									// character 39.
									for (var j = 0; j < 9 - value.ToString().Length; j++)
									{
										sb = " ";
									}

									sb = value.ToString();

									sb = "\n";
								}                       
							}
						}


                    }
					// Shows whatever the builder holds, which is only rebuilt when the first
					// option is selected.
					GUILayout.Label(sb, "Code");
					GUILayout.EndScrollView();
				}
				#endregion

				if (currentPage == pageCounter++)
				{	
					// Side-by-side dump of the per-field PlayerPrefs values and a second text
					// column.
					pageTitle = "Save Files (Legacy)";

					string[] prefOptions = new string[]{ "Player Prefs", "Legacy"};
					currentSaveManager = GUILayout.SelectionGrid(currentSaveManager, prefOptions , 2);

					
						if (currentSaveManager == 0)
						{
							_sb.Length = 0;
				
								sb = "PlayerPrefs\n\n";

							foreach (FieldInfo field in typeof(StatProfileNew).GetFields())
							{
								if (field.FieldType == typeof(int) && !field.Name.Contains("_Max"))
								{
									var key = string.Format("{0}.{1}", SaveManager.Instance.profileKey, field.Name);
									var name = Utilities.FormatVariableName(field.Name);
									// Missing keys show "No Key" instead of a number, padded the
									// same way as values.
									var value = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key).ToString() : "No Key";

									sb = name;
									for (var j = 0; j < 28 - name.Length; j++) { sb = " "; }

									sb = "  ";

									for (var j = 0; j < 9 - value.Length; j++) { sb = " "; }

									sb = value;
									sb = "\n";
								}                       
							}
							// Takes the first column's text before the builder is cleared for the
							// second column.
							var playerPrefsString = sb;

							// Clears the builder again so the second column starts empty; the
							// builder keeps this second text after the page draws.
							_sb.Length = 0;
							sb = "Cloud Key Value Store\n\n";
							sb = "Current version not built for iOS";


							var iCloudString = sb;

							GUILayout.BeginHorizontal();
							scrollPosCode = GUILayout.BeginScrollView(scrollPosCode, "Box");
							GUILayout.Label(playerPrefsString, "Code");
							GUILayout.EndScrollView();
							scrollPosCode2 = GUILayout.BeginScrollView(scrollPosCode2, "Box");
							GUILayout.Label(iCloudString, "Code");
							GUILayout.EndScrollView();
							GUILayout.EndHorizontal();


						}
				}
			}
            catch (System.Exception ex)
            {
                // Replaces the page with the exception text; the title set here is drawn by the
                // top bar on the next call.
                pageTitle = "An exception occurred";
                scrollPosCode = GUILayout.BeginScrollView(scrollPosCode, "Box");			
				GUILayout.Label(ex.ToString(), "Code");
				GUILayout.EndScrollView();
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Email Exception"))
                {
                    // Sends the full exception text through SendEmail.
                    SendEmail("Debug Menu Error", ex.ToString());
                }
                GUILayout.EndHorizontal();
            }
			// Closes the page scroll view opened before the try, on both paths.
			GUILayout.EndScrollView();
			#endregion


			#region Bottom Bar
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Page counter footer using the clamped currentPage.
            GUILayout.Label("<color=black><size=23>Page " + currentPage + " / " + totalPages + "</size></color>");
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
			#endregion
        }
		#endregion
        // Closes the outer column opened near the start of OnGUI.
        GUILayout.EndVertical();
    }
	#endregion
	#region Methods
    /// <summary>
    /// Builds a plain-text report of the save log, the active profile and the stored PlayerPrefs
    /// values, then hands it to SendEmail.
    /// </summary>
    public void EmailDiagonsticLog()
	{
		// Saves first, so the PlayerPrefs section reflects the current profile.
		SaveManager.Instance.SaveProfile(true);

		#region StatsManager
		// Clears the shared builder; every following sb assignment appends.
		_sb.Length = 0;
		sb = "======================\n";
		sb = "Save Manager Log\n";
		sb = "======================\n\n";

		sb = SaveManager.Instance.log;
		
		sb = "======================\n";
		sb = "Active Profile\n";
		sb = "======================\n\n";
		
		// Same 28-plus-9 column layout and field filter as the Save Profiles page, read from the
		// live profile.
		foreach (FieldInfo field in typeof(StatProfileNew).GetFields())
		{
			if (field.FieldType == typeof(int) && !field.Name.Contains("_Max"))
			{
				var name = Utilities.FormatVariableName(field.Name);
				sb = name;
				for (int j = 0; j < 28 - name.Length; j++) { sb = " "; }

				var value = (int)field.GetValue(StatsManager.Instance.statsProfile);

				sb = "  ";
				for (int j = 0; j < 9 - value.ToString().Length; j++) { sb = " "; }

				sb = value.ToString();
				sb = "\n";
			}
		}
		#endregion


		sb = "\n======================\n";
		sb = "PlayerPref Key/Value Storage\n";
		sb = "======================\n\n";


		// Same per-field keys and "No Key" fallback as the legacy page.
		foreach (FieldInfo field in typeof(StatProfileNew).GetFields())
		{
			if (field.FieldType == typeof(int) && !field.Name.Contains("_Max"))
			{
				var key = string.Format("{0}.{1}", SaveManager.Instance.profileKey, field.Name);
				var name = Utilities.FormatVariableName(field.Name);
				var value = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key).ToString() : "No Key";

				sb = name;
				for (int j = 0; j < 28 - name.Length; j++) { sb = " "; }

				sb = "  ";
				for (int j = 0; j < 9 - value.Length; j++) { sb = " "; }

				sb = value;
				sb = "\n";
			}                       
		}

		// Reading sb returns all text appended since the clear.
		SendEmail("Save", sb  );
	}

    /// <summary>
    /// Opens a mailto link with the given log name in the subject and the content as the body; this
    /// is static, so the exception view can call it.
    /// </summary>
    public static void SendEmail(string logName, string logContent)
    {
        string email = "debug-logs@studio.example";
        // The subject is formatted with logName and escaped the same way as the body.
        var subject = MyEscapeURL(string.Format("Alto's Adventure {0} log", logName));
        var body = MyEscapeURL(logContent);

        // Hands the link to the system, which normally opens the default mail client; very long
        // bodies make very long URLs.
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    public static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
	#endregion
}
