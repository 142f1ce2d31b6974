/*
 * Drives the main menu through scripted clicks on launched saved games and checks what each panel
 * shows and stores. Each test first launches or relaunches with chosen saved values, then clicks
 * scene paths and compares sprites, texts, fills, positions and PlayerPrefs with expected values.
 * Paths are built from the inherited Menu root, and Progress reads one skin-panel widget for
 * several tests. The ad-driven level-two test launches twice to check that the ad count persists
 * across launches.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SavedGameTest
{
    const string Bg = Menu + "/pifuPanel/bg";
    const string Grid = Bg + "/Mask/Content";

    /// <summary>
    /// Reads the skin that the Spine SkeletonGraphic at that path starts with, which is how the
    /// equipped hero shows on the menu.
    /// </summary>
    static string Skin(string path) => Obj(path).GetComponent<Spine.Unity.SkeletonGraphic>().initialSkinName;

    /// <summary>The skin panel's progress part, shown or not: (fill, "x/y" text, wording).</summary>
    static (float, string, string) Progress()
    {
        // Transform.Find also reaches inactive children, so this still reads the widget when Obj
        // reports it as hidden.
        var miaosu = Obj(Bg).transform.Find("Image (1)");
        return (miaosu.Find("Image").GetComponent<Image>().fillAmount, miaosu.Find("sliderText").GetComponent<Text>().text,
            miaosu.Find("Text").GetComponent<Text>().text);
    }

    [Fact]
    public void SettingsToggleSoundAndVibration()
    {
        Launch();
        Scene.Click(Menu + "/top/Set");
        // Sound and vibration start on, so the first pair of clicks turns both off (0) and the
        // second turns them back on (1). Volume, both prefs and both sprites must follow every
        // toggle.
        foreach (var (on, sound, zhendong) in new[] { (0, "closesound", "closezhendong"), (1, "opensound", "openzhendong") })
        {
            Scene.Click(Menu + "/top/gongneng/sound");
            Scene.Click(Menu + "/top/gongneng/zhendong");
            Assert.Equal(on, SoundManager.Instance.audiosource.volume);
            Assert.Equal((on, on), (PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("zhendong")));
            Assert.Equal((sound, zhendong), (SpriteAt(Menu + "/top/gongneng/sound"), SpriteAt(Menu + "/top/gongneng/zhendong")));
        }
        Scene.Click(Menu + "/top/Set");
        // A second click on Set must close the gongneng panel again.
        Assert.Null(Obj(Menu + "/top/gongneng"));
    }

    [Theory]
    [InlineData(0, 0f, "level1", "Big1", 1)]
    [InlineData(3, 0.17f, "level2", "Big1", 2)]
    [InlineData(15, 0.28f, "level3", "Big1", 3)]
    [InlineData(40, 0.4767f, "level6", "Big2", 3)]
    [InlineData(81, 0.7325f, "level9", "Big3", 3)]
    [InlineData(103, 0.8656f, "level11", "Big4", 2)]   // past rank 10 the bar goes on rising
    public void RankDetailsPlaceBarAndMarkerByStars(int stars, float fill, string icon, string tier, int lit)
    {
        Relaunch(("xingxing", stars));
        Scene.Click(Menu + "/Center/LevelIcon");
        const string bg = Menu + "/duanweixiangqing/bg";
        // The rank thresholds printed on the bar stay fixed whatever the star count.
        Assert.Equal(new[] { "3", "27", "60", "102" }, new[] { "Image/Text", "Image (1)/Text (1)", "Image (2)/Text (2)", "Image (3)/Text (3)" }
            .Select(p => TextAt(bg + "/Image (3)/" + p)));
        Assert.Equal(fill, Obj(bg + "/Image (3)/Image (4)").GetComponent<Image>().fillAmount, 3);
        // The star marker is placed from the fill. At 40 stars the fill is 0.4767, so x = 750 ×
        // 0.4767 − 350 ≈ 7.5; at 0 stars the marker sits at −350.
        Assert.Equal(750 * fill - 350, Obj(bg + "/Image (2)").transform.localPosition.x, 1);
        Assert.Equal(stars.ToString(), TextAt(bg + "/Image (2)/Text"));
        Assert.Equal((icon, tier), (SpriteAt(bg + "/icon"), SpriteAt(bg + "/Image")));
        // The lit count is the number of child images whose sprite is named Star1.
        Assert.Equal(lit, Obj(bg + "/Image (1)").GetComponentsInChildren<Image>().Count(i => i.sprite.name == "Star1"));
        Scene.Click(bg + "/CloseBtn");
        Assert.Null(Obj(Menu + "/duanweixiangqing"));
    }

    [Fact]
    public void SkinsPanelEquipsAnUnlockedSkinAndRestoresMenu()
    {
        // With 12 stars only skins 1 and 2 are unlocked, which the loop below checks through each
        // cell's suo lock icon.
        Relaunch(("xingxing", 12));
        Scene.Click(Menu + "/Down/pifu");
        foreach (var hidden in new[] { "/top/Image", "/Center/InputField", "/Center/shengji", "/Center/Hero" })
            Assert.Null(Obj(Menu + hidden));
        Assert.Equal(Game.JieSuoTable.Count, Obj(Grid).transform.childCount);
        // JieSuoTable keys run from 1 to Count, and each grid cell is named after its skin id.
        for (int i = 1; i <= Game.JieSuoTable.Count; i++)
        {
            Assert.Equal(Game.JieSuoTable[i].HeroName, TextAt(Grid + "/" + i + "/Text"));
            Assert.Equal(i > 2, Obj(Grid + "/" + i + "/suo") != null);
        }
        Scene.Click(Grid + "/2");
        Assert.NotNull(Obj(Grid + "/2/BgBiankuang(Clone)"));
        // Selecting an unlocked cell shows the equip button instead of the progress widget.
        Assert.Null(Obj(Bg + "/Image (1)"));
        Scene.Click(Bg + "/Button (1)");
        Assert.Equal(2, PlayerPrefs.GetInt("HeroId"));
        // Equipping moves the shangzhen mark from skin 1 to skin 2 and hides the equip button.
        Assert.Equal((true, false), (Obj(Grid + "/2/shangzhen") != null, Obj(Grid + "/1/shangzhen") != null));
        Assert.Null(Obj(Bg + "/Button (1)"));
        // ResetPanel leaves the last skin's rule; IsJieSuo after it puts back the equipped one's
        Assert.Equal((1f, "3/2", "解锁段位青铜Ⅱ"), Progress());
        Scene.Click(Bg + "/Button");
        Assert.Null(Obj(Menu + "/pifuPanel"));
        Assert.Equal("2", Skin(Menu + "/Center/Hero"));
        foreach (var shown in new[] { "/top/Image", "/Center/InputField", "/Center/shengji" })
            Assert.NotNull(Obj(Menu + shown));
    }

    [Fact]
    public void TapOnEquippedCellShowsItsOwnRule()
    {
        Launch();
        Scene.Click(Menu + "/Down/pifu");
        // Skin 1 is equipped at launch, so tapping it offers no equip button and shows its own
        // unlock rule as fully met.
        Scene.Click(Grid + "/1");
        Assert.Null(Obj(Bg + "/Button (1)"));
        Assert.NotNull(Obj(Bg + "/Image (1)"));
        Assert.Equal((1f, "1/1", "解锁段位青铜Ⅰ"), Progress());
    }

    [Theory]
    [InlineData(2, "xingxing", 3, true, 1f, "2/2", "解锁段位青铜Ⅱ")]
    [InlineData(3, "jishawanjia", 0, false, 0f, "0/1", "击杀玩家1次解锁")]
    [InlineData(4, "dengluDay", 2, true, 1f, "2/2", "登陆天数2天解锁")]
    [InlineData(5, "jushu", 1, false, 0.5f, "1/2", "完成局数2局解锁")]
    [InlineData(6, "oneNumber", 1, true, 1f, "1/1", "获得第一名1次解锁")]
    [InlineData(7, "GuanggaoNum", 0, false, 0f, "0/1", "看广告1次解锁")]
    public void SkinRuleLocksCellAndWritesProgress(int skin, string key, int value, bool unlocked, float fill, string progress, string text)
    {
        // Each row feeds one saved value to the rule of one skin. Fill is the value over the
        // target, capped at 1: 1 of 2 games gives 0.5.
        Relaunch((key, value));
        Scene.Click(Menu + "/Down/pifu");
        Assert.Equal(!unlocked, Obj(Grid + "/" + skin + "/suo") != null);
        Scene.Click(Grid + "/" + skin);
        // Unlocked skins show only the equip button, and locked ones show only the progress
        // widget.
        Assert.Equal((unlocked, !unlocked), (Obj(Bg + "/Button (1)") != null, Obj(Bg + "/Image (1)") != null));
        Assert.Equal((fill, progress, text), Progress());
    }

    [Theory]
    [InlineData("shangBtn", 4)]
    [InlineData("bushangBtn", 1)]
    public void UnlockPopupEquipsOrLeavesSkin(string button, int heroId)
    {
        // The pifujiesuo popup is expected right after this relaunch. shangBtn must equip skin 4,
        // the dengluDay skin, and bushangBtn must keep the default skin 1 in prefs, in Game and on
        // the menu hero.
        Relaunch(("dengluDate", "2000-1-1"));
        Scene.Click(Menu + "/pifujiesuo/" + button);
        Assert.Null(Obj(Menu + "/pifujiesuo"));
        Assert.Equal((heroId, heroId), (PlayerPrefs.GetInt("HeroId"), Game.HeroId));
        Assert.Equal(heroId.ToString(), Skin(Menu + "/Center/Hero"));
        Scene.Click(Menu + "/Down/pifu");
        Assert.NotNull(Obj(Grid + "/" + heroId + "/shangzhen"));
    }

    [Fact]
    public void LevelTwoStartGrowsHeroAndCountsAdAcrossLaunches()
    {
        Launch();
        Scene.Click(Menu + "/Center/shengji/Button");
        Assert.Null(Obj(Menu + "/Center/shengji"));
        Assert.True(Game.LevelUP.gameObject.activeSelf);
        // Waits past the level-up animation so that the hero's scale has reached the level-2
        // BiandaBeishu.
        Scene.Wait(1.2f);
        Assert.Equal(Game.playerAttrTable[2].BiandaBeishu, Obj(Menu + "/Center/Hero").transform.localScale.y, 3);
        StartMatch();
        Assert.Equal(2, Game.pl.Level);
        // The second launch checks that the watched ad was counted and saved, which unlocks skin
        // 7, whose rule needs one ad.
        Launch();
        Assert.Equal(1, Game.GuanggaoNum);
        Scene.Click(Menu + "/Down/pifu");
        Assert.Null(Obj(Grid + "/7/suo"));
    }

    [Fact]
    public void SkippedAdGrantsNoLevelTwo()
    {
        Launch();
        // A skipped ad leaves the shengji button in place and grants no level two.
        Ads.RewardedVideo.SkipNext();
        Scene.Click(Menu + "/Center/shengji/Button");
        Assert.NotNull(Obj(Menu + "/Center/shengji/Button"));
        Assert.False(Game.ISTwoLevel);
    }

    [Fact]
    public void LeaderboardButtonOnlyPlaysClickSound()
    {
        Launch();
        // A snapshot of the scene before the click must equal the one after it, so the leaderboard
        // button changes only the playing sound.
        var before = Scene.Show();
        Scene.Click(Menu + "/Down/Paihangbang");
        Assert.Equal("dianjiyinyue", SoundManager.Instance.audiosource.clip.name);
        Assert.True(SoundManager.Instance.audiosource.isPlaying);
        Assert.Equal(before, Scene.Show());
    }
}
