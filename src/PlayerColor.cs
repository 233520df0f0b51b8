/*
 * Blends glow color requests from several slots into one target, then eases the player material's
 * _GlowColor and _GlowScale and the flare color toward it each frame, all multiplied by
 * globalScale. Callers claim a slot through MakeRequest and then set its color and scale directly.
 * In edit mode the values snap instead of easing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerColor : Singleton<PlayerColor>
{
	[Range(0,1)]
	public float globalScale;

	public Material playerMaterial;
	public VertexColorGlobal glowFlare;
	public float flareScale = 0.6f;
	public float lerpSpeed = 2;
   
	/// <summary>
	/// Slots are folded in order, with color lerped toward each slot by its scale and scale taken
	/// as the maximum. E.g. red at scale 1 then blue at 0.5 gives a color halfway between and a
	/// scale of 1. The same instance is overwritten on every get.
	/// </summary>
	public ColorRequest targetRequest
	{
		get
		{
			mTargetRequest.scale = 0f;
			mTargetRequest.color = Color.black;
			for(int index = 0; index < colorRequests.Length; ++index)
			{
				if (colorRequests[index].obj == null)
				{
					continue;
				}
				mTargetRequest.color = Color.Lerp(mTargetRequest.color, colorRequests[index].color, colorRequests[index].scale);
				mTargetRequest.scale = Mathf.Max(mTargetRequest.scale, colorRequests[index].scale);
			}
			return mTargetRequest;
		}
	}
	public ColorRequest[] colorRequests = new ColorRequest[4];
   
	private ColorRequest currentRequest = new ColorRequest();
	private ColorRequest mTargetRequest = new ColorRequest();
    
	[System.Serializable]
	public class ColorRequest
	{
		public GameObject obj;
		public Color color;
		[Range(0,1)]
		public float scale;
	}
	/// <summary>
	/// Returns an existing slot if obj already holds that index. Otherwise obj's other slots are
	/// freed before the range and occupancy checks, so even a failed request releases them.
	/// </summary>
	public ColorRequest MakeRequest(GameObject obj, int index)
	{
		//If we're asking for the same index, we'll just return it
		if (index < colorRequests.Length && colorRequests[index].obj == obj)
		{
			return colorRequests[index];
		}
		//Otherwise, clear any sources from this object from all requests
		for (int i = 0; i < colorRequests.Length; ++i)
		{
			if (colorRequests[i].obj == obj)
			{
				colorRequests[i].obj = null;
				colorRequests[i].color = Color.black;
				colorRequests[i].scale = 0f;
			}
		}
		//If we're within range and the index is empty, let's return the color request
		if (index < colorRequests.Length && colorRequests[index].obj == null)
		{
			colorRequests[index].obj = obj;
			return colorRequests[index];      
		}
		Debug.LogWarning(string.Format("Player color request for {0} failed. {1}",
										obj.name,
										index >= colorRequests.Length ?
										"index out of range" : "space taken by " + colorRequests[index].obj.name));
		return null;
	}
    
	/// <summary>
	/// Resets the shared material so the glow does not persist while disabled.
	/// </summary>
	void OnDisable()
	{
		playerMaterial.SetColor("_GlowColor", Color.black);
		playerMaterial.SetFloat("_GlowScale", 0);
	}

	void Update () 
	{
		if (Time.timeScale <= 0) return;
		if (Application.isPlaying)
		{
			// targetRequest is recomputed on each access.
			currentRequest.color = Color.Lerp(currentRequest.color, targetRequest.color, Time.deltaTime * lerpSpeed);
			currentRequest.scale = Mathf.Lerp(currentRequest.scale, targetRequest.scale, Time.deltaTime * lerpSpeed);
		}
		else
		{
			currentRequest.color = targetRequest.color;
			currentRequest.scale = targetRequest.scale;
		}
		playerMaterial.SetColor("_GlowColor", currentRequest.color);
		playerMaterial.SetFloat("_GlowScale", currentRequest.scale * globalScale);
		glowFlare.color = currentRequest.color * flareScale * globalScale;
	}
}
