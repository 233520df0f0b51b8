/*
 * Marks the goal complete and reports its id to the achievement manager at 100 percent.
 */
using UnityEngine;


[System.Serializable]
public class Achievement : Goal {

	public string id;
	public bool found;
	public int foundPercent;
	public int previousPercent;


	public override void Complete() {
		complete = true;
		Singleton<AchievementManager>.Instance.ReportAchievement(id, 100);
	}

}
