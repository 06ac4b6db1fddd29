// The launch, a run (the skier, lift, the avalanche), pausing, the world objects of the first
// stretch of slope, and the game's clock (NTP's saved offset), driven as a player drives them.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    private static int Number(string screen, string name)
    {
        return int.Parse(Regex.Match(screen, name + @": (\d+)").Groups[1].Value);
    }

    /// <summary>Lets the run go on until the skier is past x (the first stretch's features stand
    /// at fixed distances from the start).</summary>
    private void SkiTo(float x)
    {
        for (int i = 0; i < 300 && Player.Instance.transform.position.x < x; i++)
            Do("wait 0.1");
    }

    [Fact]
    public void FirstLaunchShowsTheTitleWithTheLoginRewardOnTop()
    {
        string screen = Do("show");
        Assert.Contains("menu: MainMenu", screen);
        Assert.Contains("dialog: qiandao", screen);
        Assert.Contains("qiandao/Title1: 已连续登录1天", screen);
        screen = Title();
        Assert.DoesNotContain("dialog:", screen);
        Assert.Contains("MainMenu/Panel/PlayButton", screen);
    }

    [Fact]
    public void ALaterLaunchTheSameDayShowsTheOfferThenTheTitle()
    {
        Title();
        Relaunch();
        string screen = Do("show");
        Assert.Contains("menu: PushMenu", screen);
        Assert.DoesNotContain("dialog:", screen);
        screen = Do("click ContinueButton", "wait 1");
        Assert.Contains("menu: MainMenu", screen);
        Assert.Contains("MainMenu/Panel/PlayButton", screen);
    }

    [Fact]
    public void PlayStartsARunWhereTheSkierAppearsAfterItsDelayAndDistanceAndScoreGrow()
    {
        Title();
        string screen = Do("click PlayButton", "wait 2");
        Assert.Contains("menu: InGameMenu", screen);
        Assert.Contains("state: Spawning  distance: 0  score: 0", screen);
        Assert.Null(Player.Instance);

        screen = Do("wait 2");
        Assert.NotNull(Player.Instance);
        Assert.Contains("state: Playing", screen);
        int distance = Number(screen, "distance");
        int score = Number(screen, "score");
        screen = Do("wait 2");
        Assert.True(Number(screen, "distance") > distance);
        Assert.True(Number(screen, "score") > score);
    }

    [Theory]
    [InlineData("tap;wait 0.2;untap")]
    [InlineData("key Space")]
    public void ATapOrSpaceLiftsTheSkier(string lift)
    {
        StartRun();
        Assert.True(Player.Instance.Grounded);
        Do(lift.Split(';'));
        Assert.False(Player.Instance.Grounded);
        Assert.True(Player.Instance.Collider.velocity.y > 0);
    }

    [Fact]
    public void TheAvalancheComesFromBehindAndCatchesASlowedSkier()
    {
        StartRun();
        Assert.True(Avalanche.Instance.transform.position.x < Player.Instance.transform.position.x - 100);
        // Held in water, the skier crawls (Water freezes it every frame it is inside).
        for (int i = 0; i < 30 * 60 && SkiGameManager.Instance.Playing; i++)
        {
            Player.Instance.Freeze();
            PlayerLoop.RunFrame();
        }
        string screen = Do("show");
        Assert.Contains("menu: SecondChanceMenu", screen);
        Assert.Contains("state: Paused", screen);
    }

    [Theory]
    [InlineData("click PauseButton", "click ResumeButton")]
    [InlineData("key Escape", "key Escape")]
    [InlineData("background;foreground", "click ResumeButton")]
    public void ThePauseButtonTheBackKeyAndTheBackgroundPauseARunAndResumeReturnsToIt(string pause, string resume)
    {
        StartRun();
        Do(pause.Split(';'));
        string screen = Do("wait 1");
        Assert.Contains("menu: PauseMenu", screen);
        Assert.Contains("state: Paused", screen);
        Assert.Contains("PauseMenu/Panel/Title: 已暂停", screen);
        int distance = Number(screen, "distance");
        Assert.Equal(distance, Number(Do("wait 2"), "distance"));

        screen = Do(resume, "wait 1");
        Assert.Contains("menu: InGameMenu", screen);
        Assert.Contains("state: Playing", screen);
        Assert.True(Number(screen, "distance") > distance);
    }

    [Fact]
    public void OnlyAPlayingRunPausesAndResumeWaitsForThePauseMenuToOpen()
    {
        Title();
        Assert.Contains("menu: MainMenu", Do("background", "foreground"));
        // Before the skier appears: the pause button, the back key and the background do nothing.
        string screen = Do("click PlayButton", "click PauseButton", "key Escape", "background", "foreground");
        Assert.Contains("menu: InGameMenu", screen);
        Assert.Contains("state: Spawning", screen);

        // A resume tapped while the pause menu is still opening is refused; a later one resumes.
        screen = Do("wait 4", "click PauseButton", "click ResumeButton", "wait 1");
        Assert.Contains("state: Paused", screen);
        Assert.Contains("state: Playing", Do("click ResumeButton", "wait 1"));
    }

    [Fact]
    public void TheFirstStretchLiftsFreezesAndPaysWithTheFlapMeterShown()
    {
        StartRun();
        Assert.True(UnityEngine.Object.FindObjectOfType<GUIFlapOMeter>().transform.Find("Meter").GetComponent<Transition>().Visible);
        ParticleSystem stars = UnityEngine.Object.FindObjectOfType<FXComboStarBreakOut>()._particleSystem;
        float starRate = stars.emissionRate;

        SkiTo(61f);     // the updraft at 60 carries the skier up
        Assert.False(Player.Instance.Grounded);
        Assert.True(Player.Instance.Collider.velocity.y > 0);
        SkiTo(90f);     // landing after the air time: a combo, and the star burst
        Assert.Equal(1, StuntManager.Instance.Combo);
        Assert.True(stars.emissionRate > starRate);
        SkiTo(131.5f);  // the water at 120 freezes the skier to a crawl
        Assert.True(Player.Instance.Collider.velocity.magnitude < 4f);
        SkiTo(180f);
        float speed = Player.Instance.Collider.velocity.magnitude;
        SkiTo(195f);    // so does the snowball at 180
        Assert.True(Player.Instance.Collider.velocity.magnitude < speed / 2);
        int coins = Number(Do("show"), "coins");
        SkiTo(250f);    // the treasure pool at 240 pays coins
        Assert.True(Number(Do("show"), "coins") > coins);

        // Too slow to break the pool's lid, the skier touching it is set alight: past its top speed.
        Do("click PauseButton", "wait 1", "click PauseMenu/Panel/RestartButton", "wait 4");
        SkiTo(235f);
        Player.Instance.Slow(0.5f);
        SkiTo(280f);
        Assert.True(Player.Instance.Collider.velocity.magnitude > Player.Instance.maxSpeed + 2);
    }

    [Fact]
    public void TheSleepingCharacterWakesWhileASkierIsNearAndSleepsAgain()
    {
        Title();
        SleepingTrigger sleeper = UnityEngine.Object.FindObjectOfType<SleepingTrigger>();
        Assert.True(sleeper.particles.emit);
        // Animals slide past the title from time to time; one held beside the sleeper wakes it.
        for (int i = 0; i < 60 && Skier.AllSkiers.Count == 0; i++)
            Do("wait 0.5");
        Skier animal = Skier.AllSkiers[0];
        for (int i = 0; i < 5; i++)
        {
            animal.transform.position = sleeper.transform.position;
            Do("wait 0.1");
        }
        Assert.False(sleeper.particles.emit);
        Do("wait 2");
        Assert.True(sleeper.particles.emit);
        Assert.Equal("sleeping", sleeper.sprite.CurrentAnimation);
    }

    [Fact]
    public void TheBestDistanceIsKeptAndItsSignStandsThereInTheNextRun()
    {
        StartRun();
        int best = Number(Do("wait 3", "click PauseButton", "wait 1"), "distance");
        Do("click HomeButton", "wait 2");
        Relaunch();
        Assert.Equal(best, GameState.GetFloat("best_distance"));
        Do("click ContinueButton", "wait 1", "click PlayButton", "wait 4");
        SkiTo(best - 30);
        GameObject sign = GameObject.Find("BestDistanceSign(Clone)");
        Assert.NotNull(sign);
        Assert.Equal(best, sign.transform.position.x);
    }

    [Fact]
    public void DailyStateFollowsNTPsSavedOffsetAndTheOfflineSyncKeepsIt()
    {
        Title();
        Assert.True(DailyMysteryBoxManager.Instance.TryUse());
        Relaunch();
        Assert.DoesNotContain("今日免费", Do("click ContinueButton", "wait 1"));
        string dayAhead = TimeSpan.FromDays(1).Ticks.ToString();
        try
        {
            PlayerPrefs.SetString("NORMERIX_DeltTime", dayAhead);
            Relaunch();
            // A new day by the offset: the login reward comes first, a second day in a row.
            string screen = Do("wait 4");
            Assert.Contains("dialog: qiandao", screen);
            Assert.Contains("qiandao/Title1: 已连续登录2天", screen);
            // The time server cannot be reached: the saved offset stays and the game goes on.
            Assert.Equal(dayAhead, PlayerPrefs.GetString("NORMERIX_DeltTime"));
            screen = Do("click qiandao/close", "wait 1", "click ContinueButton", "wait 1");
            Assert.Contains("menu: MainMenu", screen);
            Assert.Contains("MysteryBoxButton/Daily: 今日免费！", screen);
        }
        finally
        {
            // NTP keeps the offset in a static, as a running app does: set it back for the next test.
            PlayerPrefs.SetString("NORMERIX_DeltTime", "0");
            Relaunch();
        }
    }
}
