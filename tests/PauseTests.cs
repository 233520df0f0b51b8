using System.IO;
using Xunit;

public class PauseTests
{
    // A player past the tutorial, on the title screen.
    static GameRun Title() => GameRun.PastTutorial();

    static GameRun Paused()
    {
        var game = Title();
        game.Do("click StartButton", "seconds 4", "click PauseButton", "seconds 1");
        return game;
    }

    static float TimeScale(GameRun game) => (float)game.Static("UnityEngine.Time", "timeScale");

    // The pause button stops time and shows the pause menu; resume counts down 3-2-1 on stopped time, then time
    // runs again. The back key and the app going to the background pause too.
    [Fact]
    public void PauseStopsTimeAndResumeRestartsItAfterTheCountdown()
    {
        using var game = Paused();
        Assert.Equal("Pause", game.State);
        Assert.Equal(0f, TimeScale(game));
        Assert.Contains("button: ResumeButton", game.Screen());
        game.Do("click ResumeButton", "frames 40");
        Assert.Equal("Gameplay", game.State);
        Assert.Equal(0f, TimeScale(game));
        Assert.Contains("label: 2", game.Screen());
        game.Do("seconds 2");
        Assert.Equal(1f, TimeScale(game));
        game.Do("key Escape", "frames 2");
        Assert.Equal("Pause", game.State);
        game.Do("key Escape", "seconds 3", "pause on", "frames 2");
        Assert.Equal("Pause", game.State);
        Assert.Equal(0f, TimeScale(game));
    }

    // After a standard game over the cross-promotion creative shows: time stops and the sound pauses until the next
    // tap dismisses it; then the music plays on.
    [Fact]
    public void CreativeAfterGameOverPausesTheGameUntilDismissed()
    {
        using var game = Title();
        game.Do("click StartButton");
        game.Until(() => game.State == "GameOver", 60, 60);
        Assert.Contains("creative: a cross-promotion", game.Screen());
        Assert.Equal(0f, TimeScale(game));
        Assert.True((bool)game.Instance("AudioManager").soundPaused);
        game.Do("tap", "frames 2");
        Assert.Equal(1f, TimeScale(game));
        Assert.False((bool)game.Instance("AudioManager").soundPaused);
        Assert.False((bool)game.Type("AudioController").GetMethod("IsMusicPaused").Invoke(null, null));
    }

    // Home from pause, before any goal has changed, drops the run and goes back to the title.
    [Fact]
    public void HomeFromPauseReturnsToTheTitle()
    {
        using var game = Paused();
        game.Do("click HomeButton", "seconds 3");
        Assert.Equal("TitleScreen", game.State);
        Assert.Equal(1f, TimeScale(game));
        Assert.Contains("button: StartButton", game.Screen());
    }

    // In zen mode the rider rides into a rock and stops, with no game over and no stat counted; a tap and the rider
    // goes on.
    [Fact]
    public void ZenModeCrashGivesNoGameOver()
    {
        using var game = Title();
        game.Do("drag Drag Panel -700 0", "frames 30", "click ZenStartButton", "frames 10", "click ZenStartButton", "seconds 3");
        for (int i = 0; i < 30 && game.Instance("Player").currentPlayerState.ToString() != "sitting"; i++) game.Do("seconds 1");
        Assert.True((bool)game.Instance("GameStateManager").zenModeActive);
        Assert.Equal("sitting", game.Instance("Player").currentPlayerState.ToString());
        game.Do("seconds 2");
        Assert.Equal("Gameplay", game.State);
        Assert.Equal(0, (int)game.Profile.rocksHit);
        float x = (float)game.Instance("Player").thisTrans.position.x;
        game.Do("tap", "seconds 2");
        Assert.True((float)game.Instance("Player").thisTrans.position.x > x + 20);
    }

    // A swipe to the left on the title turns on zen mode, whose pause button opens photo mode; there a one-finger drag
    // pans the camera, two fingers spread apart zoom it in, and the photo taken is written to the device's storage
    // folder and shared from there.
    [Fact]
    public void TitleSwipeTurnsOnZenModeWhosePhotoModePansZoomsAndSharesThePhoto()
    {
        File.Delete("/mnt/sdcard/altophoto.png");
        using var game = Title();
        Assert.False((bool)game.Instance("GameStateManager").zenModeActive);
        game.Do("drag Drag Panel -700 0", "frames 30");
        Assert.True((bool)game.Instance("GameStateManager").zenModeActive);
        game.Do("click ZenStartButton", "frames 10", "click ZenStartButton", "seconds 5", "click PauseButton", "frames 40");
        Assert.Equal("PhotoMode", game.State);
        float x = (float)game.Instance("CameraScript").transform.position.x, fov = (float)game.Static("UnityEngine.Camera", "main").fieldOfView;
        game.Do("press 640 360", "frames 2", "press 400 360", "frames 2", "release", "frames 30");
        Assert.True((float)game.Instance("CameraScript").transform.position.x > x + 1);
        game.Do("pinch 1.5", "frames 10");
        Assert.True((float)game.Static("UnityEngine.Camera", "main").fieldOfView < fov - 1);
        game.Do("click TakePhotoButton", "frames 60");
        Assert.Contains("[Etcetera] share /mnt/sdcard/altophoto.png", game.Do("click ShareButton", "frames 30"));
        Assert.True(File.Exists("/mnt/sdcard/altophoto.png"));
    }

    // The menu opens on the stats page; a page title turns to its page, a bumper to the one before, a credit
    // opens its link, and the back key returns to the title.
    [Fact]
    public void MenuPagesTurnByTitleAndBumperAndBackReturnsToTheTitle()
    {
        using var game = Title();
        game.Do("click MenuButton", "frames 40");
        Assert.Contains("label: Flips landed", game.Screen());
        game.Do("click 5 Credits", "frames 60");
        string credits = game.Screen();
        Assert.Contains("button: Credit 0: Music", credits);
        Assert.DoesNotContain("label: Flips landed", credits);
        Assert.Contains("OpenURL: https://example.com/music", game.Do("click Credit 0: Music", "frames 1"));
        game.Do("pad LeftBumper", "frames 60", "pad LeftBumper", "frames 60");
        Assert.Contains("label: Sign in to see scores", game.Screen());
        game.Do("key Escape", "frames 40");
        Assert.Equal("TitleScreen", game.State);
    }
}
