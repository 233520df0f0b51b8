using System;
using System.IO;
using Xunit;

public class DeviceTests
{
    // A new player's start with `variant`, a start switch, set to 1 for this start only; on the title screen.
    static GameRun Title(string variant)
    {
        GameRun game;
        Environment.SetEnvironmentVariable(variant, "1");
        try { game = new GameRun(); }
        finally { Environment.SetEnvironmentVariable(variant, null); }
        game.Do("seconds 3", "tap", "seconds 2");
        return game;
    }

    // With a pad the D-pad moves the focus from the start button to the menu button, Action1 opens the menu, the
    // D-pad turns its pages and the back button returns to the title; there Action1 starts a run and then jumps.
    [Fact]
    public void PadMovesThroughTheTitleAndMenuAndAction1StartsARunAndJumps()
    {
        using var game = GameRun.PastTutorial();
        game.Do("pad DPadLeft", "frames 2");
        Assert.Contains("button: MenuButton (focused)", game.Screen());
        game.Do("pad Action1", "frames 40");
        Assert.Equal("Menu", game.State);
        Assert.Contains("button: 2 Stats (focused)", game.Screen());
        game.Do("pad DPadRight", "frames 40");
        Assert.Contains("button: 3 Scores (focused)", game.Screen());
        game.Do("pad Command", "frames 40");
        Assert.Equal("TitleScreen", game.State);
        Assert.Contains("button: StartButton (focused)", game.Screen());
        game.Do("pad Action1", "seconds 4");
        Assert.Equal("Gameplay", game.State);
        game.Do("pad Action1", "frames 2");
        Assert.Equal("jumping", game.Instance("Player").currentPlayerState.ToString());
    }

    // A pad-only player's end of run opens on "play again"; the D-pad reaches the workshop, where it moves between the
    // products and "free coins" and a product too dear is refused, and back returns; then "home", whose Action1 leaves
    // for the title past the sign-in prompt ("not now", then "OK"); the cross-promotion at game over is dismissed first.
    [Fact]
    public void PadLeavesTheEndOfRun()
    {
        using var game = GameRun.PastTutorial();
        game.Do("pad Action1");
        game.Until(() => game.State == "GameOver", 60, 60);
        game.Do("seconds 1", "dismiss");
        for (int i = 0; i < 5 && game.State != "EndOfRun"; i++) game.Do("pad Action1", "seconds 2");
        game.Do("seconds 3");
        Assert.Contains("button: PlayAgainButton (focused)", game.Screen());
        game.Do("pad DPadDown", "frames 2", "pad Action1", "seconds 1", "pad DPadDown", "frames 2", "pad Action1", "seconds 1");
        Assert.Equal("StoreEnd", game.State);
        Assert.Contains("label: Not enough coins. Watch a video for coins?", game.Screen());
        game.Do("pad Action1", "seconds 1", "pad DPadUp", "frames 2", "pad DPadUp", "frames 2");
        Assert.Contains("button: WatchVideoButton (focused)", game.Screen());
        game.Do("pad Action2", "seconds 1");
        Assert.Equal("EndOfRun", game.State);
        game.Do("pad DPadRight", "frames 2", "pad Action1", "seconds 3", "pad Action1", "seconds 1", "pad Action1", "seconds 3");
        Assert.Equal("TitleScreen", game.State);
        Assert.Contains("button: StartButton (focused)", game.Screen());
    }

    // The hidden debug button opens the debug menu; its "Show Device FPS" and "Disable Game Over" switches stay on
    // after "x" closes it, and the overlay then shows the device and its frame rate.
    [Fact]
    public void DebugMenuTurnsOnTheFpsOverlayAndTurnsGameOverOff()
    {
        using var game = GameRun.PastTutorial();
        game.Do("click DebugButton", "frames 40");
        Assert.Equal("Debug", game.State);
        game.Do("click >", "frames 1", "click >", "frames 1", "click >", "frames 1", "click >", "frames 1");
        Assert.Contains("imgui label: <color=black><size=35>Debug Settings</size></color>", game.Do("frames 1", "screen"));
        game.Do("click Show Device FPS", "frames 1", "click Disable Game Over", "frames 1", "click x", "seconds 2");
        Assert.Equal("TitleScreen", game.State);
        Assert.Contains("imgui label: Headless Android device 60 fps", game.Screen());
        Assert.True((bool)game.Instance("DebugManager").disableGameOver);
    }

    // Holding r records a frame a frame, each recording into the cleared folder, and o takes a screenshot; the PNGs
    // land in the device's data folder.
    [Fact]
    public void CaptureKeysWriteFrames()
    {
        using var game = GameRun.PastTutorial();
        game.Do("keydown r", "frames 6", "keyup r", "frames 1", "keydown r", "frames 2", "keyup r", "frames 1", "key o", "frames 1");
        Assert.Equal(2, Directory.GetFiles(Path.Combine(game.DataPath, "CaptureOutput"), "shot*.png").Length);
        Assert.Single(Directory.GetFiles(Path.Combine(game.DataPath, "ScreenshotMovieOutput", "Screenshots"), "shot *.png"));
    }

    // The trailer start plays its scripted events in the Capture state (the intro does not take over) and records their
    // two game seconds at 30 frames a second.
    [Fact]
    public void TrailerPlaysInTheCaptureStateAndRecords()
    {
        using var game = Title("GAME_TRAILER");
        Assert.Equal("Capture", game.State);
        Assert.Contains("Not permitted to transition from Capture to Intro", game.Log);
        Assert.InRange(Directory.GetFiles(Path.Combine(game.DataPath, "CaptureOutput"), "shot*.png").Length, 60, 70);
        Assert.Equal(2, (int)game.Instance("LightingManager").currentWeatherIndex);
    }

    // The demo start plays the demo profile (past the tutorial, with coins) and saves nothing: after a finished run
    // and quit, no profile is stored.
    [Fact]
    public void DemoRunSavesNothing()
    {
        using var game = Title("GAME_DEMO");
        Assert.Equal(12240, (int)game.Profile.coins);
        game.Do("click Box", "seconds 1", "click StartButton");
        game.ToEndOfRun();
        game.Do("quit");
        Assert.DoesNotContain("Save.StatProfile", File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json")));
    }
}
