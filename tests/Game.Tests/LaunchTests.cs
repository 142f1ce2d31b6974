using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchWritesDefaultsAndShowsMenu()
    {
        Launch();
        Assert.Equal("Yes", PlayerPrefs.GetString("OneStartGame"));
        Assert.Equal(1, PlayerPrefs.GetInt("HeroId"));
        Assert.Equal(1, PlayerPrefs.GetInt("dengluDay"));
        Assert.Equal("请留下大名", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("level1", Obj(Menu + "/Center/LevelIcon").GetComponent<Image>().sprite.name);
        Assert.NotNull(Obj(Menu + "/Down/StartGame"));
        Assert.NotNull(Obj(Menu + "/Center/Hero"));
    }
}
