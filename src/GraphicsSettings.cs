/*
 * Holds one graphics profile set in the inspector, with the matching devices, fallback platforms
 * and quality values, and Clone returns a new instance carrying those values.
 */
using UnityEngine;
using UnityEngine.iOS;

[System.Serializable]
public class GraphicsSettings {

	// inspector
	public string description;
	public DeviceGeneration[] deviceList;
	public RuntimePlatform[] fallbackPlatforms;
	public int playerTrailParticles = 200;
	public bool terrainUseSharedMaterial;
	public int terrainSegmentWidth = 2;
	public bool enableLightFlares = true;
	public bool enableShadows = true;
	/// <summary>
	/// 0 is allowed by the range attribute, alongside values up to 60.
	/// </summary>
	[Range(0, 60)] public int framerate = 60;
	public int antiAliasing;

	/// <summary>
	/// Arrays are reference types, so the clone shares the same deviceList array object rather than
	/// getting its own copy.
	/// </summary>
	public GraphicsSettings Clone() {
		return new GraphicsSettings {
			description = this.description,
			deviceList = this.deviceList,
			playerTrailParticles = this.playerTrailParticles,
			terrainUseSharedMaterial = this.terrainUseSharedMaterial,
			terrainSegmentWidth = this.terrainSegmentWidth,
			enableLightFlares = this.enableLightFlares,
			enableShadows = this.enableShadows,
			framerate = this.framerate,
			antiAliasing = this.antiAliasing
		};
	}	
}
