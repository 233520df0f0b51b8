/*
 * Blurs the main camera's image by the strongest of several object requests. Each frame
 * CalculateBlur turns targetBlur, screen width and the request scale into a blur size, and with
 * smart scaling also a downsample and iteration count taken from a quality profile. OnRenderImage
 * then runs pairs of blur passes into a texture kept across frames. Update turns a frame rate into
 * a timer, so the blur is only recomputed when the timer reaches 1. With no blur needed, the image
 * passes through and the component disables itself.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class Blur : PostEffectsBase 
{	
	public bool blurEnabled = true;
	
	public Shader blurShader;
	public Material blurMaterial = null;
	public BlurType blurType;

	// Blur points
	public BlurRequest[] blurRequests;

	[Serializable]
	public class BlurRequest
	{
		public GameObject obj;
		[Range(0,1)]
		public float scale = 0;

		public BlurRequest (GameObject newObj)
		{
			obj = newObj;
		}

		public bool inUse
		{
			get
			{
				return scale > 0 && obj != null;
			}
		}
	}

	/// <summary>
	/// Slots are preallocated, so the array length caps how many objects can request at once. An
	/// object that already owns a slot gets the same one back; otherwise the first slot not in use
	/// is claimed. Null means every slot is in use.
	/// </summary>
	public BlurRequest MakeRequest (GameObject obj)
	{
		for (int i = 0; i < blurRequests.Length; i ++)
		{
			if (blurRequests[i].obj == obj)
			{
				return blurRequests[i];
			}
		}
		
		for (int i = 0; i < blurRequests.Length; i ++)
		{
			if (!blurRequests[i].inUse)
			{
				blurRequests[i].obj = obj;
				return blurRequests[i];
			}
		}

		Debug.LogWarning("Too many blur scale requests, increase array size");
		return null;
	}

	/// <summary>
	/// Largest scale among in-use requests, or 0 when there are none; requests at 0.3 and 0.8 give
	/// 0.8.
	/// </summary>
	public float scale
	{
		get
		{
			float scale = 0;
			
			for (int i = 0; i < blurRequests.Length; i ++)
			{
				if (blurRequests[i].inUse)
				{
					scale = Mathf.Max(scale, blurRequests[i].scale);
				}
			}
			
			return scale;
		}
	}

	void Awake ()
	{
		thisCam = Camera.main;
		// The original mask is kept so Update and OnDisable can restore it after Update clears it.
		camCullingMask = thisCam.cullingMask;

		// Default blur points
		for (int i = 0; i < blurRequests.Length; i ++)
		{
			blurRequests[i].obj = null;
			blurRequests[i].scale = 0;
		}
	}

	void OnEnable ()
	{
		// Starting at 1 makes the first OnRenderImage do a full blur instead of showing the kept
		// texture.
		timer = 1;
	}
	
	void OnDisable ()
	{
		if (blurMaterial) {
			DestroyImmediate(blurMaterial);
		}
		thisCam.cullingMask = camCullingMask;
	}	
	
	float actualBlur;

	public SmartScalingMode smartScalingMode;
	public BlurProfile[] blurProfilesLow;
	public BlurProfile[] blurProfilesMid;
	public BlurProfile[] blurProfilesMidTest;
	public BlurProfile[] blurProfilesHigh;
	BlurProfile[] blurProfiles
	{
		get
		{
			switch (smartScalingMode)
			{
				case SmartScalingMode.Low: 		return blurProfilesLow;
				case SmartScalingMode.Mid: 		return blurProfilesMid;
				case SmartScalingMode.MidTest:	return blurProfilesMidTest;
				case SmartScalingMode.High: 	return blurProfilesHigh;
			}
			return blurProfilesLow;
		}
	}

	[Serializable]
	public class BlurProfile
	{
		public float minValue;
		public int downsample;
		public int blurIterations;
		public float blurSizeSubtract;
		public float scale = 1;
	}

	// Blur parameters
	public FilterMode filterMode = FilterMode.Bilinear;
	public bool applyScale = true;
	public bool scaleWithScreenWidth = true;
	public float defaultScreenWidth = 845;
	public float screenPower = 0.8f;
	public bool smartScaling = true;

	[Range(0.0f, 30.0f)] public float targetBlur = 10.0f; 
	[Range(0.0f, 10.0f)] public int downsample;
	[Range(0.0f, 10.0f)] public int blurIterations; 
	[Range(0.0f, 20.0f)] public float blurSize;

	public bool autoFrameRate = true;
	public int pausedFrameRate;
	public int transitionFrameRate = 60;
	public int unpausedFrameRate = 30;

	[Range(0,60)]
	public int updateFrameRate;
	float timer;

	public bool fragDownSample = true;
	[Range(0,1)]
	public float brightness = 10;

	RenderTexture rt;
	LayerMask camCullingMask;
	Camera thisCam;

	void Update ()
	{
		if (autoFrameRate)
		{
			if (scale != 1 && scale != 0)
			{
				updateFrameRate = transitionFrameRate;
			}
			else if (Application.isPlaying && scale != 0 && Time.timeScale == 0)
			{
				updateFrameRate = pausedFrameRate;
			}
			else
			{
				updateFrameRate = unpausedFrameRate;
			}
		}

		// Accumulates fractional updates: with fixedDeltaTime 0.02 and rate 30 it grows by 0.6 per
		// Update, so the blur is redone about every other frame.
		timer += Time.fixedDeltaTime * updateFrameRate;

		// At rate 0 the camera draws no layers while the kept blurred texture keeps being shown.
		if (updateFrameRate == 0 && thisCam.cullingMask != 0)
		{
			thisCam.cullingMask = 0;
		}
		else if (updateFrameRate > 0 && thisCam.cullingMask == 0)
		{
			thisCam.cullingMask = camCullingMask;
		}        
	}

	void CalculateBlur ()
	{
		actualBlur = targetBlur;

		if (scaleWithScreenWidth)
		{
			// For example, targetBlur 10 at 1690 pixels wide with the default settings gives 10 ×
			// 2^0.8 ≈ 17.4, and a scale of 0.5 then halves it.
			actualBlur *= Mathf.Pow(Singleton<GUIManager>.Instance.screenSizePixels.x/defaultScreenWidth, screenPower);
		}
		if (applyScale)
		{
			actualBlur *= scale;
		}
		if (smartScaling)
		{
			// Scanning backwards takes the last profile whose minValue is met, which is the
			// highest threshold if the profiles ascend. If none match, the previous downsample,
			// iterations and size stay. Every entry is compared using the first profile's scale.
			for (int i = blurProfiles.Length-1; i >= 0; i --)
			{
				if (actualBlur * blurProfiles[0].scale >= blurProfiles[i].minValue)
				{
					downsample = blurProfiles[i].downsample;
					blurIterations = blurProfiles[i].blurIterations;
					blurSize = actualBlur * blurProfiles[0].scale - blurProfiles[i].blurSizeSubtract;
					break;
				}
			}
		}
		else
		{
			blurSize = actualBlur;
		}
	}
	
	public enum BlurType 
	{
		StandardGauss = 0,
		SgxGauss = 1,
	}

	public enum SmartScalingMode 
	{
		Low = 0,
		Mid,
		High,
		MidTest
	}

	public override bool CheckResources () 
	{
		CheckSupport (false);	
		
		blurMaterial = CheckShaderAndCreateMaterial (blurShader, blurMaterial);
		
		if (!isSupported)
			ReportAutoDisable ();
			
		return isSupported;				
	}	
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		CalculateBlur ();

		// Besides zero scale or missing shader support, blur too weak to see (under 2 iterations,
		// no downsample and size under 0.15) also takes this pass-through. The component then
		// stays off until enabled again.
		if (scale == 0 || !blurEnabled || !CheckResources () || (blurIterations < 2 && downsample < 1 && blurSize < 0.15f)) {
			Graphics.Blit (source, destination);
			enabled = false;
			return;
		}

		if (timer >= 1)
		{
			timer = 0;

			// Downsamples the texture because we do many passes
			float widthMod = 1.0f / (1.0f * (1<<downsample));	
			
			blurMaterial.SetVector ("_Parameter", new Vector4 (blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));
			
			// 0 until scale passes 0.5, then rising to 1 at full scale; a scale of 0.75 gives 0.5.
			float brightnessValue = Mathf.Clamp01((scale - 0.5f) * 2.0f);

			blurMaterial.SetVector ("_Brightness", Vector4.one * brightness * brightnessValue / blurIterations);

			int rtW = source.width >> downsample;
			int rtH = source.height >> downsample;
			
			// Downsample
			RenderTexture.ReleaseTemporary(rt);
			rt = RenderTexture.GetTemporary (rtW, rtH, 0, source.format);

			if (fragDownSample) {
				Graphics.Blit (source, rt, blurMaterial, 0);
			} else {
				Graphics.Blit (source, rt);
			}

			// StandardGauss uses shader passes 1 and 2 and SgxGauss uses passes 3 and 4; pass 0 is
			// the downsample.
			int passOffs = blurType == BlurType.StandardGauss ? 0 : 2;
			
			for(int it = 0; it < blurIterations; it++) {

				// The spread grows by one per iteration: with blurSize × widthMod at 2.5,
				// iteration 2 uses ±4.5.
				float iterationOffs = (it *1.0f);

				blurMaterial.SetVector ("_Parameter", new Vector4 (blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));
				 
				// Each pass writes to a fresh temporary and releases its source, so rt always
				// holds the latest result.
				RenderTexture rt2 = RenderTexture.GetTemporary (rtW, rtH, 0, source.format);
				Graphics.Blit (rt, rt2, blurMaterial, 1 + passOffs); 
				RenderTexture.ReleaseTemporary (rt);
				rt = rt2;
				rt2 = RenderTexture.GetTemporary (rtW, rtH, 0, source.format);
				Graphics.Blit (rt, rt2, blurMaterial, 2 + passOffs);
				RenderTexture.ReleaseTemporary (rt);
				rt = rt2;			
			}
			
			rt.filterMode = filterMode;	
			Graphics.Blit (rt, destination);
		}
		else
		{
			// Between refreshes the kept texture is shown again; at rate 0 the timer stops
			// growing, which freezes this image.
			Graphics.Blit (rt, destination);
		}
	}
}
