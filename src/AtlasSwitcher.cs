/*
 * Swaps the atlases and font behind NGUI reference objects to match the screen height, platform
 * and language, then frees the displaced assets. Start sets the UI root height and picks an HD or
 * UD mode, which loads every atlas and the current language's font through the formatted paths,
 * then applies the platform atlases. Each swap stores the new asset in a reference's replacement
 * and queues the old one. LateUpdate refreshes all panels, unloads the queued assets, rebuilds the
 * pause menu after a font swap and reapplies an edited mode field.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasSwitcher : Singleton<AtlasSwitcher>
{
  public enum ResolutionMode
  {
    None,
    HD,
    UD
  }

  [System.Serializable]
  public class Atlases
  {
    public string atlasName;
    public UIAtlas referenceAtlas;
  }

  [System.Serializable]
  public class Fonts
  {
    public string name;
    public List<string> languages;
    public string includedCharacters;
  }

  [System.Serializable]
  public class PlatformAtlas
  {
    [Mask]
    public Platform platform;
    public Atlases[] atlases;
  }
  
  public int[] deviceHeights;
  
  public int MinHeightUD = 768;
  public int tvHeight;

  /// <summary>
  /// {0} is the atlas or font name and {1} is the mode's enum name, so font "Main" at HD loads
  /// "AssetPackages/HD/Atlases/Fonts/Main/MainAtlasHD".
  /// </summary>
  public string fontPath = "AssetPackages/{1}/Atlases/Fonts/{0}/{0}Atlas{1}";
  public string atlasPath = "AssetPackages/{1}/Atlases/{0}/{0}Atlas{1}";

  bool languageChanged = false;

  /// <summary>
  /// This is the mode last applied, and ChangeResolution compares against it, so None forces the
  /// first assignment to load everything.
  /// </summary>
  ResolutionMode _previousResolutionMode = ResolutionMode.None;
  /// <summary>
  /// Editing this field directly is picked up in LateUpdate, which sends it through the setter.
  /// </summary>
  public ResolutionMode _currentResolutionMode = ResolutionMode.None;
  public ResolutionMode currentResolutionMode
  {
    set { ChangeResolution(value); }
    get { return _currentResolutionMode; }
  }

  public UIFont globalFontReference;

  public Fonts[] fonts;

  public Atlases[] atlases;

  public PlatformAtlas[] platformAtlases;

  private List<UIAtlas> unusedAtlases = new List<UIAtlas>();
  private List<UIFont> unusedFonts = new List<UIFont>();

  void Start ()
  {
    _previousResolutionMode = ResolutionMode.None;
    AutoDetectUIHeight(Screen.height);

    AutoDetectResolution(Screen.height);

    // Platform atlases load by their plain resource name, without the resolution path, after the
    // resolution swap has run.
    foreach (PlatformAtlas platformAtlas in platformAtlases)
    {
      if (PlatformManager.IncludesCurrentPlatform(platformAtlas.platform))
      {        
        foreach (Atlases atlas in platformAtlas.atlases)
        {
          GameObject prefab = Resources.Load(atlas.atlasName) as GameObject;

          UIAtlas uiAtlas = prefab.GetComponent<UIAtlas>();

          if (uiAtlas != atlas.referenceAtlas.replacement)
          {
            unusedAtlases.Add(atlas.referenceAtlas.replacement);
            atlas.referenceAtlas.replacement = uiAtlas;
          }
        }
      }
    }
  }

  void LateUpdate()
  {
    // remove unused resources
    if (unusedAtlases.Count > 0 || unusedFonts.Count > 0)
    {      
      // Panels are refreshed before the old materials and textures are unloaded. Null entries,
      // from a reference that had no replacement yet, are simply removed.
      foreach(UIPanel panel in FindObjectsOfType(typeof(UIPanel)))
      {
        panel.Refresh();
      }

      for (int i = unusedAtlases.Count-1; i >= 0; --i)
      {
        if(unusedAtlases[i] != null)
        {
          Resources.UnloadAsset(unusedAtlases[i].spriteMaterial.mainTexture);
          Resources.UnloadAsset(unusedAtlases[i].spriteMaterial);
        }

        unusedAtlases.RemoveAt(i);
      }

      for (int i = unusedFonts.Count-1; i >= 0; --i)
      {
        if(unusedFonts[i] != null)
        {
          Resources.UnloadAsset(unusedFonts[i].material.mainTexture);
          Resources.UnloadAsset(unusedFonts[i].material);
        }
        unusedFonts.RemoveAt(i);
      }
      Resources.UnloadUnusedAssets();
    }


    if (languageChanged)
    {
      languageChanged = false;
      // The pause menu is rebuilt only in the Pause or Menu state; in any other state the flag is
      // just cleared.
      if (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.Menu)
      {
        GuiPauseMenu.Instance.Initialise();
      }
    }

    if (_currentResolutionMode != _previousResolutionMode)
    {
      currentResolutionMode = _currentResolutionMode;
    }
  }

  /// <summary>
  /// Picks the last entry, in array order, that does not exceed the screen height, or the first
  /// entry if none fits. With {480, 720, 1080}, a 900 screen gives 720 and a 400 screen gives 480.
  /// </summary>
  public void AutoDetectUIHeight(float screenHeight)
  {    
    if (deviceHeights.Length > 0)
    {
      int currentHeightChosen = deviceHeights[0];
      for(int i = 0; i < deviceHeights.Length; ++i)
      {
        if(screenHeight >= deviceHeights[i])
          currentHeightChosen = deviceHeights[i];
      }
      
      if(Singleton<GUIManager>.Instance.uiRoot.manualHeight != currentHeightChosen)
        Singleton<GUIManager>.Instance.uiRoot.manualHeight = currentHeightChosen;
    }
  }

  public void AutoDetectResolution(float screenHeight)
  {
    // The threshold is inclusive, so with 768 a 768-pixel screen is HD and a 769-pixel screen is
    // UD.
    if (screenHeight <= MinHeightUD)
    {
      currentResolutionMode = ResolutionMode.HD;
    }
    else
    {
      currentResolutionMode = ResolutionMode.UD;
    }
  }

  void ChangeResolution(ResolutionMode setResolution)
  {
    // Reassigning the applied mode does nothing, so the LateUpdate check fires once per change
    // instead of reloading every frame.
    if (setResolution == _previousResolutionMode)
      return;

    _previousResolutionMode = setResolution;
    _currentResolutionMode = setResolution;

    // change font atlas
    SetFontLanguage(Localization.language, setResolution);

    // change other atlases
    foreach (Atlases atlas in atlases)
    {
      GameObject prefab = Resources.Load(string.Format(atlasPath, atlas.atlasName, setResolution)) as GameObject;

      if(prefab == null)
      {
        Debug.LogError("Atlas not found at path " + string.Format(atlasPath, atlas.atlasName, setResolution));
        continue;
      }

      UIAtlas uiAtlas = prefab.GetComponent<UIAtlas>();

      // Only a different atlas is swapped, so reloading the current one never queues the live
      // atlas for unloading.
      if (uiAtlas != atlas.referenceAtlas.replacement)
      {
        unusedAtlases.Add(atlas.referenceAtlas.replacement);
        atlas.referenceAtlas.replacement = uiAtlas;
      }
    }
  }

  public void SetFontLanguage(string newLanguage)
  {
    SetFontLanguage(newLanguage, currentResolutionMode);
  }

  void SetFontLanguage(string newLanguage, ResolutionMode setResolution)
  {
    // Only the first font set that lists the language is used. If its prefab is missing, the
    // search stops without setting languageChanged.
    for (int i = 0; i < fonts.Length; ++i)
    {
      if (fonts[i].languages.Contains(newLanguage))
      {
        GameObject prefab = Resources.Load(string.Format(fontPath, fonts[i].name, setResolution)) as GameObject;

        if(prefab == null)
        {
          Debug.LogError("Font atlas not found at path " + string.Format(fontPath, fonts[i].name, setResolution));
          break;
        }

        UIFont font = prefab.GetComponent<UIFont>();

        if (font != globalFontReference.replacement)
        {
          unusedFonts.Add(globalFontReference.replacement);
          globalFontReference.replacement = font;
        }

        languageChanged = true;

        break;
      }
    }
  }  
}
