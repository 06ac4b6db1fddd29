// The settings (sound toggles, language, about text, version), the social
// buttons and local high scores, and the other buttons: rate, more games, exit, menu navigation,
// back, home and restart, the mission pop-up's close and the title's map gift.
using System.Linq;
using UnityEngine;
using Xunit;

public class ButtonTests : Play
{
    private static Transform Find(string path)
    {
        string error;
        GameObject go = Host.FindClickable(path, out error);
        Assert.True(go != null, error);
        return go.transform;
    }

    private static string Icon(string path)
    {
        return Find(path).Find("Icon").GetComponent<UISprite>().spriteName;
    }

    private static float Turn(Transform t)
    {
        float z = t.localEulerAngles.z;
        return Mathf.Abs(z > 180f ? z - 360f : z);
    }

    /// <summary>From the first screen of a launch (the login reward on a new day, else the offer
    /// screen) to the title.</summary>
    private string ToTitle()
    {
        if (Do("show").Contains("dialog: qiandao"))
            return Title();
        return Do("click PushMenu/Continue/ContinueButton", "wait 1");
    }

    /// <summary>A run of a few seconds that the avalanche catches; the player says no to the
    /// second chance and goes on past the finish-shop offer.</summary>
    private string EndRun()
    {
        Do("wait 3");
        SkiGameManager.Instance.OnPlayerHitByAvalanche(Player.Instance);
        return Do("wait 1", "click CancelButton", "wait 2", "click PushMenu/Continue/ContinueButton", "wait 2");
    }

    [Fact]
    public void SoundTogglesAreSavedAtOnceAndKeptAcrossLaunches()
    {
        Title();
        Do("click Settings/MusicButton", "click Settings/SFXButton");
        Assert.Equal("MusicOff", Icon("Settings/MusicButton"));
        Assert.Equal("SoundOff", Icon("Settings/SFXButton"));

        // A launch without the quit's save: the clicks saved themselves.
        Host.Boot(SaveFolder, 1);
        ToTitle();
        Assert.False(SoundManager.Instance.MusicEnabled);
        Assert.False(SoundManager.Instance.SFXEnabled);
        Assert.Equal("MusicOff", Icon("Settings/MusicButton"));
        Assert.Equal("False", GameState.GetString("NowMusicEnbale"));

        // The pause menu's buttons show the same, and switch back on.
        Do("click PlayButton", "wait 4", "click PauseButton", "wait 1");
        Assert.Equal("SoundOff", Icon("PauseMenu/Panel/SFXButton"));
        Do("click PauseMenu/Panel/MusicButton");
        Assert.True(SoundManager.Instance.MusicEnabled);
        Assert.Equal("MusicOn", Icon("PauseMenu/Panel/MusicButton"));
        Assert.Equal("True", GameState.GetString("NowMusicEnbale"));
    }

    [Fact]
    public void LanguageButtonsSwitchTheLabels()
    {
        string screen = Title();
        Assert.Contains("PlayButton/Label: 开始游戏", screen);
        Assert.Contains("Settings/About: 感谢游玩！", screen);
        Assert.Contains("Settings/Version: 1.0.0(1)", screen);

        screen = Do("click LanguageEnglish");
        Assert.Contains("PlayButton/Label: Play", screen);
        Assert.Contains("Settings/About: Thanks for playing!", screen);
        Assert.Contains("Settings/Version: 1.0.0(1)", screen);
        Assert.Equal("en", PlayerPrefs.GetString("LanguagePreference"));

        // The choice is kept at the next launch.
        Relaunch();
        Assert.Contains("PlayButton/Label: Play", Do("click ContinueButton", "wait 1"));
        screen = Do("click LanguageChinese");
        Assert.Contains("PlayButton/Label: 开始游戏", screen);
    }

    [Theory]
    [InlineData("LeaderboardButton")]
    [InlineData("AchievementButton")]
    public void SocialButtonsShakeWhenSignInFails(string button)
    {
        Title();
        Transform t = Find(button);
        Do("click " + button);
        float most = 0f;
        for (int i = 0; i < 4; i++, Do("wait 0.03"))
            most = Mathf.Max(most, Turn(t));
        Assert.True(most > 1f, "no shake");
        // The handler is gone after the answer, so clicks don't stack it.
        Assert.DoesNotContain(SocialManager.Instance.OnAuthenticationFinished.GetInvocationList(), d => ((Component)d.Target).transform == t);
        string screen = Do("wait 0.5");
        Assert.True(Turn(t) < 0.01f, "still turned");
        Assert.StartsWith("menu: MainMenu", screen);
        Assert.DoesNotContain("dialog:", screen);
    }

    [Fact]
    public void OnlyTheBestThreeLocalScoresShowTheHighScoreEntry()
    {
        StartRun();
        string screen = EndRun();
        Assert.Contains("menu: HighScoreMenu", screen);
        Assert.Single(GameState.GetHighScoreEntries("high_scores"));

        // Three better scores kept: the next short run goes straight to the finish menu.
        for (int i = 1; i <= 3; i++)
            GameState.AddHighScore("high_scores", "Finn", 100000 * i, i);
        Do("click HighScoreMenu/Panel/ContinueButton", "wait 2", "click SkiAgainButton", "wait 4");
        screen = EndRun();
        Assert.Contains("menu: FinishMenu", screen);
        // Kept best first, the run's own last.
        Assert.Equal(new long[] { 300000, 200000, 100000 }, GameState.GetHighScoreEntries("high_scores").Take(3).Select(e => e.score));
        Assert.Equal(4, GameState.GetHighScoreEntries("high_scores").Count);
    }

    [Fact]
    public void RateOpensTheStorePageAndMoreGamesIsHidden()
    {
        string screen = Title();
        Assert.DoesNotContain("MoreGameDetailButton", screen);
        Do("click RateButton");
        Assert.Equal(new[] { "market://details?id=com.turner.atskisafari" }, PlayerLoop.OpenedUrls);
    }

    [Fact]
    public void ExitAsksFirstAndQuitsOnOk()
    {
        Title();
        string screen = Do("click ExitDetailButton");
        Assert.Contains("dialog: ExitGame", screen);
        Assert.Contains("ExitGame/Text: 确定要退出游戏吗？", screen);
        screen = Do("click ButtonCancel");
        Assert.DoesNotContain("dialog:", screen);
        Assert.False(PlayerLoop.QuitRequested);

        // The back key on the title asks the same; a second back closes the question.
        Assert.Contains("dialog: ExitGame", Do("key Escape"));
        Assert.DoesNotContain("dialog:", Do("key Escape"));
        Do("key Escape", "click ButtonOK");
        Assert.True(PlayerLoop.QuitRequested);
    }

    [Fact]
    public void MenuButtonsOpenTheirMenusAndBackReturns()
    {
        Title();
        // The back key is refused while the shop is still opening.
        Assert.StartsWith("menu: ShopMenu", Do("click ShopButton", "key Escape", "wait 1"));
        Assert.StartsWith("menu: MainMenu", Do("click ShopMenu/Panel/BackButton", "wait 1"));
        Assert.StartsWith("menu: DailyChallengeMenu", Do("click DailyChallengeButton", "wait 1"));
        Assert.StartsWith("menu: MainMenu", Do("click DailyChallengeMenu/Panel/BackButton", "wait 1"));
        Assert.StartsWith("menu: MysteryChestMenu", Do("click MysteryBoxButton", "wait 1"));
    }

    [Fact]
    public void MapGiftOffersItsPackAndItsBackLeavesTheNextBackToRestartToTheTitle()
    {
        Title();
        string screen = Do("click MapGiftButton", "wait 1");
        Assert.StartsWith("menu: PushMenu", screen);
        Assert.Contains("Products/Product_GiftMapPack/Name: 地图礼包", screen);
        Assert.Contains("PushMenu/Back/BackButton", screen);
        Assert.StartsWith("menu: MainMenu", Do("click PushMenu/Back/BackButton", "wait 1"));
        Assert.Equal("true", GameState.GetString("ShouldBackToMainMenu"));

        // The flag makes the shop's back restart the game to the title, once.
        Do("click ShopButton", "wait 1");
        Assert.Contains("state: Initialising", Do("click ShopMenu/Panel/BackButton"));
        Assert.Equal("false", GameState.GetString("ShouldBackToMainMenu"));
        Assert.StartsWith("menu: MainMenu", Do("wait 2"));
    }

    [Fact]
    public void PauseMenuRestartsOrGoesHome()
    {
        StartRun();
        Do("wait 3", "click PauseButton", "wait 1", "click PauseMenu/Panel/RestartButton", "wait 4");
        string screen = Do("show");
        Assert.StartsWith("menu: InGameMenu", screen);
        Assert.Contains("state: Playing", screen);
        Assert.True(SkiGameManager.Instance.CurrentDistance < 40, "a new run");

        screen = Do("click PauseButton", "wait 1", "click PauseMenu/Panel/HomeButton", "wait 3");
        Assert.StartsWith("menu: MainMenu", screen);
        Assert.Contains("state: Idle", screen);
    }

    [Fact]
    public void MissionPopupCloseHidesItInARunAndResumesFromPause()
    {
        // With a mission done, the list peeks as the next run starts.
        AchievementManager.Instance.achievements[0].Complete();
        Relaunch();
        ToTitle();
        Do("click PlayButton", "wait 3");
        string screen = Do("click MissionPopup/CloseButton", "wait 1");
        Assert.DoesNotContain("MissionPopup/Title", screen);
        Assert.Contains("state: Playing", screen);

        screen = Do("click PauseButton", "wait 1");
        Assert.Contains("MissionPopup/Title", screen);
        screen = Do("click MissionPopup/CloseButton", "wait 1");
        Assert.StartsWith("menu: InGameMenu", screen);
        Assert.Contains("state: Playing", screen);
    }
}
