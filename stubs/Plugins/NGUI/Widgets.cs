// Stand-in for NGUI (outside library), part: widgets and panels (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot, UIAnchor, UIDrawCall, UIAtlas, UIFont, NGUIText).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public enum AnchorUpdate { OnStart = 1 }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorUpdate updateAnchors;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public bool isAnchored { get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null; } }

	public abstract float alpha { get; set; }

	/// <summary>
	/// Does nothing here, so anchor targets and offsets never move or resize the rect; in NGUI this
	/// recomputes the rect from its anchors.
	/// </summary>
	public void UpdateAnchors() { }

	protected Vector3[] ToWorld(Vector3[] corners)
	{
		for (int i = 0; i < 4; ++i) corners[i] = transform.TransformPoint(corners[i]);
		return corners;
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, Left = 3, Center, Right, Bottom = 7, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	public float aspectRatio = 1f;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { set { mPivot = value; } }
	public Pivot rawPivot { set { mPivot = value; } }
	public int depth { get; set; }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public virtual Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// Corners in local space: bottom-left, top-left, top-right, bottom-right.
	public virtual Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset, size = localSize;
			float x0 = -po.x * size.x, y0 = -po.y * size.y, x1 = x0 + size.x, y1 = y0 + size.y;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public Vector3[] worldCorners { get { return ToWorld(localCorners); } }

	/// <summary>
	/// Empty here; in NGUI it snaps the widget to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public static class NGUIText
{
	public enum Alignment { Left, Center, Right }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow;

	public string text { get { return mText; } set { mText = value ?? ""; ProcessText(); } }
	public int fontSize { set { mFontSize = value; ProcessText(); } }
	public Overflow overflowMethod { set { mOverflow = value; ProcessText(); } }
	public NGUIText.Alignment alignment { get; set; }

	// Plain text metrics: a character is half the font size wide, a line is the font size high.
	public Vector2 printedSize
	{
		get
		{
			float charWidth = mFontSize * 0.5f;
			int perLine = mOverflow == Overflow.ResizeFreely ? int.MaxValue : Mathf.Max(1, (int)(width / charWidth));
			int lines = 0, longest = 0;
			foreach (string line in mText.Split('\n'))
			{
				lines += Mathf.Max(1, (line.Length + perLine - 1) / perLine);
				longest = Mathf.Max(longest, Mathf.Min(line.Length, perLine));
			}
			return new Vector2(longest * charWidth, lines * mFontSize);
		}
	}

	public void ProcessText(bool legacyMode = false, bool full = true)
	{
		// ShrinkContent returns here with size and font untouched, where NGUI shrinks the text to
		// fit. ResizeHeight keeps the width, so width 100 at font 16 fits 12 characters a line,
		// and a 30-character line takes 3 lines, giving height 48.
		if (mOverflow == Overflow.ShrinkContent) return;
		Vector2 size = printedSize;
		if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(size.x);
		height = Mathf.CeilToInt(size.y);
	}

	public void MarkAsChanged() { ProcessText(); }

	public Vector4 drawingDimensions
	{
		get
		{
			Vector3[] c = localCorners;
			return new Vector4(c[0].x, c[0].y, c[2].x, c[2].y);
		}
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector2 mClipOffset;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } }
	public Vector4 baseClipRegion { set { mClipRange = value; } }

	// The visible area in local space: the clip region when clipped, else the screen at the root's scale.
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			float h = root != null ? root.activeHeight : Screen.height;
			return new Vector4(0f, 0f, h * Screen.width / Screen.height, h);
		}
	}

	public float width { get { return finalClipRegion.z; } }

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			return ToWorld(new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) });
		}
	}

	// The move that brings the local rectangle min..max inside the visible area (or lines it up with it when larger).
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 r = finalClipRegion;
		Vector2 soft = mClipping != UIDrawCall.Clipping.None ? mClipSoftness : Vector2.zero;
		float hw = r.z * 0.5f - soft.x, hh = r.w * 0.5f - soft.y;
		return new Vector3(Constrain(min.x, max.x, r.x - hw, r.x + hw), Constrain(min.y, max.y, r.y - hh, r.y + hh), 0f);
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin)
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		}
		else
		{
			if (min < areaMin) return areaMin - min;
			if (max > areaMax) return areaMax - max;
		}
		return 0f;
	}

	/// <summary>
	/// Empty here, unlike NGUI, where it rebuilds the panel's draw calls at once.
	/// </summary>
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight { get { return manualHeight > 0 ? manualHeight : Screen.height; } }

	void Awake() { Update(); }

	void Update()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement { get; set; }
	/// <summary>
	/// Never assigned, so it is always null here, and so is UIFont.material; in NGUI they return
	/// the material the sprites or glyphs are drawn with.
	/// </summary>
	public Material spriteMaterial { get; }
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement { get; set; }
	public Material material { get; }
}
