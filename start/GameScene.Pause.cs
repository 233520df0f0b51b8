/*
 * Builds the pause and menu screen, the photo mode screen and the HUD pause button. The menu is
 * built top-down: its panels and the title row come first, then the page grid, and then each Page
 * call adds a title button and a MenuPage, which it returns so its content can be filled.
 * WireFields fills each list group under its page, and the final Wire call registers the Pause and
 * Menu screens and gives every menu field still left empty a child of its own.
 */
using UnityEngine;

// The pause and menu screen (a sidebar in pause, a back button in the menu, a row of page titles over a drag panel of
// pages sorted by name), the photo mode screen and the HUD's pause button.
public static partial class GameScene
{
	static void BuildPauseMenu(GameObject s)
	{
		var menu = Add<GuiPauseMenu>(s, m =>
		{
			m.panelHiding = true;
			m.goals.rowName = "Goal";
			m.stats.rowName = "Stat";
			m.scores.rowName = "Score";
			m.credits.rowName = "Credit";
			// Each row reads the named stat and uses "m" as its suffix for distances and no suffix
			// for counts.
			m.statsToUse = Arr(Stat("bestDistance", "m"), Stat("metersTravelled", "m"), Stat("flipsLanded", ""), Stat("llamasSaved", ""));
			// The second credit gives a handle rather than an address as its url, and marks it
			// with isTwitterHandle.
			m.creditData = Arr(new GuiPauseMenu.Credit { name = "Music", title = "credit_music", url = "https://example.com/music" },
				new GuiPauseMenu.Credit { name = "@artist", title = "credit_art", url = "artist", isTwitterHandle = true });
		});
		menu.sidebarPanel = Make<UIPanel>("Sidebar", s.transform);
		var side = menu.sidebarTrans = menu.sidebarPanel.transform;
		StateButton("ResumeButton", side, "pause_resume", GameState.Pause, GameState.Gameplay);
		StateButton("PhotoButton", side, "pause_photo", GameState.Pause, GameState.PhotoMode);
		Add<GuiHomeButton>(Button("HomeButton", side, "pause_home"), h => h.requiredState = GameState.Pause);
		menu.backButtonPanel = Make<UIPanel>("Back", s.transform).gameObject;
		StateButton("BackButton", menu.backButtonPanel.transform, "menu_back", GameState.Menu, GameState.TitleScreen);
		menu.titleContainerPanel = Make<UIPanel>("Titles", s.transform);
		// Both title transforms point at the one Title Row, which Page uses as the parent of every
		// title button, so this row must exist before the first Page call.
		menu.titleContainerTrans = menu.titlePanelTrans = Go("Title Row", menu.titleContainerPanel.transform).transform;
		menu.pauseMenuDragPanel = Make<UIPanel>("Drag Panel", s.transform, p => p.clipping = UIDrawCall.Clipping.SoftClip);
		menu.contentTrans = menu.pauseMenuDragPanelTran = menu.pauseMenuDragPanel.transform;
		menu.horzScrollView = Add<UIScrollView>(menu.pauseMenuDragPanel.gameObject);
		// Page puts every MenuPage under this grid, so the grid is made before any page.
		menu.pauseMenuPageGrid = Make<UIGrid>("Pages", menu.pauseMenuDragPanelTran);
		var goals = Page(menu, "1 Goals", "menu_goals");
		WireFields(menu.goals, goals);
		// This reads the table that WireFields has just set on the goals list, so it must stay
		// after that call.
		menu.goalTable = menu.goals.table;
		menu.goalLevelLabel = Make<UILabel>("Level", goals);
		menu.goalLevelStars = new UISprite[3];
		// Three stars are made, one for each goal in a level.
		for (int i = 0; i < 3; i++) menu.goalLevelStars[i] = Make<UISprite>("Star" + (i + 1), goals);
		WireFields(menu.stats, Page(menu, "2 Stats", "menu_stats"));
		var scores = Page(menu, "3 Scores", "menu_scores");
		menu.scoreMessage = Go("Message", scores);
		menu.scoreMessageTrans = menu.scoreMessage.transform;
		menu.scoreMessageLabel = Make<UILabel>("Label", menu.scoreMessageTrans);
		menu.signInButton = SocialButton("SignInButton", scores, "menu_sign_in", GuiSocialOverlayButton.Type.SignIn);
		Add<UIButtonScale>(menu.signInButton);
		menu.showGCButtons = Go("Play Games", scores);
		SocialButton("LeaderboardsButton", menu.showGCButtons.transform, "menu_leaderboards", GuiSocialOverlayButton.Type.Leaderboards);
		SocialButton("AchievementsButton", menu.showGCButtons.transform, "menu_achievements", GuiSocialOverlayButton.Type.Achievements);
		SocialButton("SignOutButton", menu.showGCButtons.transform, "menu_sign_out", GuiSocialOverlayButton.Type.SignOut);
		menu.listContainer = Go("List", scores);
		WireFields(menu.scores, menu.listContainer.transform);
		menu.settingsTable = Make<UITable>("Settings Table", Page(menu, "4 Settings", "menu_settings"));
		SettingsWidgets(menu, menu.settingsTable.transform);
		var credits = Page(menu, "5 Credits", "menu_credits");
		// The credit row prefab is set before WireFields, so WireFields keeps it and doesn't fill
		// rowPrefab with the plain Row prefab. Each credit row gets a collider and a button that
		// calls OpenUrl on that row.
		menu.credits.rowPrefab = Prefab("Credit Row", g =>
		{
			var r = Row(g);
			Add<BoxCollider>(g);
			r.button = Add<UIButton>(g, b => b.onClick.Add(Call(r, "OpenUrl")));
		});
		WireFields(menu.credits, credits);
		// Wire runs last. Fields set above are kept, and only fields still empty get new children.
		// Only the Menu screen, the last state passed, hides the object on Awake.
		Wire(menu, GameState.Pause, GameState.Menu);
		Label("Language", s.transform, "language_name");
	}

	static GameObject SocialButton(string name, Transform parent, string key, GuiSocialOverlayButton.Type type)
	{
		var b = Button(name, parent, key);
		Add<GuiSocialOverlayButton>(b, o => o.type = type);
		return b;
	}

	static GuiPauseMenu.StatRow Stat(string variable, string suffix)
	{
		// For example, "bestDistance" gets the localisation key "stat_bestDistance".
		return new GuiPauseMenu.StatRow { variableName = variable, localizedFlag = "stat_" + variable, suffix = suffix };
	}

	// A page under the grid and its title under the title row, both named `name`; a click on the title turns to the
	// page. Returns the page's container, where its content goes.
	static Transform Page(GuiPauseMenu menu, string name, string key)
	{
		var title = Button(name, menu.titleContainerTrans, key);
		// The title passes its own object to TitleClick, which is how the menu knows which page's
		// title was pressed.
		title.GetComponent<UIButton>().onClick.Add(Call(menu, "TitleClick", title));
		var page = Make<MenuPage>(name, menu.pauseMenuPageGrid.transform, p => p.showOnPlatform = Platform.ALL);
		page.rootTransform = page.transform;
		page.titleTransform = title.transform;
		page.titleLabel = title.GetComponentInChildren<UILabel>();
		page.containerWidget = Make<UIWidget>("3 Container", page.transform);
		// menuPages fills in call order, so it matches the numbered page names.
		menu.menuPages.Add(page);
		return page.containerWidget.transform;
	}

	// The HUD's pause button: it pauses, or opens photo mode in zen and after photo mode, and fades out in zen.
	static void PauseButton(GuiGameplay hud)
	{
		// A null key gives the button no label child. The photo mode and zen scripts are added to
		// this same button.
		hud.pauseButton = StateButton("PauseButton", hud.transform, null, GameState.Gameplay, GameState.Pause);
		Add<PhotoModePauseButton>(hud.pauseButton);
		Add<ZenModePauseButton>(hud.pauseButton);
	}

	// Photo mode: the camera buttons (take a photo, resume, back to the pause menu or home in zen), then the taken
	// photo with its share, save and dismiss buttons, and the flash.
	static void BuildPhotoMode(GameObject s)
	{
		var p = Add<GuiPhotoMode>(Screens(s, GameState.PhotoMode), g =>
		{
			// The flash brightness rises from 0 to full by 0.1 and falls back to 0 by 1.
			g.cameraFlashBrightnessCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(1, 0));
			g.camButtonPanel = Make<UIPanel>("Camera Buttons", s.transform);
		});
		var cam = p.camButtonPanel.transform;
		CallButton("TakePhotoButton", cam, "photo_take", p, "TakePicture");
		StateButton("PhotoResumeButton", cam, "pause_resume", GameState.PhotoMode, GameState.Gameplay);
		p.menuButton = StateButton("PhotoMenuButton", cam, "title_menu", GameState.PhotoMode, GameState.Pause);
		p.homeButton = Button("PhotoHomeButton", cam, "pause_home");
		Add<GuiHomeButton>(p.homeButton, h => h.requiredState = GameState.PhotoMode);
		var share = Make<UIPanel>("Share", s.transform);
		p.shareAnimation = Add<GuiAnimateObject>(share.gameObject, a => a.guiAnimations = System.Array.ConvertAll(Arr("Show", "Hide"), n => new GuiAnimation { name = n, obj = share.gameObject, animationComponents = Opacity(share) }));
		p.photoSprite = Make<UITexture>("Photo", share.transform);
		var buttons = Make<UITable>("Share Buttons", share.transform).transform;
		foreach (var action in Arr(GuiSocialShareButton.Action.Share, GuiSocialShareButton.Action.Save))
			Add<GuiSocialShareButton>(Button(action + "Button", buttons, "photo_" + action.ToString().ToLowerInvariant()), b => { b.action = action; b.context = SocialManager.Context.Photo; });
		CallButton("DismissButton", buttons, "photo_dismiss", p, "DismissSocialPanel");
		p.cameraFlashPanel = Make<UIPanel>("Flash", s.transform);
		// The 4000 by 4000 white sprite covers the screen, the same way the black sprite does on
		// the fade panel.
		Make<UISprite>("White", p.cameraFlashPanel.transform, w => w.SetDimensions(4000, 4000));
	}
}
