/*
 * A character-select button that disables itself on enable when the character's unlock level is
 * out of reach. On click it makes that character current and refreshes the select screen if it is
 * showing.
 */
using UnityEngine;

public class ChangeCharacter : MonoBehaviour {
    public Character.Type newCharacter;
    public UIButton button;

    void OnEnable()
    {
        if (button != null)
        {
            CharacterStats stats = Singleton<CharacterManager>.Instance.characters[(int)newCharacter].characterStats;
            // A character unlocks one level early: with currentLevel 4, unlock levels up to 5
            // enable the button.
            button.isEnabled = stats.unlockLevel <= Singleton<GoalManager>.Instance.currentLevel + 1;
        }
    }

    void OnClick()
    {
            Singleton<CharacterManager>.Instance.currentCharacter = newCharacter;

            if (Singleton<GuiCharacterSelect>.Instance != null && Singleton<GuiCharacterSelect>.Instance.gameObject.activeInHierarchy)
            {
                Singleton<GuiCharacterSelect>.Instance.UpdateModules();
            }
    }
}
