using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Xunit;

public class RunTests
{
    // A player past the tutorial, on the title screen, with the given extra profile ints.
    static GameRun Title(string profile = "") => GameRun.PastTutorial(profile);

    static string PlayerState(GameRun game) => game.Instance("Player").currentPlayerState.ToString();

    // Runs frame by frame until `done`, at most `seconds`.
    static void Until(GameRun game, Func<bool> done, int seconds)
    {
        for (int f = 0; f < seconds * 60 && !done(); f++) game.Do("frames 1");
        Assert.True(done());
    }

    // A player who taps to jump each rock that comes near, until `done`.
    static void JumpRocksUntil(GameRun game, Func<bool> done, int seconds)
    {
        var find = game.Type("UnityEngine.Object").GetMethod("FindObjectsOfType", new[] { typeof(Type) });
        object[] obstacle = { game.Type("Obstacle") };
        dynamic player = game.Instance("Player");
        Until(game, () =>
        {
            float x = player.transform.position.x;
            foreach (dynamic rock in (Array)find.Invoke(null, obstacle))
                { float d = (float)rock.transform.position.x - x; if (d > 6 && d < 12 && PlayerState(game) == "boarding") game.Do("tap"); }
            return done();
        }, seconds);
    }

    static int Meters(GameRun game) => game.Instance("StatsManager").currentRun.metersTravelled;

    // After game over: the level-up screen, shown when a goal changed, is passed with its next button once it is live.
    static void PastLevelUp(GameRun game)
    {
        for (int i = 0; i < 20 && game.State == "LevelUp"; i++) game.Do("seconds 1", "click LevelUpNextButton");
        game.Do("seconds 1");
        Assert.Equal("EndOfRun", game.State);
    }

    // The start button begins a run; the HUD shows the distance; without a jump the rider crashes, game over offers
    // next, and the end of run shows the totals, which are saved (the coins already when the app goes to the background)
    // and loaded back by the next start.
    [Fact]
    public void RunFromTheStartEndsInGameOverThenEndOfRunAndSavesTheProfile()
    {
        string data;
        int meters, coins;
        using (var game = Title(",\"Save.StatProfile.coins\":7"))
        {
            game.Do("click StartButton", "seconds 3");
            Assert.Equal("Gameplay", game.State);
            Assert.Matches("label: Distance: [1-9][0-9]* m", game.Screen());
            Until(game, () => game.State == "GameOver", 60);
            game.Do("pause on");
            coins = (int)game.Instance("StatsManager").statsProfile.coins;
            Assert.True(coins > 7);
            Assert.Equal(coins, (int)game.Type("UnityEngine.PlayerPrefs").GetMethod("GetInt", new[] { typeof(string), typeof(int) }).Invoke(null, new object[] { "Save.StatProfile.coins", 0 }));
            game.Do("pause off", "seconds 1", "dismiss", "seconds 2");
            Assert.Contains("button: NextButton", game.Screen());
            game.Do("click NextButton", "seconds 1");
            PastLevelUp(game);
            meters = Meters(game);
            coins = 7 + game.Instance("StatsManager").currentRun.coinsCollected;
            Assert.True(meters > 0);
            Assert.Contains("label: Distance: " + meters.ToString("n0", CultureInfo.InvariantCulture) + " m", game.Screen());
            game.Do("quit");
            data = game.DataPath;
        }
        using (var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"))))
        {
            JsonElement ints = prefs.RootElement.GetProperty("ints");
            Assert.Equal(meters, ints.GetProperty("Save.StatProfile.bestDistance").GetInt32());
            Assert.Equal(meters, ints.GetProperty("Save.StatProfile.metersTravelled").GetInt32());
            Assert.Equal(coins, ints.GetProperty("Save.StatProfile.coins").GetInt32());
        }
        using (var again = new GameRun(data))
        {
            again.Do("frames 2");
            Assert.Equal(meters, (int)again.Instance("StatsManager").statsProfile.bestDistance);
        }
    }

    // The end of run opens the workshop and, a level before the second character, the character screen; back from
    // each returns to it with the run's totals counted once.
    [Fact]
    public void EndOfRunOpensTheWorkshopAndCharactersAndBackKeepsTheTotals()
    {
        using var game = Title(",\"Save.StatProfile.currentGoalLevel\":1");
        game.Do("click StartButton");
        Until(game, () => game.State == "GameOver", 60);
        game.Do("seconds 1", "dismiss", "seconds 2", "click NextButton", "seconds 1");
        PastLevelUp(game);
        foreach (var (button, state) in new[] { ("WorkshopButton", "StoreEnd"), ("CharacterSelectButton", "CharacterSelectEnd") })
        {
            game.Do("click " + button, "seconds 1");
            Assert.Equal(state, game.State);
            game.Do("key Escape", "seconds 1");
            Assert.Equal("EndOfRun", game.State);
        }
        Assert.Equal(Meters(game), (int)game.Instance("StatsManager").statsProfile.metersTravelled);
    }

    // A press on the board jumps and, held, flips the rider backwards; released once the rider faces the slope again,
    // the landing banks the flip's points.
    [Fact]
    public void BackflipLandedCleanlyBanksItsChainScore()
    {
        using var game = Title();
        dynamic player = game.Instance("Player"), score = game.Instance("ScoreManager");
        game.Do("click StartButton", "seconds 3");
        Until(game, () => PlayerState(game) == "boarding", 3);
        game.Do("press");
        Until(game, () => score.currentTrickPoints > 0, 3);
        int points = score.currentTrickPoints;
        Until(game, () => Math.Abs(((player.playerAngle - player.colliderBelow.angle) % 360 + 540) % 360 - 180) < 20, 2);
        game.Do("release");
        Until(game, () => PlayerState(game) == "boarding", 3);
        Assert.Equal("Gameplay", game.State);
        Assert.Equal(points, (int)score.currentScore);
        Assert.Equal(points, (int)game.Instance("StatsManager").currentRun.bestChainScore);
        Assert.Equal(1, (int)game.Instance("StatsManager").currentRun.flipsLanded);
    }

    // A coin touched on the way adds to the run's coins and to the profile's.
    [Fact]
    public void CollectedCoinAddsToTheRunsCoins()
    {
        using var game = Title(",\"Save.StatProfile.coins\":100");
        dynamic stats = game.Instance("StatsManager");
        game.Do("click StartButton");
        Until(game, () => stats.currentRun.coinsCollected > 0, 20);
        Assert.Equal(100 + (int)stats.currentRun.coinsCollected, (int)stats.statsProfile.coins);
        int coins = stats.currentRun.coinsCollected;
        game.Do("frames 15");
        Assert.Contains("label: Coins: " + coins, game.Screen());
    }

    // After 500 m and a few crashes game over offers a continue; with fewer than 1500 coins its coin button refuses
    // and the coins stay; the offer runs out, on to the end of run.
    [Fact]
    public void ContinueWithTooFewCoinsIsRefused()
    {
        using var game = Title(",\"Save.StatProfile.coins\":100,\"Save.StatProfile.badLandings\":3");
        dynamic stats = game.Instance("StatsManager");
        game.Do("click StartButton", "seconds 2");
        JumpRocksUntil(game, () => Meters(game) >= 500 || game.State != "Gameplay", 60);
        Until(game, () => game.State == "GameOver", 60);
        Assert.True(Meters(game) >= 500);
        game.Do("seconds 2");
        Assert.Contains("button: SpendCoinsButton", game.Screen());
        int coins = stats.statsProfile.coins;
        Assert.Contains("Disabled: SpendCoinsButton", game.Do("click SpendCoinsButton", "frames 2"));
        Assert.Equal("GameOver", game.State);
        Assert.Equal(coins, (int)stats.statsProfile.coins);
        game.Do("seconds 8");
        PastLevelUp(game);
        Assert.Equal(coins, (int)stats.statsProfile.coins);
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
        Until(game, () => player.wingsuitCharged, 5);
        Until(game, () => { if (PlayerState(game) == "boarding") game.Do("tap"); return player.heightFromTerrain > 3; }, 10);
        game.Do("click WingsuitButton");
        Until(game, () => PlayerState(game) == "wingsuit", 1);
        Until(game, () => PlayerState(game) != "wingsuit", 20);
        Assert.True(player.heightFromTerrain < 1);
        int flown = game.Instance("StatsManager").currentRun.metersFlown;
        Assert.True(flown > 10);
        game.Do("quit");
        using var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json")));
        Assert.Equal(flown, prefs.RootElement.GetProperty("ints").GetProperty("Save.StatProfile.metersFlown").GetInt32());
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
        Assert.Equal(1, (int)game.Instance("StatsManager").currentRun.eldersWoken);
        Assert.DoesNotContain("Exception", game.Log);
    }
}
