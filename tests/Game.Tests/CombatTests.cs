// NPC fighters, combat, growth, fruit, power-ups, the pig and the map props, and the rules they
// rest on. Chance is taken out by placing fighters and setting the values the code reads.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its own match through Launch and StartMatch, then overwrites positions, speeds,
/// table weights and personality values, so the outcome follows from the rule being checked and not
/// from rolls or NPC wandering.
/// </summary>
public class CombatTests : GameTest
{
    /// <summary>A match loaded, not yet running.</summary>
    Enemy[] Match()
    {
        Launch();
        StartMatch();
        // No frame runs between StartMatch and this read, so the NPCs are in EnemyDic's order and
        // the tests index into them; ToArray copies them, so later removals from the dictionary
        // leave the array unchanged.
        return Game.enemyManager.EnemyDic.Values.ToArray();
    }

    /// <summary>A running match: the player at the centre, the NPCs held still out of sight of it
    /// and of each other, no fruit near the centre.</summary>
    Enemy[] Arena()
    {
        var npcs = Match();
        while (Game.StopGame) Engine.Frame();
        // One extra frame after StopGame clears, so the match's first running frame has passed
        // before the positions below are written.
        Engine.Frame();
        // Each spot is 11 from the player at the origin and at least 15.6 from the others: (0,
        // -11) to (11, 0) is about 15.6, and (11, 0) to (-11, 0) is 22. The loop takes one spot
        // per NPC, so the match must have at most three NPCs, as a fresh save gives.
        var spots = new[] { new Vector3(0, -11), new Vector3(11, 0), new Vector3(-11, 0) };
        // MoveSpeed 0 keeps each NPC where it is put.
        for (int i = 0; i < npcs.Length; i++) (npcs[i].transform.position, npcs[i].MoveSpeed) = (spots[i], 0);
        Game.pl.transform.position = Vector3.zero;
        // Any fruit within 6 of the centre goes to (-20, 20), so the player at the origin touches
        // none when a test begins.
        foreach (var f in Game.enemyManager.FM.FuritObj.Keys.Where(f => f.transform.position.magnitude < 6))
            f.transform.position = new Vector3(-20, 20);
        return npcs;
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

    static string Sprite(string path) => Obj(path).GetComponent<Image>().sprite.name;

    /// <summary>An effect or debris object of that name is showing at pos.</summary>
    static bool Shown(string name, Vector3 pos) => Engine.SceneObjects.Any(o => o.name == name
        && o.activeInHierarchy && ((Vector2)(o.transform.position - pos)).magnitude < 0.1f);

    static Mediator Mediator()
    {
        // global:: is needed because inside this class the bare name Mediator means this method.
        var m = global::Mediator.Instance;
        Engine.Frame();
        return m;
    }

    static void Personality(float attack, float flee, float defend)
    {
        // The same three values go into every entry of Game.npcGexing, so every NPC gets them
        // whichever entry it uses.
        foreach (var g in Game.npcGexing) (g.gongjigailv, g.taopaogailv, g.fangshougailv) = (attack, flee, defend);
    }

    /// <summary>Only that power-up type can be drawn.</summary>
    static void Only(DaoJuType type)
    {
        // Weight 1 for the chosen type and 0 for every other. PowerUpTypeIsDrawnByWeight shows a
        // zero weight is never drawn, so every power-up drawn is of this type.
        foreach (var c in Game.caizhuTable) c.Value.quanzhong = c.Key == type ? 1 : 0;
    }

    [Fact]
    public void PunchOnHeadDamagesInThousandsAndKnocksOut()
    {
        // The first NPC moves from (0, -11) to 1.6 directly below the player, close enough for a
        // downward punch to land on its head.
        var e = Arena()[0];
        e.transform.position = new Vector3(0, -1.6f);
        Game.constData.FuHuo_Player = 99;
        Personality(0, 0, 0);
        // Dragging downward moves the player toward the NPC, and moving makes it punch (see
        // MatchTests); two frames bring the first blow.
        Scene.Drag(0, -1);
        Frames(2);
        // At level 1 the NPC starts at MaxHP 1 * 1000 + 1000 = 2000, and one head blow takes one
        // 1000 cell, leaving 1000.
        Assert.Equal(1000, e.currentHP);
        // One landed blow pays the player Attack_exp from row 1 of playerAttrTable.
        Assert.Equal(Game.playerAttrTable[1].Attack_exp, Game.pl.exp);
        Assert.True(e.ShoudaoAttack);
        Assert.Contains(Engine.SceneObjects, o => o.name == "Ani(Clone)" && o.activeSelf && o.GetComponentInChildren<Image>().sprite.name == "pow");
        Assert.Equal("4.25-33", Sprite(Hud + "/Left_top/lianjiBg/shiwei"));
        // The drag is never released. Within 2.5 s the NPC is knocked out and its object
        // destroyed, and Unity's bool conversion reports a destroyed object as false.
        Scene.Wait(2.5f);
        Assert.False(e);
        // The knock-out counts as one kill for the player and shows in the kill counter, and the
        // HUD head text shows the knocked-out NPC's name.
        Assert.Equal(1, Game.pl.KillMaxSuperman);
        Assert.Equal("num1", Sprite(Hud + "/Left_top/jisha/1"));
        Assert.Equal(e.PlayerName, Obj(Hud + "/Image/head/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void DamageIsTakenInWholeThousands()
    {
        var npcs = Match();
        npcs[0].currentHP = 2600; // regained HP short of a whole cell is lost with the blow
        // The blow is called directly, with npcs[1] as attacker, on a match that is loaded but not
        // yet running, so no movement or AI plays a part.
        Mediator().Hand_Head(npcs[1], npcs[0]);
        // Worked: 2600 is two whole cells and 600. The blow takes one cell and the 600 together,
        // leaving 1000 and not 1600.
        Assert.Equal(1000, npcs[0].currentHP);
    }

    [Theory]
    [InlineData(99, 0, true)]  // every roll 0..99 is at most 99: the NPC leaves
    [InlineData(-1, 0, false)] // no roll is at most -1: it revives
    [InlineData(-1, 1, true)]  // out of revives it leaves whatever the roll
    public void KnockedOutNpcRevivesOrLeavesByRoll(int fuhuoEnemy, int revived, bool leaves)
    {
        var npcs = Arena();
        var (killer, e) = (npcs[1], npcs[0]);
        Game.constData.FuHuo_Enemy = fuhuoEnemy;
        e.FuhuoCiShu = revived;
        // 1000 HP is one cell, so the single blow below knocks the NPC out.
        e.currentHP = 1000;
        Mediator().Hand_Head(killer, e);
        // One frame lets the knock-out resolve into leaving or reviving.
        Engine.Frame();
        // Either way the blow counts as a kill for the attacking NPC.
        Assert.Equal(1, killer.KillMaxSuperman);
        // !e is true once Unity has destroyed the object, and a leaving NPC is also removed from
        // EnemyDic by its name.
        Assert.Equal(leaves, !e);
        Assert.Equal(leaves, !Game.enemyManager.EnemyDic.ContainsKey(e.name));
        // A revived NPC is invulnerable, back at full HP and active.
        if (!leaves) Assert.True(e.IsWudi && e.currentHP == e.MaxHP && e.gameObject.activeSelf);
    }

    [Fact]
    public void NpcPunchOnShieldCostsTenStamina()
    {
        var e = Arena()[0];
        (e.AIState, e.RunAway_CD_Timer) = (EnemyAIState.TAOPAO, 10); // keeps its facing
        // The player stands 2.3 from the NPC against the NPC's up axis. The next line turns it
        // half a turn from the NPC's rotation, so their up axes point opposite ways, and the NPC's
        // punch lands on the player's shield.
        Game.pl.transform.position = e.transform.position - e.transform.up * 2.3f;
        Game.pl.transform.rotation = e.transform.rotation * Quaternion.Euler(0, 0, 180);
        Assert.True(Obj("Player/Dunpai(Clone)"));
        float liqi = Game.pl.currentLiqi;
        Scene.Wait(1.5f);
        // Over 1.5 s the shield costs exactly 10 stamina, the player keeps its level-1 maximum of
        // 2000 HP, and shield debris appears.
        Assert.Equal(liqi - 10, Game.pl.currentLiqi);
        Assert.Equal(2000, Game.pl.currentHP);
        Assert.Contains(Engine.SceneObjects, o => o.name == "DunPai_SuiPian1(Clone)" && o.activeSelf);
    }

    [Theory]
    [InlineData(50, 0, 40)]     // a second blow within 0.8 s costs nothing
    [InlineData(50, 0.85f, 30)] // after 0.8 s it costs 10 again
    [InlineData(5, 0, 0)]       // never below 0
    public void ShieldStaminaLossIsRateLimited(float liqi, float pause, float left)
    {
        var e = Arena()[0];
        var m = Mediator();
        Game.pl.currentLiqi = liqi;
        // Hand_Dunpai is called directly twice with pause seconds between. The first call always
        // costs 10; only the timing of the second differs between rows.
        m.Hand_Dunpai(e, Game.pl);
        Scene.Wait(pause);
        m.Hand_Dunpai(e, Game.pl);
        Assert.Equal(left, Game.pl.currentLiqi);
    }

    [Fact]
    public void NpcsChaseThePlayerUpToTheRankLimit()
    {
        var npcs = Arena();
        Personality(100, 0, 0);
        // The three NPCs stand 3 from the player at 120-degree steps: (0, 3), and that point
        // turned 120 and 240 degrees about the z axis.
        for (int i = 0; i < 3; i++) npcs[i].transform.position = Quaternion.Euler(0, 0, 120 * i) * new Vector3(0, 3);
        Frames(12);
        // The number of NPCs attacking the player must equal the limit in the current rank row.
        // With three NPCs, exactly one is left in XUNLUO, so those past the limit patrol instead
        // of joining.
        Assert.Equal(Game.paragraphTable[Game.Dengji].togethorAttcakPlayer_UP,
            npcs.Count(e => e.AIState == EnemyAIState.ATTACK && e.EnemyTarget == Game.pl.gameObject));
        Assert.Single(npcs, e => e.AIState == EnemyAIState.XUNLUO);
    }

    [Theory]
    [InlineData(100, 0, EnemyAIState.TAOPAO)] // flees the twice stronger
    [InlineData(0, 100, EnemyAIState.FANGYU)] // or blocks it
    public void NpcFleesOrDefendsAgainstTheStronger(float flee, float defend, EnemyAIState state)
    {
        var e = Arena()[0];
        Personality(100, flee, defend);
        // At 1000 HP the NPC has half the player's 2000, the twice-stronger case. With attack at
        // 100, the flee or defend value of the row decides the reaction.
        e.currentHP = 1000;
        e.transform.position = new Vector3(0, -3);
        Frames(12);
        Assert.Equal(state, e.AIState);
        // Either reaction drops the NPC's target.
        Assert.Null(e.EnemyTarget);
    }

    [Fact]
    public void NpcFindsANewPathAtWallsAndTheZoneEdge()
    {
        var e = Arena()[0];
        // On wall w5 of bukejisui1 the NPC must have a path, keep moving and set WallBool.
        e.transform.position = Obj("bukejisui1/w5").transform.position;
        Frames(3);
        Assert.True(e.path != null && !e.stopMove && e.WallBool);
        // Next the NPC goes 1 inside the zone edge below the centre, with its path cleared so that
        // a new one has to be made.
        e.transform.position = new Vector3(0, -Map.Rad + 1);
        e.path = null;
        Frames(3);
        Assert.NotNull(e.path);
        Assert.True(e.isDuquan && e.transform.position.y > -Map.Rad + 1); // pushed back in
    }

    [Theory]
    [InlineData(9, 1, 9)]
    [InlineData(10, 2, 0)]
    [InlineData(200, 5, 85)] // 10, 20, 35 and 50 spent: level 5 is the top
    public void ExperienceLevelsUpAtTableThresholds(int gain, int level, int left)
    {
        Match();
        // Worked for the 200 row: 200 - 10 - 20 - 35 - 50 = 85 left at level 5, the top. 10
        // reaches level 2 with 0 left, and 9 stays at level 1.
        Game.pl.GetExp(gain);
        Assert.Equal(level, Game.pl.Level);
        Assert.Equal(left, Game.pl.exp);
        // MaxHP follows the level: level 5 gives 5 * 1000 + 1000 = 6000.
        Assert.Equal(level * 1000 + 1000, Game.pl.MaxHP);
    }

    [Theory]
    [InlineData(1, 2, 1, 1, 5, 2, 0)]  // dayuwanjia above the player: no experience at all
    [InlineData(1, 1, 2, 1, 10, 1, 0)] // dayuwanjia NPCs above the player: none at its level grows
    [InlineData(2, 1, 2, 2, 10, 1, 0)] // dengyuwanjia NPCs level with the player: no one joins them
    [InlineData(1, 1, 1, 1, 10, 2, 0)] // at level 1 any number may stand level with the player
    [InlineData(2, 1, 1, 2, 10, 2, 0)]
    public void NpcGrowthIsHeldBackByThePlayersLevel(int player, int npc, int other1, int other2, int gain, int level, int exp)
    {
        var npcs = Match();
        // The player's level is set directly, and the next line sets the NPC under test and the
        // two others before any experience is given.
        Game.pl.Level = player;
        (npcs[0].Level, npcs[1].Level, npcs[2].Level, npcs[0].exp) = (npc, other1, other2, 0);
        // Where growth is held back, the experience gained is dropped, not kept: in those rows the
        // NPC ends at level 1 with 0, not 10.
        npcs[0].GetExp(gain);
        Assert.Equal(level, npcs[0].Level);
        Assert.Equal(exp, npcs[0].exp);
    }

    [Fact]
    public void LevelUpAddsACellSpeedIconAndPulse()
    {
        Arena();
        var pl = Game.pl;
        // 10 is the level-2 threshold from ExperienceLevelsUpAtTableThresholds, so this is exactly
        // one level up.
        pl.GetExp(10);
        Assert.True(Game.LevelUP.gameObject.activeSelf);
        Frames(20);
        // During the pulse the scale rises above 1.2, and one second later it settles at exactly
        // 1.2.
        Assert.True(pl.transform.localScale.y > 1.2f);
        Scene.Wait(1);
        Assert.Equal(1.2f, pl.transform.localScale.y, 3);
        // Level-2 speed is 3.8 * 1.2 = 4.56.
        Assert.Equal(3.8f * 1.2f, pl.MoveSpeed, 3);
        Assert.Equal("2", pl.HPPanel.transform.Find("HP/Image").GetComponent<Image>().sprite.name);
        var cells = pl.HPPanel.transform.Find("HPManager").GetComponentsInChildren<Slider>();
        // MaxHP is now 3000, shown as three cells of 1000, all full.
        Assert.Equal(new float[] { 1, 1, 1 }, cells.Select(s => s.value));
        pl.currentHP = 1000;
        // With HP set to 1000 and shown, the loop waits for the first regeneration step.
        pl.SetHP();
        while (pl.currentHP == 1000) Engine.Frame();
        // Worked: 1200 HP fills the first cell (1000) and 0.2 of the second (200 of 1000), and the
        // third is at 0.
        Assert.Equal(new float[] { 1, 0.2f, 0 }, cells.Select(s => s.value));
        Scene.Wait(0.95f);
        // HP rises in steps of 200 once a second, not smoothly: it is still 1200 after 0.95 s and
        // 1400 just after the full second.
        Assert.Equal(1200, pl.currentHP);
        Scene.Wait(0.1f);
        Assert.Equal(1400, pl.currentHP); // 200 a second
    }

    [Fact]
    public void FruitBreaksForExperienceOrIsKnockedAway()
    {
        Arena();
        var fm = Game.enemyManager.FM;
        // Three fruit per NPC plus three more: with three NPCs, 12.
        Assert.Equal(Game.enemyManager.NPCManager.Count * 3 + 3, fm.FuritObj.Count);
        // A fruit whose FuritObj value is 1 breaks on touch; the one set to 2 below is pushed away
        // instead.
        var fruit = fm.FuritObj.Keys.First(f => fm.FuritObj[f] == 1);
        Game.pl.transform.position = fruit.transform.position;
        Frames(2);
        Assert.False(fruit);
        Assert.True(Shown("cherry_BapZha(Clone)", Game.pl.transform.position));
        // The experience arrives after the burst: one second later the player's exp equals
        // FuritTable[1].exp.
        Scene.Wait(1);
        Assert.Equal(Game.FuritTable[1].exp, Game.pl.exp);
        var big = fm.FuritObj.Keys.First();
        // After InitData(2) the fruit does not break. The player stands 0.8 from it, and after 0.5
        // s it has been knocked more than 1 away with no experience added.
        big.GetComponent<FruitFood>().InitData(2);
        var at = big.transform.position;
        Game.pl.transform.position = at + new Vector3(0, 0.8f);
        Scene.Wait(0.5f);
        Assert.True(big && (big.transform.position - at).magnitude > 1);
        Assert.Equal(Game.FuritTable[1].exp, Game.pl.exp);
    }

    [Theory]
    [InlineData(DaoJuType.YICIJIAXUE, 2000)] // 1000 at once
    [InlineData(DaoJuType.CIXUJIAXUE, 1500)] // 500 a second
    [InlineData(DaoJuType.KUANBAO, 2000)]    // damage x2
    [InlineData(DaoJuType.JIASU, 6)]         // speed x1.5
    [InlineData(DaoJuType.JIAOSHUI, 2)]      // speed x0.5
    public void PowerUpTakesEffect(DaoJuType type, float value)
    {
        Arena();
        // HP is set to 1000 and regeneration to 0, so only the power-up changes HP: 1000 + 1000 =
        // 2000 at once, or 1000 + 500 after one second = 1500.
        var pl = Game.pl;
        (pl.currentHP, pl.HPRecoveryRate) = (1000, 0);
        Only(type);
        // The power-up is spawned at the player's position, so it is taken within three frames and
        // DaoJuNum is empty.
        Game.enemyManager.InitDaoju(0, pl.transform.position);
        Frames(3);
        Assert.Empty(Game.enemyManager.DaoJuNum);
        // 1.05 s covers one full second of the timed heal.
        Scene.Wait(1.05f);
        // Each type is checked on the value it changes: damage for KUANBAO, move speed for JIASU
        // and JIAOSHUI, and HP for the rest.
        float got = type == DaoJuType.KUANBAO ? pl.AttackDamage : type == DaoJuType.JIASU || type == DaoJuType.JIAOSHUI ? pl.MoveSpeed : pl.currentHP;
        Assert.Equal(value, got, 3);
    }

    [Fact]
    public void TimedBombHurtsAndKnocksBackAllWithinReach()
    {
        var npcs = Arena();
        Only(DaoJuType.ZHADAN);
        while (Game.enemyManager.DaoJuNum.Count == 0) Engine.Frame();
        // Single: exactly one bomb has spawned.
        var at = Game.enemyManager.DaoJuNum.Keys.Single().transform.position;
        // npcs[0] stands 3 from the bomb and npcs[1] 5 from it, with the player on it.
        npcs[0].transform.position = at + new Vector3(3, 0);
        npcs[1].transform.position = at + new Vector3(0, 5);
        Game.pl.transform.position = at;
        Frames(2);
        // The player and npcs[0] each lose one 1000 cell (2000 to 1000) and get ShoudaoAttack.
        // npcs[1] at 5 is out of reach and keeps 2000.
        Assert.Equal(new[] { 1000, 1000, 2000 }, new Superman[] { Game.pl, npcs[0], npcs[1] }.Select(s => s.currentHP));
        Assert.True(Game.pl.ShoudaoAttack && npcs[0].ShoudaoAttack);
        Assert.True(Shown("ZhaDan_BaoZha(Clone)", at));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)] // the invulnerable player's head neither pushes nor is pushed, on entering or staying
    public void HeadsMeetingPushBothApartUnlessOneIsInvulnerable(bool wudi)
    {
        var npc = Arena()[0];
        (Game.pl.IsWudi, Game.pl.wudiTime) = (wudi, 1000);
        // The NPC is 1 below the player, so the two heads meet. wudiTime 1000 keeps the
        // invulnerability from running out during the ten frames.
        npc.transform.position = new Vector3(0, -1);
        Frames(10);
        Assert.Equal((!wudi, !wudi), (npc.ShoudaoAttack, Game.pl.ShoudaoAttack));
    }

    [Fact]
    public void PigRunsAndDropsAPowerUpWhenKnockedOut()
    {
        Arena();
        var em = Game.enemyManager;
        while (em.CaiDanZhuNum.Count == 0) Engine.Frame();
        // The first pig to spawn; two frames let it start running.
        var pig = em.CaiDanZhuNum[0];
        Frames(2);
        var p0 = pig.transform.position;
        Scene.Wait(0.5f);
        // It covers 2 units in 0.5 s, a speed of 4, to one decimal place.
        Assert.Equal(2, (pig.transform.position - p0).magnitude, 1);
        (pig.MoveSpeed, pig.currentHP, pig.rigid2d.velocity) = (0, 1000, Vector2.zero);
        Game.pl.transform.Find("Dunpai(Clone)").gameObject.SetActive(false);   // no shield between them
        // The pig is held still at 1000 HP and put 1.6 below the player, as the NPC in
        // PunchOnHeadDamagesInThousandsAndKnocksOut, so one punch knocks it out.
        var at = pig.transform.position = new Vector3(0, -1.6f);
        Scene.Drag(0, -1);
        Frames(2);
        Scene.Release();
        Assert.False(pig);
        Assert.Empty(em.CaiDanZhuNum);
        // A pig pays Attack_exp from row 5 of playerAttrTable, where an NPC blow paid row 1.
        Assert.Equal(Game.playerAttrTable[5].Attack_exp, Game.pl.exp);
        Assert.True(Shown("Zhu_BaoZha(Clone)", at));
        Scene.Wait(1);
        // One second after the knock-out, a power-up lies exactly where the pig fell.
        Assert.Contains(em.DaoJuNum.Keys, d => d.transform.position == at);
    }

    [Theory]
    [InlineData("boli", "24(Clone)", 2000, 2000)]
    [InlineData("zhi", "PingZi_BaoZha(Clone)", 2000, 2000)]
    [InlineData("guanguan", "ZhaDan_BaoZha(Clone)", 1000, 1000)] // a bomb of reach 4
    [InlineData("deng", "ShaoHuo(Clone)", 1000, 2000)]           // fire of reach 2
    public void PunchedPropBreaksWithItsEffect(string prop, string effect, int hp, int npcHp)
    {
        // npcs[2] stays at (-11, 0); the rows give which effects reach it.
        var npc = Arena()[2];
        Game.pl.HPRecoveryRate = 0;
        var obj = Obj("jisuidaoju1/" + prop);
        var at = obj.transform.position;
        // The player stands 1.5 above the prop, and a downward drag punches it.
        Game.pl.transform.position = at + new Vector3(0, 1.5f);
        Scene.Drag(0, -1);
        Frames(2);
        Scene.Release();
        Assert.False(obj);
        Assert.True(Shown(effect, at));
        // Only the bomb and the fire hurt the player, by one 1000 cell. Only the bomb also reaches
        // npcs[2], and only the bomb sets the player's ShoudaoAttack.
        Assert.Equal(hp, Game.pl.currentHP);
        Assert.Equal(npcHp, npc.currentHP);
        Assert.Equal(prop == "guanguan", Game.pl.ShoudaoAttack);
        Scene.Wait(1.5f);
        // Every broken prop pays 2 experience after 1.5 s.
        Assert.Equal(2, Game.pl.exp);
    }

    [Fact]
    public void SpawnPointsAvoidCollidersAndFighters()
    {
        var npcs = Match();
        for (int i = 0; i < 200; i++)
        {
            var p = Map.GetPos(7);
            // A zero-length raycast from p hits only a collider that contains p, so false means
            // the point lies on no collider.
            Assert.False(Physics2D.Raycast(p, Vector2.zero));
            // Every point is more than 7 from each NPC and more than 14 from the player.
            Assert.True(npcs.All(e => (e.transform.position - p).magnitude > 7));
            Assert.True((Game.pl.transform.position - p).magnitude > 14);
        }
        Assert.Equal(-10, Map.GetPos(100).z); // no free point: the failure mark
        Game.enemyManager.NPCManager.Clear();  // the first NPC of a match keeps away from the player too
        for (int i = 0; i < 100; i++) Assert.True((Game.pl.transform.position - Map.GetPos(7)).magnitude > 14);
    }

    [Fact]
    public void PowerUpTypeIsDrawnByWeight()
    {
        Launch();
        var table = Game.caizhuTable;
        var counts = Enumerable.Range(0, 6000).Select(i => SuperManUtil.CaiZhuQuanzhong()).GroupBy(t => t).ToDictionary(g => g.Key, g => g.Count());
        float sum = table.Values.Sum(c => c.quanzhong);
        // Each type's share must be within 2.5 percentage points of its weight over the weight
        // sum. For example, weight 2 of a sum of 10 expects about 1200 of the 6000 draws.
        foreach (var c in table) Assert.InRange(counts[c.Key] / 6000f - c.Value.quanzhong / sum, -0.025f, 0.025f);
        // A zero weight must never be drawn: none of 500 draws may be YICIJIAXUE.
        table[DaoJuType.YICIJIAXUE].quanzhong = 0;
        Assert.DoesNotContain(DaoJuType.YICIJIAXUE, Enumerable.Range(0, 500).Select(i => SuperManUtil.CaiZhuQuanzhong()));
    }
}
