using UnityEngine;
using UnityEngine.iOS;
using System.Collections.Generic;

/// <summary>
/// Holds the graphics level in use (at start, the first of graphicsLevels that lists the device's
/// generation, else the first that lists its platform) and pushes it to the frame rate,
/// anti-aliasing, shadows, light flares and terrain material; picks HD or UD textures.
/// </summary>
public class GraphicsManager : Singleton<GraphicsManager> {

	public enum ResolutionMode {HD, UD};

	public GraphicsSettings[] graphicsLevels = new GraphicsSettings[0];
	public GraphicsSettings currentGraphicsSettings = new GraphicsSettings();
	public ResolutionMode currentResolutionMode;
	[System.NonSerialized] public string deviceString;
	[System.NonSerialized] public List<MonoBehaviour> shadowScripts = new List<MonoBehaviour>();
	[System.NonSerialized] public List<GameObject> lightFlares = new List<GameObject>();

	void Start() {
		deviceString = SystemInfo.deviceModel;
		GraphicsSettings level = System.Array.Find(graphicsLevels, l => System.Array.IndexOf(l.deviceList, Device.generation) >= 0)
			?? System.Array.Find(graphicsLevels, l => System.Array.IndexOf(l.fallbackPlatforms, Application.platform) >= 0);
		if (level != null)
			SetGraphicsLevel(level);
		else
			PropagateGraphicsSettings();
	}

	public void SetGraphicsLevel(GraphicsSettings level) {
		currentGraphicsSettings = level.Clone();
		PropagateGraphicsSettings();
	}

	public void PropagateGraphicsSettings() {
		Application.targetFrameRate = currentGraphicsSettings.framerate;
		QualitySettings.antiAliasing = currentGraphicsSettings.antiAliasing;
		for (int i = 0; i < shadowScripts.Count; i++) {
			if (shadowScripts[i] != null)
				shadowScripts[i].enabled = currentGraphicsSettings.enableShadows;
		}
		for (int i = 0; i < lightFlares.Count; i++) {
			if (lightFlares[i] != null)
				lightFlares[i].SetActive(currentGraphicsSettings.enableLightFlares);
		}
		if (Singleton<MeshGenerator>.Instance != null)
			Singleton<MeshGenerator>.Instance.ChangeTerrainMaterial(currentGraphicsSettings.terrainUseSharedMaterial);
	}

	// Same height rule as the UI atlases: up to AtlasSwitcher.MinHeightUD is HD.
	public void DetectTextureResolution() {
		currentResolutionMode = Screen.height <= Singleton<AtlasSwitcher>.Instance.MinHeightUD ? ResolutionMode.HD : ResolutionMode.UD;
	}

	// Reassigning the character reloads its textures at the new resolution.
	public void SetTextureResolution(ResolutionMode mode) {
		if (mode == currentResolutionMode)
			return;
		currentResolutionMode = mode;
		if (Singleton<CharacterManager>.Instance != null)
			Singleton<CharacterManager>.Instance.currentCharacter = Singleton<CharacterManager>.Instance.currentCharacter;
	}
}
