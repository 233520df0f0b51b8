// Stand-in for NGUI (outside library), part: controls (UIButtonColor, UIButton, UIButtonScale, UIToggle, UIProgressBar, UISlider, UIInput, UIKeyNavigation).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	/// <summary>
	/// There is no Pressed state in this stub, unlike NGUI's UIButtonColor, which also has one for
	/// presses.
	/// </summary>
	public enum State { Normal, Hover, Disabled }

	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color disabledColor = Color.gray;
	[SerializeField] Color mDefaultColor = Color.white;
	protected State mState;
	bool mInit;

	public Color defaultColor { set { Init(); mDefaultColor = value; if (mState == State.Normal) SetState(State.Normal, true); } }

	void Awake() { Init(); }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
	}

	/// <summary>
	/// This stub sets the color at once, whatever `immediate` says. NGUI tweens the color over the
	/// button's duration unless the change is immediate.
	/// </summary>
	public virtual void SetState(State state, bool immediate)
	{
		Init();
		mState = state;
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w != null) w.color = state == State.Hover ? hover : state == State.Disabled ? disabledColor : mDefaultColor;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite;
	[SerializeField] bool mDisabled;

	public string normalSprite { set { mNormalSprite = value; if (mState == State.Normal) SetState(State.Normal, true); } }

	public bool isEnabled
	{
		get
		{
			if (!enabled || mDisabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			mDisabled = !value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		UISprite sprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
		if (state == State.Normal && sprite != null && !string.IsNullOrEmpty(mNormalSprite)) sprite.spriteName = mNormalSprite;
	}

	void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

/// <summary>
/// The body is empty here, so nothing scales. NGUI's UIButtonScale tweens tweenTarget's scale on
/// hover and press.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			EventDelegate.Execute(onChange, ref current, this);
		}
	}

	void OnClick() { if (enabled) value = !mIsActive; }
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] UIWidget mBG;
	[SerializeField] UIWidget mFG;
	[SerializeField] float mValue = 1f;

	public UIWidget backgroundWidget { get { return mBG; } }
	public UIWidget foregroundWidget { get { return mFG; } }

	/// <summary>
	/// Setting the value here only fires onChange. NGUI's also resizes or fills the foreground
	/// widget to match.
	/// </summary>
	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange, ref current, this);
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	public UILabel label;

	public string defaultText { set { if (label != null) label.text = value; } }
}

// A pad's first focus on a screen: one marked startsSelected takes the hover when it is shown with a controller, and
// UICamera's controllerNavigationObject falls back to it while nothing is hovered. A pad's move (OnNavigate) passes the
// hover to the nearest shown one in that direction, unless the constraint leaves the moves to explicit handlers.
public class UIKeyNavigation : MonoBehaviour
{
	public enum Constraint { None, Explicit }

	public static readonly List<UIKeyNavigation> list = new List<UIKeyNavigation>();
	public bool startsSelected;
	public Constraint constraint;

	void OnNavigate(KeyCode key)
	{
		if (constraint == Constraint.Explicit) return;
		Vector3 direction = key == KeyCode.LeftArrow ? -Vector3.right : key == KeyCode.RightArrow ? Vector3.right : key == KeyCode.UpArrow ? Vector3.up : key == KeyCode.DownArrow ? -Vector3.up : Vector3.zero;
		GameObject next = null;
		float nearest = float.MaxValue;
		foreach (UIKeyNavigation k in list)
		{
			Vector3 d = k.transform.position - transform.position;
			float along = Vector3.Dot(d, direction);
			// Within 45 degrees of the direction.
			if (k == this || !k.gameObject.activeInHierarchy || along <= 0f || d.sqrMagnitude > 2f * along * along || d.sqrMagnitude >= nearest) continue;
			next = k.gameObject;
			nearest = d.sqrMagnitude;
		}
		if (next != null) UICamera.hoveredObject = next;
	}

	void OnEnable()
	{
		list.Add(this);
		if (startsSelected && UICamera.currentScheme == UICamera.ControlScheme.Controller) UICamera.hoveredObject = gameObject;
	}

	void OnDisable() { list.Remove(this); }
}
