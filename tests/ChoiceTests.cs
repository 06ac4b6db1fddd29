// Choosing the starting skier and the slope, mystery boxes, the daily login reward and
// the daily challenge, played from the title as a player does.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test writes saved state through GameState or the managers first, then clicks through the
/// screens with Do. It checks both the screen text Do returns (lines such as "menu: X", "dialog:
/// Y", "gems: N") and the saved keys, so a choice must show at once and also be stored.
/// </summary>
public class ChoiceTests : Play
{
    /// <summary>
    /// Walks every item set's items in order and returns the first one with this name; First throws
    /// when none matches, so a misspelt name ends the test with an exception rather than a failed
    /// assertion.
    /// </summary>
    private static Item ItemNamed(string name)
    {
        return ItemManager.Instance.itemSets.SelectMany(s => s.items).First(i => i.name == name);
    }

    /// <summary>
    /// Expected texts go through the current locale, so the checks follow the locale's strings
    /// rather than fixed wording.
    /// </summary>
    private static string Localise(string key)
    {
        return LocaleManager.Instance.locale.Localise(key);
    }

    /// <summary>
    /// Counts whole days since the epoch day in the code, from the local date of NTP.LocalNow; Date
    /// drops the time, so any moment on the day after the epoch gives 1. Tests write Today() - 1 or
    /// Today() - 2 into the saved "last day" keys to fake yesterday or a missed day.
    /// </summary>
    private static int Today()
    {
        return (int)(NTP.LocalNow.Date - new DateTime(1970, 1, 1)).TotalDays;
    }

    /// <summary>
    /// Read after a relaunch, this shows which choice of the set was stored rather than only shown.
    /// </summary>
    private static string CurrentItem(string set)
    {
        return ItemManager.Instance.GetItemSet(set).CurrentItem.name;
    }

    [Fact]
    public void ARiderUnlockedWithGemsIsSelectedAndKept()
    {
        // Owning the rider's slope leaves the gem price as the only lock, so the locked dialog's
        // OK buys instead of opening the shop as the Skeleton case below does.
        ItemNamed("Slope_IceKingdom").Activate();
        // The charge is traced from the gem count: 60 before, 10 after the unlock, so the rider
        // costs 50.
        GameState.IncrementCurrencyCount(Currency.Gem, 60);
        Title();
        string screen = Do("click SkierButton", "wait 1", "click StartingSkier_IceBull", "wait 1");
        Assert.Contains("dialog: StartingSkierLocked", screen);
        screen = Do("click ButtonOK", "wait 1");
        Assert.Contains("SkierButtons/StartingSkier_IceBull/Selected", screen);
        Assert.Contains("gems: 10", screen);
        // Owned riders are selected at once, with nothing charged.
        screen = Do("click StartingSkier_Default", "wait 1", "click StartingSkier_IceBull", "wait 1");
        Assert.DoesNotContain("dialog:", screen);
        Assert.Contains("gems: 10", screen);
        // A second tap on the title's Skier button closes the picker; Slope switches pickers.
        Assert.Contains("menu: MainMenu", Do("click SkierButton", "wait 1"));
        Assert.Contains("menu: StartingSlopeMenu", Do("click SkierButton", "wait 1", "click SlopeButton", "wait 1"));
        // After the relaunch, both the selected rider and the gems left must come back from the
        // save.
        Relaunch();
        Assert.Equal("StartingSkier_IceBull", CurrentItem("starting_skier"));
        Assert.Equal(10, GameState.GetCurrencyCount(Currency.Gem));
    }

    [Fact]
    public void ALockedRiderOffersAGemPackOrItsSlope()
    {
        ItemNamed("Slope_IceKingdom").Activate();
        // Ten gems, fewer than the 50 the unlock costs, so OK leads to the gem pack offer.
        GameState.IncrementCurrencyCount(Currency.Gem, 10);
        Title();
        // Too few gems: the gem pack is offered and nothing is charged.
        string screen = Do("click SkierButton", "wait 1", "click StartingSkier_IceBull", "wait 1", "click ButtonOK", "wait 1");
        Assert.Contains("dialog: BuyDialouge", screen);
        Assert.Contains("gems: 10", screen);
        Assert.False(ItemNamed("StartingSkier_IceBull").Unlocked);
        // A rider of a slope not owned: Go opens the shop on that slope.
        screen = Do("click ButtonCancel", "wait 1", "click StartingSkier_Skeleton", "wait 1", "click ButtonOK", "wait 1");
        Assert.Contains("menu: ShopMenu", screen);
        // The shop's detail text equals the localised description of Slope_Dungeon, which shows
        // the shop opened on that slope.
        Assert.Contains("ShopItemDetail/Description: " + Localise(ItemNamed("Slope_Dungeon").description), screen);
    }

    [Fact]
    public void TheSlopeMenuSelectsAnOwnedSlopeAndOffersALockedOne()
    {
        // Only Fire Kingdom is owned, so Dungeon and Ice Kingdom each open a PushMenu offer naming
        // their own product.
        ItemNamed("Slope_FireKingdom").Activate();
        Title();
        string screen = Do("click SlopeButton", "wait 1", "click Slope_FireKingdom", "wait 1");
        Assert.Contains("SlopeButtons/Slope_FireKingdom/Selected", screen);
        screen = Do("click Slope_Dungeon", "wait 1");
        Assert.Contains("menu: PushMenu", screen);
        Assert.Contains("Products/Slope_Dungeon/Name", screen);
        // Back on the slope menu, another locked slope opens its own offer.
        screen = Do("click BackButton", "wait 1", "click Slope_IceKingdom", "wait 1");
        Assert.Contains("Products/Slope_IceKingdom/Name", screen);
        Relaunch();
        Assert.Equal("Slope_FireKingdom", CurrentItem("slope"));
    }

    [Fact]
    public void TheFreeDailyBoxOpensOnceADay()
    {
        Title();
        Do("click MysteryBoxButton", "wait 2");
        // BuyOne is missing while the day's free box is unused; the out error is discarded because
        // a null result is the expected outcome here.
        Assert.Null(Host.FindClickable("BuyOne", out _));
        string screen = Do("click MysteryChestPanel", "wait 3");
        Assert.Contains("RewardName: ", screen);
        // The key is written when the free box opens; its value is kept to show that the later
        // visit spends nothing.
        string used = GameState.GetString("DailyMysteryBoxLastUse");
        Assert.NotEmpty(used);
        screen = Do("click MysteryChestPanel", "wait 2", "key Escape", "wait 1");
        Assert.Contains("menu: MainMenu", screen);
        Assert.DoesNotContain("MysteryBoxButton/Daily", screen);
        // Opened again the same day: no free box, the buy buttons instead.
        screen = Do("click MysteryBoxButton", "wait 2", "click MysteryChestPanel", "wait 2");
        Assert.Contains("Chest/Instructions: " + Localise("GUI_MYSTERY_BUY"), screen);
        // The same value as before: the second visit did not count as a use.
        Assert.Equal(used, GameState.GetString("DailyMysteryBoxLastUse"));
        Assert.NotNull(Host.FindClickable("BuyOne", out _));
    }

    [Fact]
    public void ABoxBoughtWithCoinsOpensWithTheOthers()
    {
        // TryUse spends today's free box first, so the chest menu offers BuyOne rather than a free
        // opening.
        DailyMysteryBoxManager.Instance.TryUse();
        // One common box is already held, so buying one more makes the counter read x2.
        GameState.IncrementMysteryBoxCount(1, false);
        GameState.IncrementCurrencyCount(Currency.Coin, 1500);
        Title();
        string screen = Do("click MysteryBoxButton", "wait 2", "click BuyOne", "wait 1");
        // 1500 coins before and 500 after, so one box costs 1000; the second BuyOne then finds too
        // few coins.
        Assert.Contains("coins: 500", screen);
        Assert.Contains("Chest/Counter: x2", screen);
        // Too few coins now: the coin pack is offered and nothing changes.
        screen = Do("click BuyOne", "wait 1");
        Assert.Contains("dialog: BuyDialouge", screen);
        Assert.Contains("coins: 500", screen);
        Assert.Equal(2, GameState.GetInt("Consumable_MysteryContainer_Common"));
        screen = Do("click ButtonCancel", "wait 1", "click MysteryChestPanel", "wait 3");
        Assert.Contains("RewardName: ", screen);
        // A click closes the first reward and the next opens the second box, taking the common
        // count from 2 to 0.
        Do("click MysteryChestPanel", "wait 2", "click MysteryChestPanel", "wait 3");
        Assert.Equal(0, GameState.GetInt("Consumable_MysteryContainer_Common"));
    }

    [Theory]
    [InlineData(false, 0, 0)]
    [InlineData(true, 10, 1)]
    public void TenBoxesArriveOnlyWhenPaid(bool paid, int common, int rare)
    {
        // BillingPaid sets how the ten-box purchase is answered: unpaid leaves both counts at 0,
        // paid gives 10 common and 1 rare, as the two rows expect.
        PlayerLoop.BillingPaid = paid;
        DailyMysteryBoxManager.Instance.TryUse();
        Title();
        string screen = Do("click MysteryBoxButton", "wait 2", "click BuyTen", "wait 1");
        Assert.Contains("dialog: BuyDialouge", screen);
        screen = Do("click ButtonOK", "wait 2");
        // The result dialog appears whether or not the payment went through.
        Assert.Contains("dialog: PurchaseResult", screen);
        Assert.Equal(common, GameState.GetInt("Consumable_MysteryContainer_Common"));
        Assert.Equal(rare, GameState.GetInt("Consumable_MysteryContainer_Rare"));
    }

    [Fact]
    public void ThePrizeListShowsTheJackpotAndBackClosesItFirst()
    {
        // The free box is spent first, as in the other buy tests, so the chest menu opens on its
        // buy side.
        DailyMysteryBoxManager.Instance.TryUse();
        Title();
        string screen = Do("click MysteryBoxButton", "wait 2", "click PrizeButton", "wait 1");
        Assert.Contains("PrizeList/Jackpot/Name: " + Localise("PRIZE_GEMS_50"), screen);
        // The first back press closes only the prize list and stays on the chest menu; the second
        // leaves the menu.
        screen = Do("key Escape", "wait 1");
        Assert.Contains("menu: MysteryChestMenu", screen);
        Assert.DoesNotContain("PrizeList/", screen);
        Assert.Contains("menu: MainMenu", Do("key Escape", "wait 1"));
    }

    [Fact]
    public void TheFirstLoginRewardGivesCoinsAndTheNextDayWaits()
    {
        // No Title() call here: a first launch opens on the login reward, so this OK takes slot
        // 0's reward and marks qiandao0.
        string screen = Do("click ButtonOK", "wait 2");
        Assert.Contains("coins: 1688", screen);
        Assert.Equal("true", GameState.GetString("qiandao0"));
        Assert.Contains("qiandao/Inset/Title: " + Localise("LOGIN_REWARD_TEXT2"), screen);
        // Day 2 needs two days in a row: its button gives nothing yet.
        screen = Do("click ButtonOK", "wait 2");
        Assert.Contains("coins: 1688", screen);
        Assert.False(GameState.HasKey("qiandao1"));
        // The side buttons page the title text one step each: TEXT2 after the reward, right gives
        // TEXT3, and two lefts go back through TEXT2 to TEXT1.
        screen = Do("click rightbt", "wait 2");
        Assert.Contains("qiandao/Inset/Title: " + Localise("LOGIN_REWARD_TEXT3"), screen);
        screen = Do("click leftbt", "wait 2", "click leftbt", "wait 2");
        Assert.Contains("qiandao/Inset/Title: " + Localise("LOGIN_REWARD_TEXT1"), screen);
    }

    /// <summary>
    /// Each row gives the reward slot, the value of dijitianqiandao after today's login, the saved
    /// key of the reward and its expected count; slot 9, for example, is reached on the fifteenth
    /// day in a row.
    /// </summary>
    [Theory]
    [InlineData(1, 2, "Consumable_CoinMagnet", 3)]
    [InlineData(2, 3, "Consumable_MysteryContainer_Common", 5)]
    [InlineData(3, 4, "Currency_Gem", 18)]
    [InlineData(9, 15, "Currency_CharacterToken0", 10)]
    public void EachLoginDayGivesItsReward(int slot, int daysInARow, string key, int amount)
    {
        // The player logged in yesterday, daysInARow - 1 days in a row, and took every reward so far.
        GameState.SetInt("dijitianqiandao", daysInARow - 1);
        // Last day set to yesterday continues the streak, so the counter steps from daysInARow - 1
        // to daysInARow, for example 14 to 15 in the last row.
        GameState.SetInt("qiandaoLastDay", Today() - 1);
        // Slots 0 to slot - 1 are marked taken, so today's reward goes to slot.
        for (int i = 0; i < slot; i++)
            GameState.SetString("qiandao" + i, "true");
        Relaunch();
        Assert.Contains("dialog: qiandao", Do("click ButtonOK", "wait 2"));
        // The whole saved count must equal the reward, so the key has to hold nothing before this
        // login.
        Assert.Equal(amount, GameState.GetInt(key));
        Assert.Equal("true", GameState.GetString("qiandao" + slot));
        Assert.Equal(daysInARow, GameState.GetInt("dijitianqiandao"));
    }

    [Fact]
    public void AMissedDayStartsTheLoginCountAgain()
    {
        GameState.SetInt("dijitianqiandao", 5);
        // A last day two days back leaves a gap, so the count of 5 falls back to 1 while the
        // dialog still appears.
        GameState.SetInt("qiandaoLastDay", Today() - 2);
        Relaunch();
        Assert.Contains("dialog: qiandao", Do("show"));
        Assert.Equal(1, GameState.GetInt("dijitianqiandao"));
    }

    /// <summary>The day numbers of the daily challenge's reward row that show a mark.</summary>
    private static string Marked(string mark)
    {
        // Every DailyMenuRewardItem needs a child named mark and a "Day" label holding a whole
        // number, or Find or int.Parse throws. Sorting by number puts "10" after "2", and the days
        // are joined as, for example, "1,2".
        return string.Join(",", UnityEngine.Object.FindObjectsOfType<DailyMenuRewardItem>()
            .Where(r => r.transform.Find(mark).gameObject.activeSelf)
            .Select(r => r.transform.Find("Day").GetComponent<UILabel>().text).OrderBy(d => int.Parse(d)));
    }

    [Fact]
    public void TheDailyChallengesIngredientsFoundInARunWinTheDay()
    {
        Title();
        string screen = Do("click DailyChallengeButton", "wait 1");
        Food food = DailyFoodManager.Instance.CurrentFood;
        // The instructions are built from the localised format and the current food's localised
        // name; one ingredient name line is expected for each of the food's slots.
        Assert.Contains("Instructions: " + string.Format(Localise("GUI_DAILY_CHALLENGE_INSTRUCTIONS"), Localise(food.displayName)), screen);
        Assert.Equal(food.Slots.Length, screen.Split('\n').Count(l => l.Contains("/Name: ") && l.Contains("/Ingredients/")));
        Assert.Equal("1", Marked("Next"));
        Assert.Equal("", Marked("Won"));
        Assert.DoesNotContain("Countdown", screen);

        // The first lies ahead of the skier; touched, it is marked found.
        Do("key Escape", "wait 1", "click PlayButton", "wait 9", "click PauseButton", "wait 1", "click PauseMenu/Panel/HomeButton", "wait 3");
        screen = Do("click DailyChallengeButton", "wait 1");
        // After the first run of about 9 seconds, exactly one ingredient is marked found and no
        // coins are paid yet.
        Assert.Equal(1, screen.Split('\n').Count(l => l.Contains("/Found: ")));
        // The trailing space ends the match at the number, so "coins: 500" cannot pass where
        // "coins: 5000" is shown.
        Assert.Contains("coins: 0 ", screen);

        // A run finds the rest, which wins the day and gives its reward.
        Do("key Escape", "wait 1", "click PlayButton", "wait 18", "click PauseButton", "wait 1", "click PauseMenu/Panel/HomeButton", "wait 3");
        screen = Do("click DailyChallengeButton", "wait 1");
        // Once the day is won, a countdown of two-digit hours, minutes and seconds replaces the
        // instructions, and the reward row moves on: day 1 won, day 2 next.
        Assert.Matches(@"Countdown: \d\d:\d\d:\d\d", screen);
        Assert.DoesNotContain("Instructions", screen);
        Assert.Contains("coins: 500 ", screen);
        Assert.Equal("2", Marked("Next"));
        Assert.Equal("1", Marked("Won"));
    }

    [Fact]
    public void DaysInARowMarkTheRow()
    {
        // With the last day set to yesterday and a counter of 1, the streak goes on: days 1 and 2
        // show as won and day 3 as next.
        GameState.SetInt("DailyFoodLastDay", Today() - 1);
        GameState.SetInt("DailyFoodDayCounter", 1);
        Title();
        Do("click DailyChallengeButton", "wait 1");
        Assert.Equal("3", Marked("Next"));
        Assert.Equal("1,2", Marked("Won"));
    }
}
