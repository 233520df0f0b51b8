using UnityEngine;

public class ChangeGameState : MonoBehaviour
{
    public GameState requiredState; //if not none then requires this gamestate to change to the new state
    public bool returnToPreviousState;
    public GameState changeToState; //the state this gameobject is changing to
    public bool resetToTitle;
    public float fadeOutSpeed;

    public void OnClick()
    {
        //if use previous state is true then assign it
        if (returnToPreviousState)
        {
            // Overwrites the serialized target, so this state is kept after the click.
            changeToState = GameStateManager.previousGameState;
        }

        //if requiredstate is none or matches current state and transitions are not in progress
        if (requiredState == GameState.None || requiredState == GameStateManager.currentGameState)
        {
            if (!Singleton<GUIManager>.Instance.transitionsInProgress)
            {
                if (resetToTitle)
                {
                    Singleton<GameStateManager>.Instance.StartCoroutine(Singleton<GameStateManager>.Instance.ResetToTitle(fadeOutSpeed, changeToState));
                }
                else
                {
                    // Clicks during a transition are dropped rather than queued.
                    Singleton<GameStateManager>.Instance.ChangeGameState(changeToState, -1);
                }
            }
        }
    }
}
