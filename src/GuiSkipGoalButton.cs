using UnityEngine;

public class GuiSkipGoalButton : MonoBehaviour
{
    public int goalToSkip;

    public void OnClick()
    {
        // Hosting the coroutine on the goal manager keeps it running even if this button is
        // deactivated.
        Singleton<GoalManager>.Instance.StartCoroutine( Singleton<GoalManager>.Instance.SkipGoal( goalToSkip ) );
    }
}
