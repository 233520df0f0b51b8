/*
 * Bends a mesh, and optionally its EdgeCollider2D, to follow the terrain curve from
 * TerrainManager.GetKeypoint and Utilities.EaseCurve. Warp first runs Init when needed to cache
 * the unwarped reference data. It then snaps the object's y onto the terrain and rebuilds every
 * vertex and collider point from that reference, so repeated warps do not accumulate. Warp runs on
 * enable in play mode, every frame when warpEveryFrame is set (in edit mode too), or from the
 * context menu.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class WarpToTerrain : MonoBehaviour
{
    public Mesh referenceMesh;
    public bool warpDepth;
    public bool orientToNormals;
    public bool warpCollider;
    public bool warpOnEnable;
    public bool warpEveryFrame;
    public bool checkEveryVert;
    public Vector3 offset;
    public float maxWarpDistance;
    bool maxReached;

    /// <summary>
    /// Moves all listed vertex indices by one height change sampled at center, in local space,
    /// replacing whatever the per-vertex pass produced for them.
    /// </summary>
    [System.Serializable]
    public class VertexGroup
    {
        public Vector3 center;
        public Color color;
        public float size;
        public List<int> vertices = new List<int>();
    }

    public bool useVertexGroups;
    public VertexGroup[] vertexGroups;

    GameObject thisObj;
    Transform thisTrans;
    Mesh thisMesh;
    Vector3[] initialVertices;
    Vector3[] modifiedVertices;
    EdgeCollider2D edgeCollider;
    Vector2[] referenceColliderPoints;
    Vector2[] modifiedColliderPoints;

    void Start()
    {
        if (warpOnEnable && Application.isPlaying)
        {
            Warp();
        }
    }

    void OnEnable()
    {
        if (warpOnEnable && Application.isPlaying)
        {
            Warp();
        }
    }

    void Update()
    {
        if (warpEveryFrame)
        {
            Warp();
        }
    }

    void Init()
    {
        thisObj = gameObject;
        thisTrans = transform;

        MeshFilter filter = thisObj.GetComponent<MeshFilter>();
        // MeshFilter.mesh yields the filter's own mesh instance, which receives the warped
        // vertices; referenceMesh supplies the unwarped vertices on every warp.
        thisMesh = filter.mesh;

        thisMesh.name = referenceMesh.name + " Warped";

        initialVertices = referenceMesh.vertices;
        modifiedVertices = new Vector3[initialVertices.Length];
        if (warpCollider)
        {
            edgeCollider = (EdgeCollider2D)GetComponent<Collider2D>();

            if (edgeCollider == null)
            {
                warpCollider = false;
            }
            else
            {
                // Kept across re-inits so points already warped are not taken as the reference.
                if (referenceColliderPoints == null || referenceColliderPoints.Length == 0)
                {
                    referenceColliderPoints = edgeCollider.points;
                }
                modifiedColliderPoints = new Vector2[referenceColliderPoints.Length];
            }
        }
    }
    [ContextMenu("Warp")]
    public void Warp()
    {
        // Re-runs Init when any cached reference is missing or out of step in length, or when the
        // reference and target mesh are the same object.
        if (referenceMesh == null || thisMesh == null || referenceMesh == thisMesh || thisTrans == null || initialVertices == null || modifiedVertices == null || initialVertices.Length != modifiedVertices.Length ||
            (warpCollider && (edgeCollider == null || referenceColliderPoints == null || modifiedColliderPoints == null || referenceColliderPoints.Length != modifiedColliderPoints.Length)))
        {
            Init();
        }

        Keypoint keypoint;
        Vector3 newPos;

        // manage this mesh
        Vector3 thisPos = thisTrans.position;
        keypoint = TerrainManager.GetKeypoint(thisPos.x);

        // A zero width is the empty keypoint GetKeypoint returns when no keypoint ends beyond this
        // x, so the object is left unchanged.
        if (keypoint.width == 0)
        {
            return;
        }

        newPos = thisTrans.position;

        newPos.y = Utilities.EaseCurve(keypoint.shape, (keypoint.startPoint.y), keypoint.height, (thisTrans.position.x - keypoint.start), keypoint.width);

        if (float.IsNaN(newPos.y))
        {
            return;
        }

        thisTrans.position = newPos;
        for (int i = 0; i < initialVertices.Length; i++)
        {
            // When false, every vertex reuses the object's keypoint and evaluates its curve even
            // for vertices outside that keypoint's span.
            if (checkEveryVert)
            {
                Vector3 getPos = thisTrans.TransformPoint(initialVertices[i]);
                keypoint = TerrainManager.GetKeypoint(getPos.x);
            }
            modifiedVertices[i] = initialVertices[i];

            // Adds the terrain height minus the object's new y, turning a world height into an
            // offset in local vertex space.
            modifiedVertices[i].y += (Utilities.EaseCurve(keypoint.shape, (keypoint.startPoint.y) - thisTrans.position.y, keypoint.height, thisTrans.TransformPoint(initialVertices[i]).x - keypoint.start, keypoint.width));

            if (orientToNormals)
            {
                Vector3 thisFrontPoint = initialVertices[i];
                thisFrontPoint.y = Utilities.EaseCurve(keypoint.shape, (keypoint.startPoint.y) - thisTrans.position.y, keypoint.height, thisTrans.TransformPoint(thisFrontPoint).x - keypoint.start, keypoint.width);

                Vector3 behindPoint = initialVertices[i];
                behindPoint.x -= 0.01F;
                behindPoint.y = Utilities.EaseCurve(keypoint.shape, (keypoint.startPoint.y) - thisTrans.position.y, keypoint.height, thisTrans.TransformPoint(behindPoint).x - keypoint.start, keypoint.width);
                Vector3 dir = thisFrontPoint - behindPoint;
                dir.Normalize();

                Vector3 norm = Vector3.Cross(dir, Vector3.forward);

                // dist equals the vertex's original local y, and it is reapplied along the normal
                // instead of straight up. On flat ground dir is (1,0,0) and norm is (0,-1,0), so
                // subtracting dist*norm raises the vertex by dist, as before.
                float dist = modifiedVertices[i].y - thisFrontPoint.y;
                modifiedVertices[i].y = thisFrontPoint.y;
                modifiedVertices[i] -= dist * norm;
            }

            if (warpDepth)
            {
                // Vertices at z = 0 stay put. Deeper ones (negative z) sink along a CircIn curve
                // that reaches MeshGenerator's curveDepth, plus a linear -z * slopeAdjust term.
                modifiedVertices[i].y -= Utilities.EaseCurve(HillShape.CircIn, 0, Singleton<MeshGenerator>.Instance.curveDepth, -modifiedVertices[i].z, Singleton<MeshGenerator>.Instance.curveDepth) + (-modifiedVertices[i].z * Singleton<MeshGenerator>.Instance.slopeAdjust);
            }
            // Offset is applied last, in local space, after all warping.
            modifiedVertices[i] += offset;
        }

        if (useVertexGroups)
        {
            for (int i = 0; i < vertexGroups.Length; i++)
            {
                if (checkEveryVert)
                {
                    Vector3 centerPos = thisTrans.TransformPoint(vertexGroups[i].center);
                    keypoint = TerrainManager.GetKeypoint(centerPos.x);
                }
                // Without checkEveryVert, keypoint still holds the object's keypoint here. Group
                // vertices restart from initialVertices, so orientToNormals, warpDepth and offset
                // do not apply to them.
                float heightChange = Utilities.EaseCurve(keypoint.shape, (keypoint.startPoint.y) - thisTrans.position.y, keypoint.height, thisTrans.TransformPoint(vertexGroups[i].center).x - keypoint.start, keypoint.width);

                int count = vertexGroups[i].vertices.Count;
                for (int j = 0; j < count; j++)
                {
                    int vertIndex = vertexGroups[i].vertices[j];

                    modifiedVertices[vertIndex] = initialVertices[vertIndex];
                    modifiedVertices[vertIndex].y += heightChange;
                }
            }
        }

        // manage collider points
        if (warpCollider)
        {
            for (int i = 0; i < referenceColliderPoints.Length; i++)
            {
                if (checkEveryVert)
                {
                    Vector3 getPos = thisTrans.TransformPoint(referenceColliderPoints[i]);
                    keypoint = TerrainManager.GetKeypoint(getPos.x);
                }
                modifiedColliderPoints[i] = referenceColliderPoints[i];

                // Collider points get the same height offset and offset as the vertices, but no
                // normal or depth warp.
                modifiedColliderPoints[i].y += Utilities.EaseCurve(keypoint.shape, (keypoint.startPoint.y) - thisTrans.position.y, keypoint.height, thisTrans.TransformPoint(referenceColliderPoints[i]).x - keypoint.start, keypoint.width);
                modifiedColliderPoints[i] += (Vector2)offset;
            }
        }

        thisMesh.vertices = modifiedVertices;

        if (warpCollider)
        {
            edgeCollider.points = modifiedColliderPoints;
        }

        thisMesh.RecalculateBounds();
    }
    /// <summary>
    /// Flattens the reference collider points to the top of the mesh's local bounds and writes them
    /// to the collider. Init keeps existing reference points, so later warps start from these
    /// flattened points.
    /// </summary>
    [ContextMenu("Reset Collider")]
    public void ResetCollider()
    {
        Init();

        if (referenceColliderPoints == null)
        {
            // Null when Init has never captured collider points.
            return;
        }

        for (int i = 0; i < referenceColliderPoints.Length; i++)
        {
            referenceColliderPoints[i].y = thisMesh.bounds.max.y;
        }

        edgeCollider.points = referenceColliderPoints;
    }
}
