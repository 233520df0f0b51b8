using Xunit;

public class StartTests
{
    // No graphics level lists the device's iOS generation, so the start takes the one that lists its platform, Android.
    [Fact]
    public void StartTakesTheGraphicsLevelOfTheDevice()
    {
        using var game = new GameRun();
        game.Do("frames 1");
        Assert.Equal("Low", (string)game.Instance("GraphicsManager").currentGraphicsSettings.description);
    }
}

public class TitleTests
{
    // The intro plays and the title screen shows its start button.
    [Fact]
    public void StartReachesTheTitleScreen()
    {
        using var game = new GameRun();
        game.Do("seconds 16");
        Assert.Equal("TitleScreen", game.Static("GameStateManager", "currentGameState").ToString());
        Assert.Contains("button: StartButton", game.Screen());
    }

    // The back key on the title asks to exit; its confirm quits.
    [Fact]
    public void BackKeyOnTheTitleAsksToExitAndConfirmQuits()
    {
        using var game = new GameRun();
        game.Do("seconds 16", "key Escape", "frames 3");
        Assert.Contains("button: ConfirmButton", game.Screen());
        Assert.Contains("[InputManager] Quit", game.Do("click ConfirmButton", "frames 1"));
    }
}
