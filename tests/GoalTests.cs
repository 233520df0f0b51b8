using System.Text;
using Xunit;

public class GoalTests
{
    // A player past the tutorial, with the given extra profile ints, on the title screen.
    static GameRun Title(string profile = "") => GameRun.PastTutorial(profile);

    static dynamic Goal(GameRun game, int i) => game.Instance("GoalManager").currentGoalLevel.goals[i];

    // A run from the start button with `taps` jumps, ridden into a rock, then past game over and the cross-promotion
    // shown there; returns the log, with the screens seen every half second of the run.
    static string Run(GameRun game, int taps)
    {
        var seen = new StringBuilder();
        game.Do("click StartButton");
        for (int i = 0; i < 6; i++) seen.Append(game.Do("frames 30", "screen"));
        for (int i = 0; i < taps; i++) seen.Append(game.Do("tap", "seconds 1", "screen"));
        for (int i = 0; i < 120 && game.State != "GameOver"; i++) seen.Append(game.Do("frames 30", "screen"));
        return seen.Append(game.Do("seconds 1", "dismiss", "seconds 2", "click NextButton", "seconds 2")).ToString();
    }

    // The first level's goals (50 m, two jumps, five coins) are met in a plain run, each shown as it is met; the
    // level up screen ticks them off, unlocks Maya (an achievement for a signed-in player), shows level 2 and its goals;
    // the new level is saved.
    [Fact]
    public void CompletingTheLevelsGoalsInARunLevelsUpAndSavesIt()
    {
        using var game = Title(",\"Save.StatProfile.useGameCenter\":1");
        string run = Run(game, 2);
        Assert.Contains("label:      Collect 5 coins in one run", run);
        Assert.Contains("label:      Jump 2 times in one run", run);
        Assert.Contains("label:      Travel 50 m in one run", run);
        string goals = game.Screen();
        Assert.Equal("LevelUp", game.State);
        Assert.Contains("label: Level 1", goals);
        Assert.Equal(3, goals.Split("label: Done").Length - 1);
        game.Do("seconds 2");
        Assert.Contains("label: New character unlocked! Meet her:", game.Screen());
        Assert.Contains("Social: achievement YOUR_ACHIEVEMENT_ID_01 at 100%", game.Log);
        game.Do("click LevelUpNextButton", "seconds 2");
        string level = game.Screen();
        Assert.Contains("label: Level 2", level);
        Assert.DoesNotContain("label: New character unlocked! Meet her:", level);
        Assert.Contains("label: Land a backflip", level);
        game.Do("click LevelUpNextButton", "seconds 1");
        Assert.Equal("EndOfRun", game.State);
        game.Do("quit");
        Assert.Equal(1, game.Saved("currentGoalLevel", true));
    }

    // Runs without a jump, each from the title: the first completes the distance and coins goals and offers no skip;
    // after three more that complete nothing, the open jump goal's skip button shows. With fewer coins than the price
    // it offers a video for coins and leaves the coins and the goal as they were; with the video's coins the skip takes
    // the price and completes the goal, whose row shows done with no skip button, and the level is up.
    [Fact]
    public void SkipIsOfferedAfterFailedRunsAndPaysWithEnoughCoins()
    {
        using var game = Title(",\"Save.StatProfile.coins\":600,\"Save.StatProfile.useGameCenter\":1");
        Run(game, 0);
        Assert.DoesNotContain("button: SkipGoal", game.Screen());
        for (int i = 0; i < 3; i++)
        {
            if (game.State == "LevelUp") game.Do("seconds 2", "click LevelUpNextButton", "seconds 2");
            game.Do("click HomeButton", "seconds 3");
            Run(game, 0);
        }
        string skips = game.Screen();
        Assert.Contains("button: SkipGoal2", skips);
        Assert.DoesNotContain("button: SkipGoal1", skips);
        dynamic profile = game.Profile;
        int coins = profile.coins;
        Assert.InRange(coins, 500, 999);
        game.Do("click SkipGoal2", "seconds 1");
        Assert.Contains("label: Not enough coins to skip. Watch a video for coins?", game.Screen());
        Assert.Equal(coins, (int)profile.coins);
        Assert.False((bool)Goal(game, 1).complete);
        game.Do("click ConfirmButton", "seconds 1", "click DismissButton", "seconds 1", "click SkipGoal2", "seconds 3");
        Assert.Equal(coins + 500 - 1000, (int)profile.coins);
        Assert.Equal(1, (int)game.Instance("GoalManager").currentLevel);
        Assert.Contains("label: New character unlocked! Meet her:", game.Screen());
        Assert.DoesNotContain("button: SkipGoal2", game.Screen());
    }

    // Level 3's distance goal counts across runs: its progress, saved at the end of a run, is what the next start shows
    // and counts on from. A goal completed in an earlier session stays complete and shown: a run that adds nothing
    // goes on to the end of run.
    [Fact]
    public void GoalProgressSavedToTheProfileIsLoadedBackByTheNextStart()
    {
        using var game = Title(",\"Save.StatProfile.currentGoalLevel\":2,\"Save.StatProfile.goal2Progress\":-1,\"Save.StatProfile.goal3Progress\":100");
        Run(game, 0);
        Assert.Equal("EndOfRun", game.State);
        game.Do("quit");
        int saved = game.Saved("goal3Progress", true);
        Assert.True(saved > 100);
        Assert.Equal(-1, game.Saved("goal2Progress", true));
        using var again = new GameRun(game.DataPath);
        again.Do("seconds 3", "tap", "seconds 2", "click MenuButton", "seconds 1", "click 1 Goals", "seconds 1");
        string page = again.Screen();
        Assert.Contains("label: Level 3", page);
        Assert.Contains($"label: Travel 2000 m in total ({saved * 100 / 2000}%)", page);
        Assert.True((bool)Goal(again, 1).complete);
        again.Do("key Escape", "seconds 1", "click StartButton", "frames 30");
        Assert.Equal(saved, (int)Goal(again, 2).progressValue);
    }
}
