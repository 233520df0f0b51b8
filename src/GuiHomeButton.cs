using UnityEngine;

public class GuiHomeButton : MonoBehaviour
{
    public GameState requiredState;//if not none then requires this gamestate to change to the new state
    public float fadeOutSpeed;

    public void OnClick()
    {
        //if requiredstate is none or matches current state and transitions are not in progress
        if( ( requiredState == GameState.None || requiredState == GameStateManager.currentGameState ) && !Singleton<GUIManager>.Instance.transitionsInProgress )
        {
            // Outstanding level-up progress is shown first, except in zen mode, and the next
            // screen then resets to the title.
            if( Singleton<GoalManager>.Instance.updateRequired && !Singleton<GameStateManager>.Instance.zenModeActive )
            {
                Singleton<GameStateManager>.Instance.ChangeGameState( GameState.LevelUp, -1 );
                Singleton<GuiLevelUp>.Instance.resetOnNext = true;
            }
            else
            {
                Singleton<GameStateManager>.Instance.StartCoroutine( Singleton<GameStateManager>.Instance.ResetToTitle( 0.5f, GameState.TitleScreen ) );
            }
        }
    }
}
