using UnityEngine;

/// <summary>
/// The flag in the start scene that shows the goal level reached.
/// </summary>
public class GoalFlag : MonoBehaviour {

	public UILabel levelLabel;

	public void UpdateFlag() {
		if (levelLabel != null)
			levelLabel.text = string.Format(Localization.Get("level_number", true), Singleton<GoalManager>.Instance.currentLevel + 1);
	}
}
