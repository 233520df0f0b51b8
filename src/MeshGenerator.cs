/*
 * Builds the terrain as pairs of meshes: a curved, textured ground body with an edge collider, and
 * a flat foreground strip laid on top. Awake creates a fixed ring of GameObjects, and
 * CalculateDepthCurvePoints caches the vertical profile that DrawMesh reuses for every column.
 * Each DrawMesh call turns a list of terrain points into one chunk and writes it into the next
 * object in the ring. UV offset and incline tracking persist between play-mode calls so
 * consecutive chunks join up. GenerateMeshCollider then adds chasm drops to the point list and
 * feeds it to the collider.
 */
#pragma warning disable 0162

using UnityEngine;
using System.Collections.Generic;

public class MeshGenerator : Singleton<MeshGenerator>
{	
	public Vector2 uvPositionSharedTexture = new Vector2(0.7f, 0.7f);		// Position in the texture atlas
	public Vector2 uvPositionSharedTextureFore = new Vector2(0.9f, 0.7f);	// top layer position, incl grass textures
	
	public bool useSharedMaterial = false;
	
	/// <summary>
	/// Size of the ring of reusable terrain objects; Awake sizes its arrays from this, and a chunk
	/// is overwritten after this many further draws.
	/// </summary>
	public int terrainObjectCount = 5;
	/// <summary>
	/// Starts at -1 so the first DrawMesh advances it to slot 0.
	/// </summary>
	private int currentTerrainIndex = -1;
	public PhysicsMaterial2D physicsMaterial;
	public Material materialStripes = null;
	public Material materialShared = null;
	
	// config
	public int meshHeight = 50;
	/// <summary>
	/// Replaced in Awake by the current graphics settings, as is useSharedMaterial.
	/// </summary>
	public int terrainSegmentWidth = 2;
	public float slopeAdjust = 0.3f;
	/// <summary>
	/// Vertical reach of the curved upper profile, and also the z depth the body slopes back to.
	/// </summary>
	public float curveDepth = 12;
	[Range(0,1)]
	public float hillSoftenFactor = 0.7f;
	
	// top = where the angled bit is. Bottom is the flat bottom bit
	[SerializeField] 
	private int depthResTop = 2, depthResBottom = 4;
	
	/// <summary>
	/// Last terrain point of the latest chunk, or the chasm floor end when the last point is a
	/// chasm; PlantOnTerrain skips anything to its right.
	/// </summary>
	public Vector3 lastGeneratedVert;
	
	/// <summary>
	/// After CalculateDepthCurvePoints this is the number of vertices per terrain column: the curve
	/// samples plus the flat bottom vertex.
	/// </summary>
	[SerializeField] 
	private int depthResTotal;
	/// <summary>
	/// Holds depthResTop + depthResBottom + 1 cached curve offsets, indexed by the depth loops in
	/// DrawMesh.
	/// </summary>
	[SerializeField] 
	private float[] depthCurvePoints;
	/// <summary>
	/// Carried across play-mode DrawMesh calls so slope tracking continues into the next chunk.
	/// </summary>
	private float bottomOfIncline;

	MeshFilter[] meshFilters;
	MeshFilter[] meshFiltersFore;
	private EdgeCollider2D[] terrainColliders;

	// clear lists ahead of time so we're not throwing stuff away every time..
	List<Vector3> terrainVertices = new List<Vector3>();
	List<Vector2> terrainTexCoords = new List<Vector2>();
	List<int> triangles = new List<int>();
	
	List<Vector3> terrainVerticesFore = new List<Vector3>();
	List<Vector2> terrainTexCoordsFore = new List<Vector2>();
	List<int> trianglesFore = new List<int>();
			
	/// <summary>
	/// Wraps around the ring, e.g. with 5 objects slot 4 is followed by slot 0.
	/// </summary>
	private int nextTerrainIndex
	{
		get { return (currentTerrainIndex + 1) % terrainObjectCount; }
	}

	/// <summary>
	/// In edit mode this uses sharedMesh, because reading .mesh outside play mode makes a new mesh
	/// copy.
	/// </summary>
	private Mesh currentMesh
	{
		get { return Application.isPlaying ? meshFilters[currentTerrainIndex].mesh : meshFilters[currentTerrainIndex].sharedMesh; }
	}
		
	private Mesh currentMeshFore
	{
		get { return Application.isPlaying ? meshFiltersFore[currentTerrainIndex].mesh : meshFiltersFore[currentTerrainIndex].sharedMesh; }
	}
	
	private float nudgeUV;	// keep track of how much to move UV prog.

	public void Awake()
	{
		
		terrainSegmentWidth = GraphicsManager.Instance.currentGraphicsSettings.terrainSegmentWidth;
		useSharedMaterial = GraphicsManager.Instance.currentGraphicsSettings.terrainUseSharedMaterial;
		
		meshFilters = new MeshFilter[terrainObjectCount];
		meshFiltersFore = new MeshFilter[terrainObjectCount];
		
		terrainColliders = new EdgeCollider2D[terrainObjectCount];
		// create gameobjects that hold our terrain meshes
		for(int t=0; t<terrainObjectCount; t++) 
		{
			GameObject meshObj = new GameObject("Terrain " + t );
			meshObj.tag = "Terrain";
			meshObj.transform.parent = transform;
			meshObj.AddComponent< MeshFilter >();
			meshObj.layer = 11;		// terrain layer
			
			GameObject meshObjFore = new GameObject("Terrain Foreground " + t );
			meshObjFore.transform.parent = transform;
			meshObjFore.AddComponent< MeshFilter >();
			meshObjFore.layer = 22;		// terrain foreground
			
			terrainColliders[t] = meshObj.AddComponent< EdgeCollider2D >();
			terrainColliders[t].sharedMaterial = physicsMaterial;
			
			Rigidbody2D terrainRigidBody = meshObj.AddComponent< Rigidbody2D >();
			// Kinematic, so physics never moves the terrain, while the collider still takes part
			// in contacts.
			terrainRigidBody.isKinematic = true;
			
			MeshRenderer rend = meshObj.AddComponent< MeshRenderer >();
			rend.sharedMaterial = (useSharedMaterial) ? materialShared : materialStripes;

			MeshRenderer rendFore = meshObjFore.AddComponent< MeshRenderer >();
			rendFore.sharedMaterial = materialShared;

			meshFilters[t] = meshObj.GetComponent< MeshFilter >();
			meshFiltersFore[t] = meshObjFore.GetComponent< MeshFilter >();
			
			// The foreground objects sit at a fixed world offset from the body meshes: 2 down and
			// 25 along -z.
			meshObjFore.transform.position = new Vector3(0,-2,-25);
		}

		CalculateDepthCurvePoints();
	}

	// cache curvature points for depth
	[ExposeMethodInEditor]
	public void CalculateDepthCurvePoints()
	{
		// With the defaults 2 and 4 this gives 6, and the array below has 7 entries.
		depthResTotal = depthResTop + depthResBottom;

		depthCurvePoints = new float[depthResTotal + 1];

		for (int d = 0; d < depthResTop; d++) 
		{
			// The top samples take steps 0 to depthResTop-1 out of depthResTop*2.
			depthCurvePoints[d] = Utilities.EaseCurve( HillShape.CircIn, 0, curveDepth, d, depthResTop * 2);
		}

		for (int d = 0; d <= depthResBottom; d++) 
		{
			// The bottom samples take steps depthResBottom to depthResBottom*2 out of
			// depthResBottom*2, inclusive, so this loop adds one more entry than depthResBottom.
			depthCurvePoints[depthResTop + d] = Utilities.EaseCurve( HillShape.CircIn, 0, curveDepth, depthResBottom + d, depthResBottom * 2);
		}

		// Adds the extra inclusive sample and the flat bottom vertex, e.g. 6 becomes 8, matching
		// the vertices DrawMesh emits per point.
		depthResTotal += 2;
	}


	public void ChangeTerrainMaterial(bool useShared)
	{
		// A null array means Awake has not run yet. Only the body renderers change, because the
		// foreground always uses materialShared.
		if (useSharedMaterial == useShared || meshFilters == null)
			return;
		useSharedMaterial = useShared;
		for(int t=0; t<meshFilters.Length; t++)
		{
			meshFilters[t].GetComponent< MeshRenderer >().sharedMaterial = useShared ? materialShared : materialStripes;
		}
	}

	// draw entire terrain
	public void DrawMesh(int startIndex, int endIndex)
	{
		DrawMesh (ref TerrainManager.keypoints.list, startIndex, endIndex);
	}

	public void DrawMesh(ref Keypoint[] keypoints)
	{
		DrawMesh (ref keypoints, 0, keypoints.Length-1);
	}

	public void DrawMesh(ref Keypoint[] keypoints, int startIndex, int endIndex, Mesh useMesh = null, Mesh useMeshFore = null, EdgeCollider2D useCollider = null)
	{
		var terrainPoints = Singleton<TerrainManager>.Instance.CalculateTerrainPoints (ref keypoints, startIndex, endIndex, true, true);
		DrawMesh (ref terrainPoints, useMesh, useMeshFore, useCollider);
	}

	public void DrawMesh(ref List<Vector3> terrainPoints, Mesh useMesh = null, Mesh useMeshFore = null, EdgeCollider2D useCollider = null)
	{
		terrainVertices.Clear ();
		terrainTexCoords.Clear ();
		triangles.Clear ();
		
		terrainVerticesFore.Clear ();
		terrainTexCoordsFore.Clear ();
		trianglesFore.Clear ();
		
		// An empty point list throws here.
		lastGeneratedVert = terrainPoints[terrainPoints.Count - 1];
		
		Vector2 uv = Vector2.zero;		// UV data
		Vector3 v = Vector3.zero;		// vertex

		float uvStretchX = 0;

		// Edit-mode previews and draws into a given mesh start fresh. Without this reset they
		// would inherit the UV phase and slope state of the running chunk sequence.
		if (!Application.isPlaying || useMesh != null) 
		{
			bottomOfIncline = 0;
			nudgeUV = 0;
		}

		int terrainListCount = terrainPoints.Count;
		for( int p = 0; p < terrainListCount; p++ )
		{
			float dipOffset = 0; 
			if (TerrainManager.keypoints != null) 
			{
				// Dip is 0 beyond 50 units from any chasm and rises to meshHeight inside one.
				dipOffset = GetChasmDipOffset(50, meshHeight, terrainPoints [p].x);
			}

			for (int d = 0; d < depthResTop; d++) 
			{
				// With curveDepth 12, depthResTop 2 and no dip, d=1 gives -3: z becomes -3 and y
				// drops a further 0.9 at slopeAdjust 0.3.
				float dipAmount = (-curveDepth / depthResTop / 2f) * d * (1-(dipOffset / meshHeight * 1.4f));
				v.x = terrainPoints[p].x;
				v.y =  terrainPoints[p].y - depthCurvePoints[d] + (dipAmount * slopeAdjust);
				// Near a chasm the factor can turn negative and make dipAmount positive, so Min
				// keeps z from moving forward past 0.
				v.z = Mathf.Min (dipAmount, 0);
				terrainVertices.Add (v);
			}

			for (int d = 0; d <= depthResBottom; d++) 
			{
				// The multiplier runs from depthResBottom to twice that, so the last sample
				// reaches -curveDepth (e.g. -12/4/2*8 = -12).
				float dipAmount = (-curveDepth / depthResBottom / 2f) * (depthResBottom + d) * (1-(dipOffset / meshHeight * 1.4f));
				v.x = terrainPoints [p].x;
				v.y =  terrainPoints [p].y - depthCurvePoints [depthResTop + d] + (dipAmount * slopeAdjust);
				v.z = Mathf.Min (dipAmount, 0);
				terrainVertices.Add (v);
			}

			// bottom of terrain
			v.x = terrainPoints[p].x;
			v.y =  terrainPoints[p].y - meshHeight;
			// Inside a chasm span the dip equals meshHeight, which brings this z to 0.
			v.z = -curveDepth * (1-(dipOffset / meshHeight));
			terrainVertices.Add( v );

			// uv data
			if (!useSharedMaterial) 
			{
				// Stripes repeat every meshHeight world units across the chunk, starting from the
				// phase left by the previous chunk.
				uv.x = nudgeUV + ( (terrainPoints [p].x - terrainPoints [0].x) / meshHeight);

				uvStretchX = uv.x;
				// UV along slope
				for (int d = 0; d < depthResTop; d++) 
				{
					uv.y = 1 - (1f / depthResTop / 2f) * d - depthCurvePoints [d] / curveDepth;
					terrainTexCoords.Add (uv);
				}

				for (int d = 0; d <= depthResBottom; d++) 
				{
					uv.y = 1 - (1f / depthResBottom / 2f) * (depthResBottom + d) - depthCurvePoints[depthResTop + d] / curveDepth;
					terrainTexCoords.Add (uv);
				}

				// stretch UV at the bottom below mesh
				uv.y = -2 - meshHeight/ curveDepth;
				// With meshHeight 50 and curveDepth 12 this is about -6.17, so the stripes stretch
				// over the deep flat part.
				terrainTexCoords.Add( uv );
			}
			else
			{
				// The shared atlas gets one UV per vertex, depthResTotal in all, matching the
				// vertex loops above.
				for (int d = 0; d < depthResTotal; d++) 
				{
					terrainTexCoords.Add(uvPositionSharedTexture);
				}
			}

			// The incline only lowers the foreground edge. bottomOfIncline moves down when the
			// previous point was a new low and this point rises from it.
			float incline = 0;
			if (terrainPoints[p].y > bottomOfIncline) 
			{
				// we are on the rising side of a slope
				float distFromHill = terrainPoints[p].y - bottomOfIncline;
				incline = distFromHill + Mathf.Pow(0.87f, distFromHill-14.15f) - 7.1746f;
			}
			else if (p > 1 && terrainPoints[p].y > terrainPoints[p-1].y) 
			{
				// we are on a falling side of a slope, but the bottom of the incline still needs tracking
				bottomOfIncline = terrainPoints[p-1].y;
				incline = (terrainPoints[p].y - bottomOfIncline) * 0.8f;
			}

			// lower foreground (on top of terrain)
			v.x = terrainPoints[p].x;
			// Top foreground vertex; the bottom one sits at the body's flat base, giving two
			// vertices per point.
			v.y =  terrainPoints[p].y - dipOffset - incline;
			v.z = 0;
			terrainVerticesFore.Add( v );

			// align to terrain
			v.x = terrainPoints[p].x;
			v.y =  terrainPoints[p].y - meshHeight;
			v.z = 0;
			terrainVerticesFore.Add( v );

			// foreground textures
			terrainTexCoordsFore.Add( uvPositionSharedTextureFore );
			terrainTexCoordsFore.Add( uvPositionSharedTextureFore );
		}


		// Keeps only the fractional UV phase, e.g. a final uv.x of 3.4 makes the next chunk start
		// at 0.4.
		nudgeUV = uvStretchX % 1;

		// triangles
		terrainListCount = terrainPoints.Count - 1;
		for( int t=0; t<terrainListCount; t++ )
		{		
			// skip chasms
			if( terrainPoints[t].z != 0 )	continue;

			//		6		7
			//		 .  .  .  .
			//
			//		4		5
			//		 .  .  .  .
			//
			//		2		3
			//		 .  .  .  .
			//
			//  	0		1		

			for (int d = 0; d < depthResTotal - 1; d++) 
			{
				// Joins vertex d and d+1 of column t with the same pair in column t+1, e.g. t=1,
				// d=0 with 8 per column gives 8,16,9 and 9,16,17.
				triangles.Add (t * depthResTotal + d);
				triangles.Add (t * depthResTotal + d + depthResTotal);
				triangles.Add (t * depthResTotal + d + 1);

				triangles.Add (t * depthResTotal + d + 1);
				triangles.Add (t * depthResTotal + d + depthResTotal);
				triangles.Add (t * depthResTotal + d + depthResTotal + 1);
			}
		}


		terrainListCount = terrainVerticesFore.Count - 2;
		for( int t=0; t<terrainListCount; t++ )
		{		
			// chasms are not skipped (since we just add over the meshes we already have)
			
			//		 
			//		2		3
			//		 .  .  .  .
			//
			//  	0		1	
			
			// CCW
			if( t % 2 == 0 )
			{
				// Only even t is used, so each step of two vertices forms one quad between
				// neighbouring columns.
				trianglesFore.Add(t+2);
				trianglesFore.Add(t+1);
				trianglesFore.Add(t);

				trianglesFore.Add(t+3);
				trianglesFore.Add(t+1);
				trianglesFore.Add(t+2);
			}
		}
		
		// The ring advances even when the caller supplies its own mesh.
		currentTerrainIndex = nextTerrainIndex;

		Mesh m = (useMesh != null) ? useMesh : currentMesh;
		
		// Clearing first drops the old triangles, which could index past a shorter new vertex
		// array.
		m.Clear();
		m.vertices = terrainVertices.ToArray();
		m.uv = terrainTexCoords.ToArray();
		m.triangles = triangles.ToArray();
		m.Optimize();
		m.RecalculateNormals();
		
		Mesh mFore = (useMeshFore != null) ? useMeshFore : currentMeshFore;
		
		mFore.Clear();
		mFore.vertices = terrainVerticesFore.ToArray();
		mFore.uv = terrainTexCoordsFore.ToArray();
		mFore.triangles = trianglesFore.ToArray();
		// colors for gradients
		var colors = new Color32[terrainTexCoordsFore.Count];
		// One white color per foreground vertex, since the colors array must match the vertex
		// count.
		for (int ci = 0; ci < colors.Length; ci++)
		{
			colors[ci] = Color.white;
		}
		mFore.colors32 = colors;
		mFore.Optimize();
		mFore.RecalculateNormals();

		// A caller-supplied mesh without a collider leaves the ring's colliders untouched.
		if (useCollider != null) 
		{
			GenerateMeshCollider(useCollider, ref terrainPoints);
		} 
		else if (Application.isPlaying && useMesh == null) 
		{
			// edge collider
			GenerateMeshCollider(terrainColliders[currentTerrainIndex], ref terrainPoints);
		}
	}


	/// <summary>
	/// Changes the caller's list in place, adding two points after each chasm point. This runs
	/// after mesh building, so the meshes never see them.
	/// </summary>
	void GenerateMeshCollider(EdgeCollider2D collider, ref List<Vector3> terrainPoints)
	{
		Vector3 v = Vector3.zero;
		int pointsCount = terrainPoints.Count;
		for (int p = 0; p < pointsCount; p++)
		{
			if (terrainPoints[p].z != 0)	// chasm
			{
				float chasmSkyStart = terrainPoints[p].x + terrainPoints[p].z;
				
				v = terrainPoints[p];
				v.z = 0;
				v.y -= meshHeight;
				// A chasm point's z holds a horizontal length: the edge drops meshHeight, runs z
				// units along the floor, then climbs to the next point.
				terrainPoints.Insert(p+1, v);
				v.x = chasmSkyStart;
				terrainPoints.Insert(p + 2, v);

				// Compared before the count grows, so this is true only for the chasm point that
				// was last in the original list.
				if (p == pointsCount - 1)
				{
					lastGeneratedVert = v;
				}
				pointsCount += 2;
				// Skips the two inserted points, whose z is 0.
				p += 2;
			}
		}
		
		Vector2[] points2D = new Vector2[terrainPoints.Count];
		for (int p = 0; p < points2D.Length; p++)
		{
			// The Vector3-to-Vector2 conversion drops z.
			points2D[p] = terrainPoints[p];
		}
		collider.points = points2D;
	}


	float GetChasmDipOffset(float dipWidth, float dipHeight, float vertPos)
	{
		float offset = 0;
		// Maps dipWidth units of distance onto a quarter turn, from cos(PI/2) at the chasm edge to
		// cos(PI) at dipWidth away.
		float cosStep = Mathf.PI / (dipWidth * 2);

		for (int k = 0; k < TerrainManager.keypoints.Length; k++) 
		{
			if (TerrainManager.keypoints.list [k].isChasm && vertPos > TerrainManager.keypoints.list [k].start - dipWidth && vertPos < TerrainManager.keypoints.list [k].end + dipWidth) 
			{
				float xdiff = 0;
				if (vertPos <= TerrainManager.keypoints.list [k].start) 
				{
					xdiff = TerrainManager.keypoints.list [k].start - vertPos;
				}
				else if (vertPos >= TerrainManager.keypoints.list [k].end) 
				{
					xdiff = vertPos - TerrainManager.keypoints.list [k].end;
				}
				// Inside the chasm xdiff is 0, so the dip is (0+1)*dipHeight. At 25 units out of
				// 50 it is about 0.29*dipHeight, and at 50 it is 0.
				float dipAmount = Mathf.Cos ((xdiff + dipWidth) * cosStep);
				dipAmount++;
				dipAmount *= dipHeight;

				// Overlapping chasms take the largest dip, not the sum.
				offset = Mathf.Max (offset, dipAmount);
			}
		}
		return offset;
	}



	
	/// <summary>
	/// Combines the bounds of every body mesh in the ring. If the ring is empty it returns a
	/// zero-size box at the origin.
	/// </summary>
	public Bounds GetTerrainBounds()
	{
		Bounds bounds = new Bounds();

		if (meshFilters.Length > 0) 
		{
			meshFilters[0].mesh.RecalculateBounds();
			bounds = meshFilters[0].mesh.bounds;
		}
		for(int i=1; i<meshFilters.Length; i++)
		{
			meshFilters[i].mesh.RecalculateBounds();
			bounds.Encapsulate(meshFilters[i].mesh.bounds);
		}

		// make sure the bounds cover the chasm keypoints too
		if (TerrainManager.keypoints != null) {
			for (int i=0; i<TerrainManager.keypoints.Length; i++) 
			{
				Bounds boundsChasm = TerrainManager.keypoints.list[i].bounds;
				// Expand grows each axis by 1, so chasms touching the terrain box within half a
				// unit are included.
				boundsChasm.Expand(Vector3.one);
				if (TerrainManager.keypoints.list[i].isChasm && bounds.Intersects(boundsChasm))
				{
					bounds.Encapsulate(TerrainManager.keypoints.list[i].bounds);
				}
			}
		}

		return bounds;
	}
}
