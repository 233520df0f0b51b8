/*
 * Projects a flattened copy of an object's mesh onto the terrain below it as a shadow, using a
 * separate child object with its own mesh and the shared shadow material. Init builds that object
 * and keeps the unmodified vertices, Update samples terrain when the object moves, and
 * UpdateShadowMesh rebuilds every vertex from the terrain point, slope, shadow length and
 * direction. FixedUpdate keeps the shadow's visibility in step with the parent renderer and,
 * outside gameplay, picks up changes to the global shadow settings. A hasChanged flag set by
 * Update or FixedUpdate triggers the next skew.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemShadowFlat : MonoBehaviour {
    public bool useMeshInstance;
    public Mesh shadowMesh;
    public bool dontUpdateOnMove;
    public bool fixRotation;
    public Vector3 rotationOffset;
    public float lerpSpeed = 1f;
    public bool lerpNormal;
    [Range(0f, 2f)]
    public float lengthModifier = 1f;
    [Range(0f, 1f)]
    public float curveModifier = 1f;
    [Range(0f, 5f)]
    public float slopeModifier = 1f;
    [Range(0f, 1f)]
    public float depthModifier;
    public float heightOffset;
    private TerrainInfo terrainBelow = default(TerrainInfo);
    private bool init;
    private bool meshSkewed;
    private bool hasChanged;
    private Quaternion startRotation;
    private Vector3 currentPosition;
    private Vector3 previousPosition;
    private float shadowLength;
    private float shadowDirection;
    private float shadowLengthPrev;
    private float shadowDirectionPrev;
    private float curveDepth;
    private float slopeAdjust;
    private float skewY;
    private GameObject thisObj;
    private Transform thisTrans;
    private GameObject shadowObj;
    private Transform shadowTrans;
    private MeshRenderer shadowMeshRenderer;
    private MeshRenderer parentMeshRenderer;
    private MeshFilter shadowMeshFilter;
    private Vector3[] referenceVerts;
    private Vector3[] skewedVerts;

    private void Awake() {
        if(enabled && Singleton<GraphicsManager>.Instance != null) Singleton<GraphicsManager>.Instance.shadowScripts.Add(this);

        // Objects created with shadows off are disabled before Init runs; OnEnable later
        // initializes them if they are re-enabled.
        if(Singleton<GraphicsManager>.Instance.currentGraphicsSettings.enableShadows)
            Init();
        else
            enabled = false;
    }

    private void OnDestroy() {
        if(Singleton<GraphicsManager>.Instance != null) Singleton<GraphicsManager>.Instance.shadowScripts.Remove(this);
    }

    private void OnEnable() {
        if(!init) Init();

        // Length and direction are otherwise only refreshed in FixedUpdate outside gameplay, so
        // enabling mid-game takes the current global values here.
        shadowLength = Singleton<ShadowManager>.Instance.shadowLength * lengthModifier;
        shadowDirection = Singleton<ShadowManager>.Instance.shadowDirection;
    }

    private void OnDisable() {
        // Clearing this lets the next movement skew the mesh again even when dontUpdateOnMove is
        // set.
        meshSkewed = false;

        if(shadowObj != null) shadowObj.SetActive(false);
    }

    private void Init() {
        thisObj = gameObject;
        thisTrans = transform;

        shadowObj = new GameObject(thisObj.name + "_Shadow");
        shadowTrans = shadowObj.transform;
        shadowTrans.parent = thisTrans;
        shadowTrans.localRotation = Quaternion.identity;
        shadowTrans.localPosition = Vector3.zero;

        if(fixRotation) {
            // Reparenting to the grandparent keeps the shadow from following the object's
            // rotation; the offset is applied about x, then y, then z.
            shadowTrans.parent = thisTrans.parent;
            shadowTrans.rotation = shadowTrans.rotation * Quaternion.AngleAxis(rotationOffset.x, Vector3.right) * Quaternion.AngleAxis(rotationOffset.y, Vector3.up) * Quaternion.AngleAxis(rotationOffset.z, Vector3.forward);
        }

        shadowObj.layer = 21;

        shadowMeshFilter = shadowObj.AddComponent<MeshFilter>();

        parentMeshRenderer = thisObj.GetComponent<MeshRenderer>();

        if(useMeshInstance) {
            shadowMesh = thisObj.GetComponent<MeshFilter>().mesh;
        }

        if(shadowMesh != null) {
            shadowMeshFilter.mesh = shadowMesh;
        } else {
            Debug.LogWarning("No shadow mesh found!");
        }

        skewedVerts = shadowMeshFilter.mesh.vertices;
        referenceVerts = new Vector3[skewedVerts.Length];
        // The untouched vertices are kept apart so every skew starts from the original shape
        // instead of compounding the previous result.
        System.Array.Copy(skewedVerts, referenceVerts, skewedVerts.Length);

        var tempUV = shadowMeshFilter.mesh.uv;
        // Every UV is set to the same point, so the whole shadow samples one spot of the shared
        // material.
        for(int j = 0; j < tempUV.Length; j++) {
            tempUV[j] = Singleton<ShadowManager>.Instance.UvPosition;
        }

        shadowMeshFilter.mesh.uv = tempUV;

        shadowMeshRenderer = shadowObj.AddComponent<MeshRenderer>();
        shadowMeshRenderer.sharedMaterial = Singleton<ShadowManager>.Instance.shadowMaterial;

        curveDepth = Singleton<MeshGenerator>.Instance.curveDepth * curveModifier;
        slopeAdjust = Singleton<MeshGenerator>.Instance.slopeAdjust * slopeModifier;

        init = true;
    }

    private void FixedUpdate() {
        if(!init) return;

        // The shadow mirrors the parent renderer: hidden while it is disabled, shown again once it
        // is enabled.
        if(parentMeshRenderer.enabled == false && shadowObj.activeSelf) {
            shadowObj.SetActive(false);
            return;
        }

        if(parentMeshRenderer.enabled && shadowObj.activeSelf == false) {
            shadowObj.SetActive(true);
        }

        //Update shadow properties if not in gameplay
        if(GameStateManager.currentGameState != GameState.Gameplay) {
            shadowLength = Singleton<ShadowManager>.Instance.shadowLength * lengthModifier;
            shadowDirection = Singleton<ShadowManager>.Instance.shadowDirection;

            // Only a real change to length or direction marks the mesh for rebuilding, so
            // unchanged settings cost nothing per step.
            if(shadowLength != shadowLengthPrev || shadowDirection != shadowDirectionPrev) {
                shadowLengthPrev = shadowLength;
                shadowDirectionPrev = shadowDirection;
                hasChanged = true;
            }
        }
    }

    private void Update() {
        if(init == false) return;

        currentPosition = thisTrans.position;

        //Hide shadow when out of bounds
        if(currentPosition.z < -0.5f) {
            shadowObj.SetActive(false);
            previousPosition = currentPosition;
            return;
        }

        // With dontUpdateOnMove, movement after the first skew still samples terrain but does not
        // rebuild the mesh.
        if(currentPosition != previousPosition) {
            if(dontUpdateOnMove && meshSkewed)
                hasChanged = false;
            else
                hasChanged = true;

            previousPosition = currentPosition;

            GetTerrainBelow();
        }

        if(hasChanged && shadowObj.activeSelf) {
            UpdateShadowMesh();
        }
    }

    private void GetTerrainBelow() {
        terrainBelow = TerrainManager.GetTerrainBelow(thisTrans.position);

        if(terrainBelow.found) {
            shadowObj.SetActive(true);
        } else {
            shadowObj.SetActive(false);
            return;
        }

        // Ratio of rise to run of the terrain direction; for direction (2, 1) it is 0.5, meaning y
        // changes by 0.5 per unit of x.
        skewY = terrainBelow.direction.y / terrainBelow.direction.x;
    }

    private void UpdateShadowMesh() {
        hasChanged = false;

        // Reuses currentPosition for the shadow's own position; Update reloads it from the object
        // before its next movement check.
        currentPosition = shadowTrans.position;

        for(int i = 0; i < referenceVerts.Length; i++) {
            Vector3 vert = shadowTrans.TransformPoint(referenceVerts[i]);
            Vector3 diff = new Vector3(terrainBelow.position.x, terrainBelow.position.y, 0) - vert;
            // Removes the slope's height from diff.y so it measures height above the sloped line:
            // with skewY 0.5 and diff.x 2, diff.y drops by 1.
            diff -= Vector3.up * skewY * diff.x; //adjust for plane angle representation (height lines)

            // Height is turned into depth: with vert.z 0, diff.y 2, shadowLength 0.5 and
            // depthModifier 0, zPos is 1.
            float zPos = vert.z + diff.y * shadowLength - currentPosition.z * depthModifier;
            float curveAdj = 0;

            // Depths beyond curveDepth are clamped, so with curveDepth 1 a zPos of -3 becomes -1
            // with a lift of -1.
            if(zPos < -curveDepth) {
                curveAdj = -curveDepth;
                zPos = -curveDepth;
            } else if(zPos < 0) {
                curveAdj = Utilities.EaseCurve(HillShape.CircIn, 0, -curveDepth, zPos, -curveDepth) + zPos * slopeAdjust; //Adjust towards SLOPE_ADJUSTMENT * -zPos + ease curve
            } else {
                curveAdj = zPos * slopeAdjust; //Adjust towards SLOPE_ADJUSTMENT * -zPos
            }
            curveAdj *= curveModifier;

            Vector3 pos;
            pos.x = vert.x;
            // Places the vertex on the sloped terrain line under its x, lowered by heightOffset.
            pos.y = terrainBelow.position.y - skewY * diff.x - heightOffset; //plane hill reversal skew + external offset
            pos.z = zPos;

            //apply offsets
            pos += Vector3.up * curveAdj + (Vector3)terrainBelow.direction * ((diff.y - currentPosition.z * depthModifier) * shadowLength * shadowDirection);

            // Converting back to local space lets the mesh stay attached to the shadow's
            // transform.
            skewedVerts[i] = shadowTrans.InverseTransformPoint(pos);
        }

        shadowMeshFilter.mesh.vertices = skewedVerts;
        // Bounds must follow the moved vertices or the renderer may cull the shadow wrongly.
        shadowMeshFilter.mesh.RecalculateBounds();

        meshSkewed = true;
    }
}
