/*
 * Runs a horizontally paged menu that serves both the pause screen and the main menu. A page
 * change moves a clipped drag panel by one page width, either instantly or with a spring, and each
 * LateUpdate reads that panel's x position back to work out the current page, which pages are
 * shown, and where the titles sit and how they fade. Start drops inactive pages and calls
 * Initialise. Initialise picks the default page for the game state, syncs the settings controls
 * and refills the goal, stat, score and credit lists. ResizePages then sizes the panels, grid and
 * titles and jumps to the current page. In Pause and PhotoMode, withSidebar narrows the paging
 * area to two thirds of the screen width and shifts it right.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class GuiPauseMenu : Singleton<GuiPauseMenu>
{
	/// <summary>
	/// Recomputed by Initialise from the game state every time, so a value set in the inspector
	/// only holds until the first Initialise.
	/// </summary>
	public bool withSidebar = false;

	public int titleSpacing = 80;			// Spacing between each main title (in pixels)
	public float pageAnimationSpeed = 10f;	// Spring speed between pages

	[System.Serializable]
	public class Credit
	{
		public string name;
		[Localize] 
		public string title;
		public string url;
		public bool isTwitterHandle = false;
	}
	/// <summary>
	/// The list index is the page number used everywhere else. CachePageComponents sorts the list
	/// by GameObject name, and Start removes pages whose pageActive is false.
	/// </summary>
	public List<MenuPage> menuPages;					// List of all pages found by CachePageComponents

	public int defaultPageMenu = 1;						// Which page to show in the main menu by default
	public Transform hiddenPagesParent;					// Used for hiding pages we dont need

	public bool panelHiding = false;					// If true, the panel of the inactive page will be hidden, for performance
	[System.NonSerialized]
	public float previousMenuPos = -1;
	public bool titleScrolling = false;					// If true, titles will scroll when changing page
	public bool titleFading = false;					// If true, titles will fade when changing page

	public bool enableNestedPanels = false;				// Panels are used to auto hide UIPanels that are outside view. If true, the panel will only show if the page is active.
	public UIDrawCall.Clipping _clippingType;			// Type of clipping used for our drag panels

	private int previousPage = 0;						// Used to detect when the page changes

	[IntInc]
	public int _currentPage = 0;						// Internal currentPage variable, See currentPage for notes.

	/// <summary>
	/// The setter clamps to the page range, so with 7 pages, setting 9 stores 6. It only moves the
	/// panel outside play mode. In play mode it just stores the index, and PositionTitles later
	/// overwrites it from the panel position.
	/// </summary>
	public int currentPage
	{
		get
		{
			return _currentPage;
		}
		set  // We could use playmoddde, but are editing in prefab mode
		{
			value = Mathf.Clamp(value, 0, menuPages.Count-1);
			_currentPage = value;
			if (value != previousPage)
			{
				if (!Application.isPlaying)
				{
					previousPage = value;
					ChangePage(value, false);
				}
			}
		}
	}

	/// <summary>
	/// These two flags are each set once by Initialise. Once set, re-entering that state keeps
	/// whatever page was last shown instead of the default.
	/// </summary>
	public bool defaultPagePauseSet = false; // Ready to default back to first page next pause
	public bool defaultPageMenuSet = false;  // Ready to default back to first page next menu

	public int defaultPagePause = 0;

	public UIList stats;
	public UIList goals;
	public UIList scores;
	public UIList credits;

	public GuiLanguageSelect languageSelect;
	
	public Credit[] creditData;
	
	[System.Serializable]
	public class StatRow
	{
    public string variableName;
    [Localize]
    public string localizedFlag;
    public string suffix;
	}

  public StatRow[] statsToUse;

	
	private Vector3 touchStartPosition = Vector3.zero;
	private bool touchActive = false;
	
	public UISlider soundSlider;
	public UISlider musicSlider;
	public UIToggle wingsuitTipToggle;
	public GameObject wingsuitTipObject;
	public UIToggle icloudToggle;
	public GameObject icloudObject;
	
	public UITable settingsTable;

	public UIPanel sidebarPanel;
	public UIPanel pauseMenuDragPanel;
	public UIPanel titleContainerPanel;

	public Transform sidebarTrans;
	public Transform contentTrans;
	public Transform titlePanelTrans;
	public Transform titleContainerTrans;
	public Transform pauseMenuDragPanelTran;

	public UIGrid pauseMenuPageGrid;

	public UIScrollView horzScrollView;

	public UITable goalTable;
	public UILabel goalLevelLabel;

	public GameObject goalMessage;
	public GameObject goalMedal;
	public GameObject goalListButton;

	/// <summary>
	/// UpdateGoalList darkens the first n stars for n completed goals and dims the rest.
	/// </summary>
	public UISprite[] goalLevelStars = new UISprite[3];
	
	public GameObject scoreMessage;
	public Transform scoreMessageTrans;
	public UILabel scoreMessageLabel;

	public GameObject signInButton;
	public GameObject showGCButtons;
	public GameObject listContainer;

	public GameObject backButtonPanel;

	[Localize]
	public string gcMsgSignIn;
	[Localize]
	public string gcMsgCompleteRun;
	[Localize]
	public string gcMsgNoScore;
	
	/// <summary>
	/// Unity calls OnEnable before Start on the first activation. This flag keeps Initialise from
	/// running until Start has pruned the inactive pages.
	/// </summary>
	private bool started = false;

	/// <summary>
	/// Pushes the clipping type to the drag panel, the title panel and each page panel that exists,
	/// so all of them clip the same way.
	/// </summary>
	public UIDrawCall.Clipping clippingType
	{
		get
		{
			return _clippingType;
		}

		set
		{
			_clippingType = value;
			
			pauseMenuDragPanel.clipping = value;
			titleContainerPanel.clipping = value;
			for (int i = 0; i < menuPages.Count; i++) {
				if (menuPages[i].panel != null) {
					menuPages[i].panel.clipping = value;
				}
			}

		}
	}

	/// <summary>
	/// Every re-activation after the first Start rebuilds lists, sizes and the starting page for
	/// the current game state.
	/// </summary>
	private void OnEnable()
	{
		if (started){
			Initialise();
		}
	}
	
	private void Start()
	{
		// Clear any excess pages if you need
		for (int i = menuPages.Count - 1; i >= 0; i--) {
			// Walks backwards so RemoveAt does not shift indices that are still to be visited. A
			// removed page is parked under hiddenPagesParent and its title is hidden.
			if (!menuPages[i].pageActive) {
				menuPages[i].rootTransform.parent = hiddenPagesParent;
				menuPages[i].titleTransform.gameObject.SetActive(false);
				menuPages.RemoveAt(i);
			}
		}

		Initialise();

		started = true; 
	}
	
	public void Initialise()
	{
		// The sidebar layout is used only in Pause and PhotoMode, and not in Menu or any other
		// state.
		withSidebar = (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.PhotoMode);

		// We want to return to the first page when changing
		// from pause to main menu etc.
		if (!defaultPagePauseSet && (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.PhotoMode))
		{
			// Writes the backing field, not the property, so no jump happens here. ResizePages, at
			// the end of Initialise, applies the page through ChangePage.
			_currentPage = defaultPagePause;
			defaultPagePauseSet = true;
		}
		else if (!defaultPageMenuSet && GameStateManager.currentGameState == GameState.Menu)
		{
			_currentPage = defaultPageMenu;
			defaultPageMenuSet = true;
		}

		// The sliders show half of the AudioManager volume, so a stored volume of 1 appears as
		// 0.5.
		soundSlider.value = Singleton<AudioManager>.Instance._soundVolume/2;
		musicSlider.value = Singleton<AudioManager>.Instance._musicVolume/2;
		
		// The wingsuit tip option is shown only when the profile's wingsuit stat equals exactly 1.
		NGUITools.SetActive(wingsuitTipObject, Singleton<StatsManager>.Instance.statsProfile.wingsuit == 1);
		wingsuitTipToggle.value = Singleton<TutorialManager>.Instance.wingsuitTutorialActive;
		
		NGUITools.SetActive(icloudObject, false); // Iphone specific

		// After the table lays itself out, each child position is rounded to whole units.
		settingsTable.Reposition();
		foreach (Transform child in settingsTable.GetChildList()) {
			Vector3 pos = child.localPosition;
			child.localPosition = NGUITools.Round(pos);
		}
		
		languageSelect.UpdateButtons();
		previousMenuPos = -1;
		UpdateGoalList();
		UpdateStatList();
		UpdateScoreList();
		UpdateCreditList();
		
		// Must run after withSidebar and the lists are set, because it sizes everything for the
		// current layout and ends by jumping to currentPage.
		ResizePages(Singleton<GUIManager>.Instance.screenSizeUI);

		// With a controller and no sidebar, the current page title gets hover focus.
		if (withSidebar == false && UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			SelectActiveTitle();
		}
	}
	
	public void SelectActiveTitle()
	{
		UICamera.hoveredObject = menuPages[currentPage].titleTransform.gameObject;
	}

	/// <summary>
	/// Orders pages by name with string.Compare, so names, not hierarchy order, decide page order.
	/// </summary>
	public static int SortByName(MenuPage a, MenuPage b){
		return string.Compare(a.name, b.name);
	}
	
	
	// Update is called once per frame
	private void Update ()
	{
		// A press records its start point. On later held frames the first movement whose x and y
		// sizes differ picks the drag axis: a delta of (30, 10) gives depth 2 for horizontal, (10,
		// 30) gives -2. touchActive stops further checks until release.
		int pageCount = menuPages.Count;

		if (Input.GetMouseButtonDown(0))
		{
			touchStartPosition = Input.mousePosition;
		}

		// Determine drag axis
		if (Input.GetMouseButton(0) && !touchActive)
		{
			var delta = Input.mousePosition - touchStartPosition;						// Calc dist moved since touch
			if (Mathf.Abs(delta.x) == Mathf.Abs(delta.y)) return;						// Wait until a drag is determined
			int newDepth = Mathf.Abs(delta.x) > Mathf.Abs(delta.y) ? 2 : -2;			// Use axis with larger mouse movement over time
			
			touchActive = true;
			
			for (int i = 0; i < pageCount; i++)
			{
				// Only pages that have a container widget, a panel and a panel transform take part
				// in the depth switch.
				if (menuPages[i].containerWidget != null && menuPages[i].panel != null && menuPages[i].panelTrans != null)
				{
					menuPages[i].containerWidget.depth = newDepth;
				}
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			// Release re-arms axis detection and puts every eligible container back at depth -2.
			touchActive = false;
			
			for (int i = 0; i < pageCount; i++)
			{
				if (menuPages[i].containerWidget != null && menuPages[i].panel != null && menuPages[i].panelTrans != null)
				{
					menuPages[i].containerWidget.depth = -2;
				}
			}
		}
	}
	
	private void LateUpdate()
	{
		PositionTitles();
	}
	
	// Finds all components and generates names for the titles
	[ContextMenu("Rebuild Pause Menu")]
	public void RefreshMenu()
	{
		// Editor rebuild from the context menu. Unlike Initialise, it re-reads menuPages from the
		// hierarchy and leaves the default page and settings controls untouched.
		settingsTable.Reposition();
		foreach (Transform child in settingsTable.GetChildList()) {
			Vector3 pos = child.localPosition;
			child.localPosition = NGUITools.Round(pos);
		}
		CachePageComponents();
		
		previousMenuPos = -1;
		
		UpdateGoalList();
		UpdateStatList();
		UpdateScoreList();
		UpdateCreditList();
		ResizePages(Singleton<GUIManager>.Instance.screenSizeUI);
	}

	public void CachePageComponents()
	{
		// Children of "Pages" that have no MenuPage are logged and skipped. Each found page caches
		// its own components before it is listed.
		Transform pages = pauseMenuDragPanelTran.Find("Pages");

		menuPages = new List<MenuPage>();
		for (int i = 0; i < pages.childCount; i++) 
		{
			MenuPage page = pages.GetChild(i).GetComponent<MenuPage>();
			if (page != null) {
				page.CacheComponents();
				menuPages.Add(page);
			} else {
				Debug.LogWarning("Could not find MenuPage component for " + pages.GetChild(i).gameObject.name);
			}
		}
		menuPages.Sort(SortByName);
	}

	/// <summary>
	/// Only a click on one of the listed page titles changes page. Any other object is ignored.
	/// </summary>
	public void TitleClick(GameObject go)
	{
		bool foundIt = false;
		int thisPage = 0;

		int pageCount = menuPages.Count;

		for (int i = 0; i < pageCount; i++)
		{
			if (go.transform == menuPages[i].titleTransform)
			{
				foundIt = true;
				thisPage = i;
				break;
			}
		}

		if (foundIt)
		{
			ChangePage(thisPage, true);
		}

	}
	
	public void NextPage()
	{	
		
		// Does nothing on the last page. Hover is cleared before the change and moved to the new
		// title afterwards. PreviousPage mirrors this at page 0.
		if (currentPage >= menuPages.Count - 1) return;
		
		int newPage = currentPage + 1;
		UICamera.hoveredObject = null;
		
		ChangePage(newPage, true);
		UICamera.hoveredObject = menuPages[newPage].titleTransform.gameObject;
	}
	
	
	public void PreviousPage()
	{	
		if (currentPage <= 0) return;
		
		int newPage = currentPage - 1;
		UICamera.hoveredObject = null;
		
		ChangePage(newPage, true);
		UICamera.hoveredObject = menuPages[newPage].titleTransform.gameObject;
	}
	
	/// <summary>
	/// Example: a 1920-wide screen with the sidebar gives offset round(1920/6) = 320 and width
	/// 1280, so page 2 sits at x = -2560 + 320 = -2240. Without the sidebar, page 2 sits at -3840.
	/// The animated path springs the panel to that point. The instant path sets the position
	/// directly.
	/// </summary>
	public void ChangePage(int page, bool animate = false)
	{
		
		_currentPage = page;
		
		float width = Singleton<GUIManager>.Instance.screenSizeUI.x;
		float offset = 0;
		
		if (withSidebar)
		{
			offset = width * 0.33333334f/2;
			width *= 0.6666667f;
		}
		
		offset = Mathf.Round(offset);
		width = Mathf.Round(width);

			Vector3 newPos = new Vector3(Mathf.Round(-page * width + offset), 0, 0);
		if (Application.isPlaying && animate == true)
		{
			SpringPanel.Begin( pauseMenuDragPanel.gameObject, newPos, pageAnimationSpeed );
		}
		else
		{
			// Perform jump manually, because sometimes SpringPanel causes jittering issues.
			float returnOffset = withSidebar ? ((width /Singleton<OverscanManager>.Instance.overscan)-width)/2 : 0;
			// The panel moves left by page * width while its clipOffset moves right by the same
			// amount, which keeps the clip region on screen over the page being shown.
			// returnOffset is zero when overscan is 1 or there is no sidebar.
			pauseMenuDragPanel.clipOffset = Vector2.right * (page * width + returnOffset);
			pauseMenuDragPanelTran.localPosition = newPos;
		}

		// Under the controller scheme only the current page's title collider is enabled. Other
		// schemes enable every title collider.
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			for (int i = 0; i < menuPages.Count; i++) {
				menuPages[i].titleTransform.GetComponent<Collider>().enabled = (i == page);
			}
		} 
		else 
		{
			for (int i = 0; i < menuPages.Count; i++) {
				menuPages[i].titleTransform.GetComponent<Collider>().enabled = true;
			}
		}
		
		previousMenuPos = -1;
		
	}


	/// <summary>
	/// newSize.x is always two thirds of the screen width and sizes each page container. baseSize.x
	/// is two thirds only with the sidebar and sizes the grid cells and clip regions. Example:
	/// 1920x1080 without the sidebar gives 1280-wide containers in 1920-wide cells.
	/// </summary>
	public void ResizePages(Vector2 screenSize)
	{
		Vector2 baseSize = screenSize;
		Vector2 newSize = screenSize;

		newSize.x *= 0.6666667f;
		newSize.x = Mathf.Round(newSize.x);
		
		if (withSidebar)
		{
			sidebarPanel.baseClipRegion =  new Vector4(0,0, baseSize.x, baseSize.y);
			sidebarPanel.clipOffset = Vector2.zero;

			baseSize.x *= 0.6666667f;
		}
		
		baseSize.x = Mathf.Round(baseSize.x);

		// Clip widths are divided by the overscan value from OverscanManager.
		pauseMenuDragPanel.baseClipRegion =  new Vector4(0, 0, baseSize.x / Singleton<OverscanManager>.Instance.overscan, baseSize.y); // Clip region is used for scrolling so use bigger clip region
		
		titleContainerPanel.baseClipRegion = new Vector4(0, 0, baseSize.x / Singleton<OverscanManager>.Instance.overscan, 200);
		
		// PositionTitles divides the panel position by cellWidth to find the page. ChangePage
		// steps by the same rounded width, so a page at rest maps to a whole number.
		pauseMenuPageGrid.cellWidth = baseSize.x;
		pauseMenuPageGrid.cellHeight = baseSize.y;
		
		for (int i = 0; i < menuPages.Count; i++)
		{
			if (menuPages[i].containerWidget != null)
			{
				menuPages[i].containerWidget.width = (int)newSize.x;
				menuPages[i].containerWidget.height = (int)baseSize.y;
			}

			if (menuPages[i].hasPanel)
			{
				int spacing = 100;
				if (menuPages[i].panelTrans != null)
				{
					// With a screen height of 1080, the page panel sits at y = 490 and clips a
					// 980-high region centred at y = -540.
					menuPages[i].panelTrans.localPosition = new Vector3(0, Mathf.Round(baseSize.y / 2 - spacing/2), 0);
				}
				
				if (menuPages[i].panel != null)
				{
					menuPages[i].panel.baseClipRegion = new Vector4(0, Mathf.Round(-baseSize.y / 2), baseSize.x, baseSize.y - spacing);
					menuPages[i].panel.clipOffset = new Vector2(0, 10); // Clip offset is used to keep panel within clip region
				}
			}
		}
		NGUITools.SetActive(sidebarPanel.gameObject, withSidebar);
		NGUITools.SetActive(backButtonPanel, !withSidebar);

		// The grid must be repositioned before ChangePage places the panel. Titles are resized
		// before they are positioned, because PositionTitles uses each spacingToNextTitle.
		pauseMenuPageGrid.Reposition();
		ChangePage(currentPage, false);
		
		RebuildWidgets();
		ResizeTitles();
		PositionTitles();
	}
	
	/// <summary>
	/// Activates every page root before broadcasting UpdateAnchors, so pages that are hidden still
	/// get anchored. PositionTitles may hide them again when panelHiding is on.
	/// </summary>
	private void RebuildWidgets()
	{
		for (int i = 0; i < menuPages.Count; i++)
		{
			NGUITools.SetActive(menuPages[i].rootTransform.gameObject, true);
		}
		
		goals.UpdateLabelWidths();
		
		pauseMenuDragPanel.BroadcastMessage("UpdateAnchors");
		titleContainerPanel.BroadcastMessage("UpdateAnchors");
		
		if (withSidebar)
		{
			sidebarPanel.BroadcastMessage("UpdateAnchors");
		}
		else
		{
			backButtonPanel.BroadcastMessage("UpdateAnchors");	
		}
	}
	
	// Draws menu using positions and pannel matches
	public void ResizeTitles()
	{
		// Places title centres left to right: each gap is half the previous width, plus
		// titleSpacing, plus half the next width, all scaled. Widths 200 and 100 at scale 1 with
		// spacing 80 put title 1 at x = 230, which is stored as page 0's spacingToNextTitle.
		Vector3 newPos = Vector3.zero;
		
		for (int i = 0; i < menuPages.Count; i++)
		{
			if (i > 0)
			{
				newPos.x += titleSpacing + menuPages[i].titleLabel.width/2 * menuPages[i].titleLabel.cachedTransform.localScale.x;
				menuPages[i-1].spacingToNextTitle = newPos.x - menuPages[i-1].titleTransform.localPosition.x;
			}
			
			menuPages[i].titleTransform.localPosition = newPos;
			newPos.x += (menuPages[i].titleLabel.width / 2) * menuPages[i].titleLabel.cachedTransform.localScale.x;

			menuPages[i].ScaleCollider();
		}
	}
	
	// Used for scrolling titles and changing active pages with scroll
	public void PositionTitles()
	{
		int pageCount = menuPages.Count;

		// Does nothing while inactive, and does nothing unless the panel x has changed since the
		// last run.
		if (gameObject.activeSelf == false)
		{
			return;
		}
		
		if (pauseMenuDragPanelTran.localPosition.x != previousMenuPos)
		{
			float pageOffset = pauseMenuDragPanelTran.localPosition.x;
			
			if (withSidebar)
			{
				// Removes the sidebar offset that ChangePage adds (width/6), so at rest pageOffset
				// is page times cellWidth. Example: -2240 becomes 2560, which is page 2 at 1280
				// per cell.
				pageOffset -= Singleton<GUIManager>.Instance.screenSizeUI.x /6;
			}
			pageOffset *= -1;
			
			// Truncates to a whole page. pageInner is the fraction scrolled toward the next page,
			// so 2880 gives page 2 with 0.25. The % keeps the sign, so an overscroll before page 0
			// gives a negative fraction.
			_currentPage = (int)(pageOffset / pauseMenuPageGrid.cellWidth);
			previousPage = currentPage;
			
			float pageInner = (pageOffset  % pauseMenuPageGrid.cellWidth) / pauseMenuPageGrid.cellWidth;


			
			float titleOffset = 0;
			
			for (int i = 0; i < pageCount; i++)
			{
				
				// The current page stays visible until 95% scrolled past. The next page shows once
				// more than 5% of it is in.
				if (i == currentPage && pageInner < .95f)
				{
					menuPages[i].visible = true;
				}
				else if (i == currentPage + 1 && pageInner > .05f)
				{
					menuPages[i].visible = true;
				}
				else
				{
					menuPages[i].visible = false;
				}
					
				// Probably shouldn't be used unless we are having performance issues
				if (panelHiding && Application.isPlaying)
				{
					NGUITools.SetActive(menuPages[i].rootTransform.gameObject, menuPages[i].visible);
				}
				else
				{
					NGUITools.SetActive(menuPages[i].rootTransform.gameObject, true);
				}
					
				// Automaticly hide panels that are outside the clip region
				if (enableNestedPanels && menuPages[i].visible && menuPages[i].panel != null && menuPages[i].panel.gameObject.activeSelf == false)
				{
					NGUITools.SetActive(menuPages[i].panel.gameObject, true);
					menuPages[i].panel.BroadcastMessage("UpdateAnchors");
				} 
				else if (enableNestedPanels && menuPages[i].visible == false && menuPages[i].panel != null && menuPages[i].panel.gameObject.activeSelf)
				{
					NGUITools.SetActive(menuPages[i].panel.gameObject, false);
				}
				else if (enableNestedPanels == false && (menuPages[i].panel != null && menuPages[i].panel.gameObject.activeSelf == false ))
				{
					NGUITools.SetActive(menuPages[i].panel.gameObject, true);
				}
				
				// Adds up the spacings of every title before the current page, so the title strip
				// shifts to bring the current title to the anchor.
				if (i < currentPage)
				{
					titleOffset += menuPages[i].spacingToNextTitle;
				}
				
				if (titleFading)
				{
					// With pageInner 0.25, the current title gets alpha lerp(0.1, 1, 0.75) = 0.775
					// and the next one 0.325. Every other title stays at 0.1.
					float weight = 0;
					if (i == currentPage)
					{
						weight = 1-pageInner;
					}
					else if (i == currentPage + 1)
					{
						weight = pageInner;
					}
					
					menuPages[i].titleLabel.alpha = Mathf.Lerp(0.1f, 1, weight);
				}
				else
				{
					menuPages[i].titleLabel.alpha = 1;
				}
			}
			
			// Adds the part of the current title's spacing that matches how far the page has
			// scrolled.
			float titleScrollOffset = currentPage >= 0 && currentPage < menuPages.Count ? menuPages[currentPage].spacingToNextTitle * pageInner : 0;
			

			Vector2 screenSize = Singleton<GUIManager>.Instance.screenSizeUI;

			// Without the sidebar, the width term is zero, so the titles anchor at x = 0 with no
			// return offset. With the sidebar on a 1920 screen, the anchor is 1280/4 = 320.
			if (withSidebar)
			{
				screenSize.x *= 0.6666667f;
			}
			else
			{
				screenSize.x = 0;
			}

			if (titleScrolling)
			{
				float returnOffset = withSidebar ? ((screenSize.x /Singleton<OverscanManager>.Instance.overscan)-screenSize.x)/2 : 0;
				titleContainerPanel.clipOffset = Vector2.right * (titleOffset + titleScrollOffset + returnOffset);
				titlePanelTrans.localPosition = new Vector3(screenSize.x/4 - titleOffset - titleScrollOffset, screenSize.y/2 - 60, 0);
			}
			
			previousMenuPos = pauseMenuDragPanelTran.localPosition.x;
			
			// After layout, the stored page is rounded to the nearest page instead of truncated:
			// 2880 gives (2880 + 640) / 1280 = 2.75, which is page 2. previousPage keeps the
			// truncated value.
			_currentPage = (int)((pageOffset+pauseMenuPageGrid.cellWidth/2) / pauseMenuPageGrid.cellWidth);
		}
		
	}
	
	/// <summary>
	/// Looks up each stat by name on StatProfileNew, trying a property first and then a field. The
	/// member must hold an int, because the unboxing cast throws for any other type. A name
	/// matching neither is logged and shown as -1. Without a StatsManager, a fresh profile is read.
	/// </summary>
	public void UpdateStatList()
	{
		stats.Reset();

	  StatProfileNew profile = Singleton<StatsManager>.Instance != null
	    ? Singleton<StatsManager>.Instance.statsProfile
      : new StatProfileNew();

		for (int i = 0; i < statsToUse.Length; ++i)
		{
			var propertyInfo = typeof(StatProfileNew).GetProperty(statsToUse[i].variableName);
			var fieldInfo = typeof(StatProfileNew).GetField(statsToUse[i].variableName);
			
			int variableFromProfile = 0;
			if (propertyInfo != null)
			{
				variableFromProfile = (int) propertyInfo.GetValue(profile, null);
			}
			else if (fieldInfo != null)
			{
				variableFromProfile = (int)fieldInfo.GetValue(profile);
			}
			else
			{
				Debug.LogError(string.Format("Unable to find propoerty or field for '{0}'", statsToUse[i].variableName));
				variableFromProfile = -1;
			}
			
			// Formats with group separators in the current culture plus the suffix, so 12345 with
			// suffix "m" shows as "12,345m" in an English culture.
			stats.InsertRow(Localization.Get(statsToUse[i].localizedFlag), string.Format("{0}{1}", variableFromProfile.ToString("n0", LocalisationManager.currentCulture), statsToUse[i].suffix)); 
		}
		
		stats.DisableUnused();
	}

	/// <summary>
	/// Shows one of three states. Not signed in shows the sign-in message and button. No usable
	/// data means a null leaderboard, null scores, or no scores together with a bestDistance of 0
	/// or less; it shows the complete-a-run message unless the leaderboard is loading. Otherwise it
	/// shows up to five ranked rows.
	/// </summary>
	public void UpdateScoreList()
	{
		if(Singleton<AchievementManager>.Instance.isAuthenticated == false)
		{
			scoreMessage.SetActive(true);
			listContainer.SetActive(false);

			scoreMessageLabel.text = Localization.Get(gcMsgSignIn);
			signInButton.SetActive(true);
			showGCButtons.SetActive(false);

			scores.Reset();
		}
		else if( LeaderboardManager.scoreLeaderboard == null || LeaderboardManager.scoreLeaderboard.scores == null || (LeaderboardManager.scoreLeaderboard.scores.Length <= 0 && Singleton<StatsManager>.Instance.statsProfile.bestDistance <= 0) )
		{
			listContainer.SetActive(false);

			// While the leaderboard reports loading, the message object and its text are left as
			// they were.
			if(LeaderboardManager.scoreLeaderboard == null || !LeaderboardManager.scoreLeaderboard.loading)
			{
				Debug.Log ("[PauseMenu] Scores still loading");
				scoreMessage.SetActive(true);
				scoreMessageLabel.text = Localization.Get(gcMsgCompleteRun);

			}
			else
				Debug.Log ("[PauseMenu] Scores are loaded and theres none " );
		
			signInButton.SetActive(false);
			showGCButtons.SetActive(true);

			scores.Reset();
			return;
		}
		else
		{
			scoreMessage.SetActive(false);
			showGCButtons.SetActive(true);
			listContainer.SetActive(true);
			signInButton.SetActive(false);

			scores.Reset();
			//insert scores in order of rank
			if (LeaderboardManager.scoreLeaderboard != null)
			{
				// Display up to top 5
				for (int i = 0; i < Mathf.Min(LeaderboardManager.scoreLeaderboard.scores.Length, 5); i++)
				{
					// Each row is labelled like "1. name". The name comes from the friend lookup
					// when one is found and falls back to the raw user ID; the row identifier and
					// avatar fall back the same way.
					var friend = LeaderboardManager.GetFriend(LeaderboardManager.scoreLeaderboard.scores[i].userID);
					int score = (int)LeaderboardManager.scoreLeaderboard.scores[i].value;
					string v = score.ToString("n0", LocalisationManager.currentCulture);
	
					string userName = string.Format("{0}. {1}",(i+1) , friend != null ? friend.userName : LeaderboardManager.scoreLeaderboard.scores[i].userID);
	
					// Display a row in the scrollableList
					UIRow insertedRow = scores.InsertRow( userName, v);
					insertedRow.identifier = friend != null ? friend.id : LeaderboardManager.scoreLeaderboard.scores[i].userID;

					// Set the avatar image
					if (friend == null || friend.image == null)
					{
						insertedRow.image = Singleton<LeaderboardManager>.Instance.defaultAvatar;
					}
					else
					{
						insertedRow.image = friend.image;
					}
				}
			}
			scores.DisableUnused();
			scores.RepositionTable();
			
		}
		
	}
	
	/// <summary>
	/// number counts completed goals among the three shown. It drives the stars, the "*" after the
	/// level label and goalMessage, so it stays 0 when all goals are complete.
	/// </summary>
	public void UpdateGoalList()
	{
		int number = 0;
		
		goals.Reset();

		float screenWidth = Singleton<GUIManager>.Instance.screenSizeUI.x;
		if (withSidebar)
		{
			screenWidth *= 0.6666667f;
		}
		
		if ( Singleton<GoalManager>.Instance != null && Singleton<GoalManager>.Instance.goalsComplete == true )
		{
			// When every goal is done, rows and stars are hidden and the empty message is shown.
			// The list button appears only for the Press list type.
			goals.ShowRows(false);
			
			for (int i = 0; i < goalLevelStars.Length; i++)
			{
				goalLevelStars[i].gameObject.SetActive(false);
			}

			if (goals.emptyMessage != null)
			{
				goals.emptyMessage.SetActive(true);
			}

			goalListButton.SetActive(Singleton<GoalManager>.Instance.goalListType == GoalManager.GoalListType.Press);
		}
		else 
		{
			goals.ShowRows(true);
			
			if (goals.emptyMessage != null)
			{
				goals.emptyMessage.SetActive(false);
			}

			goalListButton.SetActive(false);


			for (int i = 0; i < 3; i++)
			{
				// Always inserts exactly three rows. Any goal that cannot be read shows as "Goal
				// Missing" and counts as incomplete.
				Goal goal = Singleton<GoalManager>.Instance == null || Singleton<GoalManager>.Instance.goalsComplete ? null : Singleton<GoalManager>.Instance.currentGoalLevel.goals[i];

				string displayString = goal != null ? goal.ToString() : "Goal Missing";
				bool isComplete = goal != null && goal.complete;
				
				if (isComplete)
				{
					number++;
				}
				goals.InsertRow(displayString, isComplete);
			}
			
			for (int i = 0; i < goalLevelStars.Length; i++)
			{
				goalLevelStars[i].gameObject.SetActive(true);
				if (i < number)
				{
					goalLevelStars[i].color = new Color(0,0,0,0.8f);
				}
				else
				{
					goalLevelStars[i].color = new Color(0,0,0,0.2f);
				}
			}
		}
		
			
		
		// The medal is hidden only at level 0 with a GoalManager present. The label shows the
		// level counting from 1, and shows 1 when no GoalManager exists.
		goalMedal.SetActive(GoalManager.Instance == null || GoalManager.Instance.currentLevel != 0);
		goalLevelLabel.text = string.Format(Localization.Get("level_number"), GoalManager.Instance == null ? 1 : GoalManager.Instance.currentLevel + 1);
		
		if (number >= 3)
		{
			goalLevelLabel.text += "*";
			goalMessage.SetActive(true);
		}
		else
		{
			goalMessage.SetActive(false);
		}
		
		goals.DisableUnused();
		goals.RepositionTable();
	}
	
	public void UpdateCreditList()
	{
		credits.Reset();
		for (int i = 0; i < creditData.Length; ++i)
	    {
			// Names are shown as written, while titles are localization keys. Each row also
			// carries the credit's url and its Twitter-handle flag.
			credits.InsertRow(creditData[i].name, Localization.Get(creditData[i].title), false, creditData[i].url, creditData[i].isTwitterHandle);
		}
		
		credits.DisableUnused();
		credits.RepositionTable();
	}

}
