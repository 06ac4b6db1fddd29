// The shop (tabs, items, buying with coins or gems, equipping), its real-money purchases and the
// mission skip, played from the title as a player does and checked on the screen and in the save.
using UnityEngine;
using Xunit;

public class ShopTests : Play
{
    /// <summary>From the first launch: a purse, the title in English, then the shop.</summary>
    private string Shop(int coins, int gems, params string[] commands)
    {
        GameState.IncrementCurrencyCount(Currency.Coin, coins);
        GameState.IncrementCurrencyCount(Currency.Gem, gems);
        Do("click qiandao/close", "click LanguageEnglish", "click ShopButton", "wait 1");
        return Do(commands);
    }

    /// <summary>The text `show` prints for the label whose path ends with pathEnd, or null.</summary>
    private static string Label(string screen, string pathEnd)
    {
        foreach (string line in screen.Split('\n'))
        {
            int i = line.IndexOf("/" + pathEnd + ": ");
            if (i >= 0)
                return line.Substring(i + pathEnd.Length + 3).TrimEnd('\r');
        }
        return null;
    }

    private static Item Item(string set, string name)
    {
        return System.Array.Find(ItemManager.Instance.GetItemSet(set).items, i => i.name == name);
    }

    [Fact]
    public void BuyingUpgradeLevelsBoostsAndACostumeSpendsCoinsAndTheCostumeEquips()
    {
        // Each upgrade level costs more: 1000, then 2500.
        string screen = Shop(12000, 0, "click Grid/Upgrade_Default", "click ActionButton", "click ActionButton");
        Assert.Contains("coins: 8500 ", screen);
        Assert.Equal(2, GameState.GetInt("Upgrade_Default"));
        Assert.Equal("Upgrade", Label(screen, "ActionButton/Label"));

        // A boost is bought again and again: the button stays "Buy" and every tap adds one.
        screen = Do("click Tab_PowerUps", "click Grid/Booster_CoinMagnet_1", "click ActionButton", "click ActionButton");
        Assert.Contains("coins: 8200 ", screen);
        Assert.Equal("Buy", Label(screen, "ActionButton/Label"));
        Assert.Equal("2", Label(screen, "ShopItemDetail/Count"));
        Assert.Equal(2, GameState.GetInt("Consumable_CoinMagnet"));

        // A costume is worn once bought; unequipping puts the default one back.
        screen = Do("click Tab_Costumes", "click Grid/Costume_Finn_prince", "click ActionButton");
        Assert.Contains("coins: 200 ", screen);
        Assert.Equal("Unequip", Label(screen, "ActionButton/Label"));
        Assert.Equal(1, GameState.GetInt("ItemSet_costume"));
        screen = Do("click ActionButton");
        Assert.Equal("Equip", Label(screen, "ActionButton/Label"));
        Assert.Equal("Costume_Finn_Default", ItemManager.Instance.GetItemSet("costume").CurrentItem.name);
        Assert.Equal(0, GameState.GetInt("ItemSet_costume"));

        // In a run, each upgrade level is one more flap in the air, and the HUD counts the magnets.
        screen = Do("click ShopMenu/Panel/BackButton", "wait 1", "click PlayButton", "wait 4");
        Assert.Equal(Slope.Instance.GetStartingSkier().GetSkier().airFlaps + 2, Player.Instance.airFlaps);
        Assert.Equal("2", Label(screen, "GUIConsumable_CoinMagnet/Panel/Count"));
    }

    [Theory]
    [InlineData("Tab_Costumes", "Costume_Finn_prince", 1000, 0, "NotEnoughCoin", "You need 7000 more coins. Get more in the store?", "2,000 coins.")]
    [InlineData("Tab_Characters", "Character_BMO", 0, 100, "NotEnoughGem", "You need 50 more gems. Get more in the store?", "10 gems.")]
    public void TooLittleCurrencyOffersTheCheapestPackOfIt(string tab, string entry, int coins, int gems, string dialog, string text, string packDescription)
    {
        string screen = Shop(coins, gems, "click " + tab, "click Grid/" + entry, "click ActionButton");
        Assert.Contains("dialog: " + dialog, screen);
        Assert.Equal(text, Label(screen, dialog + "/Text"));
        Assert.Contains(string.Format("coins: {0}  gems: {1}", coins, gems), screen);
        Assert.False(Item(tab == "Tab_Costumes" ? "costume" : "character", entry).Unlocked);

        screen = Do("click ButtonOK");
        Assert.DoesNotContain("dialog:", screen);
        Assert.Equal(packDescription, Label(screen, "ShopItemDetail/Description"));
    }

    [Fact]
    public void ALockedDependencyOffersTheItemItNeedsAndBackRetracesTheWay()
    {
        string screen = Shop(0, 0, "click Grid/Upgrade_Bear", "click ActionButton");
        Assert.Contains("dialog: Store_ItemDependancy", screen);
        Assert.Equal("Unlock Bear first to get Bear Upgrade.", Label(screen, "Store_ItemDependancy/Text"));

        // The skier it needs is itself locked behind its slope.
        screen = Do("click ButtonOK");
        Assert.Equal("Requires Mystery Mountain.", Label(screen, "ShopItemDetail/Description"));
        screen = Do("click ActionButton");
        Assert.Equal("Unlock Mystery Mountain first to get Bear.", Label(screen, "Store_ItemDependancy/Text"));
        screen = Do("click ButtonOK");
        Assert.Equal("Ski down Mystery Mountain, home of warthogs and bears.", Label(screen, "ShopItemDetail/Description"));

        // Back returns through the items visited, then leaves the shop.
        screen = Do("key Escape");
        Assert.Equal("Requires Mystery Mountain.", Label(screen, "ShopItemDetail/Description"));
        screen = Do("key Escape");
        Assert.Equal("Each level gives one more flap in the air.", Label(screen, "ShopItemDetail/Description"));
        Assert.Contains("menu: MainMenu", Do("key Escape"));
    }

    [Fact]
    public void AnUnpaidPurchaseShowsProcessingThenFailsAndGivesNothing()
    {
        string screen = Shop(0, 0, "click Tab_Coins", "click Grid/Product_SmallCoinPack", "click ActionButton");
        Assert.Contains("dialog: ProcessingPurchase", screen);
        // While it is pending, the buy button cannot be tapped again.
        Assert.StartsWith("nothing clickable", Host.Execute("click ActionButton"));

        screen = Do("wait 1");
        Assert.Equal("Purchase Failed", Label(screen, "Dialogues/OneButtonDialogue(Clone)/Title"));
        screen = Do("click ButtonOK");
        Assert.DoesNotContain("dialog:", screen);
        Assert.Contains("coins: 0  gems: 0", screen);
    }

    [Fact]
    public void PaidPurchasesAddCurrencyUnlockGiftsAndSlopesAndCompleteGiftCombinations()
    {
        PlayerLoop.BillingPaid = true;
        string screen = Shop(0, 0, "click Tab_Coins", "click Grid/Product_SmallCoinPack", "click ActionButton", "wait 1");
        Assert.Equal("Bag of Coins has been added to your account!", Label(screen, "OneButtonDialogue(Clone)/Text"));
        Assert.Contains("coins: 5000  gems: 0", screen);

        // A gift pack gives its contents and reads "Bought", and can't be tapped again.
        screen = Do("click ButtonOK", "click Tab_Gifts", "click Grid/Product_GiftBimoPack", "click ActionButton", "wait 1", "click ButtonOK");
        Assert.Contains("coins: 5000  gems: 10", screen);
        Assert.True(Item("character", "Character_BMO").Unlocked);
        Assert.Equal("Bought", Label(screen, "ActionButton/Label"));
        Assert.StartsWith("nothing clickable", Host.Execute("click ActionButton"));

        // A slope is unlocked and chosen; with both of its slopes owned, the map pack is owned too.
        screen = Do("click Tab_Slopes", "click Grid/Slope_IceKingdom", "click ActionButton", "wait 1");
        Assert.Equal("You bought Ice Kingdom!", Label(screen, "OneButtonDialogue(Clone)/Text"));
        Assert.Equal(2, GameState.GetInt("ItemSet_slope"));
        Assert.True(Item("giftbag", "Product_Slope_Combination_IceKingdom").Unlocked);
        Assert.False(Item("giftbag", "Product_GiftMapPack").Unlocked);
        Do("click ButtonOK", "click Grid/Slope_MysteryMountain", "click ActionButton", "wait 1", "click ButtonOK");
        Assert.True(Item("giftbag", "Product_GiftMapPack").Unlocked);
        Assert.False(Item("giftbag", "Product_GiftMapPack2").Unlocked);

        // All of it is saved.
        Relaunch();
        Assert.True(Item("slope", "Slope_MysteryMountain").Unlocked);
        Assert.Equal(5000, GameState.GetCurrencyCount(Currency.Coin));
        Assert.Equal("Slope_MysteryMountain", ItemManager.Instance.GetItemSet("slope").CurrentItem.name);
    }

    [Fact]
    public void SkippingAMissionCompletesItAndTheNextLaunchBringsANewOne()
    {
        string screen = Shop(3000, 0, "click Tab_Missions");
        Assert.Equal("Complete this mission now: Ski 500 m in one run", Label(screen, "ShopItemDetail/Description"));

        // The mission summary plays with the shop's buttons blocked.
        screen = Do("click ActionButton");
        Assert.Contains("coins: 1000 ", screen);
        Assert.Equal("Done", Label(screen, "Mission0/Tick"));
        Assert.Equal(1, GameState.GetInt("achievement_Mission_Ski500"));
        Assert.DoesNotContain("Panel/BackButton\n", screen);

        screen = Do("wait 8");
        Assert.Contains("ShopMenu/Panel/BackButton", screen.Substring(screen.IndexOf("clickable:")));
        Assert.Equal("Mission already complete: Ski 500 m in one run", Label(screen, "ShopItemDetail/Description"));
        Assert.DoesNotContain("ShopItemDetail/ActionButton", screen);

        Relaunch();
        Assert.Equal("Mission_Coins100", AchievementManager.Instance.ActiveAchievements[0].name);
    }
}
