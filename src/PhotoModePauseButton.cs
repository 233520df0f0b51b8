/*
 * During gameplay, records whether gameplay was entered from photo mode or from pause or the title
 * screen. Each frame it writes that state into the ChangeGameState on this object, so a click
 * returns to the same mode. In zen mode gameplay, photo mode is chosen.
 */
using UnityEngine;

public class PhotoModePauseButton : MonoBehaviour
{
    private ChangeGameState changeGameState;
    private GameState lastPauseMode = GameState.Pause;

    void Start()
    {
        changeGameState = GetComponent<ChangeGameState>();
    }

    void Update()
    {
        if (GameStateManager.currentGameState == GameState.Gameplay)
        {
            if (GameStateManager.previousGameState == GameState.PhotoMode)
            {
                lastPauseMode = GameState.PhotoMode;
            }
            else if (GameStateManager.previousGameState == GameState.Pause || GameStateManager.previousGameState == GameState.TitleScreen)
            {
                lastPauseMode = GameState.Pause;
            }

            // Overrides the previous-state choice above.
            if (Singleton<GameStateManager>.Instance.zenModeActive)
            {
                lastPauseMode = GameState.PhotoMode;
            }
        }

        changeGameState.changeToState = lastPauseMode;
    }
}
