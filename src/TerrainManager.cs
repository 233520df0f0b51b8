using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Singleton that owns the keypoint list. It feeds terrain points to the mesh generator and item
/// points to the item manager, and answers static height and chasm queries from other scripts.
/// </summary>
public class TerrainManager : Singleton<TerrainManager>
{
    #region Public Variables

    [HideInInspector]
    public float gameStart;
    [HideInInspector]
    public float terrainStart;

    // items used
    public Vector2 keypointOrigin;

    /// <summary>
    /// The widths of these hills and of startingHills are summed in Awake to give terrainStart, so
    /// changing either array moves every first insert point.
    /// </summary>
    public Keypoint[] titleScreenHills;
    public Keypoint[] startingHills;

    // terrain types
    public TerrainZone[] terrainZones;

    // custom sequences
    public CustomSequence[] customSequences;
    /// <summary>
    /// Gap added after the end of each inserted sequence to place the next one.
    /// </summary>
    public MinRangeFloat sequenceSpacing;

    /// <summary>
    /// Size of the ring of recent sequence indices that random picks avoid. Awake reads it to size
    /// the array, so changes after Awake have no effect.
    /// </summary>
    public int lastUsedSequenceCount = 5;
    #endregion
    #region Private Variables

    // terrain points
    private List<Vector3> terrainPoints = new List<Vector3>();
    /// <summary>
    /// Shared scratch list. CalculateTerrainPoints and DrawMeshToPoint both clear and return it, so
    /// a caller must copy or consume the result before the next call.
    /// </summary>
    private List<Vector3> points = new List<Vector3>();

    // terrain types
    private int currentTerrainZoneIndex;
    private float nextTerrainZoneInsertPosition;

    // custom sequences
    private float nextSequenceInsertPosition;
    /// <summary>
    /// Filled with -1 so that an unused slot never matches a real sequence index.
    /// </summary>
    private int[] lastUsedSequences;

    // keypoints
    public static KeypointGenerator keypoints;
    /// <summary>
    /// Index of the last keypoint already turned into terrain and item points.
    /// ResetKeypointsToCurrentPosition shifts it down when old keypoints are dropped.
    /// </summary>
    private int lastUsedKeypointIndex;
    private int lastUsedItemIndex;

    /// <summary>
    /// Zero means not yet computed. meshWidth fills it lazily.
    /// </summary>
    private float mWidth;

    private Transform cameraTrans;
    #endregion

    #region Debug
    public LayerMask terrainLayerMask;
    public LayerMask terrainGrindLayerMask;
    public bool visualiseKeyPoints;
    public Color keypointDebugColor;
    public Color chasmDebugColor;
    public string keypointDebugGizmo;
    public string chasmDebugGizmo;
    public string terrainPointDebugGizmo;
    public bool showGizmoLabels;
    #endregion

    #region Automation

    public bool autoTerrainTypeSwitch = true;
    public bool autoInsertSequences = true;
    #endregion

    void Awake()
    {
        // init keypoint generator
        keypoints = new KeypointGenerator(keypointOrigin);
        // CameraScript and Player are read here, so their singletons must exist before this Awake
        // runs.
        cameraTrans = Singleton<CameraScript>.Instance.transform;

        // reset position to center
        transform.position = Vector3.zero;

        // store game start point
        gameStart = Singleton<Player>.Instance.thisTrans.position.x;

        // calculate terrain start
        terrainStart = 0;
        // terrainStart is the combined width of the title and starting hills. For example, title
        // widths 40 and 20 plus a starting width of 30 give 90.
        for (int i = 0; i < titleScreenHills.Length; i++)
        {
            terrainStart += titleScreenHills[i].width;
        }
        for (int i = 0; i < startingHills.Length; i++)
        {
            terrainStart += startingHills[i].width;
        }

        // setup initial spacing
        SetInitialSpacing(terrainStart);

        // insert title screen keypoints
        InsertKeypoints(ref titleScreenHills, true);

        // begin terrain update loop

        InvokeRepeating("TerrainUpdate", 10, 5);

        // Built after InsertKeypoints, so nothing in Awake may read the recent-sequence list
        // before this point.
        lastUsedSequences = new int[lastUsedSequenceCount];
        for (int i = 0; i < lastUsedSequences.Length; i++)
        {
            lastUsedSequences[i] = -1;
        }
    }

    void Update()
    {
        // Terrain is streamed only during gameplay or game over. The title screen relies on the
        // hills inserted in Awake.
        if (GameStateManager.currentGameState != GameState.Gameplay && GameStateManager.currentGameState != GameState.GameOver)
        {
            return;
        }

        if (Singleton<TutorialManager>.Instance.tutorialActive)
        {
            Singleton<TutorialManager>.Instance.TutorialUpdate();
        }

        float mergerDistance = 0f;
        // refresh terrain & items as needed
        if (Singleton<CameraScript>.Instance.cameraBoundsItems.max.x >= Singleton<MeshGenerator>.Instance.lastGeneratedVert.x + mergerDistance)
        {
            // Drops keypoints behind the player first, so the indices used below are relative to
            // the trimmed list.
            ResetKeypointsToCurrentPosition();

            int prevUsedKeypointIndex = lastUsedKeypointIndex;

            // Streams one mesh width past the last generated vertex.
            float furthestPoint = Singleton<MeshGenerator>.Instance.lastGeneratedVert.x + meshWidth;

            // update keypoint position
            if (Singleton<TutorialManager>.Instance.tutorialActive)
            {
                // fix to get keypoints for tutorial
                while (keypoints.IndexInRange(lastUsedKeypointIndex + 1) && keypoints.list[lastUsedKeypointIndex].x < furthestPoint + Singleton<ItemManager>.Instance.maxSpawnAheadOffset)
                {
                    lastUsedKeypointIndex++;
                }
            }
            else
            {
                // Unlike the tutorial branch, this has no range check. The generator's indexer
                // must supply keypoints past the current end.
                while (keypoints[lastUsedKeypointIndex].x < furthestPoint + Singleton<ItemManager>.Instance.maxSpawnAheadOffset)
                {
                    lastUsedKeypointIndex++;
                }
            }


            // generate amalgomated list of both mesh vertices and item positions
            if (lastUsedKeypointIndex > prevUsedKeypointIndex)
            {
                // calcualte terrain points
                List<Vector3> newTerrainPoints = CalculateTerrainPoints(ref keypoints.list, prevUsedKeypointIndex, lastUsedKeypointIndex, false, true);
                // Terrain points are buffered here and drawn only up to furthestPoint by
                // DrawMeshToPoint.
                terrainPoints.AddRange(newTerrainPoints);

                // calculate item points from terrain points
                List<Vector3> newItemPoints = CalculateTerrainPoints(ref keypoints.list, prevUsedKeypointIndex, lastUsedKeypointIndex, false, false, true, Singleton<ItemManager>.Instance.itemSpacing, true);
                Singleton<ItemManager>.Instance.ProcessItemPointList(ref newItemPoints);
            }

            // draw  mesh to point
            DrawMeshToPoint(furthestPoint);

            // update spawnlist, taking into account depencency on generated vertices
            StartCoroutine(DelayItemSpawn(Singleton<MeshGenerator>.Instance.lastGeneratedVert.x));
        }
    }
    /// <summary>
    /// Delays spawn by a frame in order to ensure dependend systems have been updated in the correct order
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    IEnumerator DelayItemSpawn(float point)
    {
        yield return 0;
        Singleton<ItemManager>.Instance.SpawnItemsBehindPoint(point);
    }
    #region Keypoints
    /// <summary>
    /// Sets the first sequence, zone, item-zone and elder insert points, all measured from the
    /// given distance.
    /// </summary>
    public void SetInitialSpacing(float distance)
    {
        nextSequenceInsertPosition = distance + sequenceSpacing.random;
        // The first zone switch always uses zone 0's length range, whichever zone is current.
        nextTerrainZoneInsertPosition = distance + terrainZones[0].length.random;
        Singleton<ItemZoneManager>.Instance.nextInsertPoint = distance + Singleton<ItemZoneManager>.Instance.distanceBetweenZones.random;
        Singleton<ElderManager>.Instance.nextElderInsert = distance + Singleton<ElderManager>.Instance.firstElderInsert;
    }
    /// <summary>
    /// Used to insert terrain zone and custom sequence switches
    /// </summary>
    void TerrainUpdate()
    {
        if (!Singleton<TutorialManager>.Instance.tutorialActive)
        {
            // Compared against camera x, while the next insert point is measured from the keypoint
            // end.
            if (autoInsertSequences && cameraTrans.position.x > nextSequenceInsertPosition)
            {
                InsertCustomSequence();
            }
        }

        if (!Singleton<TutorialManager>.Instance.tutorialActive)
        {
            if (autoTerrainTypeSwitch && cameraTrans.position.x > nextTerrainZoneInsertPosition)
            {
                ChangeTerrainZone();
            }
        }
    }
    /// <summary>
    /// Randomly switch terrain zone
    /// </summary>
    public void ChangeTerrainZone()
    {
        int newIndex = currentTerrainZoneIndex;

        for (int i = 0; newIndex == currentTerrainZoneIndex && i < 100; i++)
        {
            // find index of new terrain zone
            int checkIndex = Random.Range(0, terrainZones.Length);

            // ensure that the index is an enabled zone
            if (terrainZones[checkIndex].enabled)
            {
                newIndex = checkIndex;
            }
        }

        ChangeTerrainZone(newIndex);
    }
    /// <summary>
    /// Change terrain zone
    /// </summary>
    /// <param name="index"></param>
    public void ChangeTerrainZone(int newIndex)
    {
        // Out-of-range indices are ignored. Negative ones are not checked.
        if (newIndex < terrainZones.Length)
        {
            nextTerrainZoneInsertPosition = keypoints.lastUsedPosition.x + terrainZones[newIndex].length.random;
            currentTerrainZoneIndex = newIndex;
        }
    }
    /// <summary>
    /// Returns the current terrain zone
    /// </summary>
    public TerrainZone currentZone { get { return terrainZones[currentTerrainZoneIndex]; } }
    /// <summary>
    /// Pushes a sequence index onto the last used sequences array
    /// </summary>
    /// <param name="index"></param>
    void AddToLastUsedSequences(int index)
    {
        for (int i = 0; i < lastUsedSequences.Length - 1; i++)
        {
            lastUsedSequences[i] = lastUsedSequences[i + 1];
        }

        lastUsedSequences[lastUsedSequences.Length - 1] = index;
    }
    /// <summary>
    /// Determines wether the supplied index is in the latest sequnce list
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    bool SequenceRecentlyUsed(int index)
    {
        for (int i = 0; i < lastUsedSequences.Length; i++)
        {
            if (index == lastUsedSequences[i])
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Randomly switch to a new custom sequence
    /// </summary>
    void InsertCustomSequence()
    {
        bool found = false;
        int nextSequence = 0;

        for (int i = 0; !found && i < 100; i++)
        {
            int random = Random.Range(0, customSequences.Length);

            if (!SequenceRecentlyUsed(random))
            {
                // A chasm sequence is allowed only once the camera has passed
                // ElderManager.nextChasm.
                if (!customSequences[random].hasChasm || cameraTrans.position.x > Singleton<ElderManager>.Instance.nextChasm)
                {
                    found = true;
                    nextSequence = random;
                }
            }
        }

        AddToLastUsedSequences(nextSequence);
        // set next sequence insert position
        // insert new sequence keypoints
        InsertCustomSequence(customSequences[nextSequence]);
    }
    /// <summary>
    /// Insert a chasm sequence
    /// </summary>
    public void InsertChasmSequence()
    {
        bool found = false;
        int nextSequence = 0;

        for (int i = 0; !found && i < 100; i++)
        {
            int random = Random.Range(0, customSequences.Length);

            if (customSequences[random].hasChasm)
            {
                if (!SequenceRecentlyUsed(random))
                {
                    nextSequence = random;
                    found = true;
                }
            }
        }

        AddToLastUsedSequences(nextSequence);
        InsertCustomSequence(customSequences[nextSequence]);
    }
    /// <summary>
    /// Inserts a custom sequence
    /// </summary>
    /// <param name="sequence"></param>
    public void InsertCustomSequence(CustomSequence sequence)
    {
        InsertKeypoints(ref sequence.keypoints, false);

        // An empty sequence adds no obstacle-free zone.
        if (sequence.removeObstacles && sequence.keypoints.Length > 0)
        {
            Singleton<ItemManager>.Instance.AddObsticleFreeZone(sequence.keypoints[0].start, sequence.keypoints[sequence.keypoints.Length - 1].end);
        }

        // Spacing is measured from the end of the newly added keypoints, not from the camera.
        nextSequenceInsertPosition = keypoints.lastUsedPosition.x + sequenceSpacing.random;
    }
    /// <summary>
    /// Inserts a list of keypoints into the current keypoint list, optionally drawing them straight away
    /// </summary>
    /// <param name="length"></param>
    public void InsertKeypoints(ref Keypoint[] keypointList, bool spawnImmediate)
    {
        // delete old keypoints & items
        if (spawnImmediate)
        {
            DeleteUnusedTerrainData();
        }

        // add new keypoints
        int lastIndex = lastUsedKeypointIndex;
        // Item patterns and chasm items are placed for every insert, whether or not it is spawned
        // immediately.
        int currentIndex = keypoints.Add(ref keypointList);
        // add item list to the keypoints

        Singleton<ItemManager>.Instance.InsertItemPatternsFromKeypoints(ref keypointList);

        // generate chasm items
        for (int i = 0; i < keypointList.Length; i++)
        {
            if (keypointList[i].isChasm)
            {
                Singleton<ItemManager>.Instance.PlaceChasmItems(keypointList[i]);
            }
        }

        // immediately add new terrain mesh / items
        if (spawnImmediate)
        {
            lastUsedKeypointIndex = currentIndex;
            Singleton<MeshGenerator>.Instance.DrawMesh(lastIndex, lastUsedKeypointIndex);
            List<Vector3> tempPoints = CalculateTerrainPoints(ref keypoints.list, lastIndex, lastUsedKeypointIndex, false, false, true, Singleton<ItemManager>.Instance.itemSpacing, true);
            Singleton<ItemManager>.Instance.ProcessItemPointList(ref tempPoints);
        }
    }
    #endregion
    #region Terrain Points

    /// <summary>
    /// Visible terrain width divided by (object count - 1). For example, a width of 100 with 11
    /// objects gives 10. One object gives infinity, and a visible width of 0 recomputes on every
    /// call.
    /// </summary>
    public float meshWidth
    {
        get
        {
            if (mWidth == 0)
            {
                mWidth = (Singleton<CameraScript>.Instance.maxVisibleTerrainWidth / ((float)Singleton<MeshGenerator>.Instance.terrainObjectCount - 1));
            }

            return mWidth;
        }
    }
    /// <summary>
    /// Calculates a list of terrain points based on input keypoint data
    /// </summary>
    /// <param name="keypoints"></param>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <param name="includeEndKeypoint"></param>
    /// <param name="addChasmPoints"></param>
    /// <param name="addMaskToZ"></param>
    /// <returns></returns>
    public List<Vector3> CalculateTerrainPoints(ref Keypoint[] keypoints, int startIndex, int endIndex, bool includeEndKeypoint, bool addChasmPoints, bool useManualSpacing = false, float manualSpacing = 2F, bool addMaskToZ = false)
    {
        points.Clear();
        Vector3 calcPoint;

        Vector3 nextPoint = Vector3.zero;
        // The loop starts from this keypoint, so startIndex must be valid even when the range is
        // empty.
        Keypoint previous = keypoints[startIndex];

        for (int j = startIndex + 1; j <= endIndex; j++)
        {
            Keypoint next = keypoints[j];

            calcPoint = previous.position;

            // add only 2 points for chasms
            if (next.isChasm)
            {
                if (addChasmPoints)
                {
                    calcPoint.z = next.width;
                }
                else if (addMaskToZ)
                {
                    calcPoint.z = next.excludeItems;
                }
                points.Add(calcPoint);
            }
            else
            {
                // determine segment width
                float width = Singleton<MeshGenerator>.Instance.terrainSegmentWidth;
                // used for itemspacing
                if (useManualSpacing)
                {
                    width = manualSpacing;
                }
                else if (next.segmentScale != 0)
                {
                    // any other use
                    width *= next.segmentScale;
                }

                // Rounds the section count up so that no section is wider than the target width.
                // For example, width 10 with target 3 gives 4 sections of 2.5.
                int sectionCount = Mathf.CeilToInt((next.width / width));
                float sectionWidth = next.width / sectionCount;

                for (int i = 1; i <= sectionCount; i++)
                {
                    // width
                    nextPoint.x = previous.x + (i * sectionWidth);

                    // ease in height based on keypoint type
                    nextPoint.y = Utilities.EaseCurve(next.shape, previous.y, next.height, i, sectionCount);

                    // mask to add to z (exclude items)
                    if (addMaskToZ)
                    {
                        calcPoint.z = next.excludeItems;
                    }

                    points.Add(calcPoint);
                    // Each pass adds the previous point, so the section ending at next is emitted
                    // by the following keypoint.
                    calcPoint = nextPoint;
                }
            }
            previous = next;
        }


        if (includeEndKeypoint)
        {
            // add the end keypoint (required for floor mesh)
            points.Add(keypoints[endIndex].position);
        }

        return points;
    }

    /// <summary>
    /// Pulls necessary terrain points for drawing out of long term storage, and generates the mesh
    /// </summary>
    /// <param name="point"></param>
    public void DrawMeshToPoint(float point)
    {
        points.Clear();
        // look through terrainPoints backwards and remove & store as required
        for (int i = terrainPoints.Count - 1; i >= 0; i--)
        {
            if (terrainPoints[i].x <= point)
            {
                points.Insert(0, terrainPoints[i]);
                terrainPoints.RemoveAt(i);
            }
        }


        if (points.Count > 0)
        {
            // Prepends the last drawn vertex so the new mesh joins the old one without a gap.
            points.Insert(0, Singleton<MeshGenerator>.Instance.lastGeneratedVert);
            Singleton<MeshGenerator>.Instance.DrawMesh(ref points);
        }
    }
    #endregion
    #region Terrain Deletion
    /// <summary>
    /// Deletes old mesh data befor regenerating based on a new position of the player along the mesh
    /// </summary>
    public void DeleteUnusedTerrainData()
    {
        ResetKeypointsToCurrentPosition();
        keypoints.ClearAfterIndex(lastUsedKeypointIndex);

        // clear any unused items from the current
        Singleton<ItemManager>.Instance.ClearSpawnListAfterPoint(keypoints.lastUsedPosition.x);

        // mesh is clear upto keypoint index
        lastUsedItemIndex = lastUsedKeypointIndex;
    }
    /// <summary>
    /// Finds and clears old data upto the index
    /// </summary>
    void ResetKeypointsToCurrentPosition()
    {


        // When the player is not inside any keypoint, nothing is trimmed.
        int keyIndex = InKeypoint(Singleton<Player>.Instance.thisTrans.position.x);

        if (keyIndex != -1)
        {
            keypoints.ResetToIndex(keyIndex);

            // Both indices are shifted by the number of keypoints removed, clamped at 0.
            lastUsedKeypointIndex = Mathf.Max(lastUsedKeypointIndex - keyIndex, 0);
            lastUsedItemIndex = Mathf.Max(lastUsedItemIndex - keyIndex, 0);
        }
    }
    #endregion
    #region Keypoint Queries
    /// <summary>
    /// Returns if a point it in a chasm
    /// </summary>
    /// <param name="point"></param>
    /// <param name="clearance"></param>
    /// <returns></returns>
    public static bool InChasm(float position, float clearance = 0)
    {
        bool isInChasm = false;

        // Start and end are exclusive, and the clearance widens the span on both sides.
        for (int i = 0; i < keypoints.Length; i++)
        {
            if (keypoints.list[i].isChasm && position > keypoints.list[i].start - clearance && position < keypoints.list[i].end + clearance)
            {
                isInChasm = true;
            }
        }

        return isInChasm;
    }
    /// <summary>
    /// Serches entire keypoint list for any possible chasms
    /// </summary>
    /// <returns></returns>
    public static bool ChasmsAhead()
    {
        for (int i = 0; i < keypoints.Length; i++)
        {
            if (keypoints.list[i].isChasm)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Returns the index of the first keypoint that the position is within
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static int InKeypoint(float position)
    {
        for (int i = 0; i < keypoints.Length; i++)
        {
            if (InKeypoint(position, keypoints.list[i]))
            {
                return i;
            }
        }

        return -1;
    }
    /// <summary>
    /// Returns wether the provided position is in the keypoint at the specified index
    /// </summary>
    /// <param name="position"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static bool InKeypoint(float position, int index)
    {
        return (InKeypoint(position, keypoints.list[index]));
    }
    /// <summary>
    /// Returns wether the provided position is in the supplied keypoint
    /// </summary>
    /// <param name="position"></param>
    /// <param name="keypoint"></param>
    /// <returns></returns>
    public static bool InKeypoint(float position, Keypoint keypoint)
    {
        return (position > keypoint.start && position <= keypoint.end);
    }
    /// <summary>
    /// Returns the first keypoint that ends beyond the position, or an empty keypoint if none does
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Keypoint GetKeypoint(float position)
    {
        Keypoint[] keys = keypoints.list;
        int length = keypoints.Length;

        Keypoint current = new Keypoint();
        for (int i = 0; i < length; i++)
        {
            // Compares against keypoint x, which the height code treats as the segment end.
            if (position < keys[i].x)
            {
                current = keys[i];
                break;
            }
        }
        return current;
    }
    /// <summary>
    /// Returns the terrain height at the given position
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static float GetTerrainHeight(float position)
    {
        Keypoint keypoint = GetKeypoint(position);

        // Zero width means no keypoint was found, and the height reads as 0.
        if (keypoint.width == 0)
        {
            return 0;
        }

        return Utilities.EaseCurve(keypoint.shape, (keypoint.startPoint.y), keypoint.height, (position - keypoint.start), keypoint.width);
    }
    /// <summary>
    /// Returns the terrain height at the given position, null reference friendly
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static float GetTerrainHeightWithKeypoint(float position, ref Keypoint key)
    {
        key = GetKeypoint(position);

        if (key.width == 0)
        {
            return 0;
        }

        return Utilities.EaseCurve(key.shape, (key.startPoint.y), key.height, (position - key.start), key.width);
    }
    public static TerrainInfo GetTerrainBelow(Vector3 point)
    {
        TerrainInfo info = new TerrainInfo();
        Keypoint key = new Keypoint();

        info.x = point.x;
        info.y = GetTerrainHeightWithKeypoint(point.x, ref key);

        // A real height of exactly 0 is also treated as not found.
        if (info.y != 0)
        {
            // Direction is taken from a sample 0.1 behind the point.
            Vector2 behindPoint = new Vector2(point.x - 0.1F, GetTerrainHeight(point.x - 0.1F));
            info.keypoint = key;
            info.found = true;

            info.height = point.y - info.y;

            info.direction = (info.position - behindPoint).normalized;
            info.normal = Vector3.Cross(info.direction, -Vector3.forward);
            info.angle = Utilities.GetAngleFromVector(info.direction);
        }
        else
        {
            info.found = false;
        }

        return info;
    }
    /// <summary>
    /// Used to find terrain info below a certain point using raycasts, can specify whether or not to hit grindrail fenceposts
    /// </summary>
    /// <param name="point"></param>
    /// <param name="includeGrindRails"></param>
    /// <returns></returns>
    public static TerrainInfo GetTerrainBelowRay(Vector3 point, bool includeGrindRails = false, float rayHeightOffset = 1)
    {
        TerrainInfo info = new TerrainInfo();
        Vector3 usePoint = point + Vector3.up * rayHeightOffset;

        RaycastHit2D hit = Physics2D.Raycast(usePoint, -Vector3.up, 1000, includeGrindRails ? Singleton<TerrainManager>.Instance.terrainGrindLayerMask : Singleton<TerrainManager>.Instance.terrainLayerMask);

        if (hit.collider != null)
        {
            info.found = true;
            info.position = hit.point;
            // fraction times the ray length gives the hit distance. Subtracting the offset gives
            // the height above the ground from the original point.
            info.height = hit.fraction * 1000 - rayHeightOffset;
            info.normal = hit.normal;
            info.direction = Vector3.Cross(info.normal, Vector3.forward);
            info.angle = Utilities.GetAngleFromVector(info.direction);
            info.obj = hit.collider.gameObject;
        }
        else
        {
            info.found = false;
        }

        return info;
    }
    #endregion
    #region Debug

    public GUIStyle debugLableStyle = new GUIStyle();
    public float gizmoLabelHeight = 20;
    #endregion
}

#region Serializable Structs
/// <summary>
/// Stores all information necessary for the terrain manager to generate a specific environment along the terrain
/// </summary>
[System.Serializable]
public class TerrainZone
{
    public string name = "New Terrain Zone";
    public bool enabled = true;

    public MinRangeFloat length;

    public HillType[] hillTypes;

    public bool loopHills;
}
/// <summary>
/// Stores all information necessary to generate a section (hill) of terrain with different generation variables
/// </summary>
[System.Serializable]
public class HillType
{
    public string name = "New Hill Type";
    public bool enabled = true;

    public MinRangeVector2 size;
    public MinRangeFloat scale;
    public HillShape shape;
    public float segmentScale = 1;

}
#endregion
