/*
 * Keeps one quad sprite in sync with its GameObject. While playing, the sprite is an entry in a
 * SpriteController chosen by sheetNumber; in edit mode with showInEditor, it is a mesh preview of
 * its own. Init must run first: it mirrors the UVs if reverseSprite is set and builds the sprite
 * or the preview, after which SetFrame, SetSize, SetColor and SetDirection push changes to
 * whichever target exists. SetFrame turns a frame index into the lower-left UV of a cell in
 * frameGrid. Update, which also runs in edit mode, reapplies frame, color and transform, and the
 * previous* fields make calls with unchanged values return early.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteInstance : MonoBehaviour
{
	/// <summary>
	/// Picks which SetSize variant CreateSprite uses in play mode.
	/// </summary>
	public enum Plane { xy, xz, yz };
	public int sheetNumber;
	public Vector2 planeSize;
	public Vector3 offset;
	public Plane planeOrientation;
	public bool reverseSprite;
	public bool sendToFront;
	public bool sendToBack;
	/// <summary>
	/// Size of one frame cell in UV space; SetFrame steps by this amount per column and per row.
	/// </summary>
	public Vector2 UvDimensions = new Vector2(1,1);
	/// <summary>
	/// UV of the bottom-left corner of the whole frame grid.
	/// </summary>
	public Vector2 lowerLeftUV;
	public Vector2 frameGrid = new Vector2(1,1);
	public float bleedCrop;
	public Color colorTint = new Color(1,1,1,1);

	/// <summary>
	/// Cells are numbered left to right starting from the top row, as SetFrame computes them.
	/// </summary>
	public int currentFrame;

	public bool autoTransformUpdate;
	public bool autoInit;
	public bool autoFrame;
	public bool alwaysFaceCamera;
	public bool showInEditor;
	public Material editorMaterial;

	[System.NonSerialized]
	public SpriteController spriteManager;
	[System.NonSerialized]
	public GameObject thisObj;
	[System.NonSerialized]
	public Sprite thisSprite;
	[System.NonSerialized]
	public TerrainInfo terrainBelow;

	/// <summary>
	/// Set at the end of CreateSprite; until then, Update does nothing.
	/// </summary>
	bool init;
	Transform thisTrans;
	Vector3 thisScale, previousScale;
	Vector3 thisPos, previousPos;
	/// <summary>
	/// Working copies of the UV settings, flipped when reversed. For example, UvDimensions.x 0.25
	/// and lowerLeftUV.x 0.5 become -0.25 and 0.75, so u runs right to left.
	/// </summary>
	Vector2 _UvDimensions, _lowerLeftUV;
	bool previousReverse;
	Color previousColor;

	/// <summary>
	/// In edit mode Init always runs so the preview can be built; in play mode it runs here only if
	/// autoInit is set.
	/// </summary>
	void Awake()
	{
		if(autoInit || !Application.isPlaying)
			Init();
	}

	/// <summary>
	/// spriteManager is still null before Init, so enabling an uninitialised instance shows
	/// nothing.
	/// </summary>
	void OnEnable()
	{
		if(spriteManager != null && Application.isPlaying)
			spriteManager.ShowSprite(thisSprite);
	}
	void OnDisable()
	{
		HideSprite();
	}
	void OnDestroy()
	{
		if(spriteManager != null && Application.isPlaying)
			spriteManager.RemoveSprite(thisSprite);
	}
	void HideSprite()
	{
		if(spriteManager != null && Application.isPlaying)
			spriteManager.HideSprite(thisSprite);
	}

	[ExposeMethodInEditor("Update Editor Preview")]
	public void Init()
	{
		thisObj = gameObject;
		thisTrans = transform;
		if(Application.isPlaying)
			spriteManager = Singleton<SpriteManager>.Instance.sheets[sheetNumber];
		_UvDimensions = UvDimensions;
		_lowerLeftUV = lowerLeftUV;

		if(reverseSprite)
		{
			_UvDimensions.x = UvDimensions.x * -1;
			_lowerLeftUV.x = lowerLeftUV.x + UvDimensions.x;
		}
		CreateSprite();
	}

	/// <summary>
	/// Builds either the controller sprite (play mode) or the preview quad (edit mode with
	/// showInEditor). Both paths end by forcing the current frame to apply.
	/// </summary>
	public void CreateSprite()
	{
		if(Application.isPlaying)
		{
			thisSprite = spriteManager.AddSprite(thisObj, planeSize.x, planeSize.y, _lowerLeftUV, _UvDimensions, offset, false, bleedCrop);
			thisSprite.SetColor(colorTint);
			if(planeOrientation == Plane.xy)
			{
				SetSize(planeSize, "xy");
			}
			else if(planeOrientation == Plane.xz)
			{
				SetSize(planeSize, "xz");
			}
			else if(planeOrientation == Plane.yz)
			{
				SetSize(planeSize, "yz");
			}
			if(sendToFront)//move sprite to front if set to do so
				spriteManager.MoveToFront(thisSprite);
			if(sendToBack)//move sprite to back if set to do so
				spriteManager.MoveToBack(thisSprite);
			// If the object is inactive in the hierarchy when the sprite is created, it is hidden
			// at once; OnEnable shows it again later.
			if(!thisObj.activeInHierarchy)
				HideSprite();
		}
		else if(showInEditor)
		{
			// Existing components and the mesh are reused, so running Init again does not stack
			// new ones.
			editorMeshRenderer = thisObj.GetComponent<MeshRenderer>();
			if(editorMeshRenderer == null)
				editorMeshRenderer = thisObj.AddComponent<MeshRenderer>();
			editorMeshRenderer.sharedMaterial = editorMaterial;

			editorMeshFilter = thisObj.GetComponent<MeshFilter>();
			if(editorMeshFilter == null)
				editorMeshFilter = thisObj.AddComponent<MeshFilter>();

			editorMesh = editorMeshFilter.sharedMesh;
			if(editorMesh == null)
			{
				editorMesh = new Mesh();
				editorMeshFilter.sharedMesh = editorMesh;
			}
			editorMeshRenderer.enabled = true;

			// Corner order is top-left, top-right, bottom-right, bottom-left, centred on offset.
			// For planeSize (2,1) and zero offset this gives (-1,0.5), (1,0.5), (1,-0.5) and
			// (-1,-0.5).
			editorVertices = new Vector3[4];
			if(planeOrientation == Plane.xy)
			{
				editorVertices[0] = new Vector3(-planeSize.x, planeSize.y, 0) / 2 + offset;
				editorVertices[1] = new Vector3(planeSize.x, planeSize.y, 0) / 2 + offset;
				editorVertices[2] = new Vector3(planeSize.x, -planeSize.y, 0) / 2 + offset;
				editorVertices[3] = new Vector3(-planeSize.x, -planeSize.y, 0) / 2 + offset;
			}
			else if(planeOrientation == Plane.yz)
			{
				editorVertices[0] = new Vector3(0, planeSize.y, -planeSize.x) / 2 + offset;
				editorVertices[1] = new Vector3(0, planeSize.y, planeSize.x) / 2 + offset;
				editorVertices[2] = new Vector3(0, -planeSize.y, planeSize.x) / 2 + offset;
				editorVertices[3] = new Vector3(0, -planeSize.y, -planeSize.x) / 2 + offset;
			}
			// The UVs follow the same corner order as editorVertices, using the possibly mirrored
			// working values.
			editorUVs = new Vector2[4];
			editorUVs[0] = _lowerLeftUV + new Vector2(0, _UvDimensions.y);
			editorUVs[1] = _lowerLeftUV + new Vector2(_UvDimensions.x, _UvDimensions.y);
			editorUVs[2] = _lowerLeftUV + new Vector2(_UvDimensions.x, 0);
			editorUVs[3] = _lowerLeftUV;
			// The two triangles share the 1–3 diagonal to cover the quad.
			int[] triangles = new int[6] { 0,1,3,1,2,3 };
			editorColors = new Color[] { colorTint, colorTint, colorTint, colorTint };

			// The mesh is cleared first so the old triangle list cannot conflict with the new
			// vertex arrays.
			editorMesh.Clear();
			editorMesh.vertices = editorVertices;
			editorMesh.uv = editorUVs;
			editorMesh.colors = editorColors;
			editorMesh.triangles = triangles;
		}
		// This disables whatever MeshRenderer the object has, so the preview quad is never drawn
		// during play or with the preview off.
		if(Application.isPlaying || !showInEditor)
		{
			editorMeshRenderer = thisObj.GetComponent<MeshRenderer>();
			if(editorMeshRenderer != null)
				editorMeshRenderer.enabled = false;
		}
		// Resetting previousFrame makes SetFrame apply even when currentFrame has not changed.
		previousFrame = -1;
		SetFrame(currentFrame);
		init = true;
	}
	/// <summary>
	/// The plane string chooses the sprite method only in play mode; the preview path uses
	/// planeOrientation instead. planeSize is stored in both cases.
	/// </summary>
	public void SetSize(Vector2 newSize, string plane)
	{
		planeSize = newSize;
		if(Application.isPlaying && thisSprite != null)
		{
			if(plane == "xy")
			{
				thisSprite.SetSizeXY(newSize.x,newSize.y);
			}
			else if(plane == "xz")
			{
				thisSprite.SetSizeXZ(newSize.x,newSize.y);
			}
			else if(plane == "yz")
			{
				thisSprite.SetSizeYZ(newSize.x,newSize.y);
			}
		}
		else if(!Application.isPlaying && editorMesh != null)
		{
			if(planeOrientation == Plane.xy)
			{
				editorVertices[0] = new Vector3(-newSize.x, newSize.y, 0) / 2 + offset;
				editorVertices[1] = new Vector3(newSize.x, newSize.y, 0) / 2 + offset;
				editorVertices[2] = new Vector3(newSize.x, -newSize.y, 0) / 2 + offset;
				editorVertices[3] = new Vector3(-newSize.x, -newSize.y, 0) / 2 + offset;
			}
			else if(planeOrientation == Plane.yz)
			{
				editorVertices[0] = new Vector3(0, newSize.y, -newSize.x) / 2 + offset;
				editorVertices[1] = new Vector3(0, newSize.y, newSize.x) / 2 + offset;
				editorVertices[2] = new Vector3(0, -newSize.y, newSize.x) / 2 + offset;
				editorVertices[3] = new Vector3(0, -newSize.y, -newSize.x) / 2 + offset;
			}
			editorMesh.vertices = editorVertices;
		}
	}
	/// <summary>
	/// previousColor starts at (0,0,0,0), so a first call with that value returns without applying
	/// it.
	/// </summary>
	public void SetColor(Color newColor)
	{
		if(newColor == previousColor)
			return;
		colorTint = newColor;
		previousColor = newColor;
		if(Application.isPlaying && thisSprite != null)
		{
			thisSprite.SetColor(newColor);
		}
		else if(!Application.isPlaying && editorMesh != null)
		{
			editorColors = new Color[] { colorTint, colorTint, colorTint, colorTint };
			editorMesh.colors = editorColors;
		}
	}
	/// <summary>
	/// Works only once a runtime sprite exists. It compares against colorTint.a, not previousColor.
	/// </summary>
	public void SetAlpha(float alpha)
	{
		if(thisSprite == null || alpha == colorTint.a)
			return;
		colorTint = new Color(colorTint.r,colorTint.g,colorTint.b,alpha);
		thisSprite.SetColor(colorTint);
	}
	/// <summary>
	/// -1 means no frame has been applied yet.
	/// </summary>
	int previousFrame = -1;
	/// <summary>
	/// Out-of-range frames wrap around using frameGrid even when a grid is passed. With frameGrid
	/// (4,2), frame -1 becomes 7 and frame 8 becomes 0. A zero grid falls back to frameGrid.
	/// </summary>
	public void SetFrame(int frame, Vector2 grid = new Vector2())
	{
		if(frame < 0)
			frame = (int)frameGrid.x*(int)frameGrid.y-1;
		if(frame >= (int)frameGrid.x*(int)frameGrid.y)
			frame = 0;
		if(frame == previousFrame)
			return;
    	currentFrame = frame;
    	previousFrame = frame;
    	if(grid == Vector2.zero) // use default grid
    		grid = frameGrid;

		// With frameGrid (4,2), UvDimensions (0.25,0.5) and lowerLeftUV (0,0): frame 5 gives x 1
		// and y 0, so pos is (0.25,0); frame 0 gives (0,0.5), the top-left cell.
		float x = frame % grid.x;
		float y = grid.y-1-Mathf.Floor(frame / grid.x);
        Vector2 pos = new Vector2(x / grid.x, y / grid.y);
		pos = new Vector2(lowerLeftUV.x + (pos.x) * UvDimensions.x * grid.x, lowerLeftUV.y + (pos.y) * UvDimensions.y * grid.y);
		// When mirrored, the start is shifted one cell width to the right, because the working
		// width is negative.
		if(reverseSprite)
			pos.x += UvDimensions.x;

		// In play mode only the start UV is written; the sprite's uvDimensions come from AddSprite
		// and SetDirection.
		if(Application.isPlaying && thisSprite != null)
		{
    		thisSprite.lowerLeftUV = pos;
		}
		else if(!Application.isPlaying && showInEditor && editorMesh != null)
		{
        	editorUVs[0] = pos + new Vector2(0, _UvDimensions.y);
        	editorUVs[1] = pos + new Vector2(_UvDimensions.x, _UvDimensions.y);
        	editorUVs[2] = pos + new Vector2(_UvDimensions.x, 0);
        	editorUVs[3] = pos;
        	editorMesh.uv = editorUVs;
        }
	}
	Mesh editorMesh;
	MeshRenderer editorMeshRenderer;
	MeshFilter editorMeshFilter;
	Vector3[] editorVertices;
	Vector2[] editorUVs;
	Color[] editorColors;
	
	/// <summary>
	/// This also runs in edit mode; there it reapplies frame and color every frame so inspector
	/// edits show, and their early returns skip unchanged values.
	/// </summary>
	void Update()
	{
		if(!init)
			return;
		if(Application.isPlaying && autoTransformUpdate)
		{
			UpdateTransform();
		}
		if(autoFrame || (!Application.isPlaying && showInEditor))
		{
			SetFrame(currentFrame);
		}
		if(!Application.isPlaying && showInEditor)//editor updates
		{
			SetColor(colorTint);
		}
	}
	/// <summary>
	/// SetDirection runs first so that a changed reverseSprite is applied even when the transform
	/// has not moved.
	/// </summary>
	public void UpdateTransform()
	{
		if(!Application.isPlaying && thisSprite == null)
			return;
		SetDirection(reverseSprite);
		thisPos = thisTrans.position;
		thisScale = thisTrans.localScale;
		if(thisPos == previousPos && thisScale == previousScale)
			return;

		if(spriteManager != null)
		{
			if(alwaysFaceCamera)
				spriteManager.TransformBillboarded(thisSprite);
			else
				spriteManager.Transform(thisSprite);
		}
		previousPos = thisPos;
		previousScale = thisScale;
	}
	/// <summary>
	/// Recomputes the working UVs, pushes them to the runtime sprite, then forces the current frame
	/// to be reapplied with the new mirroring.
	/// </summary>
	public void SetDirection(bool reverse)
	{
		if(reverse == previousReverse)
			return;
		reverseSprite = reverse;
		previousReverse = reverse;
		if(reverse)
		{
			_UvDimensions.x = UvDimensions.x * -1;
			_lowerLeftUV.x = lowerLeftUV.x + UvDimensions.x;
		}
		else
		{
			_UvDimensions.x = UvDimensions.x;
			_lowerLeftUV.x = lowerLeftUV.x;
		}
		
		if(Application.isPlaying && thisSprite != null)
		{
			thisSprite.uvDimensions = _UvDimensions;
			thisSprite.lowerLeftUV = _lowerLeftUV;
		}
		previousFrame = -1;
		SetFrame(currentFrame);
	}

	public void MoveToFront()
	{
		if(spriteManager != null && thisSprite != null)
			spriteManager.MoveToFront(thisSprite);
	}
	/// <summary>
	/// behindSprite is dereferenced, so it must not be null.
	/// </summary>
	public void MoveInFrontOf(SpriteInstance behindSprite)
	{
		if(spriteManager != null && thisSprite != null)
			spriteManager.MoveInfrontOf(thisSprite, behindSprite.thisSprite);
	}
}
