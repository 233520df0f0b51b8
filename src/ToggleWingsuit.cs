/*
 * Toggles the player's wingsuit on press down, only during gameplay; releases are ignored.
 */
using UnityEngine;

public class ToggleWingsuit : MonoBehaviour
{
	void OnPress( bool pressed )
    {
        if (pressed && GameStateManager.currentGameState == GameState.Gameplay)
        {
            Singleton<Player>.Instance.ToggleWingsuit();
        }
    }
}
