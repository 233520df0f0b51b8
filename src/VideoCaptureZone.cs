using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class VideoCaptureZone : MonoBehaviour {
	public CameraMode cameraMode;
	public float cameraSpeed = 2.0f;
	public float timeScale = 1.0f;
	[ReadOnly]
	public bool zoneActive;
	[ReadOnly]
	public bool recordingTouch;
	[ReadOnly]
	public bool playingBackTouch;
	[ReadOnly]
	public bool captureMode;
	public bool disableUI = true;
	public bool disableGameOver = true;
	public bool disablePulse = true;
	public bool takeScreenshots;
	public LightningStrike[] screenshots;
	[Header ("Camera")]
	public Vector3 cameraPreviewPosition;
	public float cameraPreviewFov;
	[Range ( 0, 1 )]
	public float cameraTrackingScale;
	public int language;
	[Header ("Terrain")]
	public Vector3 zoneOrigin;
	public Keypoint[] keypoints;
	public MeshFilter terrainMeshFilterFore;
	public MeshFilter terrainMeshFilter;
	public EdgeCollider2D terrainCollider;
	[Range ( 0, 360 )]
	[Header ("Time / Weather")]
	public float currentTime;
	public float clockSpeed = 200;
	public float weatherTimer;
	public float nextWeatherTime;
	public int currentWeatherIndex;
	public int previousWeatherIndex;
	[Range ( 0, 1 )]
	public float currentWeatherStrength;
	[Range ( 0, 1 )]
	public float[] weatherStrengths = new float[3];
	public float weatherLerpSpeed = 0.05f;
	public LightningStrike[] lightningStrikes;
	public LightningStrike[] shootingStars;
	[Header ("Stats")]
	public int coinsCollected;
	public int llamasSaved;
	public int metersTravelled;
	public int score;
	public bool elderActive;
	public bool elderChasing;
	public int elderLevel;
	[Header ("Player State")]
	public Character.Type character;
	public Player.PlayerState playerState;
	public bool playerIsKinematic;
	public Quaternion playerRotation;
	public float playerAngle;
	public float playerSpeedScale;
	public Vector2 playerLinearVelocity;
	public float playerAngularVelocity;
	public float playerCustomSpeed;
	public float playerScarfLengthScale = 1.0f;
	public int playerBoostLevel;
	public float playerBoostSpeed;
	public float playerBoostTimer;
	public bool playerCustomScarfLength;
	public TerrainInfo playerTerrainBelow;
	public TerrainInfo playerColliderBelow;
	public float playerScarfDepletionSpeed;
	public bool hasHelmet;
	public bool hasPickaxe;
	[Header ("Goals")]
	public int goalLevel = 61;
	public int goal1;
	public int goal2;
	public int goal3;

	public List<SavedItem> items = new List<SavedItem>();
	public Transform itemParent;
	private bool holding;

	public List<TouchEvent> touchEvents = new List<TouchEvent>();
	public Transform playerHandle;
	public Transform captureStartHandle;
	public Transform captureEndHandle;
	public Transform cameraStartHandle;
	public Transform cameraEndHandle;
	public GameObject itemToSpawn;
	public int patternIndex;

	public enum CameraMode {
		Gameplay,
		Fixed,
		Pan
	}

	[System.Serializable]
	public class LightningStrike {
		public float time;
		public bool hasStruck;
		public List<Vector2> boltPoints;
	}
	
	[System.Serializable]
	public class SavedItem {
		public string name;
		public bool active;
		public GameObject obj;
		public Transform trans;
		public Vector3 position;
		public Quaternion rotation;
		public Llamas.State llamaCurrentState;
		public Color llamaColor;
		public float llamaRunSpeed;
		public float llamaReactionDelay;
		public Llamas.Direction llamaDirection;
		public Birds.State birdState;
		public Vector3 roostPosition;
		public float birdFlySpeed;
		public float birdReactionSpeed;
		public float birdFps;
		public float birdFlyHomeDelay;
		public float birdFlyHomeTime;
		public Vector2 birdEscapeDirection;
		public Elder.State elderState;
		public float elderSpeed;
		public float elderDistanceFromPlayer;
		public bool elderIsVisible;
		public Elder.Difficulty elderDifficulty;
	}

	[System.Serializable]
	public class TouchEvent {
		public bool isWingsuit;
		public bool down;
		public float time;
		public bool played;
	}
}
