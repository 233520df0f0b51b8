using Xunit;

public class StartTests
{
    // The start takes the graphics level that lists the device's platform (no level lists its iOS generation, Android
    // has Low), the intro plays and the title screen shows its start button; the back key there asks to exit and its
    // confirm quits.
    [Fact]
    public void StartReachesTheTitleWhoseBackKeyAsksToExitAndConfirmQuits()
    {
        using var game = new GameRun();
        game.Do("seconds 16");
        Assert.Equal("Low", (string)game.Instance("GraphicsManager").currentGraphicsSettings.description);
        Assert.Equal("TitleScreen", game.State);
        Assert.Contains("button: StartButton", game.Screen());
        game.Do("key Escape", "frames 3");
        Assert.Contains("button: ConfirmButton", game.Screen());
        Assert.Contains("[InputManager] Quit", game.Do("click ConfirmButton", "frames 1"));
    }
}
