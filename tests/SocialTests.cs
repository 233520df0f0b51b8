using System.IO;
using Xunit;

public class SocialTests
{
    // A player past the tutorial on the title screen of a start on `data` (a new one when null).
    static GameRun Title(string data = null) => GameRun.PastTutorial(dataPath: data);

    static dynamic Profile(GameRun game) => game.Instance("StatsManager").statsProfile;

    // A run from `start` with two jumps, ridden until the crash; Next on the game over and level up screens ends it.
    // Returns the log.
    static string Run(GameRun game, string start)
    {
        string log = game.Do(start, "seconds 3", "tap", "seconds 2", "tap");
        for (int i = 0; i < 120 && game.State != "EndOfRun"; i++)
        {
            string screen = game.Screen();
            log += game.Do(screen.Contains("button: LevelUpNextButton") ? "click LevelUpNextButton" : screen.Contains("button: NextButton") ? "click NextButton" : "#", "seconds 1");
        }
        return log + game.Do("seconds 5");
    }

    // The coins collected in a run are saved when the app goes to the background and when it quits, and the next
    // start on the same data loads them.
    [Fact]
    public void ProfileSavedByOneStartIsLoadedByTheNext()
    {
        string data;
        int coins;
        using (var game = Title())
        {
            game.Do("click StartButton", "seconds 8", "pause on");
            coins = (int)Profile(game).coins;
            Assert.True(coins > 0);
            Assert.Equal(coins, (int)game.Type("UnityEngine.PlayerPrefs").GetMethod("GetInt", new[] { typeof(string), typeof(int) }).Invoke(null, new object[] { "Save.StatProfile.coins", 0 }));
            game.Do("pause off", "quit");
            data = game.DataPath;
        }
        using var next = Title(data);
        Assert.Equal(coins, (int)Profile(next).coins);
        Assert.Equal(1, (int)Profile(next).tutorialComplete);
    }

    // Signed out, the end of a run reports nothing; play again asks for consent, and once signed in the next run's
    // distance goes to the best distance leaderboard, which the menu's scores page then lists.
    [Fact]
    public void RunDistanceIsReportedOnceSignedInAndNotBefore()
    {
        using var game = Title();
        Assert.DoesNotContain("LEADERBOARD_ID_BEST_DISTANCE", Run(game, "click StartButton"));
        game.Do("click PlayAgainButton", "seconds 2");
        Assert.Contains("label: Sign in to save your progress and compare scores?", game.Screen());
        Assert.Contains("Got 17 achievements", game.Do("click ConfirmButton", "frames 2"));
        Assert.Equal(1, (int)Profile(game).useGameCenter);
        // The end of the run adds its distance to the profile's as it reports it (the rider may still slide on after).
        int before = (int)Profile(game).metersTravelled;
        string log = Run(game, "seconds 1");
        int meters = (int)Profile(game).metersTravelled - before;
        Assert.Contains($"Social: score {meters} on LEADERBOARD_ID_BEST_DISTANCE", log);
        game.Do("click HomeButton", "seconds 4", "click MenuButton", "seconds 2", "click 3 Scores", "seconds 2");
        Assert.Contains("label: 1. local", game.Screen());
    }
}
