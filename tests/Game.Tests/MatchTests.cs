// Starting a match; moving, punching, defending, the camera and tips; the safe zone; the live HUD;
// and the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// These tests start matches through the menu, drive them with Scene drags and releases, frame by
/// frame or by waits, and read the HUD's texts and sprites.
/// </summary>
public class MatchTests : GameTest
{
    /// <summary>Launch, StartGame, then frames until the loading ends and play begins; the player
    /// is made invulnerable so that NPC blows do not move or knock it out.</summary>
    void Play()
    {
        Launch();
        StartMatch();
        // At most 600 frames for the loading to finish; the assert fails the test if play has not
        // begun.
        for (int i = 0; i < 600 && Game.StopGame; i++) Engine.Frame();
        Assert.False(Game.StopGame);
        // wudiTime 1000 keeps the invulnerability on for longer than any test here runs.
        Game.pl.IsWudi = true;
        Game.pl.wudiTime = 1000;
    }

    static Player Pl => Game.pl;
    /// <summary>
    /// Distance in the plane only, measured from Map.pos.
    /// </summary>
    static float FromCentre(Component c) => Vector2.Distance(c.transform.position, Map.pos);
    static string Text(string path) => Obj(path).GetComponent<Text>().text;
    static string Sprite(string path) => Obj(path).GetComponent<Image>().sprite.name;
    static GameObject Shield => Pl.transform.Find("Dunpai(Clone)").gameObject;

    [Theory]
    [InlineData(12, "Bob", "Bob", 4)]   // rank 3: four NPCs
    [InlineData(0, "", "玩家", 3)]      // rank 1: three NPCs; an empty name gives the default
    [InlineData(120, "Bob", "Bob", 8)]  // rank 12: eight NPCs, most of them level 2
    public void StartGameLoadsTheMatchFromTheRankTable(int stars, string typed, string name, int npcs)
    {
        Launch();
        // Stars and hero are saved after a first launch, and the second launch reads them.
        PlayerPrefs.SetInt("xingxing", stars);
        PlayerPrefs.SetInt("HeroId", 3);
        Launch();
        Scene.Type(Menu + "/Center/InputField", typed);
        Scene.Click(Menu + "/Down/StartGame");
        // The loading panel shows at once; six seconds later the menu is gone and the match is up.
        Assert.NotNull(Obj(Menu + "/loading"));
        Scene.Wait(6);
        Assert.Equal(name, PlayerPrefs.GetString("PlayerName"));
        Assert.Null(Obj(Menu));
        Assert.Equal(name, Text(Hud + "/Right_top/self/Name"));
        Assert.NotNull(Obj("map1"));
        Assert.NotNull(Obj("bukejisui1/w1"));
        Assert.NotNull(Obj("jisuidaoju1/boli"));
        // HeroId 3 becomes the player's skin name "3".
        Assert.Equal("3", Obj("Player").GetComponent<Spine.Unity.SkeletonAnimation>().initialSkinName);
        var names = Game.enemyManager.EnemyDic.Values.Select(e => e.PlayerName).ToList();
        Assert.Equal(npcs, names.Count);
        // Every NPC has a different name, each taken from the PlayerName text asset.
        Assert.Equal(npcs, names.Distinct().Count());
        var enemies = Game.enemyManager.EnemyDic.Values;
        // Level-2 NPCs appear only in the rank-12 row.
        Assert.Equal(stars == 120, enemies.Any(e => e.Level == 2));
        // Each NPC's AttackTimer is GongJiJianGe from its level's row, and its MaxHP is level *
        // 1000 + 1000, e.g. 3000 at level 2.
        Assert.All(enemies, e => Assert.Equal((Game.playerAttrTable[e.Level].GongJiJianGe, e.Level * 1000 + 1000), (e.AttackTimer, e.MaxHP)));
        var all = Resources.Load<TextAsset>("PlayerName").text;
        Assert.All(names, n => Assert.Contains(n, all));
        // Camera size 12 to two places, and a timer between 110 and 119.9 after the 6 s wait.
        Assert.Equal(12, Obj("Main Camera").GetComponent<Camera>().orthographicSize, 2);
        Assert.InRange(GameManager.GameTimer, 110, 119.9f);
    }

    [Fact]
    public void DragRunsAndPunchesReleaseStopsBehindTheShieldAndTipsAdvance()
    {
        Play();
        Assert.Equal("滑动屏幕控制角色移动", Text("ShowTips(Clone)/Text"));
        var start = Pl.transform.position;
        Scene.Drag(1, 0);
        bool punched = false;
        // Within 60 frames of the held drag the player must enter ATTACK0 at least once, since
        // moving punches.
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            punched |= Pl.currentState == PlayerState.ATTACK0;
        }
        Assert.True(punched);
        // It moves 4 to 5.5 along x with no change in y, and the camera follows its x.
        Assert.InRange(Pl.transform.position.x - start.x, 4, 5.5f);
        Assert.Equal(start.y, Pl.transform.position.y, 1);
        Assert.Equal(Pl.transform.position.x, Obj("Main Camera").transform.position.x, 3);
        // The tip advances on the first drag, again on release, and again 4.5 s later; after the
        // fourth tip xinshouyingdao is saved as 4.
        Assert.Equal("角色移动会自动出拳攻击敌人", Text("ShowTips(Clone)/Text"));

        Scene.Release();
        var stop = Pl.transform.position;
        // After release the player stays exactly where it stopped and defends with the shield
        // shown.
        Scene.Wait(1);
        Assert.Equal(stop, Pl.transform.position);
        Assert.Equal(PlayerState.FANGYU, Pl.currentState);
        Assert.True(Shield.activeSelf);
        Assert.Equal("松开手指进入防御状态", Text("ShowTips(Clone)/Text"));
        Scene.Wait(4.5f);
        Assert.Equal("防御状态可以防御前方敌人", Text("ShowTips(Clone)/Text"));
        Assert.Equal(4, PlayerPrefs.GetInt("xinshouyingdao"));
    }

    [Fact]
    public void StaminaHoldsInDefenceAndRefillsWhileMovingUpToItsMaximum()
    {
        Play();
        // Stamina starts at 50 and holds through a second of defence.
        Assert.Equal(50, Pl.currentLiqi);
        Scene.Wait(1);
        Assert.Equal(50, Pl.currentLiqi);
        Scene.Drag(0, 1);
        Scene.Wait(2);
        // Two seconds of moving raise it by about 20, to between 69 and 71. The HUD bar fill is
        // stamina / 100, and the shield is off while moving.
        Assert.InRange(Pl.currentLiqi, 69, 71);
        Assert.Equal(Pl.currentLiqi / 100, Obj(Hud + "/Left_top/bg/Fill").GetComponent<Image>().fillAmount, 3);
        Assert.False(Shield.activeSelf);
        Scene.Wait(4);
        // Four more seconds would take it past 100, but it stops there.
        Assert.Equal(100, Pl.currentLiqi);
    }

    [Theory]
    [InlineData(100, "dunpai")]
    [InlineData(80, "dunpai1")]
    [InlineData(50, "dunpai2")]
    [InlineData(5, null)]   // too little stamina: no shield
    public void ShieldSpriteFollowsStaminaWhenDefenceStarts(float stamina, string sprite)
    {
        Play();
        // Stamina is set while moving, so the defence that starts on release reads it: 100, 80 and
        // 50 pick the three shield sprites, and 5 shows none.
        Scene.Drag(1, 1);
        Pl.currentLiqi = stamina;
        Scene.Release();
        Assert.Equal(sprite != null, Shield.activeSelf);
        if (sprite != null) Assert.Equal(sprite, Shield.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ZoneShrinksFiveSecondsOfEveryFifteenDownToFortyPercent()
    {
        Play();
        var zone = Game.wuquan.gameObject;
        // Up to 16 * 60 frames for the zone to appear, at radius 40.
        for (int i = 0; i < 16 * 60 && !zone.activeSelf; i++) Engine.Frame();
        Assert.True(zone.activeSelf);
        Assert.InRange(Map.Rad, 39.9f, 40);
        Scene.Wait(5.1f);
        float rad = Map.Rad;
        // Five seconds of shrinking take it to about 34, and the zone's scale is a tenth of the
        // radius.
        Assert.InRange(rad, 33.9f, 34.05f);
        Assert.Equal(rad * 0.1f, zone.transform.localScale.x, 3);
        // It then holds for the rest of the 15 s cycle: unchanged at 9.8 s, smaller 0.5 s later.
        Scene.Wait(9.8f);
        Assert.Equal(rad, Map.Rad);
        Scene.Wait(0.5f);
        Assert.True(Map.Rad < rad);

        // 2000 calls drive it to its floor just above 16, 40 percent of 40.
        for (int i = 0; i < 2000; i++) Map.ScaleWuquan();
        Assert.InRange(Map.Rad, 16.0001f, 16.03f);
        Assert.Equal(Map.Rad * 0.1f, zone.transform.localScale.x, 3);
    }

    [Fact]
    public void ZoneEdgePushesBackAndOutsideCostsOneThousandHpASecond()
    {
        Play();
        // Starting 3 inside the edge and dragged outward, the player is held within 2 of the
        // radius and loses no HP.
        Pl.transform.position = new Vector3(Map.Rad - 3, 0, 0);
        Scene.Drag(1, 0);
        Scene.Wait(2);
        Assert.InRange(FromCentre(Pl), Map.Rad - 2, Map.Rad);
        Assert.Equal(Pl.MaxHP, Pl.currentHP);

        Scene.Release();
        Pl.HPRecoveryRate = 0;
        Pl.transform.position = new Vector3(0, Map.Rad + 200, 0);   // the push needs over a second
        Scene.Wait(1.1f);
        // 1.1 s outside costs exactly one 1000 cell. Once the player is pushed back inside the
        // loss stops, and the hp1 slider reads 0.
        Assert.Equal(Pl.MaxHP - 1000, Pl.currentHP);
        Scene.Wait(2);
        Assert.True(FromCentre(Pl) < Map.Rad);
        Assert.Equal(Pl.MaxHP - 1000, Pl.currentHP);
        Assert.Equal(0, Pl.HPPanel.transform.Find("HPManager/hp1").GetComponent<Slider>().value);
    }

    [Fact]
    public void RankingSortsByScoreLeaderYellowKnockedOutGreyAndLast()
    {
        Play();
        var npcs = Game.enemyManager.EnemyDic.Values.ToList();
        // Sets three NPC scores and the player's 10; the SetPaiHangText call after it rebuilds the
        // ranking text.
        void Scores(int a, int b, int c) { npcs[0].Score = a; npcs[1].Score = b; npcs[2].Score = c; Pl.Score = 10; }
        Scores(50, 20, 5);
        Game.zhandouScript.SetPaiHangText();
        string Row(int i) => Text(Hud + "/Right_top/bg/grid/" + i + "/Name") + " " + Text(Hud + "/Right_top/bg/grid/" + i + "/sorce");
        // The leader's name and score are wrapped in yellow colour tags, and the player at 10 is
        // third behind 50 and 20.
        Assert.Equal($"<color=#FFFF00FF>{npcs[0].PlayerName}</color> <color=#FFFF00FF>50</color>", Row(1));
        Assert.Equal("3", Text(Hud + "/Right_top/self/paimin"));
        Pl.GetExp(15);   // the ranking takes the new score at once
        // GetExp(15) adds 15 to the score: 10 + 15 = 25 puts the player above 20, in second place.
        Assert.Equal(("2", "25"), (Text(Hud + "/Right_top/self/paimin"), Text(Hud + "/Right_top/self/Sorce")));

        // Knocked out with 50, the top score, the NPC is kept in DieNPC and shown last in grey;
        // the fighters still in are sorted by score, in white below the yellow leader.
        KnockOut(npcs[0], 50);
        Assert.True(Game.enemyManager.DieNPC.ContainsKey(npcs[0].name));
        Scores(0, 20, 5);
        Game.zhandouScript.SetPaiHangText();
        Assert.Equal($"<color=#FFFF00FF>{npcs[1].PlayerName}</color> <color=#FFFF00FF>20</color>", Row(1));
        Assert.Equal($"<color=#FFFFFFFF>{Game.PlayerName}</color> <color=#FFFFFFFF>10</color>", Row(2));
        Assert.Equal($"<color=#FFFFFFFF>{npcs[2].PlayerName}</color> <color=#FFFFFFFF>5</color>", Row(3));
        Assert.Equal($"<color=#717171FF>{npcs[0].PlayerName}</color> <color=#717171FF>50</color>", Row(4));
        Assert.Equal("2", Text(Hud + "/Right_top/self/paimin"));
        Assert.Equal("10", Text(Hud + "/Right_top/self/Sorce"));
    }

    [Fact]
    public void ArrowsAndLevelBadgesPointAtNpcsOffScreenSideways()
    {
        Play();
        var npcs = Game.enemyManager.EnemyDic.Values.ToList();
        var p = Pl.transform.position;
        npcs[0].transform.position = p + new Vector3(20, 0);      // right edge
        npcs[0].Level = 2;
        npcs[1].transform.position = p + new Vector3(-10, 15);    // top edge (more up than sideways)
        npcs[2].transform.position = p + new Vector3(1, 1);       // on screen: no arrow
        Engine.Frame();
        // The arrow sprite is the NPC's level followed by s, and the badge sprite is the level
        // alone.
        Assert.Equal("2s", Sprite(Hud + "/jiantou0"));
        Assert.Equal("2", Sprite(Hud + "/level0"));
        // 20 to the right is off screen sideways: the arrow sits at x 335, y 0, and the level
        // badge 40 further in at 295.
        Assert.Equal(335, Obj(Hud + "/jiantou0").transform.localPosition.x, 0);
        Assert.Equal(0, Obj(Hud + "/jiantou0").transform.localPosition.y, 0);
        Assert.Equal(295, Obj(Hud + "/level0").transform.localPosition.x, 0);
        Assert.Equal("1s", Sprite(Hud + "/jiantou1"));
        // An NPC more up than sideways puts its arrow on the top edge at y 627, on the left half
        // because its x offset is negative.
        Assert.Equal(627, Obj(Hud + "/jiantou1").transform.localPosition.y, 0);
        Assert.True(Obj(Hud + "/jiantou1").transform.localPosition.x < 0);
        // An NPC on screen gets no arrow or badge object.
        Assert.Null(Obj(Hud + "/jiantou2"));
        Assert.Null(Obj(Hud + "/level2"));
    }

    [Theory]
    [InlineData(119.5f, "num1", "num5", "num9")]
    [InlineData(65.5f, "num1", "num0", "num5")]
    [InlineData(9.9f, "num0", "num0", "num9")]
    public void TimerShowsMinutesTensAndSeconds(float left, string fen, string shi, string ge)
    {
        Play();
        // Worked: 119.5 s is 1 min 59 s, shown as 1, 5, 9. 65.5 s is 1 min 5 s, shown as 1, 0, 5.
        // 9.9 s is shown as 0, 0, 9, with the fraction dropped.
        GameManager.GameTimer = left;
        Engine.Frame();
        Assert.Equal(fen, Sprite(Hud + "/Left_top/time/fen"));
        Assert.Equal(shi, Sprite(Hud + "/Left_top/time/shimiao"));
        Assert.Equal(ge, Sprite(Hud + "/Left_top/time/gemiao"));
    }
}
