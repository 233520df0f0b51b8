/*
 * Chooses the active language and loads the localisation tables. Awake drops a saved "Language"
 * preference that names no configured language. Start applies the saved "chosenLanguage", the
 * system language or the first entry, then loads the base CSV and the CSVs for the current
 * platform. SetLanguage passes the choice to the localisation system and the font switcher, and
 * sets the shared culture used to format numbers.
 */
using UnityEngine;
using System.Globalization;

public class LocalisationManager : Singleton<LocalisationManager> {

  [System.Serializable]
  public class Language
  {
    public string name;
    public string localisedName;
    public SystemLanguage systemLanguage;
    public string iosLanguageString;
    public string xcodePlistString;
    public string localisationFlag;
    public string languageCode;
  }

  [System.Serializable]
  public class PlatformTextAsset
  {
    [Mask]
    public Platform platform;
    public TextAsset textAsset;
  }

  public bool detectOnStart = false;
  public Language[] languages;
  public Language currentLanguage;

  public PlatformTextAsset[] platformLocalisations;

  public TextAsset tvosClickStrings;

  public static CultureInfo currentCulture;

  void Awake()
  {
    // fix first time boot issues after changing languages etc.
    if (PlayerPrefs.HasKey("Language"))
    {
      bool found = false;
      for(int i = 0; i < languages.Length; ++i)
      {
        if(PlayerPrefs.GetString("Language") == languages[i].name)
          found = true;
      }
      if(!found)
      {
        PlayerPrefs.DeleteKey("Language");
        Localization.localizationHasBeenSet = false;
      }
    }
  }

  public void Start () {

    if (detectOnStart)
    {
      // With no saved choice the system language is used, and DetectPreferedLanguage also falls
      // back to it when the saved name matches no entry.
      if (PlayerPrefs.HasKey("chosenLanguage"))
        SetLanguage(DetectPreferedLanguage());
      else
        SetLanguage(DetectSystemLanguage());
    } else
      SetLanguage(languages[0]);

    RecompilePlatformAssets();
  }
  
  public void RecompilePlatformAssets ()
  {
    TextAsset textAsset = Resources.Load<TextAsset>("Localization");
    Localization.LoadCSV(textAsset, true);

    for (int i = 0; i < platformLocalisations.Length; ++i)
    {
      if (PlatformManager.IncludesCurrentPlatform(platformLocalisations[i].platform))
        Localization.LoadCSV(platformLocalisations[i].textAsset, true);
    }
  }

  public Language DetectPreferedLanguage()
  {
    // get preffered from prefs
    for(int i = 0; i < languages.Length; ++i)
    {
      if(PlayerPrefs.GetString("chosenLanguage") == languages[i].name)
        return languages[i];
    }

    return DetectSystemLanguage();
  }

  public Language DetectSystemLanguage()
  {
    for(int i = 0; i < languages.Length; ++i)
    {
      if(Application.systemLanguage == languages[i].systemLanguage)
      {
        // Entries that share a system language are told apart by iosLanguageString, compared with
        // the "language" preference; an entry with no such string matches on system language
        // alone. The first match wins, and otherwise the first entry is used.
        if(string.IsNullOrEmpty(languages[i].iosLanguageString) || PlayerPrefs.GetString("language") == languages[i].iosLanguageString)
        {
          return languages[i];
        }
      }
    }

    return languages[0];
  }

  public void SetLanguage (int languageIndex, bool savePreference = false)
  {
    SetLanguage(languages[languageIndex], savePreference);
  }

  public void SetLanguage (Language languageToSet, bool savePreference = false)
  {
    currentLanguage = languageToSet;
    Localization.language = languageToSet.localisationFlag;
    AtlasSwitcher.Instance.SetFontLanguage(languageToSet.localisationFlag);
    // languageCode must be a culture name that CultureInfo recognises, or this call throws.
    currentCulture = CultureInfo.GetCultureInfo(languageToSet.languageCode);

    // A choice equal to the detected system language is stored as no preference, so later starts
    // follow the system language again.
    if (savePreference && DetectSystemLanguage() == languageToSet)
    {
      PlayerPrefs.DeleteKey("chosenLanguage");
    } else if (savePreference) {
      PlayerPrefs.SetString("chosenLanguage", languageToSet.name);      
    }
  }
  
  public void ResetLanguage ()
  {
    PlayerPrefs.DeleteKey("chosenLanguage");
    SetLanguage(DetectSystemLanguage());
  }

  /// <summary>
  /// In each space-separated word, every 'ि' after the first character swaps with the character
  /// before it, so "किस" becomes "िकस". A sign in the last position of a word is left where it is.
  /// </summary>
  public static string FixHindi(string originalText)
  {
    string[] splitText = originalText.Split(' ');
    
    for(int j = 0; j < splitText.Length; ++j)
    {
      if(splitText[j].Contains("ि")){
        char[] arr = splitText[j].ToCharArray();
        for(int i = 0; i < arr.Length-1; ++i){
          if(i > 0 && arr[i] == 'ि'){
            arr[i] = arr[i-1];
            arr[i-1] = 'ि';
          }
        }
        splitText[j] = new string(arr);
      }
    }


    originalText = string.Join(" ", splitText);
    return originalText;
  }
}
