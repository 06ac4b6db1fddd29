using UnityEngine;
using Xunit;

public class BootTests : Play
{
    [Fact]
    public void FirstLaunchShowsTheTitleWithTheLoginRewardOnTop()
    {
        string screen = Do("show");
        Assert.Contains("menu: MainMenu", screen);
        Assert.Contains("dialog: qiandao", screen);
    }
}
