using System;
using System.Collections.Generic;
using UnityEngine;

// Goals: three levels of three goals (stat, trick and custom goals; the custom ones are objects under the goal
// manager), the goal list shown at a run's start and the level up screen with its goal list and skip buttons.
public static partial class GameScene
{
	// The first level is met by a plain run; a goal's key is also its name and its localisation key.
	static void BuildGoals(GameObject g)
	{
		var t = g.transform;
		var levels = Arr(
			Level(StatGoal("goal_distance", StatValue.Type.Distance, 50), StatGoal("goal_jumps", StatValue.Type.Jumps, 2), StatGoal("goal_coins", StatValue.Type.Coins, 5)),
			Level(TrickGoal("goal_backflip", "backflip"), Custom<GoalBestDistance>("goal_best_distance", t),
				Custom<GoalMultipleStats>("goal_jumps_coins", t, c => { c.statA.type = StatValue.Type.Jumps; c.statB.type = StatValue.Type.Coins; c.targetValue = 10; })),
			Level(Custom<GoalBackflipOverRock>("goal_backflip_rock", t), Custom<GoalIceRockSmash>("goal_ice_smash", t, c => c.targetValue = 1),
				StatGoal("goal_total_distance", StatValue.Type.Distance, 2000, Goal.TimeFrame.AllTime)));
		Add<GoalManager>(g, m => m.pressGoalLevels = m.releaseGoalLevels = levels);
	}

	static GoalLevel Level(params Goal[] goals) { return new GoalLevel { goals = goals }; }

	static Goal StatGoal(string key, StatValue.Type stat, int target, Goal.TimeFrame frame = Goal.TimeFrame.Run)
	{
		return new Goal { name = key, localisedFlag = key, type = Goal.Type.ValueReached, timeFrame = frame, stat = new StatValue { type = stat }, targetValue = target };
	}

	static Goal TrickGoal(string key, string trick)
	{
		return new Goal { name = key, localisedFlag = key, type = Goal.Type.TrickPerformed, trickIndices = Arr(Trick(trick)) };
	}

	static Goal Custom<T>(string key, Transform parent, Action<T> set = null) where T : CustomGoal
	{
		return new Goal { name = key, localisedFlag = key, type = Goal.Type.Custom, customGoal = Make(key, parent, set) };
	}

	// Three goal rows (a completed one shows "Done"; on the level up screen each row has a skip button, shown when skips
	// are offered), the level label and a star per goal.
	static GoalList BuildGoalList(string name, Transform parent, bool skip)
	{
		var list = Make<GoalList>(name, parent);
		list.level.label = Make<UILabel>("Level", list.transform);
		list.stars = new UIElement[3];
		for (int i = 0; i < 3; i++)
		{
			var row = Make<UIRow>("Goal " + (i + 1), list.transform, r => { r.obj = r.gameObject; r.trans = r.transform; });
			row.label = Make<UILabel>("Label", row.transform);
			row.animations = Animations(row.gameObject, "Complete", "Show Skip Button");
			var complete = Opacity(Label("Done", row.transform, "goal_done"));
			int goal = i;
			if (skip)
			{
				var button = Add<GuiSkipGoalButton>(Button("SkipGoal" + (i + 1), row.transform, "goal_skip"), b => b.goalToSkip = goal).GetComponent<UISprite>();
				row.animations.guiAnimations[1].animationComponents = Opacity(button);
				// "Complete" also hides the skip button: a goal skipped on the level up screen shows as a completed one.
				complete = Arr(complete[0], Opacity(button, 0, 0)[0]);
			}
			row.animations.guiAnimations[0].animationComponents = complete;
			list.goals.rows.Add(row);
			var star = Make<UISprite>("Star " + (i + 1), list.transform);
			list.stars[i] = new UIElement { obj = star.gameObject, trans = star.transform, sprite = star, animation = Animations(star.gameObject, "Complete") };
		}
		return list;
	}

	// After a run: the goals completed in it, then the character that the new level unlocks (faded in, and out when
	// chosen), then the new level with the levels left to the next character.
	static void BuildLevelUp(GameObject s)
	{
		var u = Add<GuiLevelUp>(Screens(s, GameState.LevelUp));
		u.goalList = BuildGoalList("Goal List", s.transform, true);
		var unlock = Make<UIWidget>("Character Unlock", s.transform);
		u.characterChange = new UIElement { obj = unlock.gameObject, label = Make<UILabel>("Name", unlock.transform), sprite = Make<UISprite>("Portrait", unlock.transform) };
		u.characterChangeMessageLabel = Make<UILabel>("Message", unlock.transform);
		u.characterDescriptionLabel = Make<UILabel>("Description", unlock.transform);
		Button("SelectCharacterButton", unlock.transform, "levelup_select").GetComponent<UIButton>().onClick.Add(Call(u, "SelectPlayer"));
		var next = Make<UISprite>("Next Character", s.transform);
		u.nextCharacter = new UIElement { sprite = next, label = Make<UILabel>("Levels Remaining", next.transform) };
		u.nextCharacterWidget = next;
		u.nextCharacterIcon = Go("Character Icon", next.transform);
		u.endGameIcon = Go("End Icon", next.transform);
		var button = Button("LevelUpNextButton", s.transform, "gameover_next").GetComponent<UIButton>();
		button.onClick.Add(Call(u, "NextButtonPressed"));
		u.nextButton = new UIElement { obj = button.gameObject, button = button };
		u.guiScreen = s.GetComponent<GuiScreen>();
		u.guiScreen.animationSequences = Arr(Sequence("Show New Level", u.goalList.gameObject, 0.5f, Opacity(next)),
			Sequence("Character Unlock", unlock.gameObject, 0.3f, Opacity(unlock)), Sequence("Hide Character Unlock", unlock.gameObject, 0.3f, Opacity(unlock, 1, 0)));
		Defaults(u.guiScreen, new HashSet<Type>());
	}

	static GuiAnimationSequence Sequence(string name, GameObject obj, float duration, GuiAnimationComponent[] components)
	{
		return new GuiAnimationSequence { name = name, animations = Arr(new GuiAnimation { obj = obj, animationDuration = duration, animationComponents = components }) };
	}
}
