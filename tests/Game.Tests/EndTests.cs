// Death and revive, match end and rewards, analytics and haptics.
using System.Linq;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test plays one or two matches to their end through the HUD and menu, then checks saved
/// PlayerPrefs, analytics events, ad counts and haptics.
/// </summary>
public class EndTests : GameTest
{
    const string Fuhuo = Hud + "/Fuhuo";
    const string Results = Hud + "/jiesuanjiemian";
    const string Center = Results + "/center";

    public EndTests()
    {
        // xUnit creates a new instance for each test, so the recorded analytics events and haptics
        // start empty in every test.
        Umeng.Analytics.Events.Clear();
        MMVibrationManager.Haptics.Clear();
    }

    /// <summary>A launch, then a match running with the HUD shown.</summary>
    void Play()
    {
        Launch();
        StartMatch();
        // Five seconds take the match past loading, so it is running with the HUD shown.
        Scene.Wait(5);
    }

    /// <summary>The safe zone takes the player's last 1000 HP: it stands far outside Map.Rad.</summary>
    static void ZoneKill()
    {
        Game.pl.currentHP = 1000;
        // 500 beyond the edge, the push back inside takes longer than the 1.2 s waited. Outside
        // costs 1000 HP a second, so the last 1000 is gone within that time.
        Game.pl.transform.position = new Vector3(Map.Rad + 500, 0, 0);
        Scene.Wait(1.2f);
    }

    /// <summary>The player, down to 1000 HP, punches the bomb prop beside it.</summary>
    static void BombKill()
    {
        Game.pl.currentHP = 1000;
        // The player stands 1.5 above the guanguan prop, whose bomb takes one 1000 cell, so the
        // punch leaves 0.
        Game.pl.transform.position = Obj("jisuidaoju1/guanguan").transform.position + new Vector3(0, 1.5f);
        Scene.Drag(0, -1);
        // The drag is held for two frames so the punch lands before release.
        for (int i = 0; i < 2; i++) Engine.Frame();
        Scene.Release();
    }

    /// <summary>The time runs out, the stars are claimed (x1) and the menu comes back.</summary>
    static void EndByClaim(int playerScore)
    {
        TimeUp(playerScore);
        Scene.Click(Center + "/lingquBtn");
        Scene.Wait(2);
    }

    /// <summary>Every NPC scores 50 and the player playerScore; then the time runs out.</summary>
    static void TimeUp(int playerScore)
    {
        // Only the NPCs in EnemyDic are given 50.
        foreach (var e in Game.enemyManager.EnemyDic.Values) e.Score = 50;
        Game.pl.Score = playerScore;
        // A timer of 0.01 runs out on the next frame; two seconds let the results screen open.
        GameManager.GameTimer = 0.01f;
        Scene.Wait(2);
    }

    static string Text(string path) => Obj(path).GetComponent<Text>().text;
    static bool Shown(string path) => Obj(path) != null;
    /// <summary>
    /// Counts the jiesuoPifu events whose values include the skin number as text, so an
    /// announcement sent twice counts 2.
    /// </summary>
    static int Unlocks(int skin) => Umeng.Analytics.Events.Count(e => e.Key == "jiesuoPifu" && e.Value.ContainsValue(skin.ToString()));

    [Theory]
    [InlineData(false)]
    [InlineData(true)] // the second death by a punched bomb prop
    public void ReviveThroughAdRespawnsInvulnerableOnceThenDeathEndsMatch(bool bomb)
    {
        Play();
        ZoneKill();
        // One second after the death the revive panel shows, with its countdown at daojishi3.
        Scene.Wait(1);
        Assert.False(Game.pl.gameObject.activeSelf);
        Assert.Equal("daojishi3", Obj(Fuhuo + "/daojishi").GetComponent<Image>().sprite.name);
        int ads = Ads.RewardedVideo.Shown;
        // The revive button plays one rewarded video and revives the player at once: active,
        // invulnerable, at full HP, with one revive counted.
        Scene.Click(Fuhuo + "/FuhuoBtn");
        Assert.Equal(ads + 1, Ads.RewardedVideo.Shown);
        Assert.False(Shown(Fuhuo));
        Assert.True(Game.pl.gameObject.activeSelf && Game.pl.IsWudi && !Game.pl.IsDie);
        Assert.Equal(Game.pl.MaxHP, Game.pl.currentHP);
        Assert.Equal(1, Game.pl.FuhuoCiShu);
        // Invulnerability lasts 5 s and is gone at 5.1.
        Scene.Wait(5.1f);
        Assert.False(Game.pl.IsWudi);

        // A second death, by zone or by bomb, stops the game at once and opens the full results,
        // with the ranking grid and lingquBtn, and no revive panel.
        if (bomb) BombKill();
        else ZoneKill();
        Assert.True(Game.StopGame);
        Scene.Wait(2);
        Assert.False(Shown(Fuhuo));
        Assert.True(Shown(Results + "/top/Image (1)/Grid"));
        Assert.True(Shown(Center + "/lingquBtn"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SkippedAdOrCountdownOpensDeathResults(bool skip)
    {
        Play();
        // The player dies first, with every NPC still in, so its place is last: NPC count + 1.
        int place = Game.enemyManager.NPCManager.Count + 1;
        ZoneKill();
        Scene.Wait(1);
        // Both a skipped ad on the revive button and the 3 s countdown running out end the match.
        if (skip)
        {
            Ads.RewardedVideo.SkipNext();
            Scene.Click(Fuhuo + "/FuhuoBtn");
        }
        else Scene.Wait(3);
        Assert.True(Game.StopGame);
        Assert.False(Shown(Fuhuo));
        Assert.False(Game.pl.gameObject.activeSelf);
        // The death results offer lingquBtn3 and leave out the ranking grid in Image (1), and they
        // show the place sprite and that place's stars from jiangliStar.
        Assert.True(Shown(Center + "/lingquBtn3"));
        Assert.False(Shown(Results + "/top/Image (1)"));
        Assert.Equal("paiming" + place, Obj(Results + "/top/Image (2)/paiming").GetComponent<Image>().sprite.name);
        Assert.Equal(Game.jiangliStar[place].star.ToString(), Text(Center + "/xingxing/Image/Getxingxing"));
    }

    [Theory]
    [InlineData(false, 99, 1, "3")]
    [InlineData(false, 0, 2, "2")]
    [InlineData(true, 5, 4, "1")]
    public void FinalPlaceAndItsStars(bool dead, int score, int place, string stars)
    {
        Play();
        var npcs = Game.enemyManager.EnemyDic.Values.ToList();
        string low = KnockOut(npcs[0], 10), high = KnockOut(npcs[1], 30);   // out lowest first, listed by score
        if (dead)
        {
            // With all revives used, the zone death is final.
            Game.pl.FuhuoCiShu = Game.constData.MaxFuhuo;
            ZoneKill();
        }
        // Worked for three NPCs, one left at 50. Score 99 alive is 1st. Score 0 alive is 2nd,
        // above both knocked-out NPCs with 30 and 10. Dead with 5, the lowest of the knocked out,
        // is 4th.
        TimeUp(score);
        Assert.Equal(place, Game.pl.paiming);
        Assert.Equal("paiming" + place, Obj(Results + "/top/Image (2)/paiming").GetComponent<Image>().sprite.name);
        Assert.Equal(stars, Text(Center + "/xingxing/Image/Getxingxing"));
        string row = Results + "/top/Image (1)/Grid/" + place;
        Assert.Equal(Game.PlayerName, Text(row + "/Name"));
        Assert.Equal(stars, Text(row + "/sorce"));
        var names = Enumerable.Range(1, 4).Select(i => Text(Results + "/top/Image (1)/Grid/" + i + "/Name"));
        // The two knocked-out NPCs appear in the grid with the higher score first.
        Assert.Equal(new[] { high, low }, names.Intersect(new[] { low, high }));
    }

    [Theory]
    [InlineData(false, 0, 3, true)]
    [InlineData(false, 4, 7, false)]
    [InlineData(true, 10, 19, true)]
    [InlineData(true, 38, 47, false)]
    public void ClaimSavesStarsAndShowsRankUpAcrossThreshold(bool triple, int before, int after, bool rankUp)
    {
        Play();
        // At first place the saved stars rise by 3 for lingquBtn or 9 for lingquBtn3: 0 to 3, and
        // 10 to 19.
        Game.Playerxingxing = before;
        TimeUp(99);
        Scene.Click(Center + (triple ? "/lingquBtn3" : "/lingquBtn"));
        // After either claim button, lingquBtn stops taking clicks at once.
        Assert.False(Obj(Center + "/lingquBtn").GetComponent<Button>().interactable);
        Scene.Wait(2);
        Assert.Equal(after, PlayerPrefs.GetInt("xingxing"));
        // The rank-up panel shows for 0 to 3 and 10 to 19, not for 4 to 7 or 38 to 47.
        Assert.Equal(rankUp, Shown(Menu + "/duanweitisheng"));
        // The menu's level is the first of ranks 1 to 12 whose UnlockStar is above the new total.
        int level = Enumerable.Range(1, 12).First(l => after < Game.paragraphTable[l].UnlockStar);
        Assert.Equal("level" + level, Obj(Menu + "/Center/LevelIcon").GetComponent<Image>().sprite.name);
        // Back at the menu the HUD is gone and Game.pl is null.
        Assert.Null(Obj(Hud));
        Assert.Null(Game.pl);
    }

    /// <summary>Two matches; the skin's unlock is announced once, at the match given.</summary>
    [Theory]
    [InlineData("kills", 3, 1)]
    [InlineData("matches", 5, 2)]
    [InlineData("first places", 6, 1)]
    [InlineData("ads", 7, 1)]
    public void UnlockFiresOnceAtThreshold(string rule, int skin, int at)
    {
        Launch();
        for (int match = 1; match <= 2; match++)
        {
            // For the ads rule, the menu's shengji button is clicked once, before the first match.
            if (rule == "ads" && match == 1) Scene.Click(Menu + "/Center/shengji/Button");
            StartMatch();
            Scene.Wait(5);
            // For the kills rule the player has one kill in each match.
            if (rule == "kills") Game.pl.KillMaxSuperman = 1;
            // 99 beats every NPC's 50 for first place; 0 ranks below them.
            EndByClaim(rule == "first places" ? 99 : 0);
            // The unlock event appears from match at onward and stays at one, so it is never sent
            // a second time.
            Assert.Equal(match >= at ? 1 : 0, Unlocks(skin));
        }
        // Both matches are counted, and kills and first places add one per match only under their
        // own rules.
        Assert.Equal(2, PlayerPrefs.GetInt("jushu"));
        Assert.Equal(rule == "kills" ? 2 : 0, PlayerPrefs.GetInt("jishawanjia"));
        Assert.Equal(rule == "first places" ? 2 : 0, PlayerPrefs.GetInt("oneNumber"));
    }

    [Theory]
    [InlineData(1, true, 2)]
    [InlineData(4, true, 1)]
    [InlineData(2, false, 2)]
    public void NextMapOnlyAfterFirstPlace(int map, bool first, int next)
    {
        Launch();
        // First place moves the map on by one, wrapping from 4 to 1; any other place keeps it.
        Game.MapLevel = map;
        StartMatch();
        Scene.Wait(5);
        Assert.NotNull(Obj("map" + map));
        EndByClaim(first ? 99 : 0);
        // After the claim the match's map object is gone.
        Assert.Null(Obj("map" + map));
        Assert.Equal(next, Game.MapLevel);
    }

    [Fact]
    public void SecondMatchStartsCleanlyAfterTheFirst()
    {
        Play();
        // The first match's player is kept so the test can later check that it takes no more
        // input.
        var first = Game.pl;
        while (!Map.IsMapScale) Scene.Wait(0.5f);
        TimeUp(99);
        Scene.Click(Center + "/lingquBtn");
        Scene.Wait(2);
        StartMatch();
        Scene.Wait(5);
        first.ISXiaohaoliqi = true;
        Scene.Drag(1, 0);
        Scene.Wait(3);
        Assert.True(first.ISXiaohaoliqi);   // the joystick moves the new player alone
        Scene.Release();
        Assert.NotNull(Obj("Player"));
        // map2, because first place moved the map from 1 to 2.
        Assert.NotNull(Obj("map2"));
        Assert.False(Shown(Results));
        Assert.False(Shown(Menu));
        // The new match starts afresh: no revives used, the zone back at radius 40, one ranking
        // entry per NPC plus the player, and the timer between 100 and 120.
        Assert.Equal(0, Game.pl.FuhuoCiShu);
        Assert.Equal(40, Map.Rad);
        Assert.Equal(Game.enemyManager.NPCManager.Count + 1, Game.zhandouScript.SorcePaihang.Count);
        Assert.InRange(GameManager.GameTimer, 100, 120);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HapticsOnlyWhileVibrationOn(bool on)
    {
        Launch();
        if (!on)
        {
            // Turns vibration off from the settings panel before the match.
            Scene.Click(Menu + "/top/Set");
            Scene.Click(Menu + "/top/gongneng/zhendong");
        }
        StartMatch();
        Scene.Wait(5);
        // A fruit of value 1 breaks on touch, and that break sends a Selection haptic only while
        // vibration is on.
        var fruit = Game.enemyManager.FM.FuritObj.First(f => f.Value == 1).Key;
        Game.pl.transform.position = fruit.transform.position;
        Scene.Wait(0.2f);
        Assert.False(fruit);
        Assert.Equal(on, MMVibrationManager.Haptics.Contains(HapticTypes.Selection));
    }

    [Fact]
    public void FirstMatchSendsItsEventsWithValues()
    {
        Play();
        ZoneKill();
        Scene.Wait(1);
        Scene.Click(Fuhuo + "/FuhuoBtn");
        TimeUp(99);
        Scene.Click(Center + "/lingquBtn3");
        Scene.Wait(2);
        // Exactly these events in exactly this order; an extra event or a change of order fails.
        Assert.Equal(new[] { "start:TapTap", "Zhujiemian", "kaishiBtn", "startLevel:001", "oneFuHuo", "oneFuHuoclick", "onejiangli3", "jiesuoPifu", "JIShaNPC", "DieNnmber", "PaiMing" },
            Umeng.Analytics.Events.Select(e => e.Key));
        // Single: each id must have been sent exactly once, and its values are read by key.
        string Value(string id, string key) => Umeng.Analytics.Events.Single(e => e.Key == id).Value[key];
        // Skin 6 is the first-places unlock, earned here by this first-place finish.
        Assert.Equal("6", Value("jiesuoPifu", "冠军"));
        Assert.Equal("击杀玩家0", Value("JIShaNPC", "局数1"));
        Assert.Equal("复活次数1", Value("DieNnmber", "局数1"));
        Assert.Equal("排名1", Value("PaiMing", "局数1"));
    }
}
