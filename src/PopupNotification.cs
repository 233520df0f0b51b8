/*
 * Shows a box with an arrow that is either pinned to a screen side or tracks a world object, sizes
 * the box to its text and keeps it on screen. Settings must be assigned before Show. Show applies
 * the text, sets up the collider and buttons for the interaction type, starts the scale-in tween
 * and flags a size and position update. LateUpdate then does the layout: UpdateBoxSize after text
 * changes, GetScreenPosition and PositionBoxElements when the anchor moves, and the dismiss or
 * timer handling. Hide scales the popup out, and AnimationComplete deactivates it and calls Reset,
 * which clears settings.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PopupNotification : MonoBehaviour {
	
	public enum AnchorType { AnchorToScreen, AnchorToObject };
	public enum AnchorEdge { left, right, top, bottom };
	public enum InteractionType { None, Dismiss, Timer, Select };
	public enum DismissType { Nothing, SendClick, NextStep };
	
	[System.Serializable]
	public class Settings {
		[Localize] public string message;
		public InteractionType interaction;
		[Localize] public string dismissText;
		public float autoDismissTime;
		
		public EventDelegate confirmEvent;
		public EventDelegate cancelEvent;
		
		public AnchorType anchorType;
		public UIAnchor.Side screenAnchorPosition;
		
		
		public bool followPlayer;
		public bool findByName;
		public string nameString;
		public Transform followObject;
		
		public AnchorEdge anchorEdge;
		public Vector3 offset;
		public Vector3 worldOffset;
		public float distanceFromObject;
		
		public int width = 200;
		public bool autoWidth;
		public Vector2 paddingOffset;
		public Vector2 screenPaddingOffset;
		
		public float showDelay;
		public bool showImage;
		public Texture2D imageTexture;
		public bool slowsTime;
		
		public EventDelegate[] onShowDelegates;
		
		//options
		public bool objectMoves = true;
		public bool snapToPixels = true;
		public bool fadeWithDistance = true;
		public float preventDismissTime = 0.5f;
	}
	
	/// <summary>
	/// Set by Show and cleared only when the hide tween completes; LateUpdate does nothing while it
	/// is false.
	/// </summary>
	private bool shown;

	public GameObject obj;
	public Settings settings;
	
	/// <summary>
	/// Handle for the slowed time scale that Show takes when slowsTime is set; Hide eases it back
	/// to 1.
	/// </summary>
	private TimeManager.TimeRequest timeRequest;
	
	[ReadOnly] public PopupTrigger tutorialEvent;
	[ReadOnly] public int nextStep;
	[ReadOnly] public DismissType dismissType;
	
	public bool disableIfHidden = true;
	
	public UISprite box;
	public UILabel messageLabel;
	public UISprite arrow;
	public UILabel dismissLabel;
	public Transform uiTextureTrans;
	public UITexture uiTexture;
	public GameObject buttons;
	
	public Vector2 _padding = new Vector2(20f, 20f);
	public Vector2 _screenPadding = new Vector2(30f, 30f);
	public Vector2 padding {
		// Reads settings, so it can only be used while settings is assigned; a paddingOffset of
		// (5,0) gives (25,20).
		get { return _padding + settings.paddingOffset; }
	}
	public Vector2 screenPadding {
		get { return _screenPadding + settings.screenPaddingOffset; }
	}
	
	/// <summary>
	/// Treats the value as a localization key when one exists and otherwise shows it as it is. The
	/// unresolved value is kept in settings, and the box is flagged for resizing on the next
	/// LateUpdate.
	/// </summary>
	public string message{ set { this.messageLabel.text = Localization.Exists(value) ? Localization.Get(value, true) : value; this.settings.message = value; sizeNeedsUpdate = true; } }
	public string dismissText{ set { this.dismissLabel.text = Localization.Exists(value) ? Localization.Get(value, true) : value; this.settings.dismissText = value; sizeNeedsUpdate = true; } }
	
	
	private bool sizeNeedsUpdate;
	private bool positionNeedsUpdate;
	
	public float animationTime = 0.2f;
	
	public LeanTweenType tweenTypeShow = LeanTweenType.easeOutBack;
	public LeanTweenType tweenTypeHide = LeanTweenType.easeInBack;
	
	/// <summary>
	/// Target time scale requested in Show when settings.slowsTime is set.
	/// </summary>
	public float timeScale = 0.003f;
	
	public float mAlpha, mDistanceFade;
	/// <summary>
	/// The stored alpha is multiplied by the distance fade before use. Box and arrow are capped at
	/// maxAlpha and the dismiss label at half of that, so alpha 1 with fade 0.5 gives box 0.45,
	/// message 0.5 and dismiss label 0.225.
	/// </summary>
	public float alpha {
		get { return this.mAlpha; }
		set {
			this.mAlpha = value;
			value = value * this.mDistanceFade;
			this.box.alpha = value * maxAlpha;
			this.messageLabel.alpha = value;
			this.arrow.alpha = value * maxAlpha;
			this.dismissLabel.alpha = value * maxAlpha / 2f;
			this.uiTexture.alpha = (value);
		}
	}
	/// <summary>
	/// Setting this re-applies the stored alpha, so the widgets pick up the new fade at once.
	/// </summary>
	private float distanceFade {
		get { return this.mDistanceFade; }
		set {
			this.mDistanceFade = value;
			this.alpha = mAlpha;
		}
	}
	
	private float maxAlpha = 0.9f;
	
	private bool animating;
	private float autoDismissTimer;
	private float preventDismissTimer;
	
	//local vars
	private int arrowSize;
	private Vector3 previousPosition;
	private Transform mTrans;
	private Vector2 halfScreenArea, allowedArea;
	private GameObject dismissLabelObj;
	private GameObject uiTextureObj;
	private Transform boxTrans;
	private Transform messageLabelTrans;
	private Transform arrowTrans;
	private Transform dismissLabelTrans;
	private BoxCollider boxCollider;
	private Camera objectCamera;
	
	void Awake () {
		// The arrow's width is cached as its length; PositionBoxElements offsets the box from the
		// popup root by this amount.
		this.arrowSize = this.arrow.width;
		this.dismissLabelObj = this.dismissLabel.gameObject;
		this.uiTextureObj = this.uiTexture.gameObject;
		
		this.mTrans = transform;
		this.boxTrans = this.box.transform;
		this.messageLabelTrans = this.messageLabel.transform;
		this.arrowTrans = this.arrow.transform;
		this.dismissLabelTrans = this.dismissLabel.transform;
		this.boxCollider = this.box.GetComponent<Collider>() as BoxCollider;
	}
	
	void LateUpdate () {
		if (!shown) return;
		
		// Recomputed every frame before sizing, because UpdateBoxSize caps the width by it; a half
		// screen of (640,360) with the default screen padding gives (610,330).
		this.allowedArea = this.halfScreenArea - screenPadding;
		
		if(this.sizeNeedsUpdate){
			this.UpdateBoxSize();
		}
				
		// By C# precedence this runs when time is not stopped and the object may move, or whenever
		// a position update is pending.
		if(Time.timeScale > 0f && this.settings.objectMoves || this.positionNeedsUpdate) {
			Vector3 newPosition = GetScreenPosition();
			// The sum only serves as a change key against previousPosition, so layout is skipped
			// when neither the anchor nor the offsets moved. A fully faded popup is also skipped
			// unless an update is pending.
			Vector3 tempPosition = newPosition + settings.worldOffset + (Vector3)padding + (Vector3)screenPadding;
			if ((this.distanceFade > 0f && tempPosition != this.previousPosition) || this.positionNeedsUpdate) {
				this.PositionBoxElements(newPosition);
				this.previousPosition = tempPosition;
			}
			
		}
		
		if (this.settings.interaction == InteractionType.Dismiss) {
			this.PositionCollider ();
			// Counts down in unscaled time, so the dismiss lockout elapses even while slowsTime
			// has time almost stopped.
			if(this.preventDismissTimer > 0f) { this.preventDismissTimer -= Time.unscaledDeltaTime; }
		}else if (this.settings.interaction == InteractionType.Timer) {
			// Timer popups hide once autoDismissTime is used up; the timer drops by
			// Time.fixedDeltaTime on each LateUpdate.
			this.autoDismissTimer -= Time.fixedDeltaTime;
			if (this.autoDismissTimer <= 0f) {
				this.Hide ();
			}
		}
	}
	
	
	/// <summary>
	/// Returns the popup to a blank state. Alpha is set before distanceFade, so the distanceFade
	/// setter re-applies alpha at full fade. Settings become null, so Show needs a new Settings
	/// object afterwards.
	/// </summary>
	public void Reset () {
		this.settings = null;
		this.tutorialEvent = null;
		this.nextStep = 0;
		
		this.alpha = 1f;
		this.distanceFade = 1f;
		
		dismissType = DismissType.Nothing;
		disableIfHidden = true;
	}
	
	[ExposeMethodInEditor]
	public void Show () {
		shown = true;
		if (settings.slowsTime) {
			// Eases the time scale from its current value toward timeScale; Hide later eases it
			// back to 1.
			timeRequest = TimeManager.Instance.MakeRequest (obj);
			timeRequest.Lerp(Time.timeScale, this.timeScale, 20f);
		}
		
		// Half the UI screen size bounds all positions around a centred origin; a 1280x720 screen
		// gives (640,360).
		this.halfScreenArea = GUIManager.Instance.screenSizeUI / 2f;
		if (this.settings.snapToPixels) { this.halfScreenArea = this.RoundVector(this.halfScreenArea); }
		
		this.message = this.settings.message;
		this.dismissText = this.settings.dismissText;
		
		if (this.settings.interaction == InteractionType.None) {
			this.boxCollider.enabled = false;
			this.buttons.SetActive (false);
		} else if (this.settings.interaction == InteractionType.Dismiss) {
			// Dismiss popups keep their object in currentTransitions until the show tween
			// completes, when AnimationComplete removes it.
			GUIManager.Instance.currentTransitions.Add (obj);
			this.boxCollider.enabled = true;
			this.buttons.SetActive (false);
		} else if (this.settings.interaction == InteractionType.Timer) {
			this.boxCollider.enabled = false;
			this.buttons.SetActive (false);
			this.autoDismissTimer = this.settings.autoDismissTime;
		} else if (this.settings.interaction == InteractionType.Select) {
			this.boxCollider.enabled = false;
			this.buttons.SetActive (true);
		}
		
		// The dismiss label only shows when its resolved text is not empty.
		this.dismissLabelObj.SetActive((this.dismissLabel.text.Length > 0));
		
		if (Application.isPlaying) {
			if (this.settings.onShowDelegates != null) {
				for (int i = 0; i < this.settings.onShowDelegates.Length; i++) {
					this.settings.onShowDelegates[i].Execute();
				}
			}
			this.animating = true;
			this.mTrans.localScale = Vector3.zero;
			// Scales in from zero using manual time, after showDelay. The false parameter tells
			// AnimationComplete not to deactivate. In edit mode the popup appears at full scale at
			// once.
			LeanTween.scale (this.obj, Vector3.one, this.animationTime).setUseManualTime (true).setEase (this.tweenTypeShow).setDelay (this.settings.showDelay).setOnComplete (AnimationComplete).setOnCompleteParam (false);
		} else {
			this.mTrans.localScale = Vector3.one;
		}
		
		if (this.settings.anchorType == AnchorType.AnchorToObject) {
			if (this.settings.followPlayer) {
				this.settings.followObject = Player.Instance.smoothBufferTransform;
			}else if (this.settings.findByName) {
				this.settings.followObject = GameObject.Find (this.settings.nameString).transform;
			}
			
			// The camera is chosen once here; GetScreenPosition chooses again only if it is still
			// null.
			this.objectCamera = GetCamera ();
		}
		
		this.positionNeedsUpdate = true;
		this.sizeNeedsUpdate = true;
	}
	
	public void HideDebug () { this.Hide (); }
	
	public void Hide (bool animate=true) {
		// Hide is ignored while a tween is running, while the game is paused, or during the
		// lockout after a Dismiss popup has finished showing, so a call during the show tween has
		// no effect.
		if (this.animating || GameStateManager.currentGameState == GameState.Pause || this.settings != null && this.settings.interaction == InteractionType.Dismiss && this.preventDismissTimer > 0f)
			return;
		
		this.animating = true;
		
		if (this.settings != null && this.settings.slowsTime && this.timeRequest != null) {
			// Eases back to normal speed and detaches the request from this object.
			this.timeRequest.Lerp (this.timeRequest.scale, 1f, 10f);
			this.timeRequest.obj = null;
		}
		
		if (Application.isPlaying && animate) {
			// The true parameter makes AnimationComplete deactivate and reset the popup once it
			// has scaled out; without animation that happens here at once.
			LeanTween.scale (obj, Vector3.zero, animationTime).setUseManualTime (true).setEase (this.tweenTypeHide).setOnComplete (AnimationComplete).setOnCompleteParam (true);
		} else {
			this.mTrans.localScale = Vector3.zero;
			this.obj.SetActive (false);
			this.Reset ();
		}
		
		// NextStep advances the tutorial trigger to nextStep; SendClick passes a touch to the
		// player.
		if (this.dismissType == DismissType.NextStep && this.tutorialEvent != null) {
			this.tutorialEvent.TriggerStep (this.nextStep);
		} else if (this.dismissType == DismissType.SendClick) {
			Player.Instance.TouchDown ();
		}
		
		if (this.settings != null && this.settings.interaction == InteractionType.Dismiss) {
			AudioManager.Instance.PlaySound ("UI Tap");
		}
	}
	
	private void AnimationComplete (object disable) {
		this.animating = false;
		// After a hide, Reset clears settings, so the Dismiss branch below runs only when the show
		// tween completes. There the popup leaves currentTransitions and the dismiss lockout
		// starts.
		if ((bool)disable) {
			this.obj.SetActive (false);
			this.Reset ();
			this.shown = false;
		}
		
		if (this.settings != null && this.settings.interaction == PopupNotification.InteractionType.Dismiss) {
			GUIManager.Instance.currentTransitions.Remove (this.obj);
			this.preventDismissTimer = this.settings.preventDismissTime;
		}
	}
	
	private Camera GetCamera () {
		// Objects on layer 20 are projected with the UI camera, all others with the main camera.
		if (this.settings.followObject != null && this.settings.followObject.gameObject.layer == 20) {
			return GUIManager.Instance.uiCamera;
		}else{
			return Camera.main;
		}
	}
	
	private Vector3 GetScreenPosition () {
		Vector3 position = Vector3.zero;
		
		if (this.settings.anchorType == AnchorType.AnchorToObject) {
			// A missing follow target yields the origin, which is the screen centre.
			if (this.settings.followObject == null) return Vector3.zero;
			
			Vector3 followPos = this.settings.followObject.position + this.settings.worldOffset;
			
			if (this.objectCamera == null) { this.objectCamera = this.GetCamera (); }
			
			// Converts world to pixel coordinates, scales them to UI units and shifts them so the
			// screen centre is the origin. Pixel (960,540) with scale factor 1 and half area
			// (640,360) gives (320,180) before the offset is added.
			position = this.objectCamera.WorldToScreenPoint (followPos);
			position.z = 0f;
			position *= GUIManager.Instance.screenScaleFactor;
			position -= (Vector3)this.halfScreenArea;
			position += this.settings.offset;
			
			if (this.objectCamera == GUIManager.Instance.uiCamera) {
				// Positions from the UI camera are divided by the overscan factor.
				position /= OverscanManager.Instance.overscan;
			}
			
			if (this.settings.fadeWithDistance && this.objectCamera != GUIManager.Instance.uiCamera && Application.isPlaying) {
				float distanceOutsideOfView = CameraScript.DistanceOutsideOfView (followPos.x, false);
				// The fade drops linearly with how far the target lies outside the view, relative
				// to the terrain mesh width: 25 outside with a width of 100 gives 0.75. At 0 or
				// below, the popup is deactivated when disableIfHidden is set.
				this.distanceFade = 1f - (distanceOutsideOfView / TerrainManager.Instance.meshWidth);
				if (this.distanceFade <= 0f && this.disableIfHidden) this.obj.SetActive (false);
			} else {
				this.distanceFade = 1f;
			}
			
		} else if (this.settings.anchorType == AnchorType.AnchorToScreen && this.settings.screenAnchorPosition != UIAnchor.Side.Center) {
			UIAnchor.Side sides = this.settings.screenAnchorPosition;
			
			// Right-hand sides map to the right edge, middle sides to 0 and the rest to the left
			// edge. The vertical axis works the same way with top and bottom, so BottomRight gives
			// (640,-360).
			if ( sides == UIAnchor.Side.Right || sides == UIAnchor.Side.TopRight || sides == UIAnchor.Side.BottomRight ) {
				position.x = this.halfScreenArea.x;
			}else if ( sides == UIAnchor.Side.Top || sides == UIAnchor.Side.Center || sides == UIAnchor.Side.Bottom ) {
				position.x = 0f;
			}else{
				position.x = -this.halfScreenArea.x;
			}
			
			if ( sides == UIAnchor.Side.Top || sides == UIAnchor.Side.TopRight || sides == UIAnchor.Side.TopLeft ) {
				position.y = this.halfScreenArea.y;
			}else if ( sides == UIAnchor.Side.Left || sides == UIAnchor.Side.Center || sides == UIAnchor.Side.Right ) {
				position.y = 0f;
			}else{
				position.y = -this.halfScreenArea.y;
			}
		}
		
		// RoundVector truncates toward zero, so 3.7 becomes 3 and -3.7 becomes -3.
		if (this.settings.snapToPixels) position = this.RoundVector (position);
		
		return position;
	}
	
	private void UpdateBoxSize () {
		// The pivot sits on the edge that faces the anchor, so the box grows away from the arrow
		// as its size changes.
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.left) {
			this.box.rawPivot = UIWidget.Pivot.Left;
		}
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.right) {
			this.box.rawPivot = UIWidget.Pivot.Right;
		}
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.top) {
			this.box.rawPivot = UIWidget.Pivot.Top;
		}
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.bottom) {
			this.box.rawPivot = UIWidget.Pivot.Bottom;
		}
		
		// Width is capped by the allowed area and written back into settings: 200 stays 200 with a
		// half width of 610, but becomes 160 when allowedArea.x is 80.
		this.settings.width = Mathf.Min (this.settings.width, (int)this.allowedArea.x * 2);
		this.box.width = this.settings.width;
		if (this.settings.showImage) {
			this.box.width += this.uiTexture.width + (int)padding.x;
		}
		
		// Text width leaves padding on both sides, so 200 - 2*20 = 160. MarkAsChanged makes the
		// label rebuild, so drawingDimensions reports the height at that width.
		this.messageLabel.width = this.settings.width - ((int)padding.x * 2);
		this.messageLabel.MarkAsChanged();
		float messageHeight = this.messageLabel.drawingDimensions.w - this.messageLabel.drawingDimensions.y;
		
		// Height is the text height plus top and bottom padding, then room for the dismiss label
		// or a 50-unit button row, each with half a padding gap. An image raises it to at least
		// the texture height plus padding.
		this.box.height = (int)messageHeight + ((int)padding.y * 2);
		if (this.dismissLabel.text.Length > 0) {
			this.box.height += (int)this.dismissLabel.localSize.y + (int)padding.y / 2;
		} else if (this.settings.interaction == InteractionType.Select) {
			this.box.height += 50 + (int)padding.y / 2;
		}
		if (this.settings.showImage) {
			if (this.box.height <= this.uiTexture.height + ((int)padding.y * 2)) {
				this.box.height = this.uiTexture.height + ((int)padding.y * 2);
			}
		}
		
		//make sure sizes are devisible by 2
		if (this.box.height % 2 > 0) this.box.height += 1;
		if (this.box.width % 2 > 0) this.box.width += 1;
		
		this.sizeNeedsUpdate = false;
	}
	
	private void PositionBoxElements (Vector3 newPosition) {
		// direction points from the anchor toward the box, and arrowPerp runs along the box edge
		// that carries the arrow. The defaults are for the bottom edge, where the box sits above
		// the anchor. The four angles are the rotations chosen below: Negative90 normally, 90 when
		// the arrow is flipped, and 180 or 0 when it moves to a side.
		Vector3 direction = Vector3.up;
		Vector3 arrowPerp = Vector3.right;
		
		float arrowDirection90 = 90f;
		float arrowDirection0 = 0f;
		float arrowDirectionNegative90 = -90f;
		float arrowDirection180 = 180f;
		
		Vector2 goodLocalSize = this.box.localSize; //avoids using the local size property so that we dn't recalculate the corners a million times
		// Adds one unit of arrow overlap while tweening or when the UI is not pixel perfect.
		int arrowOffset = this.animating || !GUIManager.Instance.isPixelPerfect ? this.arrowSize + 1 : this.arrowSize;
		
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.top) {
			direction = -Vector3.up;
			arrowPerp = Vector3.right;
			
			arrowDirection90 = -90f;
			arrowDirection0 = 0f;
			arrowDirectionNegative90 = 90f;
			arrowDirection180 = 180f;
		}else if (this.settings.anchorEdge == PopupNotification.AnchorEdge.left) {
			direction = Vector3.right;
			arrowPerp = Vector3.up;
			
			arrowDirection90 = 0f;
			arrowDirection0 = 90f;
			arrowDirectionNegative90 = 180f;
			arrowDirection180 = -90f;
		}else if (this.settings.anchorEdge == PopupNotification.AnchorEdge.right) {
			direction = -Vector3.right;
			arrowPerp = Vector3.up;
			
			arrowDirection90 = 180f;
			arrowDirection0 = 90f;
			arrowDirectionNegative90 = 0f;
			arrowDirection180 = -90f;
		}
		
		// The popup root sits distanceFromObject away from the anchor. The box sits a further
		// arrowSize along direction and the arrow arrowOffset along it, both relative to the root.
		Vector3 selfPosition = newPosition + (direction * (int)this.settings.distanceFromObject);
		Vector3 boxPosition = direction * this.arrowSize;
		Vector3 arrowPosition = direction * arrowOffset;
		Vector3 selfPositionReal = selfPosition;
		
		Vector2 arrowPositionCheck;
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.top || this.settings.anchorEdge == PopupNotification.AnchorEdge.bottom) {
			arrowPositionCheck = goodLocalSize / 2f;
		} else {
			// For left and right edges the axes are swapped, so x always holds half the box length
			// along the arrow's edge and y half its depth away from the anchor.
			arrowPositionCheck = (Vector2.right * goodLocalSize.y + Vector2.up * goodLocalSize.x) / 2f;
		}
		
		// round the positions to whole numbers
		selfPosition = this.RoundVector (selfPosition);
		boxPosition = this.RoundVector (boxPosition);
		
		// keep anchor to screen
		Vector3 screenBound = Vector3.zero;
		// The root is pulled back inside the half screen area by its overshoot, so an x of 700
		// against 640 becomes 640.
		if (selfPosition.x < -this.halfScreenArea.x) {
			screenBound.x = selfPosition.x + this.halfScreenArea.x;
		}else if (selfPosition.x > this.halfScreenArea.x) {
			screenBound.x = selfPosition.x - this.halfScreenArea.x;
		}
		if (selfPosition.y < -this.halfScreenArea.y) {
			screenBound.y = selfPosition.y + this.halfScreenArea.y;
		}else if (selfPosition.y > this.halfScreenArea.y) {
			screenBound.y = selfPosition.y - this.halfScreenArea.y;
		}
		selfPosition -= screenBound;
		
		
		// keep box on screen
		Vector2 boxCorner1 = (Vector2)(this.box.localCorners[0] + selfPosition + boxPosition);
		Vector2 boxCorner2 = (Vector2)(this.box.localCorners[2] + selfPosition + boxPosition);
		
		Vector3 screenBoundBox = Vector3.zero;
		if (boxCorner1.x < -this.allowedArea.x) {
			screenBoundBox.x = boxCorner1.x + this.allowedArea.x;
		}else if (boxCorner2.x > this.allowedArea.x) {
			screenBoundBox.x = boxCorner2.x - this.allowedArea.x;
		}
		if (boxCorner1.y < -this.allowedArea.y) {
			screenBoundBox.y = boxCorner1.y + this.allowedArea.y;
		}else if (boxCorner2.y > this.allowedArea.y) {
			screenBoundBox.y = boxCorner2.y - this.allowedArea.y;
		}
		
		boxPosition -= screenBoundBox;
		
		// keep arrow on box
		int arrowFlip;
		float arrowCheck, arrowCheckReal, arrowSideBoxEdge, sideCheck, sideCheckReal, boxEdge, screenAreaEdge, maxBoxPosition;
		// Each value is measured either along the arrow's edge (side) or across it (edge), so one
		// set of rules below serves all four edges.
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.top || this.settings.anchorEdge == PopupNotification.AnchorEdge.bottom) {
			arrowPosition -= Vector3.up * screenBoundBox.y;
			arrowCheck = Mathf.Abs (screenBoundBox.x);
			arrowCheckReal = (int)(goodLocalSize.x / 2f);
			arrowSideBoxEdge = screenBoundBox.x; //edge of box that is constrained by the screen edge
			// How far the box may slide sideways before the arrow starts shrinking; a half length
			// of 100 with arrowOffset 10 gives 85.
			sideCheck = (int)(goodLocalSize.x / 2f - (arrowOffset * 1.5f));
			sideCheckReal = Mathf.Abs (boxPosition.x);
			boxEdge = selfPositionReal.y;
			screenAreaEdge = this.allowedArea.y;
			// Largest anchor coordinate at which box and arrow still fit inside the allowed area
			// on the side the box extends toward.
			maxBoxPosition = this.allowedArea.y - goodLocalSize.y - arrowOffset;
		} else {
			arrowPosition -= Vector3.right * screenBoundBox.x;
			arrowCheck = Mathf.Abs (screenBoundBox.y);
			arrowCheckReal = (int)(goodLocalSize.y / 2f);
			arrowSideBoxEdge = screenBoundBox.y; //edge of box that is constrained by the screen edge
			sideCheck = (int)(goodLocalSize.y / 2f - (arrowOffset * 1.5f));
			sideCheckReal = Mathf.Abs (boxPosition.y);
			boxEdge = selfPositionReal.x;
			screenAreaEdge = this.allowedArea.x;
			maxBoxPosition = this.allowedArea.x - goodLocalSize.x - arrowOffset;
		}
		
		// determine arrow position
		if (this.settings.anchorEdge == PopupNotification.AnchorEdge.top || this.settings.anchorEdge == PopupNotification.AnchorEdge.right) {
			// arrowFlip orients boxEdge so that a larger value always means the anchor is nearer
			// the screen edge the box grows toward.
			arrowFlip = 1;
		} else {
			arrowFlip = -1;
		}
		float arrowSideScreenOverflow = 1f;
		// While the box has slid less than half its length, the arrow stays under it pointing at
		// the anchor. It shrinks once the slide passes sideCheck: a slide of 90 against 85 with
		// arrowOffset 10 gives a scale of 0.5.
		if (arrowCheck <= arrowCheckReal) { //base arrow on screen constraint
			//figure out rotation
			this.arrowTrans.localRotation = Quaternion.AngleAxis (arrowDirectionNegative90, Vector3.forward);
			if(sideCheckReal > sideCheck) {
				arrowSideScreenOverflow = 1f - ((sideCheckReal - sideCheck) / arrowOffset);
				arrowSideScreenOverflow = Mathf.Clamp (arrowSideScreenOverflow, 0f, 1f);
			}
			// If the anchor is past the allowed area, the arrow is turned around and moved to the
			// box's far side, scaled by 0.007 per unit of overshoot, so 50 gives 0.35. If only the
			// box would not fit, the scale falls by 0.03 per unit, so 10 gives 0.7.
			if (boxEdge * arrowFlip * -1f > screenAreaEdge) {
				this.arrowTrans.localRotation = Quaternion.AngleAxis (arrowDirection90, Vector3.forward);
				arrowPosition += (direction * arrowPositionCheck.y * 2);
				float overScreenAreaAmount = ((boxEdge * arrowFlip * -1f) - screenAreaEdge);
				arrowSideScreenOverflow *= overScreenAreaAmount * 0.007f;
			} else if (boxEdge * arrowFlip * -1f > maxBoxPosition) {
				this.arrowTrans.localRotation = Quaternion.AngleAxis (arrowDirectionNegative90, Vector3.forward);
				float boxOffsetOffset = (boxEdge * arrowFlip * -1f) - maxBoxPosition;
				arrowSideScreenOverflow *= 1f - (boxOffsetOffset * 0.03f);
			}
		} else {
			// Otherwise the arrow moves to the box side nearest the anchor and points sideways. It
			// grows by 0.02 per unit of slide beyond half the box length, so 30 gives 0.6.
			if (arrowSideBoxEdge < 0f) {
				this.arrowTrans.localRotation = Quaternion.AngleAxis (arrowDirection180, Vector3.forward);
				arrowPosition = boxPosition - arrowPerp * arrowPositionCheck.x + direction * arrowPositionCheck.y;
			} else {
				this.arrowTrans.localRotation = Quaternion.AngleAxis (arrowDirection0, Vector3.forward);
				arrowPosition = boxPosition + arrowPerp * arrowPositionCheck.x + direction * arrowPositionCheck.y;
			}
			arrowSideScreenOverflow = (Mathf.Abs (arrowSideBoxEdge) - arrowPositionCheck.x);
			arrowSideScreenOverflow *= 0.02f;
		}
		
		//make sure the scale ain't too big
		arrowSideScreenOverflow = Mathf.Clamp (arrowSideScreenOverflow, 0f, 1f);
		this.arrowTrans.localScale = Vector3.one * arrowSideScreenOverflow;
		
		//position box items
		this.messageLabelTrans.localPosition = this.box.localCorners[1] + boxPosition - (Vector3.up * padding.y) + (Vector3.right * padding.x);
		if (this.dismissLabel.text.Length > 0) {
			this.dismissLabelTrans.localPosition = messageLabel.localCorners[0] + messageLabelTrans.localPosition + (Vector3.right * (this.messageLabel.width / 2)) - (Vector3.up * ((int)this.dismissLabel.localSize.y + padding.y / 2));
		} else if (this.settings.interaction == PopupNotification.InteractionType.Select) {
			this.buttons.transform.localPosition = messageLabel.localCorners[0] + messageLabelTrans.localPosition + (Vector3.right * (this.messageLabel.width / 2)) - (Vector3.up * (25 + padding.y / 2));
		}
		
		// With an image, the texture takes the top-left slot and the text moves right by the
		// texture width plus padding, aligned left. Without one, the texture is hidden and the
		// text is centred.
		if (this.settings.showImage) {
			
			this.uiTextureObj.SetActive (true);
			this.uiTextureTrans.localPosition = this.box.localCorners[1] + boxPosition - (Vector3.up * padding.y) + (Vector3.right * padding.x);
			this.messageLabel.alignment = NGUIText.Alignment.Left;
			this.dismissLabel.alignment = NGUIText.Alignment.Left;
			this.messageLabelTrans.localPosition += Vector3.right * (this.uiTexture.width + padding.x);
			this.dismissLabel.pivot = UIWidget.Pivot.TopLeft;
			this.dismissLabelTrans.localPosition = this.messageLabelTrans.localPosition - (Vector3.up * (this.messageLabel.height + padding.y / 2));
			
		} else {
			
			this.uiTextureObj.SetActive (false);
			this.dismissLabel.pivot = UIWidget.Pivot.Bottom;
			this.messageLabel.alignment = NGUIText.Alignment.Center;
			this.dismissLabel.alignment = NGUIText.Alignment.Center;
			
		}
		
		
		//position box
		this.mTrans.localPosition = selfPosition;
		this.arrowTrans.localPosition = arrowPosition;
		this.boxTrans.localPosition = boxPosition;
		
		this.positionNeedsUpdate = false;
	}
	
	private void PositionCollider () {
		// Offsets the collider centre by the box and root positions so it sits on the parent's
		// origin at full scale. Its size is 1.05 times the screen, so the collider covers the
		// whole screen.
		this.PositionCollider ((Vector2)(-(this.boxTrans.localPosition + this.mTrans.localPosition)), this.halfScreenArea * 2.1f);
	}
	private void PositionCollider (Vector2 center, Vector2 size) {
		this.boxCollider.center = center;
		this.boxCollider.size = size;
	}
	
	private Vector3 RoundVector (Vector3 input) {
		input.x = (int)input.x;
		input.y = (int)input.y;
		input.z = (int)input.z;
		
		return input;
	}
	
	
	/// <summary>
	/// Runs the confirm event and then asks to hide; the event still runs even if Hide returns
	/// early.
	/// </summary>
	public void Confirm () {
		this.settings.confirmEvent.Execute ();
		this.Hide();
	}
	
	public void Cancel () {
		this.settings.cancelEvent.Execute ();
		this.Hide ();
	}
}
