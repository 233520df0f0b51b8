/*
 * Fills an NGUI list with the current goal level's goals and shows progress stars. RebuildGoalList
 * lays out three placeholder rows. UpdateGoalList then rewrites those rows from GoalManager, marks
 * the completed goals, counts them and darkens that many stars. When all goals are done, it hides
 * the rows and shows the empty message instead.
 */
using UnityEngine;

public class GoalList : MonoBehaviour 
{
	public UIList goals;
	public UIElement level;
	public UIElement medal;
	public UIElement[] stars = new UIElement[0];
	public bool completeWhenNotAdded = true;
	
	[ExposeMethodInEditor]
	public void RebuildGoalList()
	{
		if (!enabled)
			return;

		goals.DeleteRows();
		goals.Reset();
		goals.ShowRows(true);
		if (goals.emptyMessage != null)
			goals.emptyMessage.SetActive(false);

		for (int i = 0; i < 3; i++)
			goals.InsertRow("New Goal", false);

		goals.DisableUnused();
	}

	[ExposeMethodInEditor]
	public void UpdateGoalList()
	{
		if (Singleton<GoalManager>.Instance == null)
		{
			Debug.LogWarning("GoalManager instance not found. Has it been instantiated?");
		}
		else if (Singleton<GoalManager>.Instance.goalsComplete)
		{
			goals.ShowRows(false);
			if (goals.emptyMessage != null)
				goals.emptyMessage.SetActive(true);
		}
		else
		{
			goals.Reset();
			goals.ShowRows(true);
			if (goals.emptyMessage != null)
				goals.emptyMessage.SetActive(false);

			int n = 0;
			// The loop count comes from the rows built by RebuildGoalList, so the goal array must
			// hold at least that many entries.
			for (int i = 0, iMax = goals.rows.Count; i < iMax; i++)
			{
				Goal goal = Singleton<GoalManager>.Instance.currentGoalLevel.goals[i];
				// A goal counts as complete only if it was added to the level, unless
				// completeWhenNotAdded allows it anyway.
				bool complete = goal.complete && (goal.addedToLevel || completeWhenNotAdded);
				goals.InsertRow(goal.ToString(), complete);

				if (goals.rows[i].animations != null)
				{
					GuiAnimation animation = goals.rows[i].animations.GetAnimation("Complete");
					// The Complete animation is driven to 1 for completed goals and to 0
					// otherwise. The skip button animation is always set to 0.
					if (animation != null)
						animation.UpdateComponents(complete ? 1 : 0);
					GuiAnimation showSkip = goals.rows[i].animations.GetAnimation("Show Skip Button");
					if (showSkip != null)
						showSkip.UpdateComponents(0);
				}

				if (complete)
					n++;
            }

			if (medal.obj != null) 
			{
				medal.obj.SetActive (Singleton<GoalManager>.Instance.currentLevel != 1);
			}
			
			if (level.label != null)
				level.label.text = string.Format(Localization.Get("level_number", true), Singleton<GoalManager>.Instance.currentLevel + 1);
			
			if (Singleton<GoalManager>.Instance.goalsComplete)
			{
				for (int i = 0; i < stars.Length; i++)
					stars[i].obj.SetActive(false);
			}
			else
			{
				// Stars below the completed count get 0.8 alpha and the rest get 0.2. For example,
				// with two completed goals the first two stars are dark and the rest are faint.
				for (int i = 0; i < stars.Length; i++)
				{
					stars[i].obj.SetActive(true);
					if (i < n)
						stars[i].sprite.color = new Color(0, 0, 0, 0.8f);
					else
						stars[i].sprite.color = new Color(0, 0, 0, 0.2f);
				}
			}

			goals.DisableUnused();
			goals.RepositionTable();
		}


	}

	public void ResetPositions()
	{
		for (int i = 0, iMax = goals.rows.Count; i < iMax; i++)
			goals.rows[i].trans.localPosition = Vector3.zero;

		if (medal.obj != null)
			medal.trans.localPosition = Vector3.zero;

		if (level.trans != null)
			level.trans.localPosition = Vector3.zero;

		for (int i = 0; i < stars.Length; i++)
			stars[i].trans.localPosition = Vector3.zero;
	}
}
