using System.Text.RegularExpressions;
using Xunit;

public class SocialTests
{
    // A player past the tutorial on the title screen.
    static GameRun Title() => GameRun.PastTutorial();


    // A run from `start` with two jumps, ridden to the end of run. Returns the log.
    static string Run(GameRun game, string start) => game.Do(start, "seconds 3", "tap", "seconds 2", "tap") + game.ToEndOfRun() + game.Do("seconds 5");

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
        Assert.Equal(1, (int)game.Profile.useGameCenter);
        string log = Run(game, "seconds 1");
        // The run's distance as the end of run logged it (the count goes on while the rider slides to a stop).
        string meters = Regex.Match(log, @"RunCompleted \{distance=(\d+)\}").Groups[1].Value;
        Assert.Contains($"Social: score {meters} on LEADERBOARD_ID_BEST_DISTANCE", log);
        game.Do("click HomeButton", "seconds 4", "click MenuButton", "seconds 2", "click 3 Scores", "seconds 2");
        Assert.Contains("label: 1. local", game.Screen());
    }

    // The back key answers the consent dialog as "Not now": the notice follows, its OK goes home, and the title's
    // back key then asks to exit.
    [Fact]
    public void BackKeyOnTheConsentDialogDeclinesIt()
    {
        using var game = Title();
        Run(game, "click StartButton");
        game.Do("click HomeButton", "seconds 2");
        Assert.Contains("label: Sign in to save your progress and compare scores?", game.Screen());
        game.Do("pad Action2", "seconds 2");
        Assert.Contains("label: You can sign in later from the menu.", game.Screen());
        Assert.Equal(-1, (int)game.Profile.useGameCenter);
        game.Do("click DismissButton", "seconds 5");
        Assert.Equal("TitleScreen", game.State);
        game.Do("key Escape", "frames 3");
        Assert.Contains("button: ConfirmButton", game.Screen());
    }
}
