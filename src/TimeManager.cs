using UnityEngine;

/// <summary>
/// Smooths unscaled delta time for LeanTween and NGUI, and sets Time.timeScale from the active
/// slow-motion requests.
/// </summary>
public class TimeManager : Singleton<TimeManager> {

	[System.NonSerialized]
	public bool deltaSamplingIsPaused;
	/// Time.unscaledDeltaTime gives us a fluctuating value. This contains a smoother
	/// version of that value. It is the same result as replaceing unscaledDeltaTime with
	/// smoothUnscaledDeltaTime in all our classes while, providing staler data at the cost of
	/// better smoothing.
	public static float smoothUnscaledDeltaTime = 0;
	/// <summary>
	/// Exponential smoothing weight. Each frame moves 20% of the way toward the new sample, so a
	/// jump from 0.016 to 0.033 reaches about 0.0194 after one frame.
	/// </summary>
	float smoothingFactor = .2f;// Smoothing factor (default = 0.2f)

	//Time scale requests
	public TimeRequest[] timeRequests = new TimeRequest[20];

	public bool useSmoothUnscaledDeltaTime = true;

	//IMPORTANT: Any other time based scripts (ParticleSystems etc) that need to use realtime delta, should use:
	// TimeManager.smoothUnscaledDeltaTime * Time.timeScale

	float targetTimeScale {
		// Any request above 1 overrides the scale, and the last such slot wins. Otherwise the
		// lowest requested scale wins. Slots not in use are reset so they can be handed out again.
		// Reading this property also advances lerps, so it must be read only once per frame.
		get {
			float scale = 1;
			for (int i=0; i<timeRequests.Length; i++) {
				if (timeRequests[i].inUse) {
					if (timeRequests[i].useLerp && timeRequests[i].lerpSpeed > 0) {
						timeRequests[i].scale = Mathf.Lerp(timeRequests[i].scale,timeRequests[i].lerpTarget, Time.deltaTime * timeRequests[i].lerpSpeed);
					}
					if (timeRequests[i].scale > 1) {
						scale = timeRequests[i].scale;
					} else if (scale <= 1) {
						scale = Mathf.Min(scale, timeRequests[i].scale);
					}
				} else {
					timeRequests[i].obj = null;
					timeRequests[i].useLerp = false;
					timeRequests[i].scale = 1;
				}
			}

			return scale;
		}
	}

	/// <summary>
	/// Returns the caller's existing slot when it has one, so repeated calls never use up extra
	/// slots. Returns null when all slots are taken, so callers must check for it.
	/// </summary>
	public TimeRequest MakeRequest(GameObject obj) {
		for (int i=0; i<timeRequests.Length; i++) {
			if (timeRequests[i].obj == obj) {
				return timeRequests[i];
			}
		}
		for (int i=0; i<timeRequests.Length; i++) {
			if (!timeRequests[i].inUse) {
				timeRequests[i].obj = obj;
				return timeRequests[i];
			}
		}

		Debug.LogWarning("Too many time scale requests, increase array size");

		return null;
	}

	/// Replaces your DAMN Time.smoothDeltaTime calls
	public static float smoothDeltaTime {
		get {
			return smoothUnscaledDeltaTime * Time.timeScale;
		}
	}

	void Awake()
	{
		// If we don't kill the auto sampling, we can't take over the timing process
		RealTime.useManualDelta = true;
		deltaSamplingIsPaused = false;
		// A small non-zero seed keeps the first smoothed frames from being zero while the average
		// warms up.
		smoothUnscaledDeltaTime = 0.01f;
	}

	void Update()
	{
		if (useSmoothUnscaledDeltaTime) {
			
			// Sampling is frozen while the app is paused, so the long frame on resume does not
			// skew the average. The 0.1 s clamp limits how far any single hitch can move it.
			if (!deltaSamplingIsPaused) {
				
				smoothUnscaledDeltaTime =
					(smoothingFactor) * Mathf.Clamp(
						Time.unscaledDeltaTime, 0, 0.1f) + (1.0f - smoothingFactor) * smoothUnscaledDeltaTime;
			}
		} else {
			smoothUnscaledDeltaTime = Time.unscaledDeltaTime;
		}
		LeanTween.dtManual = smoothUnscaledDeltaTime;

		RealTime.manualDelta = smoothUnscaledDeltaTime;
	}

	void LateUpdate() {
		// Scale is applied in LateUpdate, so requests made during Update take effect in the same
		// frame.
		Time.timeScale = targetTimeScale;
	}
	void OnLevelWasLoaded(int level) {
		for (int i=0; i<timeRequests.Length; i++) {
			timeRequests[i].scale = 1;
			timeRequests[i].lerpTarget = 1;
		}
	}

	void OnApplicationPause(bool paused) {
		deltaSamplingIsPaused = paused;
	}

	[System.Serializable]
	public class TimeRequest {
		public GameObject obj;
		[Range(0,1)]public float scale = 1;
		public bool useLerp;
		public float lerpSpeed;
		public float lerpTarget;

		public bool inUse {
			get {
				if (obj != null) {
					return true;
				} else if (useLerp) {
					// A lerp-only request with no owner counts as in use until its scale is back
					// to about 1, so fading out of slow motion finishes before the slot is freed.
					return scale < 0.98f;
				} else {
					return false;
				}
			}
		}

		public void Lerp(float from, float to, float speed) {
			useLerp = true;
			// The floor of 0.01 keeps the scale off zero, since Time.deltaTime would be zero there
			// and the lerp could never move.
			scale = Mathf.Max(from, 0.01f);
			lerpTarget = to;
			lerpSpeed = speed;
		}
	}
}
