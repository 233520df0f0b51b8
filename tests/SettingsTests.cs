using System;
using Xunit;

public class SettingsTests
{
    // A player past the tutorial with 250 coins and 12345 m travelled, on the settings page of the menu; `data` starts
    // again on saved data.
    static GameRun Settings(string data = null)
    {
        var game = GameRun.PastTutorial(",\"Save.StatProfile.coins\":250,\"Save.StatProfile.metersTravelled\":12345", data);
        game.Do("click MenuButton", "seconds 2", "click 4 Settings", "seconds 1");
        return game;
    }

    // A language button fades, relabels the localised labels from its column, rebuilds the stats page in its number
    // format, and the choice is applied again after a restart.
    [Fact]
    public void ChosenLanguageRelabelsTheLabelsAndIsKeptAcrossARestart()
    {
        using var game = Settings();
        Assert.Contains("label: Reset progress", game.Screen());
        game.Do("click 02 German", "seconds 1");
        string screen = game.Screen();
        Assert.Contains("label: Fortschritt zurücksetzen", screen);
        Assert.Contains("label: Einstellungen", screen);
        Assert.DoesNotContain("label: Reset progress", screen);
        game.Do("click 2 Stats", "seconds 1");
        Assert.Contains("label: Zurückgelegte Strecke\nlabel: 12.345m", game.Screen());
        game.Do("quit");
        using var again = Settings(game.DataPath);
        Assert.Contains("label: Fortschritt zurücksetzen", again.Screen());
        Assert.Equal("German", (string)again.Static("Localization", "language"));
    }

    // Reset progress asks to confirm, then for the four icons in their numbered order: a wrong order keeps the
    // progress, the right one (icons 1 to 4 sit on buttons 2, 4, 3 and 1) clears the saved profile and the cloud copy.
    [Fact]
    public void ResetProgressClearsTheProgressOnlyAfterTheIconsInOrder()
    {
        using var game = Settings();
        game.Instance("SaveManager").SaveProfile(true);
        Assert.NotNull(game.Static("NoodlePlayGamesCloudSave", "saved"));
        game.Do("click ResetProgressButton", "seconds 1", "click ConfirmButton", "seconds 1",
            "click VerifyButton1", "click VerifyButton2", "click VerifyButton3", "click VerifyButton4", "seconds 1");
        Assert.Contains("label: Tap the icons in order to confirm.", game.Screen());
        Assert.Equal(250, (int)game.Profile.coins);
        game.Do("click VerifyButton2", "click VerifyButton4", "click VerifyButton3", "click VerifyButton1", "seconds 1");
        Assert.Contains("label: Your progress was reset.", game.Screen());
        Assert.Equal(0, (int)game.Profile.coins);
        Assert.Null(game.Static("NoodlePlayGamesCloudSave", "saved"));
        game.Do("click DismissButton", "seconds 2", "quit");
        Assert.Equal(0, game.Saved("coins", true));
        Assert.Equal(0, game.Saved("tutorialComplete", true));
    }

    // A new player's first run is the tutorial: each lesson's popup, tapped, makes the rider jump, over the chasm and
    // then, held, into a backflip; finishing it is saved, and the next start offers the menu and runs no tutorial.
    [Fact]
    public void CompletingTheTutorialIsSaved()
    {
        using var game = new GameRun();
        dynamic tutorial = game.Instance("TutorialManager"), player = game.Instance("Player"), score = game.Instance("ScoreManager");
        game.Do("seconds 16", "click StartButton");
        Assert.True((bool)tutorial.tutorialActive);
        foreach (string lesson in new[] { "Tap to jump over the chasm", "Tap and hold to backflip" })
        {
            game.Until(() => game.Screen().Contains("label: " + lesson), 20, 10);
            game.Do("seconds 1", "click Box");
        }
        game.Do("frames 6", "press");
        game.Until(() => score.currentTrickPoints > 0, 3);
        game.Until(() => Math.Abs(((player.playerAngle - player.colliderBelow.angle) % 360 + 540) % 360 - 180) < 20, 2);
        game.Do("release");
        game.Until(() => !tutorial.tutorialActive, 10);
        Assert.True((bool)tutorial.tutorialComplete);
        game.Do("quit");
        Assert.Equal(1, game.Saved("tutorialComplete", true));
        using var again = new GameRun(game.DataPath);
        again.Do("seconds 3", "tap", "seconds 2");
        Assert.Contains("button: MenuButton", again.Screen());
        again.Do("click StartButton", "seconds 3");
        Assert.False((bool)again.Instance("TutorialManager").tutorialActive);
    }
}
