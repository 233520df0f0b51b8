using System;
using UnityEngine;

// Developer and device parts: the debug manager and its hidden debug button, the capture tools, the demo manager, and
// the pad's navigation targets. Like a scene's build variants, the demo manager is active and the scripted trailer
// plays only when the start's environment switch GAME_DEMO or GAME_TRAILER is 1.
public static partial class GameScene
{
	// The hidden debug button: a hotspot with no sprite (nothing drawn, not listed on `screen`) that opens the debug
	// menu's state; DebugManager's IMGUI menu has 19 pages. The message list shows the terrain selectors' messages.
	static void BuildDebug(GameObject g)
	{
		Add<MessageList>(g);
		var open = Go("DebugButton", g.transform);
		Add<BoxCollider>(open);
		Add<ChangeGameState>(open, c => c.changeToState = GameState.Debug);
		Disabled(Add<DebugManager>(g, d => { d.originalWidth = 1024; d.totalPages = 19; }));
	}

	static bool Switch(string name) { return Environment.GetEnvironmentVariable(name) == "1"; }

	// Scene objects after the rest of the scene: the capture keys, the scripted trailer (it moves the title's bird, which
	// flies home) and the demo manager.
	static void BuildDevices(Birds bird)
	{
		Make<VideoCaptureManager>("VideoCaptureManager", null, v =>
		{
			v.manualTrackingSpeed = v.manualZoomSpeed = 10;
			v.shiftSpeedModifier = 3;
			v.panningStartOffset = new Vector3(0, 5, -60);
			v.panningDistance = new Vector3(40, 0, 0);
			v.panningSpeed = 0.25f;
			v.panningFOV = 60;
			v.recordTimeMultiplier = 1;
		});
		Make<ScriptedEventManager>("ScriptedEventManager", null, s =>
		{
			s.scriptedEventsActive = Switch("GAME_TRAILER");
			s.startTime = 300;
			s.clockSpeed = 100;
			s.eventStartDelay = 0.5f;
			s.scriptedEvents = Arr(
				new ScriptedEventManager.ScriptedEvent { name = "Start", type = ScriptedEventManager.ScriptedEvent.Type.PlayerStart, startPosition = new Vector3(6, -4.5f, 0), startVelocity = new Vector3(10, -3, 0), startCustomSpeed = 10, startState = Player.PlayerState.boarding },
				Record(0.5f, true),
				new ScriptedEventManager.ScriptedEvent { name = "Storm", delayTime = 1, type = ScriptedEventManager.ScriptedEvent.Type.WeatherChange, newWeather = 2, newStrength = 1, changeSpeed = 1, allowLightning = true },
				new ScriptedEventManager.ScriptedEvent { name = "Lightning", delayTime = 1.5f, type = ScriptedEventManager.ScriptedEvent.Type.LightningStrike },
				new ScriptedEventManager.ScriptedEvent { name = "Bird", delayTime = 1.5f, type = ScriptedEventManager.ScriptedEvent.Type.MoveBird, bird = bird, startPosition = new Vector3(40, 10, 0) },
				new ScriptedEventManager.ScriptedEvent { name = "Track", delayTime = 1.5f, type = ScriptedEventManager.ScriptedEvent.Type.CameraTrack, backgroundFollow = true, targetPosition = new Vector3(60, 0, 0), targetFov = 40, animationTime = 1, animationTimeX = 1, animationTimeY = 1, animationTimeRotationX = 1, animationTimeRotationY = 1 },
				new ScriptedEventManager.ScriptedEvent { name = "Slow", delayTime = 2, type = ScriptedEventManager.ScriptedEvent.Type.SlowMotion, targetTimeScale = 0.5f, animationTime = 0.5f },
				Record(2.5f, false),
				new ScriptedEventManager.ScriptedEvent { name = "Sit", delayTime = 3, type = ScriptedEventManager.ScriptedEvent.Type.PlayerStart, startPosition = new Vector3(6, -4.5f, 0), startState = Player.PlayerState.sitting });
		});
		var demo = Go("DemoManager");
		demo.SetActive(Switch("GAME_DEMO"));
		Add<DemoManager>(demo);
	}

	static ScriptedEventManager.ScriptedEvent Record(float delay, bool on)
	{
		return new ScriptedEventManager.ScriptedEvent { name = on ? "Record" : "Stop", delayTime = delay, type = ScriptedEventManager.ScriptedEvent.Type.Record, record = on, frameRate = 30, recordAA = 1, sizeMultiplier = 1 };
	}

	// Snow and storm particles on a one-cell grid around the camera (the capture pans rewind them).
	static void WeatherGrids(LightingManager l)
	{
		for (int i = 1; i < l.weatherSystems.Length; i++)
			l.weatherSystems[i].weatherGrid = Make<WeatherGrid>(l.weatherSystems[i].name + " Grid", l.transform, w =>
			{
				w.emissionRate = 100;
				w.weatherGrid = new PrefabGrid { rowCount = 1, columnCount = 1, cellSize = new Vector3(100, 100, 1), prefab = Prefab("Weather Cell", p => Add<ParticleSystem>(p)) };
			});
	}

	// The pad's moves between the screens' buttons (GuiNavigationEvent on the hovered button) and the button each
	// screen opens focused on, a hover passed on to the zen start button, and the characters in a row that scrolls
	// to the hovered one.
	static void Navigation(GuiScreenPrefab[] screens)
	{
		foreach (var screen in screens)
		{
			var s = screen.prefab;
			var title = s.GetComponent<GuiTitleScreen>();
			if (title != null)
			{
				var more = s.transform.Find("MoreGamesButton").gameObject;
				Nav(title.startButton, title.menuButton, title.workshopButton, more, title.characterSelectButton);
				Nav(title.menuButton, null, title.startButton);
				Nav(title.workshopButton, title.startButton, null);
				Nav(more, null, null, null, title.startButton);
				Nav(title.characterSelectButton, null, null, title.startButton);
				First(title.startButton);
				Add<GuiPassSelection>(title.zenModeWidget.gameObject, p => p.target = title.zenModeStartButtonScale.gameObject);
			}
			var menu = s.GetComponent<GuiPauseMenu>();
			if (menu != null)
			{
				var side = Array.ConvertAll(Arr("ResumeButton", "PhotoButton", "HomeButton"), n => menu.sidebarTrans.Find(n).gameObject);
				var first = menu.menuPages[0].titleTransform.gameObject;
				for (int i = 0; i < side.Length; i++) Nav(side[i], null, first, i > 0 ? side[i - 1] : null, i < side.Length - 1 ? side[i + 1] : null);
				First(side[0]);
				foreach (var page in menu.menuPages)
					Add<GuiNavigationEvent>(page.titleTransform.gameObject, n =>
					{
						n.onLeft = page == menu.menuPages[0] ? HoverTo(side[0]) : Call(menu, "PreviousPage");
						n.onRight = Call(menu, "NextPage");
					});
			}
			if (s.GetComponent<GuiEndOfRun>() != null)
			{
				GameObject again = s.transform.Find("PlayAgainButton").gameObject, home = s.transform.Find("HomeButton").gameObject;
				GameObject workshop = s.transform.Find("Coin Button Box/WorkshopButton").gameObject, characters = s.transform.Find("CharacterSelectButton").gameObject;
				Nav(again, null, home, null, workshop);
				Nav(home, again, null, null, characters);
				Nav(workshop, null, characters, again);
				Nav(characters, workshop, null, home);
				First(again);
			}
			var select = s.GetComponent<GuiCharacterSelect>();
			if (select != null)
			{
				var clip = select.characterScrollView.GetComponent<UIPanel>();
				clip.clipping = UIDrawCall.Clipping.SoftClip;
				clip.baseClipRegion = new Vector4(0, 0, 1280, 720);
				for (int i = 0; i < select.modules.Length; i++)
				{
					select.modules[i].transform.localPosition = new Vector3(i * 320, 0, 0);
					var b = select.modules[i].selectButton.gameObject;
					Add<UICenterOnSelect>(b);
					Nav(b, i > 0 ? select.modules[i - 1].selectButton.gameObject : null, i < select.modules.Length - 1 ? select.modules[i + 1].selectButton.gameObject : null);
				}
			}
			var d = s.GetComponent<DialogBox>();
			if (d != null)
			{
				Nav(d.buttonConfirmObj, null, d.buttonCancelObj);
				Nav(d.buttonCancelObj, d.buttonConfirmObj, null);
				First(d.buttonCancelObj);
				First(d.buttonDismissObj);
				for (int i = 0; i < d.verifyButtons.Length; i++)
					Nav(d.verifyButtons[i], i > 0 ? d.verifyButtons[i - 1] : null, i < d.verifyButtons.Length - 1 ? d.verifyButtons[i + 1] : null, null, d.verifyButtonCancelObj);
				Nav(d.verifyButtonCancelObj, null, null, d.verifyButtons[0]);
			}
		}
	}

	static void Nav(GameObject from, GameObject left, GameObject right, GameObject up = null, GameObject down = null)
	{
		Add<GuiNavigationEvent>(from, n =>
		{
			if (left != null) n.onLeft = HoverTo(left);
			if (right != null) n.onRight = HoverTo(right);
			if (up != null) n.onUp = HoverTo(up);
			if (down != null) n.onDown = HoverTo(down);
		});
	}

	// The button a screen opens focused on; the screen's own GuiNavigationEvent moves the hover from it.
	static void First(GameObject button)
	{
		Add<UIKeyNavigation>(button, k => { k.startsSelected = true; k.constraint = UIKeyNavigation.Constraint.Explicit; });
	}

	// Passes the hover to `to` while it is shown: GuiPassSelection.OnHover with `to`'s activeInHierarchy as its argument.
	static EventDelegate HoverTo(GameObject to)
	{
		return Call(to.GetComponent<GuiPassSelection>() ?? Add<GuiPassSelection>(to, p => p.target = to), "OnHover", to, "activeInHierarchy");
	}
}
