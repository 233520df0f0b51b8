/*
 * Fills one character tile on the select screen from that character's stats each time it is
 * enabled, and copies the character into its ChangeCharacter script so a click selects it.
 * Unlocked characters get full colour, an info button, and an outline when current. Locked ones
 * are darkened and disabled, and show the level that unlocks them.
 */
using UnityEngine;

public class CharacterSelectModule : MonoBehaviour
{
    public Character.Type character;
    public UISprite characterSprite;
    public UILabel nameLabel;
    public ShowDialog infoDialog;
    public ChangeCharacter changeCharacterScript;
    public UIButton selectButton;
    public GameObject infoButton;
    public GameObject boxOutline;

    void OnEnable()
    {
        UpdateModule();
    }

    [ExposeMethodInEditor]
    public void UpdateModule()
    {
        // Indexes the characters array by the enum value, so the array order must match
        // Character.Type.
        CharacterStats stats = Singleton<CharacterManager>.Instance.characters[(int)character].characterStats;

        //set the sprite and name
        characterSprite.spriteName = stats.profileSpriteName;
        nameLabel.text = stats.name;
        infoDialog.title = stats.name;
        infoDialog.message = stats.description;

        //update the change character script
        changeCharacterScript.newCharacter = character;

		//if prefab goal manager is null then show info button
		//or if the unlock level is less than or equal to the current level + 1
		if(Singleton<GoalManager>.Instance == null ||
		   stats.unlockLevel <= Singleton<GoalManager>.Instance.currentLevel + 1 )
		{
			selectButton.disabledColor = new Color(0.0f, 0.0f, 0.0f, 0.2F);
			selectButton.defaultColor = new Color(0.0f, 0.0f, 0.0f, 0.2F);
			characterSprite.color = Color.white;
			// Sets the name again because the locked branch overwrites this label with the unlock
			// level text.
			nameLabel.text = stats.name;

			infoButton.SetActive(true);
			selectButton.isEnabled = true;
			// Only the tile of the current character shows the outline.
			boxOutline.SetActive( Singleton<CharacterManager>.Instance.currentCharacter == character );
        }
        else
        {
			selectButton.disabledColor = new Color(0.0f, 0.0f, 0.0f, 0.1F);
			selectButton.defaultColor = new Color(0.0f, 0.0f, 0.0f, 0.1F);
			characterSprite.color = new Color(0.0f, 0.0f, 0.0f, 0.3F);
			// The localised "level_number" text is used as a format string, with the unlock level
			// as its argument.
			nameLabel.text = string.Format(Localization.Get("level_number"), stats.unlockLevel);
			selectButton.isEnabled = false;
			infoButton.SetActive(false);
			boxOutline.SetActive( false );
        }
    }
}
