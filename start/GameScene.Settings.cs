using UnityEngine;

// The tutorial's zones and popups, the wingsuit tips, the settings page of the menu (volume sliders, wingsuit tips
// toggle, handedness, language buttons, reset buttons) and the HUD's handed sides.
public static partial class GameScene
{
	// The tutorial: a jump over a small chasm (flips held back), then any backflip, on slopes free of rocks. Each lesson's
	// popup shows at a distance from the start (the rider sits at x 6; the zones follow the title hills at x 90): just
	// before the chasm, and at the top of the backflip's slope. It slows time until a tap on it makes the rider jump. The
	// hint after a fall into the chasm passes by itself; the one after a crash waits for the tap that gets the rider up.
	static void TutorialData(TutorialManager t)
	{
		t.tutorialZones = Arr(
			Zone("Jump", true, "tutorial_jump", 100, Trick("chasmJump"), Hill(40, -15), Chasm(8, -8), Hill(120, -40)),
			Zone("Backflip", false, "tutorial_backflip", 262, Trick(flips), Hill(160, -60)));
		t.resetPopupChasm = Popup("tutorial_reset_chasm", 3);
		t.resetPopupCrash = Popup("tutorial_reset_crash");
		// The wingsuit tips, once tips are turned on: how it charges, 100 m into a run, and how to fly it, on the first
		// metre flown.
		t.wingsuitTutorialPopups = Arr(
			new PopupTrigger { name = "Charge", triggerType = PopupTrigger.TriggerType.DistanceReached, triggerDistance = 100, popups = Arr(Popup("wingsuit_tip_charge", 4)) },
			new PopupTrigger { name = "Fly", triggerType = PopupTrigger.TriggerType.GoalComplete, popups = Arr(Popup("wingsuit_tip_fly", 4)),
				goal = new Goal { type = Goal.Type.ValueReached, displayCompleteMessage = false, stat = new StatValue { type = StatValue.Type.MetersFlown } } });
	}

	static TutorialZone Zone(string name, bool preventJump, string lesson, int distance, int trick, params Keypoint[] keypoints)
	{
		for (int i = 0; i < keypoints.Length; i++) keypoints[i].excludeItems = 1 << Rock;
		return new TutorialZone
		{
			name = name,
			preventJump = preventJump,
			failType = TutorialZone.FailType.Loop,
			keypoints = keypoints,
			goals = Arr(new Goal { name = name, type = Goal.Type.TrickPerformed, trickIndices = Arr(trick) }),
			popupTriggers = Arr(new PopupTrigger
			{
				name = name,
				triggerType = PopupTrigger.TriggerType.DistanceReached,
				triggerDistance = distance,
				sendClickOnEnd = true,
				popups = Arr(new PopupNotification.Settings { message = lesson, interaction = PopupNotification.InteractionType.Dismiss, slowsTime = true, anchorType = PopupNotification.AnchorType.AnchorToObject, followPlayer = true })
			})
		};
	}

	const string HandednessKey = "handedness";

	// The settings page of the menu: the sound and music sliders, the wingsuit tips toggle, the handedness switch, a
	// button for each language and the reset buttons.
	static void SettingsWidgets(GuiPauseMenu menu, Transform table)
	{
		menu.soundSlider = Volume("Sound", table, GuiVolumeChange.Catagory.Sounds);
		menu.musicSlider = Volume("Music", table, GuiVolumeChange.Catagory.Music);
		menu.wingsuitTipObject = Go("Wingsuit Tips", table);
		Label("Label", menu.wingsuitTipObject.transform, "settings_wingsuit_tips");
		var tips = menu.wingsuitTipToggle = Make<UIToggle>("WingsuitTipsToggle", menu.wingsuitTipObject.transform);
		Add<BoxCollider>(tips.gameObject);
		tips.onChange.Add(Call(Add<GuiWingsuitTipsToggle>(tips.gameObject), "OnValueChange", tips, "value"));
		menu.icloudObject = Go("iCloud", table);
		menu.icloudToggle = Make<UIToggle>("iCloudToggle", menu.icloudObject.transform);
		HandednessSwitch(table);
		menu.languageSelect = LanguageButtons(table);
		Add<GuiResetTutorialButton>(Button("ResetTutorialButton", table, "settings_reset_tutorial"));
		Add<GuiResetProgressButton>(Button("ResetProgressButton", table, "settings_reset_progress_button"));
	}

	static UISlider Volume(string name, Transform parent, GuiVolumeChange.Catagory category)
	{
		Label(name, parent, "settings_" + name.ToLowerInvariant());
		var slider = Make<UISlider>(name + "Slider", parent);
		Add<BoxCollider>(slider.gameObject);
		slider.onChange.Add(Call(Add<GuiVolumeChange>(slider.gameObject, v => v.category = category), "OnValueChange", slider, "value"));
		return slider;
	}

	// Left (0) or right (1): dragging the switch's slider saves the side under HandednessKey.
	static void HandednessSwitch(Transform parent)
	{
		var g = Go("Handedness", parent);
		Label("Label", g.transform, "settings_handedness");
		var s = Add<GuiSliderSwitch>(g, w => { w.prefKey = HandednessKey; w.toggleSound = "UI Tap"; w.width = 200; w.height = 40; });
		s.labels = Arr(Label("Left", g.transform, "settings_left"), Label("Right", g.transform, "settings_right"));
		s.slider = Make<UISlider>("HandednessSlider", g.transform);
		Add<BoxCollider>(s.slider.gameObject);
		s.slider.onChange.Add(Call(s, "ChangeValue", s.slider, "value"));
	}

	// The language buttons, made as the editor made them: GuiLanguageSelect.GenerateButtons clones the button prefab once
	// for each language the LocalisationManager prefab lists.
	static GuiLanguageSelect LanguageButtons(Transform parent)
	{
		Label("Language Title", parent, "settings_language");
		var select = Make<GuiLanguageSelect>("Languages", parent);
		select.buttonParent = select.transform;
		select.buttonGrid = Add<UIGrid>(select.gameObject);
		var button = Button("Language Button", null, null);
		Add<ChangeLanguage>(button, c => { c.buttonCollider = button.GetComponent<Collider>(); c.label = Make<UILabel>("Label", button.transform); });
		select.languageButtonPrefab = EngineHost.MakePrefab(button);
		Singleton<LocalisationManager>.Instance = prefabs["LocalisationManager"].GetComponent<LocalisationManager>();
		select.GenerateButtons();
		Singleton<LocalisationManager>.Instance = null;
		return select;
	}

	// The reset dialog's four buttons; each icon shows the button's turn in DialogBox.requiredSteps, and a click hands
	// the button to VerfiyButtonPressed.
	static void VerifyButtons(DialogBox d, Transform parent)
	{
		d.verifyButtons = new GameObject[4];
		d.verifyIcons = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			var b = d.verifyButtons[i] = Button("VerifyButton" + (i + 1), parent, null);
			d.verifyIcons[i] = Make<UILabel>("Icon", b.transform, l => l.text = (System.Array.IndexOf(d.requiredSteps, i) + 1).ToString()).gameObject;
			b.GetComponent<UIButton>().onClick.Add(Call(d, "VerfiyButtonPressed", b));
		}
	}

	// The HUD's wingsuit button shows its icon, with the charge fill, on the left or the right side as the handedness
	// switch chose; GuiHandedness reads the choice each time the HUD shows.
	static void Handedness(GuiGameplay hud, Transform wingsuit)
	{
		var left = Make<UISprite>("Left Icon", wingsuit);
		var right = Make<UISprite>("Right Icon", wingsuit);
		hud.wingsuitFill = Arr(Make<UISprite>("Fill", left.transform), Make<UISprite>("Fill", right.transform));
		Add<GuiHandedness>(hud.gameObject, h => { h.prefKey = HandednessKey; h.left = Arr(left.gameObject); h.right = Arr(right.gameObject); });
	}
}
