// The end of a run and what hangs on it: the second-chance offer and its mini shop, the finish-shop
// offer, the high-score entry, the missions met in the run, the finish menu with its coin doubler
// and restarts, and the boost buttons of a run.
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests reach the end of a run through Hit, which triggers the avalanche by the manager's own
/// call, then go on with Do and timed waits. The wait lengths follow the menus' delays and
/// count-ups, so changing a menu's timing can move these tests. Purchases are answered by the value
/// of PlayerLoop.BillingPaid, which must be set before the purchase runs.
/// </summary>
public class FinishTests : Play
{
    /// <summary>From the first launch: a run of a few seconds, then the avalanche catches the skier
    /// through the game's own path.</summary>
    private string Hit()
    {
        StartRun();
        // Three seconds let the run cover some distance before the hit; the 0.1 wait lets the
        // screen returned show what the hit opened.
        Do("wait 3");
        SkiGameManager.Instance.OnPlayerHitByAvalanche(Player.Instance);
        return Do("wait 0.1");
    }

    /// <summary>From a run: the offer runs out, the finish-shop offer goes on to the entry of the new
    /// best and then the finish menu, counted up.</summary>
    private string Finish()
    {
        Hit();
        // Five seconds outlast the second-chance clock, so the offer runs out to the finish-shop
        // offer before the two Continue clicks.
        return Do("wait 5", "click PushMenu/Continue/ContinueButton", "wait 0.5", "click HighScoreMenu/Panel/ContinueButton", "wait 4");
    }

    [Fact]
    public void GemsPayForASecondChanceOnTheJetpack()
    {
        // Five gems, exactly the first continue's price, so a paid continue leaves 0.
        GameState.IncrementCurrencyCount(Currency.Gem, 5);
        string screen = Hit();
        Assert.Contains("menu: SecondChanceMenu", screen);
        Assert.Contains("BuyButton/Label: 花费5 宝石继续", screen);
        // A tap before the offer's delay is ignored.
        screen = Do("click BuyButton");
        Assert.Contains("menu: SecondChanceMenu", screen);

        // A one-second wait passes the offer's delay, after which the tap is accepted.
        screen = Do("wait 1", "click BuyButton");
        Assert.Contains("menu: InGameMenu", screen);
        Assert.Contains("state: Playing", screen);
        Assert.Contains("gems: 0", screen);
        Assert.StartsWith("Jetpack_Finn", Player.Instance.name);
        // Just after the continue the avalanche is off; 3.5 seconds later it is on again.
        Assert.False(Avalanche.Instance.enabled);
        Do("wait 3.5");
        Assert.True(Avalanche.Instance.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("Second_Chance_Use_Counter"));

        // The next continue in the same run costs more.
        SkiGameManager.Instance.OnPlayerHitByAvalanche(Player.Instance);
        // The price steps from 5 to 10 for the second continue in one run.
        Assert.Contains("BuyButton/Label: 花费10 宝石继续", Do("wait 0.1"));

        // Fionna, bought with tokens in the shop, continues on her own jetpack.
        Host.Boot(null, 1);
        GameState.IncrementCurrencyCount(Currency.CharacterToken1, 100);
        GameState.IncrementCurrencyCount(Currency.Gem, 5);
        // A fresh launch opens on the login reward, so it is closed before the shop is used; the
        // 100 tokens buy Fionna on the Characters tab.
        Do("click qiandao/close", "click ShopButton", "wait 1", "click Tab_Characters", "click Grid/Character_Fionna", "click ActionButton", "click BackButton", "wait 1", "click PlayButton", "wait 7");
        SkiGameManager.Instance.OnPlayerHitByAvalanche(Player.Instance);
        // A 1.2-second wait passes the offer's delay before BuyButton.
        Do("wait 1.2", "click BuyButton");
        Assert.StartsWith("Jetpack_Fionna", Player.Instance.name);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheOfferRunsOutOrIsDeclinedAndTheRunEnds(bool decline)
    {
        Hit();
        // The back key is refused.
        Assert.Contains("menu: SecondChanceMenu", Do("wait 1.2", "key Escape"));
        if (decline)
        {
            Do("click CancelButton");
        }
        else
        {
            UISprite clock = ((SecondChanceMenu)SkiGameManager.Instance.secondChanceMenu).countdownSprite;
            Do("wait 1.15");
            // About 2.45 seconds after the hit (0.1 + 1.2 + 1.15), the clock should be about half
            // used, fill between 0.4 and 0.6; two seconds more lets it run out.
            Assert.InRange(clock.fillAmount, 0.4f, 0.6f);
            Do("wait 2");
        }
        // Declined or timed out, both paths must reach the finish-shop offer in the FinishedShop
        // state.
        string screen = Do("wait 0.1");
        Assert.Contains("menu: PushMenu", screen);
        Assert.Contains("state: FinishedShop", screen);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheFinishShopOfferSellsItsItemThenFinishes(bool paid)
    {
        Hit();
        Do("wait 5");
        PlayerLoop.BillingPaid = paid;
        // The offered item is read before buying, so the check afterwards can test its Unlocked
        // flag against paid.
        Item offered = ((PushMenu)SkiGameManager.Instance.finishShopMenu).item;
        string screen = Do("click PushMenu/Panel/BuyButton", "wait 1");
        Assert.Contains(paid ? "购买成功" : "购买失败", screen);
        screen = Do("click ButtonOK", "wait 0.5");
        Assert.Equal(paid, offered.Unlocked);
        Assert.Contains("menu: HighScoreMenu", screen);
        // The run finished once: one entry, its distance counted once.
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore_high_scores_Count"));
        // TotalDistance must equal the run's rounded distance, which shows that finishing through
        // the shop counted the run exactly once.
        Assert.Equal(Mathf.RoundToInt(SkiGameManager.Instance.CurrentDistance), GameState.GetSummedInt("TotalDistance"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TooFewGemsOfferTheCheapestGemPack(bool paid)
    {
        // Set before Hit, so the gem pack bought from the offer is answered this way.
        PlayerLoop.BillingPaid = paid;
        Hit();
        string screen = Do("wait 1.2", "click BuyButton");
        Assert.Contains("dialog: BuyDialouge", screen);
        Assert.Contains("BuyDialouge/Text: 确定花费2元购买宝石包（10宝石）吗？", screen);
        // The clock waits while the dialogue is up.
        screen = Do("wait 5", "click ButtonOK", "wait 1");
        Assert.Contains(paid ? "购买成功" : "购买失败", screen);
        screen = Do("click ButtonOK", "wait 2");
        Assert.Contains("menu: SecondChanceMenu", screen);
        // Paid gives the pack's 10 gems; unpaid leaves 0; either way the offer menu comes back.
        Assert.Contains(paid ? "gems: 10" : "gems: 0", screen);
        // The clock starts again after the answer.
        Assert.Contains("menu: PushMenu", Do("wait 3"));
    }

    [Fact]
    public void TheMiniShopConfirmsThenBuys()
    {
        Hit();
        string screen = Do("wait 1.2", "click GetGemsButton", "wait 0.5");
        Assert.Contains("menu: MiniShopMenu", screen);
        Assert.Contains("Panel/Description: 获取更多宝石，继续滑雪！", screen);
        Assert.Contains("Grid/Product_HandfulGemPack/Tag/Price: 2元", screen);
        // The Coins tab swaps the grid to the coin packs; GemsButton below switches back.
        Assert.Contains("Grid/Product_SmallCoinPack", Do("click CoinsButton", "wait 0.5"));

        screen = Do("click GemsButton", "wait 0.5", "click Product_HandfulGemPack", "wait 0.5");
        Assert.Contains("MiniShopPurchaseConfirm/Text: 确定花费2元购买一把宝石吗？", screen);
        // Cancelling the confirmation closes only the dialog and stays in the mini shop.
        screen = Do("click ButtonCancel", "wait 0.5");
        Assert.DoesNotContain("dialog:", screen);
        Assert.Contains("MiniShopMenu/Back/BackButton", screen);

        PlayerLoop.BillingPaid = true;
        screen = Do("click Product_HandfulGemPack", "wait 0.5", "click ButtonOK");
        // A confirmed purchase first shows the processing dialog; its answer comes after the wait.
        Assert.Contains("dialog: ProcessingPurchase", screen);
        screen = Do("wait 1", "click ButtonOK", "wait 0.5");
        Assert.Contains("gems: 10", screen);
        Assert.Contains("MiniShopMenu/Back/BackButton", screen);

        // Back to the offer, whose clock starts again; the gems bought pay for the run.
        screen = Do("click BackButton", "wait 1.2", "click BuyButton");
        Assert.Contains("state: Playing", screen);
        // The 10 gems bought pay the first continue of 5, leaving 5.
        Assert.Contains("gems: 5", screen);
    }

    [Fact]
    public void AFinishedRunCountsUpTheScoreAndCoins()
    {
        Hit();
        // Three collectables added after the hit must show as the run's coins and as the coin
        // total.
        SkiGameManager.Instance.IncrementCollectableCount(3);
        string screen = Do("wait 5");
        Assert.Contains("PushMenu/Continue/ContinueButton", screen);
        screen = Do("click ContinueButton", "wait 0.5");
        Assert.Contains("menu: HighScoreMenu", screen);
        // The expected score is the floored current score in N0 format, with group separators from
        // the current culture.
        string score = Mathf.FloorToInt(SkiGameManager.Instance.CurrentScore).ToString("N0");
        Assert.Contains("LocalPanel/Score: " + score, screen);
        Assert.Contains("NameInput/Name: 芬恩", screen);

        screen = Do("click HighScoreMenu/Panel/ContinueButton", "wait 0.5");
        Assert.Contains("menu: FinishMenu", screen);
        // The finish menu counts the score up from 0 and reaches the run's score within 3 seconds.
        Assert.Contains("Panel/Score: 0", screen);
        screen = Do("wait 3");
        Assert.Contains("Panel/Score: " + score, screen);
        Assert.Contains("Panel/SessionCoins: 3", screen);
        Assert.Contains("Panel/CoinTotal: 3", screen);
    }

    [Fact]
    public void MissionsMetInARunAreTickedAfterItAndTheNextLaunchListsTheNextOnes()
    {
        GameState.SetInt("Consumable_CoinMagnet", 1);
        StartRun();
        // The magnet is used as the run starts, and 32 seconds take the skier past 500 distance
        // before the hit.
        Do("click GUIConsumable_CoinMagnet/Panel/Button", "wait 32");
        Assert.True(SkiGameManager.Instance.CurrentDistance > 500);
        SkiGameManager.Instance.OnPlayerHitByAvalanche(Player.Instance);
        string screen = Do("wait 5.1", "click ContinueButton", "wait 0.5", "click HighScoreMenu/Panel/ContinueButton", "wait 0.5");
        Assert.Contains("menu: AchievementSummaryMenu", screen);
        // Missions 0 and 2 are ticked after this run and mission 1 is not; the next launch's popup
        // is read 3.5 seconds into a run.
        Assert.Contains("Mission0/Tick: 已完成", screen);
        Assert.DoesNotContain("Mission1/Tick", screen);
        Assert.Contains("Mission2/Tick: 已完成", screen);
        Assert.Contains("menu: FinishMenu", Do("click AchievementSummaryMenu/Panel/ContinueButton", "wait 0.5"));

        Relaunch();
        screen = Do("click ContinueButton", "wait 1", "click PlayButton", "wait 3.5");
        Assert.Contains("MissionPopup/List/Mission1: 单次收集100枚金币", screen);
        Assert.Contains("MissionPopup/List/Mission2: 单次得分5000", screen);
        Assert.Contains("MissionPopup/List/Mission3: 单次滑行2000米", screen);
    }

    [Fact]
    public void TheFinishMenusShopButtonOpensTheShop()
    {
        Finish();
        // Four seconds give the shop time to open from the finish menu.
        Assert.Contains("menu: ShopMenu", Do("click ShopButton", "wait 4"));
    }

    [Fact]
    public void TheNewBestIsKeptUnderTheNameEntered()
    {
        Hit();
        Do("wait 5", "click ContinueButton", "wait 0.5");
        // The name is set on the menu directly instead of typed; Continue stores it as the last
        // name and as the name of entry 0.
        SkiGameManager.Instance.highScoreMenu.PlayerName = "Ann";
        Do("click HighScoreMenu/Panel/ContinueButton", "wait 0.5");
        Assert.Equal("Ann", PlayerPrefs.GetString("LastPlayerName"));
        Assert.Equal("Ann", PlayerPrefs.GetString("HighScore_high_scores_0_Name"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheCoinDoublerDoublesTheRunsCoinsWhenPaid(bool paid)
    {
        Hit();
        // Four coins from the run: paid doubling makes 8, unpaid leaves 4.
        SkiGameManager.Instance.IncrementCollectableCount(4);
        Do("wait 5", "click ContinueButton", "wait 0.5", "click HighScoreMenu/Panel/ContinueButton", "wait 4");
        PlayerLoop.BillingPaid = paid;
        string screen = Do("click CoinDoublerButton", "wait 0.5");
        Assert.Contains("CoinDoublerDialog/ShopItem/Name: 金币翻倍", screen);
        Assert.Contains("CoinDoublerDialog/ShopItem/Tag/Price: 12元", screen);
        screen = Do("click CoinDoublerDialog/BuyButton");
        Assert.Contains("dialog: ProcessingPurchase", screen);
        screen = Do("wait 0.5", "click ButtonOK", "wait 3");
        Assert.Equal(paid ? 8 : 4, GameState.GetCurrencyCount(Currency.Coin));
        if (!paid)
        {
            // A failed purchase shows the offer again.
            Assert.Contains("CoinDoublerDialog/BuyButton", screen);
            // After a failed purchase the offer stays up until its back button closes it.
            Assert.DoesNotContain("CoinDoublerDialog", Do("click DialogBack/BackButton", "wait 0.5"));
            return;
        }
        Assert.Contains("Panel/SessionCoins: 8", screen);
        Assert.DoesNotContain("CoinDoublerButton", screen);
        // The doubler is stored as owned; the next run's single collectable then adds 2, taking 8
        // to 10.
        Assert.Equal(1, PlayerPrefs.GetInt("Product_CoinDoubler"));

        // Each coin of the next run counts twice.
        Do("click SkiAgainButton", "wait 5");
        SkiGameManager.Instance.IncrementCollectableCount(1);
        Assert.Contains("coins: 10", Do("wait 0.1"));
    }

    [Fact]
    public void AnEmptyBoostButtonSellsFiveForCoins()
    {
        // 1000 coins; five magnets cost 750, leaving 250, and the run stays paused while the
        // dialog is up.
        GameState.IncrementCurrencyCount(Currency.Coin, 1000);
        StartRun();
        string screen = Do("click GUIConsumable_CoinMagnet/Panel/Button", "wait 0.5");
        Assert.Contains("dialog: BuyPropDialouge", screen);
        Assert.Contains("state: Paused", screen);
        Assert.Contains("BuyPropDialouge/Price: 750金币", screen);
        screen = Do("click ButtonOK", "wait 0.5");
        Assert.Contains("state: Playing", screen);
        Assert.Contains("coins: 250", screen);
        Assert.Contains("GUIConsumable_CoinMagnet/Panel/Count: 5", screen);
        Assert.True(SoundManager.Instance.MusicEnabled);

        // With five bought, a tap uses one, counting 5 to 4, and a magnet is active.
        screen = Do("click GUIConsumable_CoinMagnet/Panel/Button");
        Assert.Contains("GUIConsumable_CoinMagnet/Panel/Count: 4", screen);
        Assert.True(CoinMagnet.Instance);
    }

    [Theory]
    [InlineData("Booster_SuperBlueBoost", "GUIConsumable_Booster")]
    [InlineData("StartingSkierOverride_Rocket", "GUIConsumable_Rocket")]
    [InlineData("ComboIncreaseMultiplier", "GUIConsumable_ComboMultiplier")]
    public void EachBoostHasItsEffectWhileItRuns(string consumable, string button)
    {
        StartRun();
        Do("wait 3");
        // Score minus distance is the bonus earned without any boost, measured over the same three
        // seconds.
        float plainDistance = SkiGameManager.Instance.CurrentDistance;
        float plainBonus = SkiGameManager.Instance.CurrentScore - plainDistance;

        // The same run again, from a fresh start, with the boost used as it starts.
        Host.Boot(null, 1);
        GameState.SetInt("Consumable_" + consumable, 1);
        StartRun();
        Do("click " + button + "/Panel/Button", "wait 3");
        float distance = SkiGameManager.Instance.CurrentDistance;
        float bonus = SkiGameManager.Instance.CurrentScore - distance;
        // The combo multiplier leaves distance within 3 of the plain run but must raise the bonus
        // by more than 20; the other boosts must add more than 20 distance.
        if (consumable == "ComboIncreaseMultiplier")
        {
            Assert.InRange(distance, plainDistance - 3, plainDistance + 3);
            Assert.True(bonus > plainBonus + 20, bonus + " against " + plainBonus);
        }
        else
        {
            Assert.True(distance > plainDistance + 20, distance + " against " + plainDistance);
        }
    }

    [Theory]
    [InlineData("ButtonCancel")]
    [InlineData("ButtonOK")]
    public void TooFewCoinsForBoostersOfferACoinPack(string answer)
    {
        StartRun();
        string screen = Do("click GUIConsumable_Booster/Panel/Button", "wait 0.5");
        // No coins are given, so the 2500-coin price leads to the coin pack offer.
        Assert.Contains("BuyPropDialouge/Price: 2500金币", screen);
        screen = Do("click ButtonOK", "wait 0.5");
        Assert.Contains("BuyDialouge/Text: 确定花费2元购买金币包（2000金币）吗？", screen);
        // Cancelled, or the pack's purchase answered unpaid: the run goes on, nothing bought.
        screen = Do("click " + answer, "wait 1");
        // After OK on the pack, the purchase answer needs one more OK before the run resumes.
        if (answer == "ButtonOK")
            screen = Do("click ButtonOK", "wait 0.5");
        Assert.Contains("state: Playing", screen);
        Assert.Contains("coins: 0", screen);
        // Either answer leaves coins at 0 and the booster count at 0.
        Assert.Contains("GUIConsumable_Booster/Panel/Count: 0", screen);
    }
}
