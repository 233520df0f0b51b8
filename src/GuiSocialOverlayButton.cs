using UnityEngine;

/// <summary>
/// A social button whose type picks the click action: show achievements or leaderboards, sign in,
/// or sign out. A sign-in button disables its UIButtons and scale effect while authentication runs.
/// It subscribes to the static authentication event so that a failed result restores it.
/// </summary>
public class GuiSocialOverlayButton : MonoBehaviour
{
	public enum Type
	{
		Achievements,
		Leaderboards,
		SignIn,
        SignOut
	}

	public Type type;
	private UIButton[] myButtons;
	private UIButtonScale myScaler;

	void Start()
	{
		if (type == Type.SignIn) {
			myButtons = GetComponents<UIButton>();
            myScaler = GetComponent<UIButtonScale>();

            Debug.Log ("[Sign In Button Start] my buttons " + myButtons.Length);

			// Only sign-in buttons subscribe. OnDestroy removes the handler so the static event
			// holds no reference to a destroyed button.
			AchievementManager.OnAuthenticationResult += AuthListener;
		}
	}

	void OnClick()
	{
        if (type == Type.Achievements)
        {
            Singleton<AchievementManager>.Instance.ShowAchievementsUI();
        }
        else if (type == Type.Leaderboards)
        {
            Singleton<LeaderboardManager>.Instance.ShowLeaderboardUI();
        }
        else if (type == Type.SignIn)
		{
			SetButtonState (false);
			Singleton<AchievementManager>.Instance.AuthenticateAndGiveConsent ();
		}
		else if (type == Type.SignOut)
		{
            Singleton<AchievementManager>.Instance.SignOut ();
        }
	}

	void AuthListener (bool authed)
	{
		if (!authed && type == Type.SignIn) {
			// A successful result leaves the button disabled.
			SetButtonState (true);
		}
	}

	void OnDestroy()
	{
		AchievementManager.OnAuthenticationResult -= AuthListener;
	}

	void SetButtonState(bool normalOrDisabled)
	{
		// myButtons is filled in Start only for sign-in buttons, so this must not run for other
		// types.
		for(int i = 0; i < myButtons.Length; ++i) {
			UIButtonColor.State state = normalOrDisabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
			myButtons[i].SetState(state, true);

			myScaler.enabled = normalOrDisabled;
		}
	}
}
