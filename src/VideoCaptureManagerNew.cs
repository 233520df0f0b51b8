/*
 * Holds inspector settings and scene references for a capture workflow built on VideoCaptureZone
 * objects. Inspector buttons name methods on this type, such as SaveCurrentZone and BeginQueue, by
 * string. The only logic shown is playingBack, which reports the active zone's playingBackTouch.
 */
using UnityEngine;

public class VideoCaptureManagerNew : Singleton<VideoCaptureManagerNew>
{
    /// <summary>
    /// One output size with its own on/off flag and ProRes codec, Normal by default.
    /// </summary>
    [System.Serializable]
    public class CaptureResolution
    {
        public string name;
        public Vector2 size;
        public bool enabled;
        public ProResCodec codec = ProResCodec.Normal; 
    }

    /// <summary>
    /// Each Button pairs a bool field with a method of this type named by string, so renaming a
    /// method needs the string changed to match.
    /// </summary>
    [Button(typeof(VideoCaptureManagerNew), "SaveCurrentZone")]
    public bool saveCurrentZone;
    [Button(typeof(VideoCaptureManagerNew), "BeginQueue")]
    public bool beginQueue;
    [Button(typeof(VideoCaptureManagerNew), "EnterScoutMode")]
    public bool enterScoutMode;
    [Button(typeof(VideoCaptureManagerNew), "ExitScoutMode")]
    public bool exitScoutMode;
    [Button(typeof(VideoCaptureManagerNew), "GenerateBatchFiles")]
    public bool generateBatchFiles;
    [Button(typeof(VideoCaptureManagerNew), "AddChildrenToQueue")]
    public bool addChildrenToQueue;
    [Button(typeof(VideoCaptureManagerNew), "TakeScreenshots")]
    public bool takeScreenshots;

    [Button(typeof(VideoCaptureManagerNew), "PauseTime")]
    public bool pauseTime;
    [Button(typeof(VideoCaptureManagerNew), "ResumeTime")]
    public bool resumeTime;

    public bool playingBack
    {
        get {
            // With no active zone, playback is reported as off.
            if (activeZone != null)
                return activeZone.playingBackTouch;
            else
                return false;
        }
    }

    [ReadOnlyAttribute]
    public bool scoutMode;

    public bool recordQueue;
    public bool disableUI;
    
    public int frameRate;
    public int sizeMultiplier;
    public int recordAA;
    public CaptureResolution[] captureResolutions;
    public GameObject zonePrefab;
    public VideoCaptureZone[] zoneQueue;
    public VideoCaptureZone activeZone;

    public GameObject startScene;
    public GameObject previewTerrain;
    public Vector3 cameraHomePosition;
    public float cameraHomeFov;
    TimeManager.TimeRequest timeRequest;
    float lastSavedPosition;

    public float scoutModeMeshWidth = 100;
    public float scoutModeLookAheadOffset = 100;
    /// <summary>
    /// Default spacing for saving zones, alongside lastSavedPosition.
    /// </summary>
    public float zoneSaveInterval = 50;

    public GameObject[] scoutZoneBuffer;
    public int scoutZoneBufferSize = 5;
    int lastUsedBufferIndex;
    int bufferZoneCount;

    public GameObject shootingStarsGamePlay;
    public GameObject shootingStarOneShot;

    public int gifFadeFrames = 10;

    public string parentFolder = "LowRes";
}
