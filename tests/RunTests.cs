using System;
using System.Globalization;
using Xunit;

public class RunTests
{
    // A player past the tutorial, on the title screen, with the given extra profile ints.
    static GameRun Title(string profile = "") => GameRun.PastTutorial(profile);

    static string PlayerState(GameRun game) => game.Instance("Player").currentPlayerState.ToString();

    // A player who taps to jump each rock that comes near, until `done`.
    static void JumpRocksUntil(GameRun game, Func<bool> done, int seconds)
    {
        var find = game.Type("UnityEngine.Object").GetMethod("FindObjectsOfType", new[] { typeof(Type) });
        object[] findArgs = { game.Type("Obstacle") };
        dynamic player = game.Instance("Player");
        game.Until(() =>
        {
            float x = player.transform.position.x;
            foreach (dynamic rock in (Array)find.Invoke(null, findArgs))
                { float d = (float)rock.transform.position.x - x; if (d > 6 && d < 12 && PlayerState(game) == "boarding") game.Do("tap"); }
            return done();
        }, seconds);
    }

    static int Meters(GameRun game) => game.CurrentRun.metersTravelled;

    // The start button begins a run; the HUD shows the distance and the coins collected, which add to the profile's; the
    // title's bird is spooked when the rider passes its perch, not before; without a jump the rider crashes, game over leads to the end of run, which shows the totals; they are saved (the
    // coins already when the app goes to the background) and loaded back by the next start.
    [Fact]
    public void RunFromTheStartEndsInGameOverThenEndOfRunAndSavesTheProfile()
    {
        using var game = Title(",\"Save.StatProfile.coins\":7");
        game.Do("click StartButton", "frames 20");
        Assert.Equal(0, (int)game.Profile.birdsSpooked);
        game.Do("seconds 3");
        Assert.Equal("Gameplay", game.State);
        Assert.Matches("label: Distance: [1-9][0-9]* m", game.Screen());
        game.Until(() => game.State == "GameOver", 60);
        Assert.Equal(1, (int)game.Profile.birdsSpooked);
        Assert.Contains("label: Coins: " + game.CurrentRun.coinsCollected, game.Screen());
        game.Do("pause on", "pause off");
        int coins = game.Profile.coins;
        Assert.True(coins > 7);
        Assert.Equal(coins, game.Saved("coins"));
        game.ToEndOfRun();
        int meters = Meters(game);
        Assert.True(meters > 0);
        Assert.Contains("label: Distance: " + meters.ToString("n0", CultureInfo.InvariantCulture) + " m", game.Screen());
        game.Do("quit");
        Assert.Equal(meters, game.Saved("bestDistance", true));
        Assert.Equal(meters, game.Saved("metersTravelled", true));
        Assert.Equal(7 + game.CurrentRun.coinsCollected, game.Saved("coins", true));
        using var again = new GameRun(game.DataPath);
        again.Do("frames 2");
        Assert.Equal(meters, (int)again.Profile.bestDistance);
    }

    // The end of run opens the workshop and, a level before the second character, the character screen; back from
    // each returns to it with the run's totals counted once.
    [Fact]
    public void EndOfRunOpensTheWorkshopAndCharactersAndBackKeepsTheTotals()
    {
        using var game = Title(",\"Save.StatProfile.currentGoalLevel\":1");
        game.Do("click StartButton");
        game.ToEndOfRun();
        foreach (var (button, state) in new[] { ("WorkshopButton", "StoreEnd"), ("CharacterSelectButton", "CharacterSelectEnd") })
        {
            game.Do("click " + button, "seconds 1");
            Assert.Equal(state, game.State);
            game.Do("key Escape", "seconds 1");
            Assert.Equal("EndOfRun", game.State);
        }
        Assert.Equal(Meters(game), (int)game.Profile.metersTravelled);
    }

    // A press on the board jumps and, held, flips the rider backwards; released once the rider faces the slope again,
    // the landing banks the flip's points. A flip that comes down on a grind rail (put ahead by the debug menu's terrain
    // selector) turned round drops through the rail to the ground below it, before its end.
    [Fact]
    public void BackflipLandedCleanlyBanksItsChainScoreAndOneTurnedRoundDropsThroughARail()
    {
        using var game = Title();
        dynamic player = game.Instance("Player"), score = game.Instance("ScoreManager"), rail = null;
        game.Do("click DebugButton", "frames 40", "click >", "frames 1", "click >", "frames 1", "click >", "frames 1", "click >", "frames 1");
        game.Do("click Show Terrain Selectors", "frames 1", "click x", "seconds 2", "click StartButton", "seconds 3");
        game.Until(() => PlayerState(game) == "boarding", 3);
        game.Do("press");
        game.Until(() => score.currentTrickPoints > 0, 3);
        int points = score.currentTrickPoints;
        game.Until(() => Math.Abs(((player.playerAngle - player.colliderBelow.angle) % 360 + 540) % 360 - 180) < 20, 2);
        game.Do("release");
        game.Until(() => PlayerState(game) == "boarding", 3);
        Assert.Equal("Gameplay", game.State);
        Assert.Equal(points, (int)score.currentScore);
        Assert.Equal(points, (int)game.CurrentRun.bestChainScore);
        Assert.Equal(1, (int)game.CurrentRun.flipsLanded);
        game.Do("click Custom Sequences", "frames 2", "click Rail");
        var find = game.Type("UnityEngine.Object").GetMethod("FindObjectOfType", new[] { typeof(Type) });
        JumpRocksUntil(game, () => (rail = find.Invoke(null, new object[] { game.Type("GrindSurface") })) != null && player.transform.position.x > rail.end.x - 12 && PlayerState(game) == "boarding", 30);
        game.Do("press");
        game.Until(() => player.snowboard.aboveGrindRail && player.playerAngle > 90 && player.playerAngle < 190, 2);
        game.Do("release");
        game.Until(() => PlayerState(game) == "boarding" || game.State == "GameOver", 2);
        Assert.True(player.transform.position.y < rail.transform.position.y - 1 && player.transform.position.x < rail.start.x);
    }

    // After 500 m and a few crashes game over offers a continue; with fewer than 1500 coins its coin button refuses
    // and the coins stay; the offer runs out, on to the end of run.
    [Fact]
    public void ContinueWithTooFewCoinsIsRefused()
    {
        using var game = Title(",\"Save.StatProfile.coins\":100,\"Save.StatProfile.badLandings\":3");
        game.Do("click StartButton", "seconds 2");
        JumpRocksUntil(game, () => Meters(game) >= 500 || game.State != "Gameplay", 60);
        game.Until(() => game.State == "GameOver", 60);
        Assert.True(Meters(game) >= 500);
        game.Do("seconds 2");
        Assert.Contains("button: SpendCoinsButton", game.Screen());
        int coins = game.Profile.coins;
        Assert.Contains("Disabled: SpendCoinsButton", game.Do("click SpendCoinsButton", "frames 2"));
        Assert.Equal("GameOver", game.State);
        Assert.Equal(coins, (int)game.Profile.coins);
        game.Do("seconds 8");
        game.ToEndOfRun();
        Assert.Equal(coins, (int)game.Profile.coins);
    }

    // With the wingsuit bought and the scarf charged, the wingsuit button opens the suit in the air; the rider flies on
    // until he meets the terrain, back on his board, and the metres flown are counted and saved.
    [Fact]
    public void OpenedWingsuitFliesUntilTheTerrainAndCountsMetres()
    {
        using var game = Title(",\"Save.StatProfile.wingsuit\":1");
        dynamic player = game.Instance("Player");
        game.Do("click StartButton", "seconds 3");
        player.snowboard.IncreaseBoostLevel(10); // the boost of ten landed flips, which charges the scarf
        game.Until(() => player.wingsuitCharged, 5);
        game.Until(() => { if (PlayerState(game) == "boarding") game.Do("tap"); return player.heightFromTerrain > 3; }, 10);
        game.Do("click WingsuitButton");
        game.Until(() => PlayerState(game) == "wingsuit", 1);
        game.Until(() => PlayerState(game) != "wingsuit", 20);
        Assert.True(player.heightFromTerrain < 1);
        int flown = game.CurrentRun.metersFlown;
        Assert.True(flown > 10);
        game.Do("quit");
        Assert.Equal(flown, game.Saved("metersFlown", true));
    }

    // The elder sleeping on his stretch wakes as the rider passes and chases him; with no trick to hold him off he
    // catches up and swipes: game over with the elder's message.
    [Fact]
    public void WokenElderChasesAndCatchesTheRider()
    {
        using var game = Title();
        dynamic elders = game.Instance("ElderManager");
        game.Do("click StartButton");
        JumpRocksUntil(game, () => elders.elderChasing || game.State != "Gameplay", 60);
        Assert.Contains("label: An elder woke up!", game.Screen());
        JumpRocksUntil(game, () => game.State != "Gameplay", 20);
        game.Do("seconds 1");
        Assert.Equal("GameOver", game.State);
        Assert.Contains("label: The elder caught you!", game.Screen());
        Assert.Equal(1, (int)game.CurrentRun.eldersWoken);
        Assert.DoesNotContain("Exception", game.Log);
    }
}
