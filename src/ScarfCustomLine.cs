/*
 * Simulates a scarf as a chain of 2D joints that is dragged behind this transform. The chain is
 * drawn by a CustomLineRenderer on its own object, kept under one shared parent object for all
 * scarfs. In each LateUpdate, the segment length follows lengthScale, and a sine flutter moves
 * forward at a rate set by player speed. Joint 0 is pinned to this transform, and each later joint
 * is pulled toward the joint before it until it sits one segment length away. The positions are
 * then written to the renderer, and an optional attached object is moved to the tail.
 * AnimateLength tweens a multiplier on the segment length.
 */
using UnityEngine;

public class ScarfCustomLine : MonoBehaviour {

    public string scarfName;

    [Range(0f, 1f)]
    public float lengthScale;
    public Color colorTint = Color.white;

    public int scarfJointResolution;
    public int scarfLength;

    public float startThickness;
    public float endThickness;
    public Material playerMaterial;
    public Vector2 uvScale;

    public bool allowFlutter = true;
    public float flutterHeight;
    public float flutterSpeed;

    public bool useGravity = false;
    public float gravityMultiplier;

    public bool fixedLength;
    public bool warningAboutFixedLength;
    public bool pinchEnd = true;

    public Transform attachedObject;


    [System.NonSerialized]
    public float segmentLength;
    [System.NonSerialized]
    public float segmentLengthModifier = 1f;

    /// <summary>
    /// Equals scarfLength × scarfJointResolution and is set in Start; it sizes the x and y arrays
    /// and the renderer's vertex count.
    /// </summary>
    private int numberOfJoints;

    private float segmentLengthStart;
    private float segmentLengthMin;

    private Vector3 currentPosition;

    private float toRadians = Mathf.Deg2Rad;

    private float[] x;
    private float[] y;

    /// <summary>
    /// A shared loop index used by Start and LateUpdate; dragSegment's parameter of the same name
    /// shadows it.
    /// </summary>
    private int i;

    private float angle = 0;
    private float flutterValue;

    private float playerVelocity;
    private Vector3 playerVelocityCross;

    private CustomLineRenderer lineRenderer;

    private Transform thisTrans;
    private GameObject thisObj;

    private Player player;

    private GameObject lineObj;
    private MeshRenderer lineMeshRenderer;

    /// <summary>
    /// Static, so every scarf puts its line object under the same parent, which is created by the
    /// first scarf to start.
    /// </summary>
    private static GameObject scarfPool;

    public void SetThickness(float thickness) {
        startThickness = thickness;
        endThickness = thickness;

        // Before Start has created the renderer, only the fields are stored, and Start applies
        // them later.
        if(lineRenderer != null) {
            lineRenderer.SetWidth(thickness, thickness);

            if(pinchEnd) {
                lineRenderer.SetWidth(numberOfJoints - 1, 0f);
            }
        }
    }

    void Awake() {
        thisTrans = transform;
        thisObj = gameObject;
        player = Singleton<Player>.Instance;
    }

    // Use this for initialization
    void Start() {
        numberOfJoints = scarfLength * scarfJointResolution;

        // fixed segment length
        segmentLengthStart = 0.8f / (scarfJointResolution * 1f);
        // The inspector value is divided by 300 once in Start, so flutterHeight holds the scaled
        // amplitude from then on.
        flutterHeight = flutterHeight / 300f;

        x = new float[numberOfJoints];
        y = new float[numberOfJoints];

        if(scarfPool == null) {
            scarfPool = new GameObject("Scarfs");
        }

        lineObj = new GameObject(scarfName);
        lineObj.transform.parent = scarfPool.transform;

        lineRenderer = lineObj.AddComponent<CustomLineRenderer>();
        lineMeshRenderer = lineObj.GetComponent<MeshRenderer>();

        lineMeshRenderer.material = playerMaterial;
        lineRenderer.SetVertexCount(numberOfJoints);
        lineRenderer.SetWidth(startThickness, endThickness);
        lineRenderer.SetColor(colorTint, colorTint);

        if(pinchEnd) {
            lineRenderer.SetWidth(numberOfJoints - 1, 0f);
        }

        currentPosition = thisTrans.position;

        // This first pass sets every joint from the anchor position so the arrays are valid before
        // the first LateUpdate.
        dragSegment(0, currentPosition.x, currentPosition.y, true);

        for(i = 0; i < numberOfJoints - 1; i++) {
            dragSegment(i + 1, x[i], y[i], false);
        }

        if(fixedLength && warningAboutFixedLength) {
            Debug.LogWarning("Scarf has fixed length. Consider disabling before build.");
        }

        if(!fixedLength) {
            segmentLength = 0;
        }
	}

    void OnEnable() {
        if(lineObj != null) {
            lineObj.SetActive(true);
        }
    }

    void OnDisable() {
        // Cancels the length tween started by AnimateLength, so it cannot keep writing the
        // modifier while disabled.
        LeanTween.cancel(thisObj);

        if(lineObj != null) {
            lineObj.SetActive(false);
        }
    }

    void LateUpdate() {
        if(!fixedLength) {
            // With segmentLengthMin at 0, scarfJointResolution 4 (start length 0.8 / 4 = 0.2),
            // lengthScale 0.5 and modifier 1, each segment is 0.1 long.
            segmentLength = segmentLengthMin + segmentLengthStart * lengthScale * segmentLengthModifier;
        }

        // A unit vector at right angles to the player's velocity in the XY plane gives the flutter
        // direction. Multiplying by timeScale removes it when the game is paused.
        playerVelocityCross = Vector3.Cross(player.currentVelocity, Vector3.forward).normalized * Time.timeScale;

        currentPosition = thisTrans.position;

        // Flutter phase moves forward by flutterSpeed × (10 + 20 × speedScale) degrees per second
        // and wraps at 360.
        angle += flutterSpeed * Time.deltaTime * (10f + 20f * player.speedScale);
        if(angle > 360) {
            angle -= 360;
        }

        // The amplitude runs from half of flutterHeight when still up to the full flutterHeight at
        // speedScale 1.
        flutterValue = (Mathf.Sin(angle * toRadians) * (flutterHeight / 2f + flutterHeight / 2f * player.speedScale));

        dragSegment(0, currentPosition.x, currentPosition.y, true);

        // Joint i was already moved this frame, so each later joint follows the updated chain, not
        // the previous frame's chain.
        for(i = 0; i < numberOfJoints - 1; i++) {
            dragSegment(i + 1, x[i], y[i], false);
        }

        // The texture repeats along the total chain length, segment length × joint count, so it
        // does not stretch as the scarf grows.
        lineRenderer.uvScale.x = segmentLength * numberOfJoints * uvScale.x;
        lineRenderer.uvScale.y = uvScale.y;

        if(attachedObject != null) {
            // The attached object is placed at the last joint, the free end of the scarf.
            attachedObject.position = lineRenderer.GetPosition(numberOfJoints - 1);
        }
    }

    Vector3 dragSegment(int i, float xin, float yin, bool init) {
        if(init) {
            x[i] = xin;
            y[i] = yin;
        } else {
            // The joint moves along the line from its old spot toward the target until it is
            // segmentLength away; with the target at (1,0), the joint at (0,0) and length 0.2, it
            // lands at (0.8,0).
            float dx = xin - x[i];
            float dy = yin - y[i];

            float angle = Mathf.Atan2(dy, dx);
            x[i] = xin - Mathf.Cos(angle) * segmentLength;
            y[i] = yin - Mathf.Sin(angle) * segmentLength;

            if(useGravity) {
                y[i] -= gravityMultiplier * Time.deltaTime;
            }
        }

        if(allowFlutter && Time.timeScale > 0) {
            // Flutter applies only to joints 0 through scarfJointResolution and grows with index
            // as i / half; with resolution 4, half is 8, so joint 4 gets half the flutter value
            // and joint 0 gets none.
            float half = scarfJointResolution * 2f;
            float currentI = i * 1f;

            if(i <= scarfJointResolution) {
                if(i <= half) {
                    y[i] += playerVelocityCross.y * (flutterValue * (currentI / half));
                    x[i] += playerVelocityCross.x * (flutterValue * (currentI / half));
                } else {
                    y[i] += playerVelocityCross.y * (flutterValue * (scarfJointResolution - currentI) / half);
                    x[i] += playerVelocityCross.x * (flutterValue * (currentI / half));
                }
            }
        }

        // The joint keeps the anchor's current z, so the whole line lies flat in the anchor's
        // plane.
        Vector3 position = new Vector3(x[i], y[i], thisTrans.position.z);
        
        lineRenderer.SetPosition(i, position);

        return position;
    }

    public void AnimateLength(float lengthStart, float lengthEnd, float time) {
        // Eases the segment length multiplier from lengthStart to lengthEnd over the given time,
        // with an ease-out-quad curve.
        LeanTween.value(thisObj, LengthUpdate, lengthStart, lengthEnd, time).setEase(LeanTweenType.easeOutQuad);
    }

    private void LengthUpdate(float value) {
        segmentLengthModifier = value;
    }

    public void SetColor(Color newColor) {
        colorTint = newColor;

        if(lineRenderer != null) {
            lineRenderer.SetColor(newColor, newColor);
        }
    }
}
