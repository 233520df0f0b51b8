/*
 * Counts how often the player passes over this trigger while in the air, and credits those passes
 * to a stat only when the following landing succeeds.
 */
using UnityEngine;

public class RockJumpDetect : MonoBehaviour
{
    public StatValue jumpStat;
    public StatValue hoverStat;
    public StatValue passedOverStat;

    int timesJumped;
    int timesHovered;

    void Awake ()
    {
        // Subscribing to a static event needs the matching removal in OnDestroy, or the event
        // would keep calling this destroyed object.
        Player.landingCheckEvent += Landing;
    }

    void OnDestroy ()
    {
        Player.landingCheckEvent -= Landing;
    }

	void OnTriggerEnter2D ( Collider2D col )
	{
		if (col.CompareTag("Player"))
        {
            if (Player.Instance.currentPlayerState == Player.PlayerState.jumping || Player.Instance.currentPlayerState == Player.PlayerState.flipping)
            {
                timesJumped++;
                passedOverStat.Add(1);
            }

            if (Player.Instance.currentPlayerState == Player.PlayerState.boarding && Player.Instance.invincible)
            {
                hoverStat.Add(1);
            }
        }
    }

    void Landing ( bool success )
    {
        if (success)
        {
            jumpStat.Add(timesJumped);
        }
        // The count resets on every landing, so a failed landing discards the passes.
        timesJumped = 0;
    }
}
