using UnityEngine;

// Google Play Games and cross-promotion: the achievements AchievementManager checks while signed in (their ids are the
// local names it maps to the service's ids) and the "More games" button.
public static partial class GameScene
{
	static void AchievementData(AchievementManager m)
	{
		m.achievementConditions = Arr(
			Achievement("playerTime3days", StatValue.Type.Time, 3 * 24 * 60 * 60),
			Achievement("goals10", StatValue.Type.GoalsCompleted, 10));
	}

	static Achievement Achievement(string id, StatValue.Type stat, int target)
	{
		return new Achievement { id = id, name = id, type = Goal.Type.ValueReached, stat = new StatValue { scope = StatValue.Scope.AllTime, type = stat }, targetValue = target };
	}

	static void MoreGamesButton(Transform parent)
	{
		Add<NoodleMoreGamesButton>(Button("MoreGamesButton", parent, "title_more_games"));
	}
}
