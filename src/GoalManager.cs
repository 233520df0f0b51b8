using UnityEngine;
using System.Collections;

/// <summary>
/// Owns the goal levels of the Press and Release lists, feeds the current level's goals during a
/// run, levels up, skips goals for coins and keeps the progress in the stat profile.
/// </summary>
public class GoalManager : Singleton<GoalManager> {

	public enum GoalListType {Press, Release};

	public GoalListType goalListType;
	public GoalLevel[] pressGoalLevels = new GoalLevel[0];
	public GoalLevel[] releaseGoalLevels = new GoalLevel[0];
	public int currentLevel;
	public int goalSkipPrice = 1000;
	public int failedAttemptsBeforeSkip = 3;
	private int failedAttempts;

	public GoalLevel[] goalLevels {
		get {
			return goalListType == GoalListType.Press ? pressGoalLevels : releaseGoalLevels;
		}
	}

	// Past the last level the last one is returned, so the debug page can still read it.
	public GoalLevel currentGoalLevel {
		get {
			return goalLevels[Mathf.Min(currentLevel, goalLevels.Length - 1)];
		}
	}

	public bool goalsComplete {
		get {
			return currentLevel >= goalLevels.Length;
		}
	}

	// A goal completed but not yet shown on the level up screen, or a whole level waiting to level up.
	public bool updateRequired {
		get {
			if (goalsComplete)
				return false;
			Goal[] goals = currentGoalLevel.goals;
			for (int i = 0; i < goals.Length; i++) {
				if (goals[i].complete && !goals[i].addedToLevel)
					return true;
			}
			return Goal.GoalsComplete(goals, false);
		}
	}

	public bool showGoalSkip {
		get {
			return !goalsComplete && failedAttempts >= failedAttemptsBeforeSkip;
		}
	}

	public int completedGoalCount {
		get {
			int count = 0;
			for (int i = 0; i < currentLevel && i < goalLevels.Length; i++)
				count += goalLevels[i].goals.Length;
			if (!goalsComplete) {
				for (int i = 0; i < currentGoalLevel.goals.Length; i++) {
					if (currentGoalLevel.goals[i].complete)
						count++;
				}
			}
			return count;
		}
	}

	// Run start: goals not yet complete start again, with their stats counted from here.
	public void Init() {
		ScoreManager.trickPerformed -= TrickPerformed;
		ScoreManager.trickPerformed += TrickPerformed;
		ScoreManager.trickLanded -= TrickLanded;
		ScoreManager.trickLanded += TrickLanded;
		StopAllCoroutines();
		if (goalsComplete)
			return;
		Goal[] goals = currentGoalLevel.goals;
		for (int i = 0; i < goals.Length; i++) {
			goals[i].timer = 0f;
			if (!goals[i].complete)
				goals[i].ResetGoal();
		}
	}

	private bool feedGoals {
		get {
			return !goalsComplete && !Singleton<GameStateManager>.Instance.zenModeActive && !Singleton<TutorialManager>.Instance.tutorialActive;
		}
	}

	void Update() {
		if (GameStateManager.currentGameState != GameState.Gameplay || !feedGoals)
			return;
		Goal[] goals = currentGoalLevel.goals;
		// Stat and custom goals are polled; trick goals are fed by the score events.
		for (int i = 0; i < goals.Length; i++) {
			if (!goals[i].complete && (goals[i].type == Goal.Type.ValueReached || goals[i].customGoal != null))
				goals[i].UpdateValue();
		}
	}

	public void TrickPerformed(int index) {
		if (!feedGoals)
			return;
		Goal[] goals = currentGoalLevel.goals;
		for (int i = 0; i < goals.Length; i++) {
			if (!goals[i].complete && goals[i].type == Goal.Type.TrickPerformed)
				goals[i].TrickPerformed(index);
		}
	}

	public void TrickLanded(bool success, int multiplier, int score) {
		if (!feedGoals)
			return;
		Goal[] goals = currentGoalLevel.goals;
		for (int i = 0; i < goals.Length; i++) {
			if (!goals[i].complete && goals[i].type == Goal.Type.TrickPerformed) {
				goals[i].TrickLanded(success, multiplier, score);
				if (!success && goals[i].timeFrame == Goal.TimeFrame.Streak)
					goals[i].ResetGoal();
			}
		}
	}

	// Called on entering the level up state: a run that completed nothing counts as a failed attempt.
	public void UpdateFailedAttempts() {
		failedAttempts = updateRequired ? 0 : failedAttempts + 1;
	}

	public bool LevelUp() {
		if (goalsComplete || !Goal.GoalsComplete(currentGoalLevel.goals, false))
			return false;
		currentLevel++;
		failedAttempts = 0;
		ResetLevel();
		SaveProgressToStatProfile();
		return true;
	}

	// The Release list carries on from the level reached in the Press list.
	public void ChangeToReleaseList() {
		goalListType = GoalListType.Release;
		ResetLevel();
		SaveProgressToStatProfile();
	}

	void ResetLevel() {
		if (goalsComplete)
			return;
		Goal[] goals = currentGoalLevel.goals;
		for (int i = 0; i < goals.Length; i++) {
			goals[i].ResetGoal();
			goals[i].addedToLevel = false;
			goals[i].progressValue = 0;
		}
	}

	public IEnumerator SkipGoal(int goalIndex) {
		if (goalsComplete || currentGoalLevel.goals[goalIndex].complete)
			yield break;
		Goal goal = currentGoalLevel.goals[goalIndex];
		if (Singleton<StatsManager>.Instance.statsProfile.coins < goalSkipPrice) {
			Singleton<ShopManager>.Instance.StartCoroutine(Singleton<ShopManager>.Instance.WatchVideoForCoinsPrompt(ShopManager.PromptContext.LowFundsGoal, goalIndex));
			yield break;
		}
		Singleton<StatsManager>.Instance.statsProfile.coins -= goalSkipPrice;
		goal.complete = true;
		NoodleFlurryManager.Instance.LogGoalSkip(goal.name, goalSkipPrice);
		if (Singleton<SaveManager>.Instance.autoSaveLoad)
			Singleton<SaveManager>.Instance.SaveProfile();
		// The level up screen animates the skipped goal's star and levels up if it was the last one.
		GuiLevelUp levelUp = Singleton<GuiLevelUp>.Instance;
		if (levelUp != null && levelUp.gameObject.activeInHierarchy) {
			levelUp.StopCoroutine("AnimateCompletedGoals");
			levelUp.StartCoroutine("AnimateCompletedGoals");
		}
	}

	// A completed goal is saved as -1; otherwise only AllTime goals keep their progress between runs.
	public void SaveProgressToStatProfile() {
		StatProfileNew profile = Singleton<StatsManager>.Instance.statsProfile;
		profile.goalListType = (int)goalListType;
		profile.currentGoalLevel = currentLevel;
		int[] progress = new int[3];
		for (int i = 0; !goalsComplete && i < progress.Length && i < currentGoalLevel.goals.Length; i++) {
			Goal goal = currentGoalLevel.goals[i];
			progress[i] = goal.complete ? -1 : (goal.timeFrame == Goal.TimeFrame.AllTime ? goal.progressValue : 0);
		}
		profile.goal1Progress = progress[0];
		profile.goal2Progress = progress[1];
		profile.goal3Progress = progress[2];
	}

	public void LoadProgressFromStatProfile() {
		StatProfileNew profile = Singleton<StatsManager>.Instance.statsProfile;
		goalListType = (GoalListType)profile.goalListType;
		currentLevel = profile.currentGoalLevel;
		if (goalsComplete)
			return;
		int[] progress = {profile.goal1Progress, profile.goal2Progress, profile.goal3Progress};
		for (int i = 0; i < progress.Length && i < currentGoalLevel.goals.Length; i++) {
			Goal goal = currentGoalLevel.goals[i];
			goal.ResetGoal();
			goal.complete = progress[i] < 0;
			goal.addedToLevel = goal.complete;
			goal.progressValue = Mathf.Max(progress[i], 0);
		}
	}
}
