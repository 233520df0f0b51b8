/*
 * Describes one terrain segment. Its end corner is (x, y), and it extends width back along x and
 * height back along y. The properties derive its start, end, center and bounds from those four
 * numbers.
 */
using UnityEngine;

[System.Serializable]
public struct Keypoint
{
	public int index;

	public float width;
	public float height;

	[HideInInspector] public float x;
	[HideInInspector] public float y;

	public HillShape shape;
	public float segmentScale;

	public bool isChasm;
	public bool chasmActive;
	public bool chasmHasWarningSign;
	public float chasmWarningSignDistance;
	public bool chasmHasRamp;
	public bool chasmUsesSlowmo;

	[ItemMask]
	public int excludeItems;

	public bool hasPatterns;
	public ItemPatternEmbed itemPatterns;

	public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
	public Vector2 position { get { return new Vector2(x,y); } set { x = value.x; y = value.y; } }

	public float start { get { return x - width; } }
	public float end { get { return x; } }

	public float center { get { return x - width / 2; } }

	/// <summary>
	/// With x=10, y=5, width=4 and height=2, startPoint is (6,3), endPoint is (10,5) and
	/// centerPoint is (8,4).
	/// </summary>
	public Vector2 startPoint { get { return new Vector2(x - width, y - height); } }
	public Vector2 endPoint { get { return new Vector2(x, y); } }
	public Vector2 centerPoint { get { return new Vector2(x - width/ 2, y - height / 2); } }

	public Bounds bounds
	{
		get
		{
			// The box is centered on centerPoint, with a fixed depth of 1.
			return new Bounds(new Vector3(x - width / 2, y - height / 2, 0f), new Vector3(width, height, 1));
		}
	}
}
