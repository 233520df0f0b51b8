using System;
using System.IO;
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

    // Runs `step` frames at a time until `done`, at most `seconds`.
    static void Until(GameRun game, Func<bool> done, int seconds, int step = 1)
    {
        for (int f = 0; f < seconds * 60 && !done(); f += step) game.Do("frames " + step);
        Assert.True(done());
    }

    // A language button fades, relabels the localised labels from its column, rebuilds the stats page in its number
    // format, and the choice is applied again after a restart.
    [Fact]
    public void ChosenLanguageRelabelsTheLabelsAndIsKeptAcrossARestart()
    {
        string data;
        using (var game = Settings())
        {
            Assert.Contains("label: Reset progress", game.Screen());
            game.Do("click 02 German", "seconds 1");
            string screen = game.Screen();
            Assert.Contains("label: Fortschritt zurücksetzen", screen);
            Assert.Contains("label: Einstellungen", screen);
            Assert.DoesNotContain("label: Reset progress", screen);
            game.Do("click 2 Stats", "seconds 1");
            Assert.Contains("label: Zurückgelegte Strecke\nlabel: 12.345m", game.Screen());
            game.Do("quit");
            data = game.DataPath;
        }
        using (var again = Settings(data))
        {
            Assert.Contains("label: Fortschritt zurücksetzen", again.Screen());
            Assert.Equal("German", (string)again.Static("Localization", "language"));
        }
    }

    // Reset progress asks to confirm, then for the four icons in their numbered order: a wrong order keeps the
    // progress, the right one (icons 1 to 4 sit on buttons 2, 4, 3 and 1) clears the saved profile and the cloud copy.
    [Fact]
    public void ResetProgressClearsTheProgressOnlyAfterTheIconsInOrder()
    {
        using var game = Settings();
        dynamic stats = game.Instance("StatsManager");
        game.Instance("SaveManager").SaveProfile(true);
        Assert.NotNull(game.Static("NoodlePlayGamesCloudSave", "saved"));
        game.Do("click ResetProgressButton", "seconds 1", "click ConfirmButton", "seconds 1",
            "click VerifyButton1", "click VerifyButton2", "click VerifyButton3", "click VerifyButton4", "seconds 1");
        Assert.Contains("label: Tap the icons in order to confirm.", game.Screen());
        Assert.Equal(250, (int)stats.statsProfile.coins);
        game.Do("click VerifyButton2", "click VerifyButton4", "click VerifyButton3", "click VerifyButton1", "seconds 1");
        Assert.Contains("label: Your progress was reset.", game.Screen());
        Assert.Equal(0, (int)stats.statsProfile.coins);
        Assert.Null(game.Static("NoodlePlayGamesCloudSave", "saved"));
        game.Do("click DismissButton", "seconds 2", "quit");
        string prefs = File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json"));
        Assert.Contains("\"Save.StatProfile.coins\": 0", prefs);
        Assert.Contains("\"Save.StatProfile.tutorialComplete\": 0", prefs);
    }

    // A new player's first run is the tutorial: each lesson's popup, tapped, makes the rider jump, over the chasm and
    // then, held, into a backflip; finishing it is saved, and the next start offers the menu and runs no tutorial.
    [Fact]
    public void CompletingTheTutorialIsSaved()
    {
        string data;
        using (var game = new GameRun())
        {
            dynamic tutorial = game.Instance("TutorialManager"), player = game.Instance("Player"), score = game.Instance("ScoreManager");
            game.Do("seconds 16", "click StartButton");
            Assert.True((bool)tutorial.tutorialActive);
            foreach (string lesson in new[] { "Tap to jump over the chasm", "Tap and hold to backflip" })
            {
                Until(game, () => game.Screen().Contains("label: " + lesson), 20, 10);
                game.Do("seconds 1", "click Box");
            }
            game.Do("frames 6", "press");
            Until(game, () => score.currentTrickPoints > 0, 3);
            Until(game, () => Math.Abs(((player.playerAngle - player.colliderBelow.angle) % 360 + 540) % 360 - 180) < 20, 2);
            game.Do("release");
            Until(game, () => !tutorial.tutorialActive, 10);
            Assert.True((bool)tutorial.tutorialComplete);
            game.Do("quit");
            data = game.DataPath;
        }
        Assert.Contains("\"Save.StatProfile.tutorialComplete\": 1", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        using (var again = new GameRun(data))
        {
            again.Do("seconds 3", "tap", "seconds 2");
            Assert.Contains("button: MenuButton", again.Screen());
            again.Do("click StartButton", "seconds 3");
            Assert.False((bool)again.Instance("TutorialManager").tutorialActive);
        }
    }
}
