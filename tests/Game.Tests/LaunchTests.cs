/*
 * Checks what a launch writes to and reads from PlayerPrefs. SavedGameTest's Relaunch runs a first
 * launch, writes the chosen saved values, then launches again so that the second launch reads
 * them. LaunchTests checks the defaults of a first launch and what a later launch on a new date
 * counts, loads and announces.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Tests that need a saved game: a first launch, saved values, then a later launch.</summary>
public abstract class SavedGameTest : GameTest
{
    /// <summary>
    /// Strings are saved with SetString; every other value is unboxed as int, so it must be a boxed
    /// int.
    /// </summary>
    protected void Relaunch(params (string key, object value)[] saved)
    {
        Launch();
        foreach (var (key, value) in saved)
            if (value is string s) PlayerPrefs.SetString(key, s); else PlayerPrefs.SetInt(key, (int)value);
        // This second launch reads what the first launch and the loop wrote.
        Launch();
    }

    protected static string TextAt(string path) => Obj(path).GetComponent<Text>().text;
    protected static string SpriteAt(string path) => Obj(path).GetComponent<Image>().sprite.name;
}

public class LaunchTests : SavedGameTest
{
    [Fact]
    public void FirstLaunchWritesDefaultsAndShowsMenu()
    {
        // A first launch writes the defaults: the first-launch marker, hero 1, login day 1 and the
        // default name.
        Launch();
        Assert.Equal("Yes", PlayerPrefs.GetString("OneStartGame"));
        Assert.Equal(1, PlayerPrefs.GetInt("HeroId"));
        Assert.Equal(1, PlayerPrefs.GetInt("dengluDay"));
        Assert.Equal("请留下大名", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("level1", Obj(Menu + "/Center/LevelIcon").GetComponent<Image>().sprite.name);
        Assert.NotNull(Obj(Menu + "/Down/StartGame"));
        Assert.NotNull(Obj(Menu + "/Center/Hero"));
    }

    [Fact]
    public void LaterLaunchOnNewDateCountsLoginDayReadsSavesAndAnnouncesSkinOnce()
    {
        // A saved login date in the past makes this a launch on a new date.
        Relaunch(("dengluDate", "2000-1-1"), ("xingxing", 12), ("jishawanjia", 3), ("jushu", 4), ("oneNumber", 5),
            ("GuanggaoNum", 6), ("PlayerName", "阿强"), ("Sound", 0), ("zhendong", 0));
        Assert.Equal(2, PlayerPrefs.GetInt("dengluDay"));
        // The date is saved as year-month-day with no zero padding.
        Assert.Equal($"{DateTime.Now.Year}-{DateTime.Now.Month}-{DateTime.Now.Day}", PlayerPrefs.GetString("dengluDate"));
        Assert.Equal((12, 3, 4, 5, 6), (Game.Playerxingxing, Game.jishawanjia, Game.jushu, Game.oneNumber, Game.GuanggaoNum));
        Assert.Equal("阿强", Obj(Menu + "/Center/InputField").GetComponent<InputField>().text);
        // 12 stars show the level3 icon, and Sound 0 and zhendong 0 give volume 0 and vibration
        // off.
        Assert.Equal("level3", SpriteAt(Menu + "/Center/LevelIcon"));
        Assert.Equal(0, SoundManager.Instance.audiosource.volume);
        Assert.False(Game.IsZhenDong);
        // skin 4 opens on the second login day
        Assert.Equal("老友", TextAt(Menu + "/pifujiesuo/bg/Text"));
        Assert.NotNull(Obj(Menu + "/pifujiesuo/Hero/Hero"));
        // A third launch on the same date leaves the login day at 2 and does not show the skin
        // panel again.
        Launch();
        Assert.Equal(2, Game.dengluDay);
        Assert.Null(Obj(Menu + "/pifujiesuo"));
    }
}
