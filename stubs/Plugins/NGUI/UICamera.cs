// Stand-in for NGUI (outside library), part: UICamera (input state, Notify, the typed `click`, `press`, `drag`, `release` and `slide` commands and the `screen` part).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Touch, Controller }

	public delegate void OnCustomInput();

	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject last;
		public GameObject pressed;
		public Vector2 delta;
		public bool pressStarted;
	}

	static readonly List<UICamera> list = new List<UICamera>();
	static GameObject mHover;

	public static UICamera current;
	public static MouseOrTouch currentTouch;
	public static MouseOrTouch controller = new MouseOrTouch();
	public static OnCustomInput onCustomInput;

	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;
	public bool useController = true;
	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;
	public KeyCode cancelKey1 = KeyCode.Escape;

	// The first enabled UICamera handles the events.
	public static UICamera eventHandler { get { foreach (UICamera cam in list) if (cam != null) return cam; return null; } }
	public static ControlScheme currentScheme { get; set; }
	public static Camera mainCamera { get { UICamera h = eventHandler; return h != null ? h.GetComponent<Camera>() : null; } }
	// The hovered widget, else the last shown key navigation marked to start selected.
	public static GameObject controllerNavigationObject
	{
		get
		{
			UIKeyNavigation first = UIKeyNavigation.list.FindLast(n => n.startsSelected);
			return hoveredObject ?? (first != null ? first.gameObject : null);
		}
	}
	public static bool isOverUI { get { return false; } }

	// A hidden or destroyed widget holds no hover.
	public static GameObject hoveredObject
	{
		get { return mHover != null && mHover.activeInHierarchy ? mHover : null; }
		set
		{
			if (mHover == value) return;
			GameObject old = mHover;
			mHover = value;
			Notify(old, "OnHover", false);
			Notify(value, "OnHover", true);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Update()
	{
		if (this != eventHandler || onCustomInput == null) return;
		current = this;
		try { onCustomInput(); }
		finally { current = null; currentTouch = null; }
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	public void ProcessTouch(bool pressed, bool released) { Touch(pressed, released); }

	// A press and/or release of currentTouch on currentTouch.current, as a finger on that widget.
	static void Touch(bool pressed, bool released)
	{
		MouseOrTouch touch = currentTouch;
		if (pressed)
		{
			touch.pressStarted = true;
			touch.pressed = touch.current;
			Notify(touch.pressed, "OnPress", true);
		}
		if (!released) return;
		GameObject go = touch.pressed;
		touch.pressStarted = false;
		touch.pressed = null;
		Notify(go, "OnPress", false);
		if (go != null && go == touch.current) Notify(go, "OnClick", null);
	}

	static MouseOrTouch held;

	// `click NAME` taps a widget; `press NAME` holds a touch on it until `release`; `drag NAME DX DY` drags it.
	public static void RegisterCommands()
	{
		WidgetCommand("click", (go, a) => Click(new MouseOrTouch { current = go }, true, true));
		WidgetCommand("press", (go, a) => Click(held = new MouseOrTouch { current = go }, true, false));
		WidgetCommand("drag", Drag, 2);
		Action<string[]> release;
		EngineHost.Commands.TryGetValue("release", out release);
		EngineHost.Commands["release"] = args =>
		{
			MouseOrTouch touch = held;
			held = null;
			if (touch != null) Click(touch, false, true);
			else if (release != null) release(args);
		};
		// `slide NAME VALUE` drags a slider's thumb to VALUE (0 to 1).
		EngineHost.Commands["slide"] = args =>
		{
			GameObject go = args.Length > 1 ? GameObject.Find(string.Join(" ", args, 0, args.Length - 1)) : null;
			UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
			if (slider == null) Console.Out.WriteLine("No slider: " + string.Join(" ", args));
			else slider.value = float.Parse(args[args.Length - 1], CultureInfo.InvariantCulture);
		};
		EngineHost.ScreenParts.Add(Describe);
	}

	// The command's last `extra` words are its values; the words before them name the widget.
	static void WidgetCommand(string command, Action<GameObject, string[]> act, int extra = 0)
	{
		Action<string[]> previous;
		EngineHost.Commands.TryGetValue(command, out previous);
		EngineHost.Commands[command] = args =>
		{
			if (args.Length < extra) throw new ArgumentException();
			string name = string.Join(" ", args[..^extra]);
			GameObject go = args.Length > extra ? GameObject.Find(name) : null;
			if (go == null) { if (previous != null) previous(args); else Console.Out.WriteLine("Nothing to " + command + ": " + name); return; }
			Collider col = go.GetComponent<Collider>();
			UIButton button = go.GetComponent<UIButton>();
			if ((col != null && !col.enabled) || (button != null && button.enabled && !button.isEnabled)) Console.Out.WriteLine("Disabled: " + name);
			else if (Hidden(go.transform)) Console.Out.WriteLine("Hidden: " + name);
			else if (eventHandler == null && Object.FindObjectOfType<UICamera>() != null) Console.Out.WriteLine("UI input is off: " + name);
			else act(go, args[^extra..]);
		};
	}

	// A press on the widget, the touch moved by DX,DY screen pixels in 5 frames (the scroll view that holds the
	// widget follows it), and the finger lifted away from the widget (no click), each a frame apart.
	static void Drag(GameObject go, string[] a)
	{
		Vector2 step = new Vector2(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture)) / 5f;
		MouseOrTouch touch = new MouseOrTouch { current = go };
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(go);
		if (view != null && !view.enabled) view = null;
		Click(touch, true, false);
		for (int i = 0; i < 5; i++)
		{
			EngineHost.RunFrames(1);
			touch.delta = step;
			if (view != null) As(touch, view.Drag);
		}
		EngineHost.RunFrames(1);
		touch.delta = Vector2.zero;
		touch.current = null;
		As(touch, () => { Touch(false, true); if (view != null) view.Press(false); });
	}

	static void Click(MouseOrTouch touch, bool pressed, bool released) { As(touch, () => Touch(pressed, released)); }

	static void As(MouseOrTouch touch, Action act)
	{
		UICamera prevCamera = current;
		MouseOrTouch prevTouch = currentTouch;
		current = eventHandler;
		currentTouch = touch;
		currentScheme = ControlScheme.Touch;
		try { act(); }
		finally { current = prevCamera; currentTouch = prevTouch; }
	}

	static void Describe(StringBuilder sb)
	{
		foreach (UIRoot root in Object.FindObjectsOfType<UIRoot>())
		{
			Transform parent = root.transform.parent;
			if (parent == null || NGUITools.FindInParents<UIRoot>(parent.gameObject) == null) Describe(root.transform, sb);
		}
	}

	// A widget or panel faded out to nothing is not drawn, nor is anything under it, and it takes no touch.
	static bool Faded(Transform t)
	{
		UIRect rect = t.GetComponent<UIRect>();
		return rect != null && rect.alpha <= 0f;
	}

	static bool Hidden(Transform t) { return t != null && (Faded(t) || Hidden(t.parent)); }

	static void Describe(Transform t, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf || Faded(t)) return;
		foreach (UILabel label in t.GetComponents<UILabel>())
			if (label.enabled && !string.IsNullOrEmpty(label.text))
				sb.AppendLine("label: " + label.text.Replace("\r\n", " / ").Replace("\n", " / ").Replace("\r", " / "));
		UIButton button = t.GetComponent<UIButton>();
		// With a controller, the hovered button is the one that shows its focus.
		if (button != null && button.enabled) sb.AppendLine("button: " + t.name + (currentScheme == ControlScheme.Controller && t.gameObject == mHover ? " (focused)" : ""));
		UISlider slider = t.GetComponent<UISlider>();
		if (slider != null) sb.AppendLine("slider: " + t.name + " " + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		UIToggle toggle = t.GetComponent<UIToggle>();
		if (toggle != null) sb.AppendLine("toggle: " + t.name + (toggle.value ? " on" : " off"));
		foreach (Transform child in t) Describe(child, sb);
	}
}
