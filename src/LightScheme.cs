using UnityEngine;

/// <summary>
/// One time-of-day lighting keyframe of a weather system. The sky part (sky, sun, moon, cloud and
/// star values) blends on its own shifted times; the rest is the scene light and fog.
/// </summary>
[System.Serializable]
public class LightScheme {

	[Time] public float startTime;
	[Time] public float endTime;
	public float skyShiftStart;
	public float skyShiftEnd;
	// sky
	public Color skyColor1;
	public Color skyColor2;
	public Color skyColor3;
	public Color sunShapeColour;
	public Color sunGlowColour;
	public Color sunFlareColour;
	public Color moonShapeColour;
	public Color moonFlareColour;
	public Color cloudColor;
	public float rainbowStrength;
	public float starFadeStart;
	public float starFadeEnd;
	// scene
	public Color ambientColour;
	public Color fogColour;
	public float fogDensity;
	public Color sunLightColor;

	// Copies this scheme's sky or scene values into target.
	public void Clone(LightScheme target, bool isSky) {
		if (isSky) {
			target.skyColor1 = skyColor1;
			target.skyColor2 = skyColor2;
			target.skyColor3 = skyColor3;
			target.sunShapeColour = sunShapeColour;
			target.sunGlowColour = sunGlowColour;
			target.sunFlareColour = sunFlareColour;
			target.moonShapeColour = moonShapeColour;
			target.moonFlareColour = moonFlareColour;
			target.cloudColor = cloudColor;
			target.rainbowStrength = rainbowStrength;
			target.starFadeStart = starFadeStart;
			target.starFadeEnd = starFadeEnd;
		} else {
			target.ambientColour = ambientColour;
			target.fogColour = fogColour;
			target.fogDensity = fogDensity;
			target.sunLightColor = sunLightColor;
		}
	}

	// Moves the sky or scene values toward other by amount; factor above 1 eases out, so a weak
	// weather already shows strongly (factor 1 is a plain lerp).
	public void Blend(LightScheme other, float amount, bool isSky, float factor) {
		float t = 1f - Mathf.Pow(1f - Mathf.Clamp01(amount), factor);
		if (isSky) {
			skyColor1 = Color.Lerp(skyColor1, other.skyColor1, t);
			skyColor2 = Color.Lerp(skyColor2, other.skyColor2, t);
			skyColor3 = Color.Lerp(skyColor3, other.skyColor3, t);
			sunShapeColour = Color.Lerp(sunShapeColour, other.sunShapeColour, t);
			sunGlowColour = Color.Lerp(sunGlowColour, other.sunGlowColour, t);
			sunFlareColour = Color.Lerp(sunFlareColour, other.sunFlareColour, t);
			moonShapeColour = Color.Lerp(moonShapeColour, other.moonShapeColour, t);
			moonFlareColour = Color.Lerp(moonFlareColour, other.moonFlareColour, t);
			cloudColor = Color.Lerp(cloudColor, other.cloudColor, t);
			rainbowStrength = Mathf.Lerp(rainbowStrength, other.rainbowStrength, t);
			starFadeStart = Mathf.Lerp(starFadeStart, other.starFadeStart, t);
			starFadeEnd = Mathf.Lerp(starFadeEnd, other.starFadeEnd, t);
		} else {
			ambientColour = Color.Lerp(ambientColour, other.ambientColour, t);
			fogColour = Color.Lerp(fogColour, other.fogColour, t);
			fogDensity = Mathf.Lerp(fogDensity, other.fogDensity, t);
			sunLightColor = Color.Lerp(sunLightColor, other.sunLightColor, t);
		}
	}

	// A flash lights the sky and the scene toward white.
	public void AddLightningStrike(float strength) {
		float t = Mathf.Clamp01(strength);
		skyColor1 = Color.Lerp(skyColor1, Color.white, t);
		skyColor2 = Color.Lerp(skyColor2, Color.white, t);
		skyColor3 = Color.Lerp(skyColor3, Color.white, t);
		cloudColor = Color.Lerp(cloudColor, Color.white, t);
		ambientColour = Color.Lerp(ambientColour, Color.white, t);
		fogColour = Color.Lerp(fogColour, Color.white, t);
		sunLightColor = Color.Lerp(sunLightColor, Color.white, t);
	}
}
