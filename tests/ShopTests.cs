using Xunit;

public class ShopTests
{
    // A player past the tutorial, at goal level 2, with `coins`, on the title screen.
    static GameRun Title(int coins) => GameRun.PastTutorial(",\"Save.StatProfile.currentGoalLevel\":1,\"Save.StatProfile.coins\":" + coins);

    static GameRun Shop(int coins)
    {
        var game = Title(coins);
        game.Do("click WorkshopButton", "seconds 1");
        return game;
    }


    // The workshop lists the products with their prices; buying one asks first, then takes its price, sets
    // the profile's field and saves.
    [Fact]
    public void BuyingWithCoinsTakesThePriceAndSavesTheItem()
    {
        using var game = Shop(3000);
        string screen = game.Screen();
        Assert.Contains("label: Wingsuit", screen);
        Assert.Contains("label:      1,000", screen);
        Assert.Contains("label: $0.99", screen);
        game.Do("click 0 wingsuit", "seconds 1");
        Assert.Contains("label: Buy Wingsuit for 1,000 coins?", game.Screen());
        Assert.Equal(0, (int)game.Profile.wingsuit);
        game.Do("click ConfirmButton", "seconds 1");
        Assert.Equal(2000, (int)game.Profile.coins);
        Assert.Equal(1, (int)game.Profile.wingsuit);
        Assert.Equal(2000, game.Saved("coins"));
        Assert.Equal(1, game.Saved("wingsuit"));
        Assert.Contains("label: Coins: 2,000", game.Screen());
    }

    // An upgrade takes the price of the next level and raises the level by one.
    [Fact]
    public void UpgradeTakesThePriceOfTheNextLevel()
    {
        using var game = Shop(3000);
        game.Do("click 2 magnetTimerLevel", "seconds 1", "click ConfirmButton", "seconds 1");
        Assert.Equal(1, (int)game.Profile.magnetTimerLevel);
        Assert.Equal(2750, (int)game.Profile.coins);
        Assert.Contains("label:      500", game.Screen());
    }

    // Too few coins: nothing is bought, a video for coins is offered instead, and watching it adds the reward.
    [Fact]
    public void TooFewCoinsOffersAVideoThatAddsCoins()
    {
        using var game = Shop(3000);
        game.Do("click 1 llamaHorn", "seconds 1");
        Assert.Contains("label: Not enough coins. Watch a video for coins?", game.Screen());
        Assert.Equal(3000, (int)game.Profile.coins);
        game.Do("click ConfirmButton", "seconds 1");
        Assert.Equal(3500, (int)game.Profile.coins);
        Assert.Equal(0, (int)game.Profile.llamaHorn);
        Assert.Contains("label: You earned 500 coins.", game.Screen());
    }

    // The in-app product shows the store's price; the store answers unpaid, so nothing is granted, unless the
    // test has the store approve.
    [Fact]
    public void InAppPurchaseGrantsOnlyWhenTheStorePays()
    {
        using var game = Shop(3000);
        game.Do("click 3 coinDoubler", "seconds 1");
        Assert.Contains("label: Buy Coin Doubler for $0.99?", game.Screen());
        Assert.Contains("purchase of coinDoubler failed", game.Do("click ConfirmButton", "seconds 1"));
        Assert.Equal(0, (int)game.Profile.coinDoubler);
        game.Type("InAppPurchaseManager").GetField("approvePurchasesForTests").SetValue(null, true);
        game.Do("click 3 coinDoubler", "seconds 1", "click ConfirmButton", "seconds 1");
        Assert.Equal(1, (int)game.Profile.coinDoubler);
        Assert.Equal(3000, (int)game.Profile.coins);
    }

    // A locked character's button refuses; an unlocked one becomes the character, marked chosen and saved.
    [Fact]
    public void OnlyAnUnlockedCharacterCanBeChosen()
    {
        using var game = Title(0);
        game.Do("click CharacterSelectButton", "seconds 1");
        Assert.Contains("label: Level 3", game.Screen());
        Assert.Contains("Disabled: PazButton", game.Do("click PazButton", "frames 1"));
        game.Do("click MayaButton", "frames 1");
        Assert.Equal("Maya", game.Instance("CharacterManager").currentCharacter.ToString());
        Assert.Matches("label: Maya\\s+button: MayaButton\\s+button: MayaInfo\\s+label: Chosen", game.Screen());
        game.Do("quit");
        Assert.Equal(1, game.Saved("savedCharacter", true));
    }
}
