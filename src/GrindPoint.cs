/*
 * Builds a sagging rail from this point back to the point registered just before it, draws it with
 * the line renderer and shapes the edge collider to match. On enable the point appends itself to
 * the manager's list and takes its list position as its index, so that index decides which
 * neighbour it joins. The rail's ends and length are then copied to the grind surface on the same
 * object, and flags along the rail are queued with the item pool, one per frame. A point with no
 * rail on either side deactivates its parent once it lies left of the camera's visible right edge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GrindPoint : MonoBehaviour {

	[HideInInspector] public int pointIndex;

	/// <summary>
	/// The rail has two vertices more than this, so 15 gives 17 line and collider points.
	/// </summary>
	public int railResolution = 15;
	public float lineSag = 6f;
	public float maxConnectDistance = 60f;
	/// <summary>
	/// Both ends are pushed outward along x by this much, so neighbouring rails overlap slightly.
	/// </summary>
	public float railOverlap = 0.1f;
	private Vector3[] railPoints;
	private Vector2[] colliderPoints;

	[HideInInspector] public Vector3 start;
	[HideInInspector] public Vector3 end;
	private Vector3 center;

	[HideInInspector] public bool hasIncomingRail;
	[HideInInspector] public bool hasOutgoingRail;
	[HideInInspector] public float railLength;

	public Item.Selector flagItem;
	private bool init;

	// CACHED COMPONENTS //
	[HideInInspector] public Transform trans;
	private GameObject parentObj;
	private LineRenderer thisLineRenderer;
	private EdgeCollider2D thisCol;

	private CameraScript camScript;
	private Transform cameraTrans;
	private GrindSurface thisSurface;

	void Awake(){

		if(!init){
			Init();
		}

	}

	void Init(){

		init = true;

		trans = transform;
		// A parent is required; it is the object Update deactivates.
		parentObj = trans.parent.gameObject;
		thisLineRenderer = GetComponent<LineRenderer>();
		thisCol = GetComponent<EdgeCollider2D>();
		cameraTrans = Camera.main.transform;
		camScript = Camera.main.GetComponent<CameraScript>();
		thisSurface = GetComponent<GrindSurface>();

		railPoints = new Vector3[2 + railResolution];
		thisLineRenderer.SetVertexCount(railPoints.Length);
		colliderPoints = new Vector2[railPoints.Length];
	}

	void OnEnable(){

		if(!init){
			Init();
		}

		// Collider points are local offsets, so this object's own rotation must not turn them.
		trans.localRotation = Quaternion.identity;

		// Registration must come first, because the rail calculation reads pointIndex and the
		// entry just before it.
		RegisterPoint();
		CalculateRailPoints();

		// When no rail is built, these keep whatever start and end already held.
		thisSurface.start = start;
		thisSurface.end = end;
		thisSurface.length = railLength;

	}

	void OnDisable(){
		hasIncomingRail = false;
		hasOutgoingRail = false;
		DeregisterPoint();
	}

	void OnDestroy(){
		DeregisterPoint();
	}


	void RegisterPoint(){

		// The index is the count before Add, so the first point gets 0.
		if(!Singleton<GrindManager>.Instance.grindPoints.Contains(this)){
			pointIndex = Singleton<GrindManager>.Instance.grindPoints.Count;
			Singleton<GrindManager>.Instance.grindPoints.Add(this);
		}

	}
	
	public void DeregisterPoint(){

		if(Singleton<GrindManager>.Instance == null){
			return;
		}

		if(Singleton<GrindManager>.Instance.grindPoints.Contains(this)){
			
			Singleton<GrindManager>.Instance.grindPoints.Remove(this);
			
			// Removal shifts later entries down one place, so their indexes drop to match;
			// removing index 2 of five turns indexes 3 and 4 into 2 and 3.
			for(int i = pointIndex; i < Singleton<GrindManager>.Instance.grindPoints.Count; i++){
				Singleton<GrindManager>.Instance.grindPoints[i].pointIndex--;
			}
			
		}

	}

	void CalculateRailPoints(){

		// Index 0 has no predecessor and gets no rail.
		if(pointIndex > 0){

			start = trans.position;

			end = Singleton<GrindManager>.Instance.grindPoints[pointIndex - 1].trans.position;

			start += Vector3.right * railOverlap;
			end -= Vector3.right * railOverlap;

			// The length is the x span only: points at x 100 and 70 with an overlap of 0.1 give
			// 100.1 − 69.9 = 30.2.
			railLength = start.x - end.x;

			// A gap this wide leaves both sides unlinked and spawns no flags.
			if(railLength >= maxConnectDistance){
				thisCol.enabled = false;
				thisLineRenderer.enabled = false;
				return;
			}else{
				thisCol.enabled = true;
				thisLineRenderer.enabled = true;
			}

			center = start + (end - start) / 2f;
			center -= Vector3.up * lineSag;

			for(int i = 0; i < railPoints.Length; i++){
				railPoints[i] = DrawBezierCurve(start, end, center, i, railPoints.Length);
				railPoints[i].z = Mathf.Lerp(start.z, end.z, i / (railPoints.Length - 1f));
				// Collider points are taken relative to start and before the visible line is
				// lowered, so the collider sits 0.075 above it.
				colliderPoints[i] = railPoints[i] - start;
				railPoints[i].y -= 0.075f;
				thisLineRenderer.SetPosition(i, railPoints[i]);
			}

			thisCol.points = colliderPoints;

			//start coroutine to add flags here
			StartCoroutine(SpawnFlags());

			// Marking both ends as linked stops either point's Update from deactivating its
			// parent.
			hasOutgoingRail = true;
			Singleton<GrindManager>.Instance.grindPoints[pointIndex - 1].hasIncomingRail = true;

		}else{
			thisCol.enabled = false;
			thisLineRenderer.enabled = false;
		}
	}

	IEnumerator SpawnFlags () {
		ItemToSpawn newFlag = new ItemToSpawn(flagItem.index, Vector3.zero);
		// One flag per two units of length; a 30.2 length gives 15.
		int flagCount = (int)(railLength / 2f);
		Vector3 spawnPosPrev = end;
		// Flags run from the end nearest the previous point back toward this one and skip both
		// ends, so 15 gives 13 flags and fewer than 3 give none.
		for (int i = flagCount - 2; i > 0; i--) {
			Vector3 spawnPos = DrawBezierCurve(start, end, center, i, flagCount);
			spawnPos.z = Mathf.Lerp(start.z, end.z, i / (railPoints.Length - 1f));
			spawnPos.z += 0.2f;
			spawnPos.y -= 0.075f;


			// The pitch of the direction toward the previous flag becomes a roll about z, tilting
			// each flag to the rail's slope.
			Quaternion terrainAngle = Quaternion.LookRotation(spawnPosPrev - spawnPos);
			float terrainAngleX = terrainAngle.eulerAngles.x;

			newFlag.prefabIndex = i % 4;
			newFlag.position = spawnPos;
			newFlag.rotation = Quaternion.AngleAxis(terrainAngleX, Vector3.forward);

			Singleton<ItemPoolManager>.Instance.readyToSpawn.Add(newFlag);
			spawnPosPrev = spawnPos;
			yield return null;
		}
	}

	//A quadratic bezier curve based on three concurrent points and an input float
	Vector2 DrawBezierCurve (Vector2 startPoint, Vector2 endPoint, Vector2 apexPoint, int index, int total) {
		Vector2 point;
		float t = index / (total - 1f);

		// At t 0.5 the weights are 0.25, 0.5 and 0.25, so the curve dips only half of lineSag
		// below the chord's midpoint.
		point.x = (1f - t) * (1f - t) * startPoint.x
			+ 2f * t * (1f - t) * apexPoint.x
			+ t * t * endPoint.x;
		point.y = (1f - t) * (1f - t) * startPoint.y
			+ 2f * t * (1f - t) * apexPoint.y
			+ t * t * endPoint.y;

		return point;
	}
	
	void Update(){
		// This is the right edge of the visible terrain.
		float currentMaxX = cameraTrans.position.x + camScript.visibleTerrainWidth / 2f;
		if(trans.position.x <= currentMaxX && !hasIncomingRail && !hasOutgoingRail){
			parentObj.SetActive(false);
		}
	}

}
