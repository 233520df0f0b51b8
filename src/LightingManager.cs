/*
 * Runs a day–night and weather cycle. The clock in currentTime advances in degrees each frame.
 * Automatic weather alternates between the base system and one of two others, and lightning
 * strikes while a storm-capable system is strong enough. CalculateLighting blends each weather
 * system's time-of-day light schemes, found through CalculateBlend, into currentScheme.
 * SetLightingSmooth then applies rotation, light height, render settings and ambient sounds on
 * every call, while SetLightingStepped repaints the sky, sun, moon, clouds and building lights
 * only when forced or when colors change. Clock and weather state are copied into a static
 * LightingPersist in OnDestroy and restored in Init, so they carry over when the object is
 * recreated during play.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Update also runs in the editor, but there it only handles the save flag; the clock, weather and
/// lightning advance only while playing.
/// </summary>
[ExecuteInEditMode]
public class LightingManager : Singleton<LightingManager>
{
	[HeaderAttribute("Time / Rotation")]
	public Hemisphere hemisphere;
	/// <summary>
	/// Time of day as an angle in degrees. Update wraps it before advancing it, so for one frame it
	/// can sit slightly above 360, which the range allows.
	/// </summary>
	[Range(-0.1f, 360.1f)]
	public float currentTime;
	/// <summary>
	/// Value of currentTime at the last CalculateLighting call from Update; CalculateLighting
	/// compares against it before Update refreshes it, to detect jumps.
	/// </summary>
	float previousTime;
	/// <summary>
	/// The clock advances clockSpeed/240 degrees per second, so 240 gives one degree per second and
	/// a full cycle in 360 seconds. Negative values run the clock backwards.
	/// </summary>
	[Range(-10000f, 10000f)]
	public float clockSpeed = 0.5f;
	/// <summary>
	/// After each shadow update, updateTimer is set to updateInterval/clockSpeed*200 seconds, so a
	/// faster clock shortens the wait.
	/// </summary>
	public float updateInterval;
	float updateTimer;

	public BellEvent[] bellEvents;
	[HeaderAttribute("Bell Ring")]
	public string bellSound = "BellRing";
	public float bellVolume = 0.1f;
	public float bellDelay = 2f;

	public bool autoWeather = true;
	[HeaderAttribute("Weather")]
	public MinRangeFloat weatherInterval;
	public MinRangeFloat weatherIntensity;
	/// <summary>
	/// Each frame, strengths close the fraction deltaTime*weatherLerpSpeed of their gap to the
	/// target, so the approach slows as it nears the target.
	/// </summary>
	public float weatherLerpSpeed = 0.05f;
	/// <summary>
	/// These weather fields are not serialized; during play they carry over through the static
	/// persist.
	/// </summary>
	[System.NonSerialized]
	public float weatherTimer;
	[System.NonSerialized]
	public float nextWeatherTime;
	[System.NonSerialized]
	public int currentWeatherIndex;
	[System.NonSerialized]
	public int previousWeatherIndex;
	[System.NonSerialized]
	public float currentWeatherStrength;

	[HeaderAttribute("Lightning")]
	public GameObject lightningObject;
	public LightningBolt lightningScript;
	/// <summary>
	/// True while a flash is active; Update switches lightningObject on and off from it.
	/// </summary>
	public bool lightningStrike;
	public float lightningStrength;
	public MinRangeFloat lightningActiveDuration;
	public MinRangeFloat lightningWaitDuration;
	public MinRangeInt lightningCluster;
	/// <summary>
	/// When set, brightness is tweened up and then faded out on each strike; otherwise it stays at
	/// lightningStrength for the whole strike.
	/// </summary>
	public bool lightningFadeOutEffect = false;
	/// <summary>
	/// Brightness passed to AddLightningStrike and used for the shadow tint;
	/// LightningBrightnessUpdate writes it.
	/// </summary>
	float currentLightningStrength;
	float lightningActiveTimer;
	float lightningWaitTimer;
	bool previousLightningStrike;

	[HeaderAttribute("Global Light Position")]
	public float sunSetRiseDuration;
	/// <summary>
	/// UpdateLightPosition treats times above sunrise or below sunset as day, so the day spans the
	/// wrap at 360, with sunriseTime the larger value.
	/// </summary>
	[Time]
	public float sunriseTime;
	[Time]
	public float sunsetTime;
	public float sunHeight;
	public float moonHeight;
	[Range(0, 360)]
	public float moonPhase;

	/// <summary>
	/// Output of CalculateLighting: the base system's blended scheme with each active weather
	/// blended on top.
	/// </summary>
	LightScheme currentScheme = new LightScheme();
	Color currentBuildingLightColor;
	Color currentBuildingFlareColor;
	float currentBuildingLightStartTime;
	float currentBuildingLightEndTime;
	/// <summary>
	/// Sum of the non-base strengths. A change from the previous frame's sum triggers
	/// CalculateLighting even when the clock has not moved.
	/// </summary>
	float currentTotalWeatherStrength;
	float previousTotalWeatherStrength;

	[HeaderAttribute("Ambient Sound")]
	public float dayTransitionDuration;
	[Time]
	public float dayStartTime;
	[Time]
	public float dayEndTime;
	[Range(0.0f, 1.0f)]
	public float ambientVolume;
	/// <summary>
	/// Starts true, so a session that begins after sunrise counts no day until the clock has
	/// wrapped below sunrise and climbed past it again.
	/// </summary>
	bool newDay = true;

	/// <summary>
	/// Colors on screen after the last CalculateLighting; they are compared against the new scheme
	/// to decide when render settings and the stepped repaint need refreshing.
	/// </summary>
	Color previousAmbientColor = Color.white;
	Color previousSkyColor = Color.white;
	Color previousFogColor = Color.white;
	Color previousLightColor = Color.white;
	public bool lightsOn = false;
	[ArrayAttribute(ArrayOption.DefaultDrawer)]
	public GlobalLightPosition [] globalLightPositions;

	[HeaderAttribute("Rainbow")]
	public AnimationCurve rainbowStrengthCurve;

	/// <summary>
	/// Static, so it outlives this component; Init reads it and OnDestroy writes it.
	/// </summary>
	static LightingPersist persist;

	/// <summary>
	/// Index 0 is the base weather: Update sets its strength from the others, and CalculateLighting
	/// blends it first. Indices from 1 up are the optional weathers.
	/// </summary>
	[ArrayAttribute(ArrayOption.DefaultDrawer)]
	public WeatherSystem [] weatherSystems = new WeatherSystem[0];
	
	public Components components = new Components();

	/// <summary>
	/// Formats currentTime through Utilities.FormatTime, reusing time24hourSB as the buffer.
	/// </summary>
	public string time24hour => Utilities.FormatTime(currentTime, ref time24hourSB).ToString();
	StringBuilder time24hourSB;
	/// <summary>
	/// Inspector toggle: the next Update, in edit mode or in play, clears it and calls
	/// SaveWeatherSystems.
	/// </summary>
	public bool save;
	/// <summary>
	/// Weather whose end has yet to be counted in the stats; -1 means none is pending.
	/// </summary>
	int addWeatherStat = -1;

	[System.Serializable]
	public class BellEvent
	{
		public MinMaxFloat time;
		public int count;
		public bool complete;
	}

	[System.Serializable]
	public class GlobalLightPosition
	{
		public string name;
		public float position;
		public float startTime;
		public float endTime;
	}

	[System.Serializable]
	public class Components
	{
		public Transform skyRotate;
		public Transform globalLightTrans;
		public Transform moonTrans;
		public Transform camTrans;
		public Transform thisTrans;

		public VertexColorGlobal skyPlaneScript;
		public VertexColorGlobal sunShapeScript;
		public VertexColorGlobal sunFlareScript;
		public VertexColorGlobal sunGlowScript;
		public VertexColorGlobal moonShapeScript;
		public VertexColorGlobal moonFlareScript;

		public Light globalLight;

		public Material flareMaterial;
		public Material starMaterial;
		public Camera mainCam;
		public List<VertexColorGlobal> cloudScripts;
		public Material[] buildingMaterials;
		public Material[] shadowMaterials;
		public Color shadowColor;
		public Color shadowColorLighting;
		public List<GameObject> buildingLightObjects = new List<GameObject>();
		public VertexColorGlobal[] buildingLightFlares = new VertexColorGlobal[0];
		public VertexColorGlobal[] buildingLightMeshes = new VertexColorGlobal[0];
		public GameObject starsTop;
		public Follow backgroundFollow;
	}

	public enum Hemisphere
	{
		Northern,
		Southern
	}

	public void Awake()
	{
		Init();
		// Rotates the sky straight away so it matches currentTime before the first Update; the two
		// hemispheres turn in opposite directions.
		if(hemisphere == Hemisphere.Northern)
			components.skyRotate.rotation = Quaternion.AngleAxis(-currentTime, Vector3.forward);
		else if(hemisphere == Hemisphere.Southern)
			components.skyRotate.rotation = Quaternion.AngleAxis(currentTime, Vector3.forward);
	}

	void Start()
	{
		// Paints the sky, sun, moon and buildings once at start, since the stepped pass otherwise
		// waits for a forced update or a color change.
		SetLightingStepped();
		// Without the fade effect brightness sits at full strength; with it, brightness starts at
		// zero and the strike tween raises it.
		LightningBrightnessUpdate(lightningFadeOutEffect ? 0f : lightningStrength);
	}

	void Init()
	{
		currentLightningStrength = lightningStrength;
		Singleton<LightingManager>.Instance = this;

		// State is restored only during play and only after an earlier instance has stored it;
		// otherwise the weather timer restarts and a fresh persist object is created.
		if(Application.isPlaying && persist != null && persist.init)
		{
			currentTime = persist.currentTime;
			clockSpeed = persist.clockSpeed;
			// Index 0 is skipped because Update derives its strength from the others.
			for (int i = 1; i < weatherSystems.Length; i++) 
				weatherSystems[i].strength = persist.weatherStrengths[i];
			weatherTimer = persist.weatherTimer;
			nextWeatherTime = persist.nextWeatherTime;
			currentWeatherIndex = persist.currentWeatherIndex;
			previousWeatherIndex = persist.previousWeatherIndex;
			currentWeatherStrength = persist.currentWeatherStrength;
			autoWeather = persist.autoWeather;
		}
		else
		{
			weatherTimer = 0f;
			nextWeatherTime = weatherInterval.random;
			persist = new LightingPersist();
		}

		components.mainCam = Camera.main;
		components.camTrans = Camera.main.transform;

		// Forced, so the stepped and shadow updates run for the restored or fresh state.
		CalculateLighting(true);
	}

	void OnDestroy()
	{
		if(persist != null)
		{
			persist.currentTime = currentTime;
			persist.clockSpeed = clockSpeed;
			// A new array sized to the current systems; slot 0 stays zero because copying starts
			// at index 1.
			persist.weatherStrengths = new float[weatherSystems.Length];
			for(int i = 1; i < weatherSystems.Length; i++)
				persist.weatherStrengths[i] = weatherSystems[i].strength;
			persist.init = true;
			persist.weatherTimer = weatherTimer;
			persist.nextWeatherTime = nextWeatherTime;
			persist.currentWeatherIndex = currentWeatherIndex;
			persist.previousWeatherIndex = previousWeatherIndex;
			persist.currentWeatherStrength = currentWeatherStrength;
			persist.autoWeather = autoWeather;
		}
	}

	void Update()
	{
		if(Application.isPlaying)
		{
			if(autoWeather)
			{
				weatherTimer += Time.deltaTime;

				if(weatherTimer >= nextWeatherTime)
				{
					weatherTimer = 0f;

					nextWeatherTime = weatherInterval.random;

					// Changes alternate: a running weather is ended by setting the target back to
					// the base index 0, and the following change picks a new weather.
					if(currentWeatherIndex != 0)
					{
						previousWeatherIndex = currentWeatherIndex;
						// The stat for the ending weather is recorded later, once its strength has
						// faded to 0.5 or below.
						addWeatherStat = currentWeatherIndex;
						currentWeatherIndex = 0;
						currentWeatherStrength = 0f;
					}
					else
					{
						currentWeatherIndex = previousWeatherIndex;

						// The integer Random.Range excludes its upper bound, so it yields 1 or 2,
						// and the loop keeps drawing until the result differs from the last
						// weather. The two weathers therefore take turns: 1, clear, 2, clear, 1.
						// When previousWeatherIndex is 0, the first draw always ends the loop.
						while(currentWeatherIndex == previousWeatherIndex)
							currentWeatherIndex = Random.Range(1, 3);

						currentWeatherStrength = weatherIntensity.random;
					}
				}

				for(int i = 1; i < weatherSystems.Length; i++)
				{
					// For example, at weatherLerpSpeed 0.05 and 60 fps the gap to the target
					// shrinks by about 0.083% per frame.
					weatherSystems[i].strength = Mathf.Lerp(weatherSystems[i].strength, i == currentWeatherIndex ? currentWeatherStrength : 0f, Time.deltaTime * weatherLerpSpeed);

					if(i == addWeatherStat && weatherSystems[i].strength <= 0.5f)
					{
						Singleton<StatsManager>.Instance.currentRun.weatherCount[addWeatherStat]++;
						Singleton<StatsManager>.Instance.statsProfile.weatherCount++;
						addWeatherStat = -1;
					}
				}
			}

			// A storm exists when any system flagged for lightning has reached its minimum storm
			// strength.
			bool hasStorm = false;

			for(int i = 0; i < weatherSystems.Length; i++)
			{
				if(weatherSystems[i].hasLightningStorm && weatherSystems[i].strength >= weatherSystems[i].lightningStormMinStrength)
					hasStorm = true;
			}

			// Lightning state machine. It strikes when a storm is on and the wait has run out, and
			// it ends the strike when the active time runs out, drawing a new wait. Otherwise it
			// counts down the timer that matches the state. The wait keeps counting down with no
			// storm, so a storm that starts later can strike at once.
			if(hasStorm && lightningWaitTimer <= 0f && !lightningStrike)
				LightningStrike();
			else if(lightningActiveTimer <= 0f && lightningStrike)
			{
				lightningStrike = false;
				lightningWaitTimer = lightningWaitDuration.random;
			}
			else if(lightningStrike)
				lightningActiveTimer -= Time.deltaTime;
			else
				lightningWaitTimer -= Time.deltaTime;
	
			if(lightningObject != null)			
				lightningObject.SetActive(lightningStrike);

			currentTotalWeatherStrength = 0f;

			for (int i = 1; i < weatherSystems.Length; i++)
				currentTotalWeatherStrength += weatherSystems[i].strength;

			float maxWeatherStrength = 0f;

			for (int i = 1; i < weatherSystems.Length; i++) 
				maxWeatherStrength = Mathf.Max(maxWeatherStrength, weatherSystems[i].strength);

			// The base strength is 1 minus the strongest weather, so a weather at 0.7 leaves the
			// base at 0.3.
			weatherSystems[0].strength = 1f - maxWeatherStrength;

			// previousTime is updated only after the call, so CalculateLighting can measure how
			// far the clock moved.
			if(currentTime != previousTime && Application.isPlaying || currentTotalWeatherStrength != previousTotalWeatherStrength)
			{
				CalculateLighting();
				previousTime = currentTime;
			}

			previousTotalWeatherStrength = currentTotalWeatherStrength;

			// Wrapping happens before the advance, so currentTime can sit just above 360 or below
			// 0 for a frame; the day ramps accept -10 to 370 for that reason.
			if(currentTime > 360f)
				currentTime -= 360f;
			else if(currentTime < 0f)
				currentTime += 360f;

			// For example, clockSpeed 200 at 60 fps adds 200/240/60, or about 0.0139 degrees per
			// frame.
			currentTime += Time.deltaTime * clockSpeed * 1/240f;

			// A day is counted when the clock rises through sunriseTime. The flag clears once the
			// clock is below sunrise again after wrapping, so each pass counts once.
			if(currentTime >= sunriseTime && !newDay)
			{
				newDay = true;
				Singleton<StatsManager>.Instance.currentRun.dayCount++;
				Singleton<StatsManager>.Instance.statsProfile.dayCount++;
				Singleton<ScoreManager>.Instance.TriggerScoreEvent("newDay");
			}
			else if(currentTime < sunriseTime && newDay)
				newDay = false;
		}

		if(save)
		{
			save = false;
			SaveWeatherSystems();
		}
	}

	public void LightningStrike()
	{
		lightningStrike = true;
		// With the fade effect, one second is added, and brightness rises from 0.01 to
		// lightningStrength over 0.05 seconds before LightningStrikeFadeOut takes over.
		lightningActiveTimer = lightningActiveDuration.random;

		if(lightningFadeOutEffect)
		{
			lightningActiveTimer += 1f;
			LeanTween.value(gameObject, LightningBrightnessUpdate, 0.01f, lightningStrength, 0.05f).setEase(LeanTweenType.easeInQuad).setOnComplete(LightningStrikeFadeOut);
		}

		// Thunder plays on every strike, with a random value between 1 and 2 as the last argument.
		Singleton<AudioManager>.Instance.PlaySound("Thunder", 1f, null, Random.Range(1f, 2f));
	}

	public void LightningStrikeFadeOut()
	{
		// Fades brightness to zero over whatever remains of lightningActiveTimer when the rise
		// completes, so the fade ends at about the time Update ends the strike.
		LeanTween.value(gameObject, LightningBrightnessUpdate, lightningStrength, 0.0f, lightningActiveTimer).setEase(LeanTweenType.easeOutQuad);
	}

	void LightningBrightnessUpdate(float value)
	{
		currentLightningStrength = value;
	}

	public void UpdateAmbientVolume(float value)
	{
		ambientVolume = value;
	}

	public void CalculateLighting(bool forceUpdate = false)
	{
		int a, b;
		float blend;

		// Each weather's schemes are blended separately for the sky pass and the other pass, since
		// sky times can be shifted. Weathers at zero strength are skipped, but the base is always
		// computed.
		for (int i = 0; i < weatherSystems.Length; i++)
		{
			if(weatherSystems[i].strength <= 0f && i > 0)
				continue;

			// If no window holds the clock, scheme 0 is used as it is.
			if(CalculateBlend(weatherSystems[i].lightSchemes, true, out a, out b, out blend))
			{
				weatherSystems[i].lightSchemes[a].Clone(weatherSystems[i].blendedScheme, true);
				weatherSystems[i].blendedScheme.Blend(weatherSystems[i].lightSchemes[b], blend, true, 1f);
			}
			else
				weatherSystems[i].lightSchemes[0].Clone(weatherSystems[i].blendedScheme, true);
			
			if(CalculateBlend(weatherSystems[i].lightSchemes, false, out a, out b, out blend))
			{
				weatherSystems[i].lightSchemes[a].Clone(weatherSystems[i].blendedScheme, false);
				weatherSystems[i].blendedScheme.Blend(weatherSystems[i].lightSchemes[b], blend, false, 1f);
			}
			else
				weatherSystems[i].lightSchemes[0].Clone(weatherSystems[i].blendedScheme, false);

			// The base sets currentScheme outright; the other weathers are then blended over it in
			// index order, weighted by their strength.
			if(i == 0)
			{
				weatherSystems[i].blendedScheme.Clone(currentScheme, true);
				weatherSystems[i].blendedScheme.Clone(currentScheme, false);
				currentBuildingLightColor = weatherSystems[i].buildingLightColor;
				currentBuildingFlareColor = weatherSystems[i].buildingFlareColor;
				currentBuildingLightStartTime = weatherSystems[i].buildingLightStartTime;
				currentBuildingLightEndTime = weatherSystems[i].buildingLightEndTime;
			}
			else
			{
				currentScheme.Blend(weatherSystems[i].blendedScheme, weatherSystems[i].strength, true, 4f);
				currentScheme.Blend(weatherSystems[i].blendedScheme, weatherSystems[i].strength, false, 4f);
				currentBuildingLightColor = Color.Lerp(currentBuildingLightColor, weatherSystems[i].buildingLightColor, weatherSystems[i].strength);
				currentBuildingFlareColor = Color.Lerp(currentBuildingFlareColor, weatherSystems[i].buildingFlareColor, weatherSystems[i].strength);
				// The building light window is blended as well: a base start of 200 and a weather
				// start of 180 at strength 0.5 give 190.
				currentBuildingLightStartTime = Mathf.Lerp(currentBuildingLightStartTime, weatherSystems[i].buildingLightStartTime, weatherSystems[i].strength);
				currentBuildingLightEndTime = Mathf.Lerp(currentBuildingLightEndTime, weatherSystems[i].buildingLightEndTime, weatherSystems[i].strength);
			}
		}

		if(lightningStrike)
		{
			// The flash is added to the blended scheme. With the fade effect, the bolt's alpha
			// follows brightness relative to full strength, so brightness 0.4 of strength 0.8
			// gives 0.5, and shadows tint toward shadowColorLighting.
			currentScheme.AddLightningStrike(currentLightningStrength);

			if(lightningFadeOutEffect && Application.isPlaying)
			{
				lightningScript.UpdateAlpha(currentLightningStrength/lightningStrength);

				for(int l = 0; l < components.shadowMaterials.Length; l++)
					components.shadowMaterials[l].SetColor("_Color", Color.Lerp(components.shadowColor, components.shadowColorLighting, currentLightningStrength));
			}
		}
		else
		{
			for(int l = 0; l < components.shadowMaterials.Length; l++)
				components.shadowMaterials[l].SetColor("_Color", components.shadowColor);
		}

		// Without the fade effect, both the start and the end of a strike force a full update, so
		// the flash appears and vanishes at once.
		if(!lightningFadeOutEffect)
		{
			if(lightningStrike != previousLightningStrike)
				forceUpdate = true;

			previousLightningStrike = lightningStrike;
		}

		// Unless all these references are set, nothing is applied and no bells ring.
		if (components.skyRotate == null || components.globalLightTrans == null || components.moonTrans == null || components.camTrans == null || components.thisTrans == null ||
			components.skyPlaneScript == null || components.sunShapeScript == null || components.sunFlareScript == null || components.sunGlowScript == null || components.moonShapeScript == null ||
			components.moonFlareScript == null || components.globalLight == null || components.starMaterial == null || components.mainCam == null || components.cloudScripts == null)
			return;

		SetLightingSmooth();

		if(Application.isPlaying)
		{
			for (int i = 0; i < bellEvents.Length; i++)
			{
				// A bell rings once when the clock enters its window; the flag clears when the
				// clock leaves, so the bell rings again on the next cycle.
				if(!bellEvents[i].complete && currentTime >= bellEvents[i].time.min && currentTime <= bellEvents[i].time.max)
				{
					bellEvents[i].complete = true;
					Singleton<AudioManager>.Instance.StartCoroutine(Singleton<AudioManager>.Instance.RingBell(bellEvents[i].count, bellSound, bellVolume, bellDelay));
				}
				else if(bellEvents[i].complete)
				{
					if(currentTime < bellEvents[i].time.min || currentTime > bellEvents[i].time.max)
						bellEvents[i].complete = false;
				}
			}
		}

		// The heavy updates run when forced, during a strike, when updateTimer has run out, or
		// when the clock jumped more than one frame's advance plus 0.1 degrees, as on a wrap or a
		// tween. They also run when the weather total changed, and always in the editor.
		if (forceUpdate || lightningStrike || updateTimer <= 0f || Mathf.Abs(currentTime - previousTime) > Time.deltaTime * clockSpeed * 1/240f + 0.1f || currentTotalWeatherStrength != previousTotalWeatherStrength || !Application.isPlaying)
		{
			// The stepped repaint also needs a forced call, a change in the ambient color or the
			// sky's third color, or edit mode.
			if(forceUpdate || currentScheme.ambientColour != previousAmbientColor || currentScheme.skyColor3 != previousSkyColor || !Application.isPlaying)
				SetLightingStepped();

			float heightDif = components.globalLightTrans.position.y - components.camTrans.position.y;
			// Shadows get shorter as the light rises above the camera. A height difference of 450
			// gives a factor of 0.5 and a length of 0.75, and a light at or below the camera gives
			// 0.9.
			float heightFactor = Mathf.Max(heightDif/900f, 0f);

			if(forceUpdate || updateTimer <= 0f || Mathf.Abs(currentTime - previousTime) > Time.deltaTime * clockSpeed * 1/240f + 0.1f)
			{
				Singleton<ShadowManager>.Instance.shadowLength = 0.6f + (1f - heightFactor) * 0.3f;
				// Direction scales with the light's horizontal offset from the camera: 445 units
				// to the right gives 0.25.
				Singleton<ShadowManager>.Instance.shadowDirection = (components.globalLightTrans.position.x - components.camTrans.position.x)/890f * 0.5f;
				// For example, updateInterval 1 and clockSpeed 200 give a one-second wait.
				updateTimer = updateInterval/clockSpeed * 200f;
			}
		}

		updateTimer -= Time.deltaTime;
		// Stored after applying, so the next call compares the new scheme with what is actually on
		// screen.
		previousAmbientColor = RenderSettings.ambientLight;

		if(components.skyPlaneScript.vertexColors.Length >= 3)
			previousSkyColor = components.skyPlaneScript.vertexColors[2];

		previousFogColor = RenderSettings.fogColor;
		previousLightColor = components.globalLight.color;
	}		

	void SetLightingSmooth()
	{
		if(hemisphere == Hemisphere.Northern)
			components.skyRotate.rotation = Quaternion.AngleAxis(-currentTime, Vector3.forward);
		else if(hemisphere == Hemisphere.Southern)
			components.skyRotate.rotation = Quaternion.AngleAxis(currentTime, Vector3.forward);

		UpdateLightPosition();
		// Moon orientation follows moonPhase plus a fixed 120-degree offset.
		components.moonTrans.localEulerAngles = new Vector3(moonPhase + 120f, 0, 90);
		// The star fade bounds are measured from this object's height.
		components.starMaterial.SetFloat("_startFade", currentScheme.starFadeStart + components.thisTrans.position.y);
		components.starMaterial.SetFloat("_endFade", currentScheme.starFadeEnd + components.thisTrans.position.y);

		// Render settings are written only when one of the four colors changed; fog density
		// changes only together with them.
		if(currentScheme.ambientColour != previousAmbientColor || currentScheme.skyColor3 != previousSkyColor || currentScheme.fogColour != previousFogColor || currentScheme.sunLightColor != previousLightColor)
		{
			RenderSettings.ambientLight = currentScheme.ambientColour;
			RenderSettings.fogColor = currentScheme.fogColour;
			RenderSettings.fogDensity = currentScheme.fogDensity;
			components.globalLight.color = currentScheme.sunLightColor;
		}

		float dayAmount = 0f;

		// Day amount is 1 by day and 0 by night, with linear ramps of dayTransitionDuration
		// centered on each edge. With dayEndTime 90 and a duration of 20, time 85 gives 1 - (85 -
		// 80)/20 = 0.75. Day runs from dayStartTime through the wrap to dayEndTime, so
		// dayStartTime is the larger value.
		if(currentTime > dayStartTime + dayTransitionDuration/2f && currentTime <= 370f || currentTime <= dayEndTime - dayTransitionDuration/2f && currentTime >= -10f)
			dayAmount = 1f;
		else if(currentTime > dayEndTime - dayTransitionDuration/2f && currentTime <= dayEndTime + dayTransitionDuration/2f)
			dayAmount = 1f - ((currentTime - (dayEndTime - dayTransitionDuration/2f))/dayTransitionDuration);
		else if(currentTime > dayEndTime + dayTransitionDuration/2f && currentTime <= dayStartTime - dayTransitionDuration/2f)
			dayAmount = 0f;
		else if(currentTime > dayStartTime - dayTransitionDuration/2f && currentTime <= dayStartTime + dayTransitionDuration/2f)
			dayAmount = (currentTime - (dayStartTime - dayTransitionDuration/2f))/dayTransitionDuration;

		for (int j = 0; j < weatherSystems.Length; j++)
		{
			// Maps strength 0..1 to -0.5..1, reaching 0 at a strength of one third.
			float currentWeatherAmount = 1.5f * weatherSystems[j].strength - 0.5f;

			if(weatherSystems[j].weatherGrid != null)
				weatherSystems[j].weatherGrid.weatherScale = currentWeatherAmount;

			if(Application.isPlaying && weatherSystems[j].ambientSounds != null)
			{
				// Time-weighted sounds mix by day amount at a volume taken from strength; the
				// other sounds use the mapped weather amount for both values.
				if(weatherSystems[j].weightByTime)
					weatherSystems[j].ambientSounds.UpdateSounds(dayAmount, weatherSystems[j].strength * ambientVolume);
				else
					weatherSystems[j].ambientSounds.UpdateSounds(currentWeatherAmount, currentWeatherAmount * ambientVolume);
			}
		}
	}

	void SetLightingStepped()
	{
		// Init fills the vertex colors when they are empty; the writes below need at least six
		// entries.
		if(components.skyPlaneScript.vertexColors.Length <= 0)
			components.skyPlaneScript.Init();

		// Vertices are set in pairs: 0–1 take skyColor1, 2–3 take skyColor3 and 4–5 take
		// skyColor2.
		components.skyPlaneScript.vertexColors[0] = currentScheme.skyColor1;
		components.skyPlaneScript.vertexColors[1] = currentScheme.skyColor1;

		components.skyPlaneScript.vertexColors[2] = currentScheme.skyColor3;
		components.skyPlaneScript.vertexColors[3] = currentScheme.skyColor3;

		components.skyPlaneScript.vertexColors[4] = currentScheme.skyColor2;
		components.skyPlaneScript.vertexColors[5] = currentScheme.skyColor2;

		components.skyPlaneScript.UpdateVertexColors();

		components.mainCam.backgroundColor = currentScheme.skyColor1;
		components.sunShapeScript.color = currentScheme.sunShapeColour;
		// Every glow vertex takes the glow color, but only vertex 1 keeps its alpha; the others
		// are zeroed.
		for (int i = 0; i < components.sunGlowScript.vertexColors.Length; i++)
		{
			components.sunGlowScript.vertexColors[i]	= currentScheme.sunGlowColour;
			components.sunGlowScript.vertexColors[i].a *= i == 1 ? 1 : 0;
		}

		components.sunGlowScript.UpdateVertexColors();
		components.sunFlareScript.color = currentScheme.sunFlareColour;

		// The rainbow follows the strongest rainbow-capable weather, mapped through the curve and
		// scaled by the scheme's rainbow strength.
		float maxRainbow = 0f;

		for (int i = 0; i < weatherSystems.Length; i++)
		{
			if(weatherSystems[i].hasRainbow)
				maxRainbow = Mathf.Max(maxRainbow, weatherSystems[i].strength);
		}

		float rainbowStrength = rainbowStrengthCurve.Evaluate(maxRainbow) * currentScheme.rainbowStrength;
		components.flareMaterial.SetColor("_SecondaryTexScale", Color.white * rainbowStrength);
		components.moonShapeScript.color = currentScheme.moonShapeColour;
		components.moonFlareScript.color = currentScheme.moonFlareColour;

		for (int i = 0; i < components.cloudScripts.Count; i++) 
			components.cloudScripts[i].color = currentScheme.cloudColor;

		// Building lights are on while the clock is in the (start, end] part of the blended
		// window. Objects are toggled only when their state differs.
		if(currentTime > currentBuildingLightStartTime && currentTime <= currentBuildingLightEndTime)
		{
			lightsOn = true;

			for (int i = 0; i < components.buildingLightObjects.Count; i++)
			{
				if(components.buildingLightObjects[i] != null && !components.buildingLightObjects[i].activeSelf)
					components.buildingLightObjects[i].SetActive(true);
			}

			for (int i = 0; i < components.buildingLightFlares.Length; i++)
				components.buildingLightFlares[i].color = currentBuildingFlareColor;

			for (int i = 0; i < components.buildingLightMeshes.Length; i++)
				components.buildingLightMeshes[i].color = currentBuildingLightColor;

			for (int i = 0; i < components.buildingMaterials.Length; i++)
			{
				components.buildingMaterials[i].SetColor("_GlowColor", currentBuildingLightColor);
				components.buildingMaterials[i].SetFloat("_GlowScale", 1f);
			}
		}
		else
		{
			lightsOn = false;

			for (int i = 0; i < components.buildingLightObjects.Count; i++)
			{
				if(components.buildingLightObjects[i] != null && components.buildingLightObjects[i].activeSelf)
					components.buildingLightObjects[i].SetActive(false);
			}

			// When the lights go off, only the glow scale is cleared; flare and mesh colors keep
			// their last values.
			for (int i = 0; i < components.buildingMaterials.Length; i++)
				components.buildingMaterials[i].SetFloat("_GlowScale", 0f);
		}
	}

	void UpdateLightPosition()
	{
		float dayAmount = 0f;

		// This is the same ramp as the ambient day amount but uses sunrise and sunset. It moves
		// the global light from sunHeight by day to moonHeight by night, so dayAmount 0.25 puts it
		// a quarter of the way from moonHeight toward sunHeight.
		if(currentTime > sunriseTime + sunSetRiseDuration/2f && currentTime <= 370f || currentTime <= sunsetTime - sunSetRiseDuration/2f && currentTime >= -10f)
			dayAmount = 1f;
		else if(currentTime > sunsetTime - sunSetRiseDuration/2f && currentTime <= sunsetTime + sunSetRiseDuration/2f)
			dayAmount = 1f - ((currentTime - (sunsetTime - sunSetRiseDuration/2f))/sunSetRiseDuration);
		else if(currentTime > sunsetTime + sunSetRiseDuration/2f && currentTime <= sunriseTime - sunSetRiseDuration/2f)
			dayAmount = 0f;
		else if(currentTime > sunriseTime - sunSetRiseDuration/2f && currentTime <= sunriseTime + sunSetRiseDuration/2f)
			dayAmount = (currentTime - (sunriseTime - sunSetRiseDuration/2f))/sunSetRiseDuration;

		float height = Mathf.Lerp(sunHeight, moonHeight, 1f - dayAmount);
		// Only the local y changes; x and z are kept.
		components.globalLightTrans.localPosition = new Vector3(components.globalLightTrans.localPosition.x, height, components.globalLightTrans.localPosition.z);
	}

	/// <summary>
	/// Treats the schemes as a ring ordered by time, each with its own start and end, and the first
	/// window that holds the clock decides. Before a scheme's start it blends from the previous
	/// scheme, inside the scheme's span it returns that scheme with factor 0, and after its end it
	/// blends toward the next. Sky shifts move the times for the sky pass only. Returns false when
	/// no window holds the clock.
	/// </summary>
	bool CalculateBlend(LightScheme[] schemes, bool isSky, out int A, out int B, out float blendFactor)
	{
		A = -1;
		B = -1;
		blendFactor = 0f;

		for(int i = 0, n = schemes.Length; i < n; i++)
		{
			// Neighbours wrap: the first scheme's previous is the last, and the last scheme's next
			// is the first.
			int prevI = (i - 1 >= 0) ? (i - 1) : (n - 1);
			int nextI = (i + 1 >= n) ? 0 : (i + 1);

			float prevEndTime = schemes[prevI].endTime;
			float startTime = schemes[i].startTime;
			float endTime = schemes[i].endTime;
			float nextStartTime = schemes[nextI].startTime;

			if(isSky)
			{
				prevEndTime += schemes[prevI].skyShiftEnd;
				startTime += schemes[i].skyShiftStart;
				endTime += schemes[i].skyShiftEnd;
				nextStartTime += schemes[nextI].skyShiftStart;
			}

			float adjustedCurrentTime = currentTime;

			// The first scheme can start just after midnight while the previous one ends before
			// it, so values above 180 are moved below zero. A previous end of 350, start of 10 and
			// clock of 355 become -10, 10 and -5, giving a blend of 5/20 = 0.25 from the last
			// scheme to the first.
			if(i == 0)
			{
				prevEndTime -= (prevEndTime > 180f) ? 360 : 0;
				startTime -= (startTime > 180f) ? 360 : 0;
				adjustedCurrentTime -= (adjustedCurrentTime > 180f) ? 360 : 0;
			}

			// The last scheme may run past midnight. Its end and the next start are pushed above
			// 360, and a clock already past midnight is moved up to match. For example, a
			// next start of 10 becomes 370.
			if(i == (n - 1))
			{
				endTime += (endTime < 180f) ? 360 : 0;
				nextStartTime += (nextStartTime < 180f) ? 360 : 0;
				adjustedCurrentTime += (adjustedCurrentTime < 180f) ? 360 : 0;
			}

			if(adjustedCurrentTime > prevEndTime && adjustedCurrentTime <= startTime)
			{
				A = prevI;
				B = i;
				float range = startTime - prevEndTime;
				blendFactor = (adjustedCurrentTime - prevEndTime)/range;
				return true;
			}
			else if(adjustedCurrentTime > startTime && adjustedCurrentTime <= endTime)
			{
				A = i;
				B = nextI;
				blendFactor = 0f;
				return true;
			}
			else if(adjustedCurrentTime > endTime && adjustedCurrentTime <= nextStartTime)
			{
				A = i;
				B = nextI;
				float range = nextStartTime - endTime;
				blendFactor = (adjustedCurrentTime - endTime)/range;
				return true;
			}
		}

		return false;
	}

	void SaveWeatherSystems()
	{
	}

	//Animation interfaces
	public void AnimateToTime(float time, float speed)
	{
		// Picks whichever of time, time-360 and time+360 is nearest, so the tween takes the short
		// way round. From 350 to 10 the target becomes 370, and TimeAnimateUpdate wraps the value
		// back, so 370 becomes 10.
		float dif = Mathf.Abs(time - currentTime);
		float dif2 = Mathf.Abs((time - 360f) - currentTime);
		float dif3 = Mathf.Abs((time + 360f) - currentTime);

		if(dif2 < dif && dif2 < dif3)
			time -= 360f;
		else if(dif3 < dif && dif3 < dif2)
			time += 360f;

		LeanTween.value(gameObject, TimeAnimateUpdate, currentTime, time, speed).setEase(LeanTweenType.easeInOutCubic).setUseManualTime(true);
	}

	void TimeAnimateUpdate(float value)
	{
		if(value > 360)
			value -= 360;

		if(value < 0)
			value += 360;

		this.currentTime = value;
	}

	public void AnimateToWeather(int weatherIndex, float strength, float speed)
	{
		// Also sets the target that Update's per-frame approach aims at.
		currentWeatherIndex = weatherIndex;
		currentWeatherStrength = strength;

		for (int i = 0; i < weatherSystems.Length; i++)
		{
			if(i == 0) continue;

			// The chosen weather tweens to strength and every other non-base weather tweens to 0;
			// the index is passed along as the update parameter.
			if(i == weatherIndex)
				LeanTween.value(gameObject, WeatherAnimateUpdate, weatherSystems[i].strength, strength, speed).setEase(LeanTweenType.easeInOutCubic).setUseManualTime(true).setOnUpdateParam(i);
			else
				LeanTween.value(gameObject, WeatherAnimateUpdate, weatherSystems[i].strength, 0f, speed).setEase(LeanTweenType.easeInOutCubic).setUseManualTime(true).setOnUpdateParam(i);
		}
	}

	void WeatherAnimateUpdate(float value, object weatherIndex)
	{
		// The index arrives boxed from setOnUpdateParam and is cast back here.
		weatherSystems[ (int)weatherIndex ].strength = value;
	}

	public void ResetForBuild()
	{
		// With nextWeatherTime at 0, the first playing Update triggers a weather change at once,
		// since weatherTimer 0 already meets it.
		currentTime = 280f;
		clockSpeed = 200f;

		for (int i = 1; i < weatherSystems.Length; i++)
		{
			weatherSystems[i].strength = 0f;	
			weatherSystems[i].weatherGrid.Stop();
		}

		weatherTimer = 0f;
		nextWeatherTime = 0f;
		currentWeatherIndex = 0;
		previousWeatherIndex = 0;
		currentWeatherStrength = 0f;
		autoWeather = true;
	}
}
