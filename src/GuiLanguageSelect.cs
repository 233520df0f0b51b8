/*
 * Builds one language button for each entry in the localisation manager's language list and keeps
 * the button for the current language unclickable. GenerateButtons destroys the previous buttons,
 * creates one from the prefab per language under the parent, tags it with its language index and
 * label, repositions the grid, then calls UpdateButtons. UpdateButtons then sets each button's
 * collider from the current language.
 */
using UnityEngine;
using ArabicSupport;

public class GuiLanguageSelect : MonoBehaviour
{
	public GameObject languageButtonPrefab;
	public Transform buttonParent;
	public UIGrid buttonGrid;
	
	public ChangeLanguage[] buttonList;

	[ExposeMethodInEditorAttribute]
	public void GenerateButtons()
	{
		//clear existing ones
		for (int i = 0; i < buttonList.Length; i++)
		{
			// DestroyImmediate removes the object at once rather than at the end of the frame, so
			// the old buttons are gone before replacements are created.
			DestroyImmediate(buttonList[i].gameObject);
		}
		
		buttonList = new ChangeLanguage[Singleton<LocalisationManager>.Instance.languages.Length];
		
		//generate new buttons
		for (int i = 0; i < Singleton<LocalisationManager>.Instance.languages.Length; i++)
		{
			GameObject thisButton = (GameObject)Instantiate(languageButtonPrefab);
			// D2 zero-pads the index, so language 3 gets a name starting "03 " and names sort
			// alphabetically in index order up to 99 languages.
			thisButton.name = string.Format("{0:D2} {1}", i, Singleton<LocalisationManager>.Instance.languages[i].name);
			Transform thisTransform = thisButton.transform;
			thisTransform.parent = buttonParent;
			thisTransform.localScale = Vector3.one;
			thisTransform.localPosition = Vector3.zero;
			thisTransform.localRotation = Quaternion.identity;
			
			buttonList[i] = thisButton.GetComponent<ChangeLanguage>();
			// The index into the languages array is what UpdateButtons compares against the
			// current language.
			buttonList[i].languageToSet = i;
			
			string settingName = Singleton<LocalisationManager>.Instance.languages[i].localisedName;
		
			//fix local names
			if (Singleton<LocalisationManager>.Instance.languages[i].name == "Arabic")
			{
				settingName = ArabicFixer.Fix(settingName);
			}
			else if (Singleton<LocalisationManager>.Instance.languages[i].name == "Hindi")
			{
				settingName = LocalisationManager.FixHindi(settingName);
			}
			
			buttonList[i].label.text = settingName;
		}
		
		buttonGrid.Reposition();
		UpdateButtons();
	}
	
	[ExposeMethodInEditorAttribute]
	public void UpdateButtons()
	{
		for (int i = 0; i < buttonList.Length; i++)
		{
			// The collider is disabled only on the button whose language is already current, so it
			// cannot be picked again.
			buttonList[i].buttonCollider.enabled = (Singleton<LocalisationManager>.Instance.languages[buttonList[i].languageToSet] != Singleton<LocalisationManager>.Instance.currentLanguage);
			
			// Turning each object off and on makes Unity run its OnDisable and OnEnable handlers
			// again.
			buttonList[i].gameObject.SetActive(false);
			buttonList[i].gameObject.SetActive(true);
		}
	}
}
