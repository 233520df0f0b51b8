using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// The GUI manager prefab: NGUI root and camera, the fade screen, popups, score messages, and the screen prefabs that
// GUIManager spawns under the root (one GuiScreen per state that shows a screen).
public static partial class GameScene
{
	static void BuildGui(GameObject g)
	{
		var root = Make<UIRoot>("UI Root", g.transform);
		var cam = Make<Camera>("Camera", root.transform);
		var ui = Add<UICamera>(cam.gameObject);
		Make<OverscanManager>("Overscan", root.transform);
		var fade = Make<UIPanel>("Fade To Black", root.transform);
		Make<UISprite>("Black", fade.transform, s => { s.color = Color.black; s.SetDimensions(4000, 4000); });
		var popups = Make<UIPanel>("Popups", root.transform);
		Add<PopupNotificationManager>(popups.gameObject, p => { p.popupPrefab = PopupPrefab(); p.poolParent = popups.gameObject; });
		BuildScoreMessages(Go("Score Messages", root.transform));
		Add<GUIManager>(g, m =>
		{
			m.uiRoot = root;
			m.uiCamScript = ui;
			m.uiCamera = cam;
			m.fadeToBlack = ScreenFor(fade.gameObject, GameState.Equip);
			m.screenPrefabs = Arr(
				ScreenPrefab("Title Screen", BuildTitle),
				ScreenPrefab("Gameplay", BuildGameplay),
				ScreenPrefab("Pause Menu", BuildPauseMenu),
				ScreenPrefab("Game Over", BuildGameOver),
				ScreenPrefab("Level Up", BuildLevelUp),
				ScreenPrefab("End Of Run", BuildEndOfRun),
				ScreenPrefab("Shop", BuildShop),
				ScreenPrefab("Character Select", BuildCharacterSelect),
				ScreenPrefab("Photo Mode", BuildPhotoMode),
				ScreenPrefab("Dialog", BuildDialog));
			Navigation(m.screenPrefabs);
		});
	}

	static GuiScreenPrefab ScreenPrefab(string name, Action<GameObject> build)
	{
		return new GuiScreenPrefab { prefab = Prefab(name, s => { Add<UIPanel>(s); build(s); }) };
	}

	// A screen for `state` on g, shown and hidden by fading g's panel; a state screen's fade holds back UI input and
	// state changes. The fade to black and the dialog use the unused state Equip.
	static GuiScreen ScreenFor(GameObject g, GameState state)
	{
		return Add<GuiScreen>(g, s =>
		{
			s.associatedState = state;
			var t = s.screenTransition;
			t.obj = g;
			t.preventsGameStateChange = state != GameState.Equip;
			t.animationComponents = Opacity(g.GetComponent<UIPanel>());
		});
	}

	// A fade of a panel or widget from one opacity to another.
	static GuiAnimationComponent[] Opacity(UIRect rect, float from = 0, float to = 1)
	{
		var c = new GuiAnimationComponent { type = GuiAnimationComponent.Type.Opacity, panels = Arr(rect as UIPanel), widgets = Arr(rect as UIWidget), opacity = new MinMaxFloat(from, to) };
		Defaults(c, new HashSet<Type>());
		return Arr(c);
	}

	// A screen for each state on g; only the last one hides g on Awake, so that every one of them wakes and registers.
	static GameObject Screens(GameObject g, params GameState[] states)
	{
		for (int i = 0; i < states.Length; i++) ScreenFor(g, states[i]).disableOnAwake = i == states.Length - 1;
		return g;
	}

	static UILabel Label(string name, Transform parent, string key)
	{
		var l = Make<UILabel>(name, parent);
		if (key != null) Add<UILocalize>(l.gameObject, k => k.key = key);
		return l;
	}

	// An NGUI button: sprite, collider, UIButton and a localised label child.
	static GameObject Button(string name, Transform parent, string key)
	{
		var b = Make<UISprite>(name, parent).gameObject;
		Add<BoxCollider>(b);
		Add<UIButton>(b);
		Add<ButtonSound>(b, s => s.onClick = "UI Tap");
		if (key != null) Label("Label", b.transform, key);
		return b;
	}

	static GameObject StateButton(string name, Transform parent, string key, GameState from, GameState to)
	{
		var b = Button(name, parent, key);
		Add<ChangeGameState>(b, c => { c.requiredState = from; c.changeToState = to; });
		return b;
	}

	static GameObject CallButton(string name, Transform parent, string key, MonoBehaviour target, string method)
	{
		var b = Button(name, parent, key);
		Add<GUIOnClick>(b, c => c.onClick = Call(target, method));
		return b;
	}

	static void BuildTitle(GameObject s)
	{
		var title = Add<GuiTitleScreen>(s);
		ScreenFor(s, GameState.TitleScreen);
		var lockAnchor = Make<WorldTransformLock>("Scene Anchor", s.transform, w => { w.position = new Vector3(20, -2, 0); w.scale = Vector3.one; });
		var drag = Make<UIPanel>("Drag Panel", s.transform, p => p.clipping = UIDrawCall.Clipping.SoftClip);
		Add<UIScrollView>(drag.gameObject, v => v.movement = UIScrollView.Movement.Horizontal);
		var standard = Make<UIWidget>("Standard", drag.transform);
		var zen = Make<UIWidget>("Zen", drag.transform);
		var message = Make<UIWidget>("Zen Message", zen.transform, w => w.alpha = 0);
		Label("Text", message.transform, "zen_message");
		var swipe = Make<UIWidget>("Zen Swipe", s.transform);
		Label("Text", swipe.transform, "zen_swipe");
		title.startButton = StateButton("StartButton", standard.transform, "title_start", GameState.TitleScreen, GameState.Gameplay);
		title.menuButton = StateButton("MenuButton", s.transform, "title_menu", GameState.TitleScreen, GameState.Menu);
		title.workshopButton = StateButton("WorkshopButton", s.transform, "title_workshop", GameState.TitleScreen, GameState.Store);
		title.characterSelectButton = StateButton("CharacterSelectButton", s.transform, "title_characters", GameState.TitleScreen, GameState.CharacterSelect);
		MoreGamesButton(s.transform);
		var zenStart = CallButton("ZenStartButton", zen.transform, "title_zen", title, "ZenModeStart");
		title.zenMessageStartButton = Make<BoxCollider>("ZenMessageStartButton", message.transform).gameObject;
		Add<GUIOnClick>(title.zenMessageStartButton, c => c.onClick = Call(title, "ZenModeStart"));
		title.sceneAnchorTransformLock = lockAnchor;
		title.dragPanel = drag;
		title.dragPanelTransform = drag.transform;
		title.zenModeStartButtonScale = Add<UIButtonScale>(zenStart);
		title.standardModeWidget = standard;
		title.zenModeWidget = zen;
		title.zenSwipeWidget = swipe;
		title.zenSwipeAnimation = Animations(swipe.gameObject, "Show", "Press");
		title.zenMessage = message;
		title.zenMessageAnimation = Animations(message.gameObject, "Show");
		title.showCharacterPopup = title.showZenModePopup = true;
		title.characterSelectPopup = Popup("title_character_popup");
		title.zenModePopup = Popup("title_zen_popup");
	}

	// A popup with the text of `key`: it passes after `seconds`, or with none, stays until tapped.
	static PopupNotification.Settings Popup(string key, float seconds = 0)
	{
		return new PopupNotification.Settings { message = key, interaction = seconds > 0 ? PopupNotification.InteractionType.Timer : PopupNotification.InteractionType.Dismiss, autoDismissTime = seconds };
	}

	static void BuildDialog(GameObject s)
	{
		var d = Add<DialogBox>(s);
		d.dialogScreen = ScreenFor(s, GameState.Equip);
		d.dialogPanel = s.GetComponent<UIPanel>();
		d.panelObj = s;
		d.boxSprite = Make<UISprite>("Box", s.transform);
		d.standardDialog = Go("Standard", s.transform);
		var st = d.standardDialog.transform;
		d.titleMultiLabel = Label("Title", st, null);
		d.messageLabel = Label("Message", st, null);
		d.buttonConfirmObj = CallButton("ConfirmButton", st, null, d, "ResponsePositive");
		d.confirmNormalObj = Go("Normal", d.buttonConfirmObj.transform);
		d.buttonConfirmLabel = Label("Label", d.confirmNormalObj.transform, null);
		d.confirmVideoObj = Go("Video", d.buttonConfirmObj.transform);
		d.buttonWatchVideoLabel = Label("Label", d.confirmVideoObj.transform, null);
		d.buttonCancelObj = CallButton("CancelButton", st, null, d, "ResponseNegative");
		d.buttonCancelLabel = Label("Label", d.buttonCancelObj.transform, null);
		d.buttonDismissObj = CallButton("DismissButton", st, null, d, "Hide");
		d.buttonDismissLabel = Label("Label", d.buttonDismissObj.transform, null);
		d.coinObj = Make<UISprite>("Coins", st).gameObject;
		d.verifyDialog = Go("Verify", s.transform);
		var vt = d.verifyDialog.transform;
		d.verifyTitleLabel = Label("Title", vt, null);
		d.verifyMessageLabel = Label("Message", vt, null);
		d.verifyButtonCancelObj = CallButton("VerifyCancelButton", vt, null, d, "ResponseNegative");
		d.verifyButtonCancelLabel = Label("Label", d.verifyButtonCancelObj.transform, null);
		VerifyButtons(d, vt);
	}

	static GameObject PopupPrefab()
	{
		return Prefab("Popup", g =>
		{
			Add<PopupNotification>(g, p =>
			{
				p.obj = g;
				p.mAlpha = p.mDistanceFade = 1;
				p.box = Make<UISprite>("Box", g.transform);
				Add<BoxCollider>(p.box.gameObject);
				Add<UIButton>(p.box.gameObject, b => b.onClick.Add(Call(p, "HideDebug")));
				p.messageLabel = Make<UILabel>("Message", g.transform);
				p.arrow = Make<UISprite>("Arrow", g.transform);
				p.dismissLabel = Make<UILabel>("Dismiss", g.transform);
				p.uiTexture = Make<UITexture>("Image", g.transform);
				p.uiTextureTrans = p.uiTexture.transform;
				p.buttons = Go("Buttons", g.transform);
			});
		});
	}

	// A list row (stats, scores, credits): a label and a sub-label.
	static UIRow Row(GameObject g)
	{
		return Add<UIRow>(g, r =>
		{
			r.obj = g;
			r.trans = g.transform;
			r.label = Make<UILabel>("Label", g.transform);
			r.subLabel = Make<UILabel>("Sub Label", g.transform);
		});
	}

	static void BuildScoreMessages(GameObject g)
	{
		Add<ScoreMessageManager>(g, m =>
		{
			m.initialPoolSize = 10;
			m.ScoreMessagePrefab = Prefab("Score Message", p => { Add<UILabel>(p); Add<ScoreMessage>(p); });
			m.poolParentRight = Go("Right", g.transform).transform;
			m.poolParentCenter = Go("Center", g.transform).transform;
			var total = Make<UILabel>("Chain Total", g.transform);
			m.chainTotal = new UIElement { obj = total.gameObject, trans = total.transform, label = total, sprite = Make<UISprite>("Line", total.transform) };
			m.chainTotalLine = m.chainTotal.sprite.gameObject;
			m.chainTotalText = total.gameObject;
		});
	}

	// The screens for `states` on the script's object, and a child widget for every widget field the script leaves
	// unset (UIElement and UIList groups, a goal list and a language list get a child of their own; lists get the row
	// prefab). A script whose OnEnable would act at spawn and whose instance is only used while shown is added after
	// its GuiScreen, so it first wakes when shown.
	static void Wire(MonoBehaviour script, params GameState[] states)
	{
		Screens(script.gameObject, states);
		WireFields(script, script.transform);
	}

	static void WireFields(object o, Transform parent)
	{
		foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.IsNotSerialized || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
			Type t = f.FieldType;
			object v = f.GetValue(o);
			if (t.IsArray && Widget(t.GetElementType(), f.Name))
			{
				var a = (Array)v;
				if (a.Length == 0) a = Array.CreateInstance(t.GetElementType(), 1);
				for (int i = 0; i < a.Length; i++) if (a.GetValue(i) as Object == null) a.SetValue(NewWidget(t.GetElementType(), f.Name + i, parent), i);
				f.SetValue(o, a);
			}
			else if (Widget(t, f.Name) && v as Object == null) f.SetValue(o, NewWidget(t, f.Name, parent));
			else if (v != null && (t == typeof(UIElement) || t == typeof(UIList))) WireFields(v, Go(f.Name, parent).transform);
			else if (t == typeof(GuiScreen) && v as Object == null) f.SetValue(o, parent.GetComponent<GuiScreen>());
			else if (f.Name == "rowPrefab" && v as Object == null) f.SetValue(o, Prefab("Row", g => Row(g)));
			else if ((t == typeof(GoalList) || t == typeof(GuiLanguageSelect)) && v as Object == null)
			{
				var c = (Component)NewWidget(t, f.Name, parent);
				WireFields(c, c.transform);
				f.SetValue(o, c);
			}
		}
	}

	// Scene widgets a screen script points at: objects, transforms, colliders, NGUI widgets and GUI animations
	// (prefab fields stay empty).
	static readonly Type[] controls = { typeof(UIButton), typeof(UIButtonScale), typeof(UIScrollView), typeof(UIGrid), typeof(UITable), typeof(UISlider), typeof(UIToggle), typeof(UIProgressBar) };

	static bool Widget(Type t, string name)
	{
		return !name.EndsWith("Prefab") && (t == typeof(GameObject) || t == typeof(Transform) || t == typeof(Collider) || t == typeof(GuiAnimateObject)
			|| (typeof(UIRect).IsAssignableFrom(t) && !t.IsAbstract) || Array.IndexOf(controls, t) >= 0);
	}

	static Object NewWidget(Type t, string name, Transform parent)
	{
		var g = Go(name, parent);
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return Add<UIWidget>(g).transform;
		if (t == typeof(Collider)) return Add<BoxCollider>(g);
		if (t == typeof(GuiAnimateObject)) return Animations(g, "Show", "Hide");
		var c = g.AddComponent(t);
		Defaults(c, new HashSet<Type>());
		return c;
	}
}
