/*
 * Drives a singleton camera that follows a player sideways. Each LateUpdate it sets the camera
 * position, field of view and audio listener, then recomputes the world-space bounds that the
 * static visibility helpers query. While tracking the player, the FOV widens with speed and
 * height. Near chasm keypoints it blends toward a chasm FOV and offset, and requests slow motion
 * through a TimeManager request. TrackPlayer switches between the player and a fixed transform by
 * tweening trackingScale from 0 to 1 out of a captured start pose. Pause offsets and FOV are
 * layered on top through pauseScale.
 */
using System;
using UnityEngine;
using StringExtension;

public class CameraScript : Singleton<CameraScript>
{
		public float dampTime = 0.3f;
		public bool useDamp = false;

		public float chasmSlowStart = 0;

		public bool chasmOffsetY = false;
		[Range(0,1)] public float chasmApproachScale;
		/// <summary>
		/// Width seen at the item depth, refreshed each LateUpdate. The max version is fixed in
		/// Awake from the widest FOV at the farthest depth.
		/// </summary>
		[NonSerialized] public float visibleTerrainWidth = 40;
		[NonSerialized] public float maxVisibleTerrainWidth = 0;
		MinMaxFloat _fovRange;

		public float maxFOV
		{
			get
			{
				return _fovRange.max;
			}
		}
		public float minFOV
		{
			get
			{
				return _fovRange.min;
			}
		}
		public float pauseFOV
		{
			get
			{
				return _pauseFov;
			}
		}

		float _titleScreenFOV;
		float _pauseFov;
		float _chasmFov;
		/// <summary>
		/// Callers get the unscaled value, while the main camera gets it divided by overscan, so 27
		/// with overscan 1.1 becomes about 24.5.
		/// </summary>
		public float fieldOfView { 
			get { 
				return _fieldOfView;
			}
			set { 
				_fieldOfView = value;
				Camera.main.fieldOfView = value / (OverscanManager.Instance != null ? OverscanManager.Instance.overscan : 1.0f);
			}
		}
		float _fieldOfView;

		[Range(0, 1)]
		public float playerScreenPosition = 0.2f;
		public float listenerDepth = -7.0f;
		[Header("Height")]
		public float heightZoomStrength = 3;
		public float heightOffsetStrength = 0.5f;
		public float maxHeightOffset = 16.0f;
		[Header("Offset Speed")]
		public float timeLerpSpeed = 5.0f;
		public float fovLerpSpeed = 1;
		public Vector3 offsetLerpSpeed = new Vector3(0.5f, 0.5f, 1);
		public float fallingLerpModifier = 10;

		[Header("Field of View")]
		public bool unlockFOV;

		[Header("Chasm Approach")]
		public MinMaxFloat chasmApproachStart = new MinMaxFloat(-50f, -40f);
		public MinMaxFloat chasmApproachEnd = new MinMaxFloat(0f, 10f);
		public float chasmApproachMaxHeight = 20;
		public float chasmOffset = 0.2f;
		public float chasmSlowEnd = 5;
		public MinMaxFloat chasmSlowMoScale = new MinMaxFloat(1, 0.3f);
		public bool chasmOffsetX = true;

			public MinMaxFloat fovRange = new MinMaxFloat(18, 27);
			public float titleScreenFOV = 20;
			public float pauseFov = 27;
			public float chasmFov = 29;

		[Header("Depth")]
		public float depthRange = 40;

		[Header("Tracking")]
			public LeanTweenType trackingEase;
			float animFovStart;
			Vector3 animTrackingPositionStart;
			Vector3 animListenerPositionStart;
			bool trackingPlayer;
			float trackingFOV;
			[Range(0, 1)]
			public float trackingScale;

		[Header("Pause")]
			public LeanTweenType pauseEase;
			[Range(0,1)] public float pauseScale;
			public Vector3 pauseOffset = new Vector3(0, 50, 0);
			[NonSerialized] public bool useCustomOffset;
			[NonSerialized] public Vector3 customOffset = new Vector3(-50, 0, 0);


		Vector3 trackingPosition;
		Vector3 listenerPosition;

		float startDepth;

		float timeSpeed;
		Vector3 offset = new Vector3(1, 0, 0);

		[NonSerialized]
		public Bounds cameraBounds = new Bounds();
		[NonSerialized]
		public Bounds cameraBoundsItems = new Bounds();

		[Header("Components")]
			public Transform trackingTrans;
			public Transform audioListener;
			public Player player;
			public Transform playerTrans;
			public Camera offsetCam;
			public Blur blur;

		TimeManager.TimeRequest timeRequest;

		GameObject thisObj;
		Camera mainCam;
		Transform thisTrans;
		GameObject terrainObj;

		void Awake ()
		{
			thisObj = gameObject;
			mainCam = Camera.main;
			thisTrans = transform;
			// ScaleFOV must run first, since the title FOV and the bounds below read its cached
			// values.
			ScaleFOV();

			fieldOfView = _titleScreenFOV;
			trackingFOV = _titleScreenFOV;
			startDepth = thisTrans.position.z;
			mainCam.transparencySortMode = TransparencySortMode.Perspective;

			// Farthest camera distance: with startDepth -10, depthRange 40 and maxItemDepth 5 it
			// is 55. It is measured at the wider of the chasm FOV and the max FOV.
			float camDist = -startDepth + depthRange + ItemManager.Instance.maxItemDepth;
			float camFOV = Mathf.Max(_chasmFov, _fovRange.max);

			Bounds maxBounds = CalculateCameraBounds(camDist, camFOV);
			maxVisibleTerrainWidth = (maxBounds.extents.x + ItemManager.Instance.maxItemWidth) * 2;

			timeRequest = TimeManager.Instance.MakeRequest(thisObj);
		}

		public void ScaleFOV()
		{				
			// The cached values depend on Camera.main.aspect, so this must be called again after
			// the aspect changes.
			_fovRange = new MinMaxFloat(CalculateFOV(fovRange.min), CalculateFOV(fovRange.max));
			
			_titleScreenFOV = CalculateFOV(titleScreenFOV);
			_pauseFov = CalculateFOV(pauseFov);
			_chasmFov = CalculateFOV(chasmFov);
		}

		void LateUpdate ()
		{
			UpdateTracking(Time.smoothDeltaTime);

			// Bounds use the camera's actual FOV, already divided by overscan, at the plane z = 0
			// and at the item depth behind it.
			cameraBounds = CalculateCameraBounds(-thisTrans.position.z, mainCam.fieldOfView);
			cameraBoundsItems = CalculateCameraBounds(-thisTrans.position.z + ItemManager.Instance.maxItemDepth, mainCam.fieldOfView);

			visibleTerrainWidth = cameraBoundsItems.extents.x * 2;
		}

		public void UpdateTracking (float updateTime)
		{
			timeSpeed = timeRequest.scale;

			float chasmTimeScale = 1;

			if (trackingPlayer)
			{
				// Speed picks a point across the FOV range, and height above terrain zooms out
				// further. The result is clamped below, before the chasm blend.
				float distFOV = _fovRange.Lerp(player.speedScale) + (player.heightFromTerrain + player.currentHoverHeight) * heightZoomStrength;
				Vector3 tempOffset = Vector3.zero;
				tempOffset.x = 1;
				tempOffset.y = player.heightFromTerrain * heightOffsetStrength;

				chasmApproachScale = 0;
				if (GameStateManager.currentGameState == GameState.Gameplay)
				{
					for (int i = 0; i < TerrainManager.keypoints.Length; i ++)
					{
						if (TerrainManager.keypoints.list[i].isChasm)
						{
							float start = TerrainManager.keypoints.list[i].start;
							float end = TerrainManager.keypoints.list[i].end;
							float width = TerrainManager.keypoints.list[i].width;
							float pointChasmApproachScale = 0;

							// For each chasm the approach scale ramps from 0 to 1 across
							// chasmApproachStart before its start, holds at 1 until its end, then
							// ramps down across chasmApproachEnd. The strongest chasm wins.
							if (playerTrans.position.x > start + chasmApproachStart.min && playerTrans.position.x <= start + chasmApproachStart.max)
							{
								pointChasmApproachScale = (playerTrans.position.x - (start + chasmApproachStart.min)) / chasmApproachStart.range;
							}
							else if (playerTrans.position.x > start + chasmApproachStart.max && playerTrans.position.x <= end + chasmApproachEnd.min)
							{
								pointChasmApproachScale = 1;
							}
							else if (playerTrans.position.x > end + chasmApproachEnd.min && playerTrans.position.x <= end + chasmApproachEnd.max)
							{
								pointChasmApproachScale = 1 - (playerTrans.position.x - (end + chasmApproachEnd.min)) / chasmApproachEnd.range;
							}

							chasmApproachScale = Mathf.Max(chasmApproachScale, pointChasmApproachScale);

							// Slow motion applies between start + chasmSlowStart and end +
							// chasmSlowEnd, unless the player is wingsuiting or resetting.
							if (TerrainManager.keypoints.list[i].chasmUsesSlowmo
								&& player.currentPlayerState != Player.PlayerState.wingsuit
								&& player.currentPlayerState != Player.PlayerState.resetting
								&& playerTrans.position.x > start + chasmSlowStart
								&& playerTrans.position.x <= end + chasmSlowEnd)
							{
								// widthMod × (speedScale + 0.5) sets how far along
								// chasmSlowMoScale to go, so wider chasms and higher speed go
								// further; width 35 at speedScale 0.5 gives 1.
								float widthMod = width / 35;
								chasmTimeScale = chasmSlowMoScale.Lerp(widthMod * (player.speedScale + 0.5f));
							}
						}
					}
				}

				// Clamping before the chasm blend lets the chasm FOV go past the top of the FOV
				// range.
				distFOV = Mathf.Clamp(distFOV, _fovRange.min, _fovRange.max);
				tempOffset.y = Mathf.Clamp(tempOffset.y, 0, maxHeightOffset);

				distFOV = Mathf.Lerp(distFOV, _chasmFov, chasmApproachScale);
				if (chasmOffsetX)
				{
					tempOffset.x = Mathf.Lerp(tempOffset.x, chasmOffset, chasmApproachScale);
				}
				if (chasmOffsetY)
				{
					tempOffset.y = Mathf.Lerp(tempOffset.y, 0, chasmApproachScale);
				}

				trackingFOV = Mathf.Lerp(trackingFOV, distFOV, updateTime * fovLerpSpeed);
				
				offset.x = Mathf.Lerp(offset.x, tempOffset.x, updateTime * offsetLerpSpeed.x);
				// When the target is lower, the rate is multiplied by fallingLerpModifier, so the
				// camera follows drops faster than rises.
				offset.y = Mathf.Lerp(offset.y, tempOffset.y, updateTime * offsetLerpSpeed.y * (tempOffset.y > offset.y ? 1f : fallingLerpModifier));
				offset.z = Mathf.Lerp(offset.z, (depthRange * player.speedScale), updateTime * offsetLerpSpeed.z);

				offsetCam.fieldOfView = trackingFOV;
				// A viewport point at playerScreenPosition across, at the distance to z = 0. Its
				// x, negated and scaled by offset.x, sets how far the camera sits from the player
				// horizontally.
				Vector3 zoomPos = offsetCam.ViewportToWorldPoint(new Vector3(playerScreenPosition, 0, -thisTrans.position.z));

				trackingPosition.x = playerTrans.position.x + -zoomPos.x * offset.x;
				trackingPosition.y = playerTrans.position.y - offset.y;
				trackingPosition.z = startDepth - offset.z;
				listenerPosition = playerTrans.position;
			}
			else
			{
				trackingPosition.x = trackingTrans.position.x;
				trackingPosition.y = trackingTrans.position.y;
				trackingPosition.z = thisTrans.position.z;

				listenerPosition = trackingTrans.position;
				if (GameStateManager.currentGameState == GameState.TitleScreen || GameStateManager.currentGameState == GameState.Intro || GameStateManager.currentGameState == GameState.Menu)
				{
					trackingFOV = _titleScreenFOV;
				}
			}

			chasmTimeScale = Mathf.Clamp(chasmTimeScale, chasmSlowMoScale.max, chasmSlowMoScale.min);

			timeSpeed = Mathf.Lerp(timeSpeed, chasmTimeScale, updateTime * timeLerpSpeed);

			// trackingScale tweens from 0 to 1 after TrackPlayer, blending from the captured start
			// pose to the live target.
			thisTrans.position = Vector3.Lerp(animTrackingPositionStart, trackingPosition, trackingScale);
			if (!unlockFOV)
			{
				fieldOfView = Mathf.Lerp(animFovStart, trackingFOV, trackingScale);
			}

			if (Time.timeScale > 0)
			{
				timeRequest.scale = timeSpeed;
			}

			Vector3 newListenerPosition = Vector3.Lerp(animListenerPositionStart, listenerPosition, trackingScale);
			newListenerPosition.z = listenerDepth;
			audioListener.position = newListenerPosition;

			// Pause effects are layered on the tracked pose: the camera and listener shift by the
			// eased offset, and the FOV blends toward the pause FOV.
			if (pauseScale > 0)
			{
				float pauseEaseValue = Utilities.LeanTweenValue(pauseEase, 0, 1, pauseScale);

				if (useCustomOffset)
				{
					thisTrans.position += customOffset * pauseEaseValue;
					audioListener.position += customOffset * pauseEaseValue;
				}
				else
				{
					thisTrans.position += pauseOffset * pauseEaseValue;
					audioListener.position += pauseOffset * pauseEaseValue;
				}

				fieldOfView = Mathf.Lerp(fieldOfView, _pauseFov, pauseEaseValue);
			}
		}

		/// <summary>
		/// Returns bounds centred on the camera's x and y with z = 0. Their half-size is the
		/// negated bottom-left viewport point at the given depth. It leaves offsetCam's FOV
		/// changed, and UpdateTracking sets that FOV again before its own use.
		/// </summary>
		Bounds CalculateCameraBounds (float depth, float fov)
		{
			if (thisTrans == null)
			{
				thisTrans = transform;
			}

			Bounds value = new Bounds();
			Vector3 point = Vector3.zero;
			offsetCam.fieldOfView = fov;
			point.z = depth;
			Vector3 pos = offsetCam.ViewportToWorldPoint(point);
			pos.x *= -1;
			pos.y *= -1;
			pos.z = 0;

			value.center = thisTrans.position - Vector3.forward * thisTrans.position.z;
			value.extents = pos;

			return value;
		}

		/// <summary>
		/// Does the same calculation Awake uses for its widest bounds; startDepth is only set in
		/// Awake.
		/// </summary>
		public Bounds GetMaxBoundsAtDepth (float depth)
		{
			if (thisTrans == null)
			{
				thisTrans = transform;
			}

			float camDist = -startDepth + depthRange + depth;
			float camFOV = Mathf.Max(_chasmFov, _fovRange.max);

			return CalculateCameraBounds(camDist, camFOV);
		}

		/// <summary>
		/// Tests x only, with open edges. behindOnly ignores the right edge, so anything to the
		/// right of the left edge counts.
		/// </summary>
		public static bool IsVisible (float pos, bool useItemDepth = false, bool behindOnly = false)
		{
			Bounds cb = useItemDepth ? Singleton<CameraScript>.Instance.cameraBoundsItems : Singleton<CameraScript>.Instance.cameraBounds;
			if (behindOnly)
			{
				return pos > cb.min.x;
			}
			return (pos > cb.min.x && pos < cb.max.x);
		}

		/// <summary>
		/// Edges are inclusive and widened by padding on every side; both x and y are tested.
		/// </summary>
		public static bool IsVisible(Vector3 pos, bool useItemDepth = false, float padding = 0)
		{
			Bounds cb = useItemDepth ? Singleton<CameraScript>.Instance.cameraBoundsItems : Singleton<CameraScript>.Instance.cameraBounds;
			return (pos.x >= (cb.min.x - padding) && pos.x <= (cb.max.x + padding)
				&& pos.y >= (cb.min.y - padding) && pos.y <= (cb.max.y + padding));
		}

		/// <summary>
		/// With bounds from 10 to 50, x = 5 gives 5 and x = 60 gives 10.
		/// </summary>
		public static float DistanceOutsideOfView (float pos, bool useItemDepth = false)
		{
			Bounds cb = useItemDepth ? Singleton<CameraScript>.Instance.cameraBoundsItems : Singleton<CameraScript>.Instance.cameraBounds;
			if (pos < cb.min.x)
			{
				return (cb.min.x - pos);
			}
			if (pos > cb.max.x)
			{
				return (pos - cb.max.x);
			}
			return 0;
		}

		int[] shakeTweens = new int[3];

		/// <summary>
		/// Earlier shake tweens are cancelled and rotation is reset, so shakes replace each other
		/// rather than stack. They ignore time scale, so they also run while paused.
		/// </summary>
		public void Shake (float shakeScale, float time)
		{
			for (int i = 0; i < shakeTweens.Length; i ++)
			{
				LeanTween.cancel(shakeTweens[i]);
			}

			thisTrans.rotation = Quaternion.identity;
			
			shakeTweens[0] = LeanTween.rotateX(thisObj, shakeScale, time).setEase(LeanTweenType.punch).setIgnoreTimeScale(true).id;
			shakeTweens[1] = LeanTween.rotateY(thisObj, shakeScale, time).setEase(LeanTweenType.punch).setIgnoreTimeScale(true).id;
			shakeTweens[2] = LeanTween.rotateZ(thisObj, shakeScale, time).setEase(LeanTweenType.punch).setIgnoreTimeScale(true).id;
		}

		public void TrackPlayer (bool trackPlayer, float animationSpeed, float nextFOV = 0, bool force = false)
		{
			// Requests for the current state are ignored, so repeated calls don't restart the
			// blend.
			if ((trackPlayer && trackingPlayer) || (!trackPlayer && !trackingPlayer))
			{
				return;
			}

			trackingPlayer = trackPlayer;

			// Cancels every tween on this object, including a running blend and any shake.
			LeanTween.cancel(thisObj);
			animFovStart = fieldOfView;
			animTrackingPositionStart = thisTrans.position;
			animListenerPositionStart = audioListener.position;
			trackingScale = 0;

			if (!trackPlayer)
			{
				// A nextFOV of 0 means the title screen FOV.
				trackingFOV = (nextFOV == 0 ? _titleScreenFOV : nextFOV);
			}

			LeanTween.value(thisObj, TrackUpdate, 0, 1, animationSpeed).setEase(trackingEase);
		}

		void TrackUpdate (float value)
		{
			trackingScale = value;
		}

		/// <summary>
		/// Treats the value as a vertical FOV at 16:9, converts it to horizontal, then back to
		/// vertical at the current aspect, keeping the horizontal view; 20 becomes about 26.5 at
		/// 4:3.
		/// </summary>
		public float CalculateFOV (float iphone5fov)
		{
			float iphone5Width = 2 * Mathf.Atan(Mathf.Tan(iphone5fov * Mathf.Deg2Rad / 2) * 16 / 9) * Mathf.Rad2Deg;
			return 2 * Mathf.Atan(Mathf.Tan(iphone5Width * Mathf.Deg2Rad / 2) / Camera.main.aspect) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// With ratio equal to the camera aspect it undoes CalculateFOV: 26.5 at 1.333 returns
		/// about 20.
		/// </summary>
		public float CalculateInverseFOV (float currentFov, float ratio)
		{
			float percentWidthFov = 2 * Mathf.Atan(Mathf.Tan(currentFov * Mathf.Deg2Rad / 2) * ratio) * Mathf.Rad2Deg;
			return 2 * Mathf.Atan(Mathf.Tan(percentWidthFov * Mathf.Deg2Rad / 2) / 16f * 9f) * Mathf.Rad2Deg;
		}
}
