/*
 * Resolves combat contacts between fighters and hits on map props. Each public method takes the
 * two parties of one collision, changes hit points, counters and AI state, and fires sounds,
 * effects and panel updates. Hand_Hand, Hand_Head, Head_Head and Hand_Dunpai set a knockback
 * vector on the struck sides and start it with Startco. Hand_Hand feeds Duiquanjiance, which makes
 * an enemy defend or flee after a run of fist clashes; the other three reset that DuidaNum run. A
 * fighter whose currentHP drops below 1000 is revived, reset or moved from EnemyManager's
 * NPCManager and EnemyDic into DieNPC, and the match stops when NPCManager is empty. MapManag
 * picks the prop reaction from substrings of the prop's name, and two prop kinds trigger ZhaDan's
 * area damage.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.NiceVibrations;

public class Mediator : MonoBehaviour
{
    private static Mediator instance;
    /// <summary>
    /// Both references are looked up once in Awake. zhandoupanel stays null if the Canvas has no
    /// child named zhandouPanel, and PlayerIsLianji repeats that lookup.
    /// </summary>
    EnemyManager EManager;
    zhandouPanel zhandoupanel;

    /// <summary>
    /// Returns the stored component. When none is stored, it creates a GameObject named Mediator
    /// that holds one. AddComponent runs Awake at once, so the EnemyManager and Canvas objects must
    /// already exist, or Awake throws on the null result of GameObject.Find.
    /// </summary>
    public static Mediator Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("Mediator").AddComponent<Mediator>();
            }
            return instance;
        }
    }

    void Awake()
    {
        EManager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
        Transform ts = GameObject.Find("Canvas").transform.Find("zhandouPanel");
        if (ts != null)
        {
            zhandoupanel = ts.GetComponent<zhandouPanel>();
        }
    }

    /// <summary>
    /// Called for a non-player side after Hand_Hand raises its DuidaNum. Once the clash count beats
    /// a fresh roll of 4, 5 or 6 (integer Random.Range excludes the top), the side turns to
    /// defending or turns away and flees. Example: DuidaNum 6 against a roll of 5 triggers; against
    /// a roll of 6 it does not, and the next clash rolls again.
    /// </summary>
    private void Duiquanjiance(Superman Hand1, Superman Hand2)
    {
        if (Hand1.DuidaNum > UnityEngine.Random.Range(4, 7))
        {
            // The counter is not reset here, so once it is past the threshold, later clashes can
            // trigger again.
            Enemy e = Hand1 as Enemy;
            if (SuperManUtil.GetRandom(30))
            {
                e.AIState = EnemyAIState.FANGYU;
                Vector2 mypositon = Hand1.transform.position - Hand2.transform.position;
                float angle1 = Vector2.Angle(mypositon, new Vector2(1, 0));
                // Vector2.Angle only gives 0 to 180 degrees, so the angle is mirrored when the
                // offset points downward. That gives a full 0 to 360 bearing of Hand1 as seen from
                // Hand2; for example, an offset of (0, -1) gives 90, mirrored to 270.
                if (mypositon.y < 0)
                {
                    angle1 = 360.0f - angle1;
                }
                // The defending enemy is turned 90 degrees past the bearing away from its
                // opponent, and that angle is kept in RandomAngles; for example, a bearing of 270
                // gives a z rotation of 360.
                e.RandomAngles = angle1 + 90.0f;
                e.transform.localRotation = Quaternion.Euler(0, 0, e.RandomAngles);
                e.XiaohaoLiqi();
                e.totalFangyuTimer = SuperManUtil.Random_FangShouTime();
                return;
            }
            else
            {
                Vector2 mypositon = Hand1.transform.position - Hand2.transform.position;
                float angle1 = Vector2.Angle(mypositon, new Vector2(1, 0));
                if (mypositon.y < 0)
                {
                    angle1 = 360.0f - angle1;
                }

                // The flee heading is drawn between 70 and 110 degrees past the away bearing, for
                // example 250 to 290 for a bearing of 180, so the enemy turns roughly sideways
                // rather than straight away.
                angle1 = UnityEngine.Random.Range(angle1 + 70.0f, angle1 + 110.0f);
                e.transform.localRotation = Quaternion.Euler(0, 0, angle1);
                // The target is cleared before StartTaoPao, so the fleeing enemy has no one to
                // chase; the patrol check timer is then reloaded from XunluoJianceTimer_AI.
                e.EnemyTarget = null;
                e.StartTaoPao();
                e.XunluoJianceTimer = e.XunluoJianceTimer_AI;
                e.StopAIXunLu();
            }

        }
    }

    //手打手逻辑
    public void Hand_Hand(Superman Hand1, Superman Hand2)
    {
        // Only Hand1 is credited with a combo hit, so a clash counts toward the player's combo
        // only when the player is passed first.
        PlayerIsLianji(Hand1);
        if (Hand1.transform.root.name == "Player" || Hand2.transform.root.name == "Player")
        {
            SoundManager.Instance.PlayAudioSource("shouji");
        }
        // Each side's ShoudaoAttackVector points away from the other. For example, Hand1 at (2,0)
        // and Hand2 at (0,0) push Hand1 along (2,0) and Hand2 along (-2,0), and Startco(0.3f)
        // starts both pushes.
        Vector3 vector = Hand1.transform.position - Hand2.transform.position;
        Hand1.ShoudaoAttackVector = vector;
        Hand1.Startco(0.3f);
        SoundManager.Instance.PlayAudioSource("quanquan");
        Hand2.ShoudaoAttackVector = -vector;
        Hand2.Startco(0.3f);
        Vector3 pos = (Hand1.transform.position + Hand2.transform.position) / 2;
        // Only non-player sides count clashes and may react through Duiquanjiance. Root names are
        // compared here, while several other checks in this class use the object's own name.
        if (Hand1.transform.root.name != "Player")
        {
            Hand1.DuidaNum++;
            Duiquanjiance(Hand1, Hand2);
        }
        if (Hand2.transform.root.name != "Player")
        {
            Hand2.DuidaNum++;
            Duiquanjiance(Hand2, Hand1);
        }
    }

    //手打头
    public void Hand_Head(Superman Hand, Superman Head)
    {
        // A head hit ends both sides' clash runs, so Duiquanjiance counts from zero again.
        Hand.DuidaNum = 0;
        Head.DuidaNum = 0;
        PlayerIsLianji(Hand);
        Head.currentHP -= Hand.AttackDamage;
        // With integer HP the division truncates, so HP is floored to a multiple of 1000 after
        // damage: 4200 minus 1500 is 2700, stored as 2000. The below-1000 checks further down
        // treat zero whole steps as a kill.
        Head.currentHP = (Head.currentHP / 1000) * 1000;
        // Hit experience comes from the victim's level row and is skipped when that level has no
        // row.
        if (GameManager.Instance.playerAttrTable.ContainsKey(Head.Level))
            Hand.GetExp(GameManager.Instance.playerAttrTable[Head.Level].Attack_exp);
        // objname is the Head object's own name, which is also the key checked in NPCManager,
        // EnemyDic and DieNPC below.
        string objname = Head.transform.name;
        if (objname != "Player")
        {
            // An enemy that is hit targets its attacker and starts rotating toward it; other
            // non-player types keep their state.
            if (Head.supertype == SuperManTyep.ENEMY)
            {
                (Head as Enemy).EnemyTarget = Hand.gameObject;
                (Head as Enemy).StartRotate(Hand);
            }
        }
        else
        {
            // When the player is hit and left under 2000 HP, the attacking enemy may break off,
            // with the chance taken from the current stage's bugongjiwanjia value. It then turns
            // 70 to 110 degrees past the bearing away from the player, as in Duiquanjiance.
            if (Head.currentHP < 2000)
            {
                if (SuperManUtil.GetRandom(GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].bugongjiwanjia))
                {
                    (Hand as Enemy).EnemyTarget = null;
                    (Hand as Enemy).StartTaoPao();
                    Vector2 mypositon = Hand.transform.position - Head.transform.position;
                    float angle1 = Vector2.Angle(mypositon, new Vector2(1, 0));
                    if (mypositon.y < 0)
                    {
                        angle1 = 360.0f - angle1;
                    }

                    angle1 = UnityEngine.Random.Range(angle1 + 70.0f, angle1 + 110.0f);
                    Hand.transform.localRotation = Quaternion.Euler(0, 0, angle1);

                }
            }
        }

        if (Hand.transform.name == "Player" || Head.transform.name == "Player")
        {
            // Haptic feedback fires only when the player is one side and the IsZhenDong setting is
            // on.
            if (GameManager.Instance.IsZhenDong)
                MMVibrationManager.Haptic(HapticTypes.Selection);
        }

        // ZHU targets get no Boom animation; its size multiplier comes from the victim's level
        // row.
        if (Head.supertype != SuperManTyep.ZHU)
        {
            AniManager.instance.StartAni(AniManager.instance.Boom, Head.transform.position, 0.1f, GameManager.Instance.JiDaTable[Head.ID], GameManager.Instance.playerAttrTable[Head.Level].BiandaBeishu);
        }
        Hand.HideHandcollider();
        // A ZHU falls below 1000 HP, is taken out of CaiDanZhuNum and is destroyed. Unity defers
        // the actual destruction to the end of the frame, so its position is still readable for
        // StartZhuBoom, InitDaoju and the code after this block.
        if (Head.currentHP < 1000 && Head.supertype == SuperManTyep.ZHU)//击杀了鸡腿
        {
            SoundManager.Instance.PlayAudioSource("dieZhu");
            EManager.CaiDanZhuNum.Remove(Head as Zhu);
            Head.rigid2d.velocity = Vector2.zero;
            Head.HPPanel.SetActive(false);
            Destroy(Head.gameObject);
            GameManager.Instance.zhandouScript.StartZhuBoom(Head.transform.position);
            EManager.InitDaoju(0.8f, Head.transform.position);
        }
        AniManager.instance.StartImg(AniManager.instance.pow, Head.transform.position, 0.3f, GameManager.Instance.playerAttrTable[Head.Level].BiandaBeishu);
        if (Hand.transform.root.name == "Player" || Head.transform.root.name == "Player")
        {
            SoundManager.Instance.PlayAudioSource("shouji");
        }
        Vector3 vector = Head.transform.position - Hand.transform.position;
        Head.ShoudaoAttackVector = vector;
        // The head is pushed away from the hand, and Startco also receives the attacker's
        // transform.
        Head.Startco(0.5f, Hand.transform);
        // This is a kill of a non-ZHU fighter. The killer's name is stored on the victim and shown
        // in the kill feed. Kill experience from the victim's level row goes to a player killer
        // through StartGetExp, and to other killers directly.
        if (Head.currentHP < 1000 && Head.supertype != SuperManTyep.ZHU)
        {
            Head.BeiJishaName = Hand.PlayerName;
            zhandoupanel.ShowJiShaParent(Hand.PlayerName, Head.PlayerName, 1.2f);
            AniManager.instance.StartImg(AniManager.instance.knockout, Head.transform.position, 0.3f, GameManager.Instance.playerAttrTable[Head.Level].BiandaBeishu);
            if (GameManager.Instance.playerAttrTable.ContainsKey(Head.Level))
            {
                if (Hand.transform.root.name == "Player")
                {
                    GameManager.Instance.zhandouScript.StartGetExp(Head.transform.position, Hand, GameManager.Instance.playerAttrTable[Head.Level].Attack_die_exp);
                }
                else
                {
                    Hand.GetExp(GameManager.Instance.playerAttrTable[Head.Level].Attack_die_exp);
                }
            }
            // IsDie and the killer's KillMaxSuperman count are set before the branches, so both
            // hold even on the early returns below.
            Head.IsDie = true;
            Hand.KillMaxSuperman += 1;
            // A player death returns early, so SetHP at the end is not reached. With revives left,
            // the revive panel opens and the attacker drops its target; otherwise StopGame is set
            // and the game-over panel is shown.
            if (objname == "Player")
            {
                if (Head.FuhuoCiShu < GameManager.Instance.constData.MaxFuhuo)
                {
                    GameManager.Instance.pl.HPISDie();
                    zhandoupanel.ShowORHidefuhuoObj(true);
                    (Hand as Enemy).EnemyTarget = null;
                    return;
                }
                else
                {
                    GameManager.Instance.StopGame = true;
                    GameManager.Instance.pl.HPISDie();
                    zhandoupanel.GameOver();
                    return;
                }

            }
            else
            {
                // A kill by the player plays the death sound and updates the kill counter. It logs
                // an analytics event while both first-game and first-kill flags are set, then
                // clears the kill flag so the event fires once.
                if (Hand.transform.name == "Player")
                {
                    SoundManager.Instance.PlayAudioSource("EnemyDie");
                    zhandoupanel.Setjisha(Hand.KillMaxSuperman);
                    if (GameManager.Instance.ISOneStartGame && GameManager.Instance.ISOneKillenemy)
                    {
                        Umeng.Analytics.Event("Onekill");
                        GameManager.Instance.ISOneKillenemy = false;
                    }
                }
                else
                {
                    (Hand as Enemy).EnemyTarget = null;
                }
                // Num is 0 to 99. While the victim has revives left, a Num at or below the
                // killer's threshold removes it for good, and anything above resets it. For
                // example, FuHuo_Player at 30 removes the victim on 31 of 100 rolls when the
                // player is the killer.
                int Num = Random.Range(0, 100);
                if (Head.FuhuoCiShu < GameManager.Instance.constData.MaxFuhuo)
                {
                    int tmpNum = 100;
                    if (Hand.name == "Player")
                    {
                        tmpNum = GameManager.Instance.constData.FuHuo_Player;
                    }
                    else
                    {
                        tmpNum = GameManager.Instance.constData.FuHuo_Enemy;
                    }
                    if (Num <= tmpNum)
                    {
                        // Removal takes the name out of NPCManager and moves its EnemyDic entry
                        // into DieNPC; the ContainsKey guard keeps Add from receiving a name
                        // already recorded.
                        if (EManager.NPCManager.ContainsKey(objname))
                            EManager.NPCManager.Remove(objname);
                        if (EManager.EnemyDic.ContainsKey(objname))
                        {
                            if (!EManager.DieNPC.ContainsKey(objname))
                                EManager.DieNPC.Add(objname, EManager.EnemyDic[objname]);

                            EManager.EnemyDic.Remove(objname);
                        }
                        Destroy(Head.transform.gameObject);
                    }
                    else
                    {
                        Head.ResetPlayer();
                    }
                }
                else
                {
                    // With no revives left, the victim is removed with the same bookkeeping as
                    // above.
                    if (EManager.NPCManager.ContainsKey(objname))
                        EManager.NPCManager.Remove(objname);
                    if (EManager.EnemyDic.ContainsKey(objname))
                    {
                        if (!EManager.DieNPC.ContainsKey(objname))
                            EManager.DieNPC.Add(objname, EManager.EnemyDic[objname]);

                        EManager.EnemyDic.Remove(objname);
                    }
                    Destroy(Head.transform.gameObject);
                }
            }
            // The match ends as soon as no entries remain in NPCManager.
            if (EManager.NPCManager.Count == 0)
            {
                GameManager.Instance.StopGame = true;
                GameManager.Instance.zhandouScript.GameOver();
            }
        }
        // Reached after every hit except the two player-death returns, including after the Head
        // object was scheduled for destruction.
        Head.SetHP(true);
    }

    //头打头
    public void Head_Head(Superman Head1, Superman Head2)
    {
        // A head-to-head contact only pushes both sides apart for 0.2 s and ends their clash runs;
        // it deals no damage and plays no sound.
        Head1.DuidaNum = 0;
        Head2.DuidaNum = 0;
        Vector3 vector = Head1.transform.position - Head2.transform.position;
        Head1.ShoudaoAttackVector = vector;
        Head1.Startco(0.2f);
        Head2.ShoudaoAttackVector = -vector;
        Head2.Startco(0.2f);
        Vector3 pos = (Head1.transform.position + Head2.transform.position) / 2;
    }

    //手打盾牌
    public void Hand_Dunpai(Superman Hand, Superman Dunpai)
    {
        Hand.DuidaNum = 0;
        Dunpai.DuidaNum = 0;
        PlayerIsLianji(Hand);
        Hand.HideHandcollider();
        // A shield loses 10 liqi per hit only when DunPaiTimer is below zero, and the timer is
        // then set to 0.8; hits arriving while it is zero or above cost nothing. Liqi is clamped
        // at zero.
        if (Dunpai.DunPaiTimer < 0)
        {
            Dunpai.currentLiqi -= 10;
            if (Dunpai.currentLiqi < 0)
            {
                Dunpai.currentLiqi = 0;
            }
            Dunpai.DunPaiTimer = 0.8f;
        }
        Dunpai.SetDunPaiSprite();
        // The remaining liqi picks one of three burst effects at the shield's second child, which
        // must exist: 20 or more, 10 to below 20, or below 10. For example, 25 liqi less 10 leaves
        // 15 and picks StartLizi2.
        if (Dunpai.currentLiqi >= 20)
        {
            zhandoupanel.StartLizi1(Dunpai.transform.GetChild(1).position);
            // The tutorial step advances from 3 to 4 on a strong-shield hit, and from 4 to 5 on a
            // broken-shield hit. Each step is saved to PlayerPrefs, so it survives restarts, and
            // step 5 cannot come before step 4.
            if (Dunpai.transform.root.name == "Player" && GameManager.Instance.xinshouyingdao == 3)
            {
                PlayerPrefs.SetInt("xinshouyingdao", 4);
                GameManager.Instance.xinshouyingdao = 4;
                GameManager.Instance.Showtips("防御状态可以防御前方敌人", 5.0f, 5, "盾牌被击碎后会解除防御状态", 5);
            }
        }
        else if (Dunpai.currentLiqi >= 10 && Dunpai.currentLiqi < 20)
        {
            zhandoupanel.StartLizi2(Dunpai.transform.GetChild(1).position);
        }
        else
        {
            zhandoupanel.StartLizi3(Dunpai.transform.GetChild(1).position);
            if (Dunpai.transform.root.name == "Player" && GameManager.Instance.xinshouyingdao == 4)
            {
                PlayerPrefs.SetInt("xinshouyingdao", 5);
                GameManager.Instance.xinshouyingdao = 5;
                GameManager.Instance.Showtips("盾牌被击碎后会解除防御状态", 5.0f, 5, "移动可以增加防御能量修复盾牌", 6);
            }
        }


        // StartLizi plays for every shield hit, in addition to the tier effect.
        zhandoupanel.StartLizi(Dunpai.transform.GetChild(1).position);
        if(Hand.transform.root.name == "Player" || Dunpai.transform.root.name == "Player")
        {
            SoundManager.Instance.PlayAudioSource("pan");
        }
        // Only the shield side is pushed, away from the hand; the hand gets no knockback.
        Vector3 vector = Hand.transform.position - Dunpai.transform.position;
        Dunpai.ShoudaoAttackVector = -vector;
        if (Dunpai.gameObject != null)
            Dunpai.Startco(0.5f);
    }

    //玩家连击
    public void PlayerIsLianji(Superman Hand)
    {
        // Only the object named Player builds a combo. Each hit adds one to Lianji and rearms
        // LianjiTimer to 2 seconds, and the combo panel is shown for the same 2 seconds.
        if (Hand.transform.name == "Player")
        {
            GameManager.Instance.pl.LianjiTimer = 2f;
            GameManager.Instance.pl.Lianji += 1;
            // The panel is looked up again here in case Awake did not find it.
            if (zhandoupanel == null)
            {
                Transform ts = GameObject.Find("Canvas").transform.Find("zhandouPanel");
                if (ts != null)
                {
                    zhandoupanel = ts.GetComponent<zhandouPanel>();
                }
            }
            zhandoupanel.ShowLianJiPanel(2f);
        }
    }

    //地图上的道具
    public void MapManag(GameObject hand, GameObject obj)
    {
        // Any hand whose root holds a Superman earns 2 experience for breaking a prop; the player
        // gets it through StartGetExp at the prop's position.
        Superman BeHand = hand.transform.root.GetComponent<Superman>();
        if (BeHand != null)
        {
            if (hand.transform.root.name == "Player")
            {
                GameManager.Instance.zhandouScript.StartGetExp(obj.transform.position, BeHand, 2);
            }
            else
            {
                BeHand.GetExp(2);
            }
        }

        // These checks test substrings of the prop name and are not exclusive, so a name matching
        // several keys runs each matching branch. Destroy is deferred to the end of the frame, so
        // the later checks can still read obj.
        if (obj.transform.name.Contains("boli"))
        {
            // A replacement prefab is spawned in the prop's place at double scale and given the
            // prop's parent, then the prop is destroyed.
            GameObject Boli = GameObject.Instantiate(Resources.Load<GameObject>("24"));
            Boli.transform.position = obj.transform.position;
            Boli.transform.localScale = new Vector3(2, 2, 2);
            Boli.transform.SetParent(obj.transform.parent);
            GameManager.Instance.zhandouScript.StartPingzi(obj.transform.position);
            Destroy(obj.gameObject);
            if (hand.transform.root.name == "Player")
            {
                SoundManager.Instance.PlayAudioSource("bolijisui");
            }
        }
        if (obj.transform.name.Contains("guanguan"))
        {
            // Both this prop and the deng prop call ZhaDan. This one uses knockback and the full
            // radius; deng uses no knockback and a radius 2 smaller.
            GameManager.Instance.zhandouScript.StartBoom(obj.transform.position);
            ZhaDan(obj,true);
            Destroy(obj.gameObject);
        }
        if (obj.transform.name.Contains("tang"))
        {
            GameManager.Instance.zhandouScript.StartTongyong(obj.transform.position, 1);
            Destroy(obj);
            if (hand.transform.root.name == "Player")
            {
                SoundManager.Instance.PlayAudioSource("suliaobezi");
            }
        }
        if (obj.transform.name.Contains("jiutan"))
        {
            GameManager.Instance.zhandouScript.StartTongyong(obj.transform.position, 1);
            Destroy(obj);
            if (hand.transform.root.name == "Player")
            {
                SoundManager.Instance.PlayAudioSource("bolijisui");
            }
        }
        if (obj.transform.name.Contains("deng"))
        {
            GameManager.Instance.zhandouScript.Startshaohuo(obj.transform.position, 1);
            ZhaDan(obj, false);
            Destroy(obj);
            if (hand.transform.root.name == "Player")
            {
                SoundManager.Instance.PlayAudioSource("denglong");
            }
        }
        if (obj.transform.name.Contains("zawu"))
        {
            GameManager.Instance.zhandouScript.StartTongyong(obj.transform.position, 2);
            Destroy(obj);
            if (hand.transform.root.name == "Player")
            {
                SoundManager.Instance.PlayAudioSource("shuifu");
            }
        }
        if (obj.transform.name.Contains("pingfeng"))
        {
            GameManager.Instance.zhandouScript.StartTongyong(obj.transform.position, 2);
            Destroy(obj);
            if (hand.transform.root.name == "Player")
            {
                SoundManager.Instance.PlayAudioSource("pingfeng");
            }
        }
        // Only an exact name match counts here.
        if (obj.transform.name == "zhi")
        {
            GameObject Boli = GameObject.Instantiate(Resources.Load<GameObject>("12"));
            // rotation.x is the quaternion's x component, not an Euler angle. When it is nonzero,
            // the spawned prefab is placed 0.5 above the prop, otherwise 0.5 below, and it copies
            // the prop's rotation.
            if (obj.transform.rotation.x != 0)
            {
                Boli.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y + 0.5f, 0);
            }
            else
            {
                Boli.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y - 0.5f, 0);
            }
            
            Boli.transform.localScale = new Vector3(1.785f, 1.785f, 1.785f);
            Boli.transform.rotation = obj.transform.rotation;
            Boli.transform.SetParent(obj.transform.parent);
            GameManager.Instance.zhandouScript.StartPingzi(obj.transform.position);
            Destroy(obj);
            if (hand.transform.root.name == "Player")
            {
                SoundManager.Instance.PlayAudioSource("bolijisui");
            }
        }
    }



    //击打炸弹
    public void ZhaDan(GameObject obj,bool isJiTui = true)
    {
        // The blast radius is the constData value with knockback and 2 less without; for example,
        // a value of 5 gives 5 for guanguan and 3 for deng.
        float ZhaDan = 0;
        if (isJiTui)
        {
            ZhaDan = GameManager.Instance.constData.ZhaDan;
        }
        else
        {
            ZhaDan = GameManager.Instance.constData.ZhaDan - 2;
        }
        // NPCManager's values are copied first because killed NPCs are removed from NPCManager
        // inside the loop, and the standard collections throw when changed during enumeration.
        List<GameObject> NPCList = new List<GameObject>();
        foreach (GameObject item in GameManager.Instance.enemyManager.NPCManager.Values)
        {
            NPCList.Add(item);
        }
        for (int i = 0; i < NPCList.Count; i++)
        {
            GameObject NPCItem = NPCList[i];
            // Distance is measured in 3D between the prop and each NPC; invincible NPCs are
            // skipped entirely.
            if (Vector3.Distance(obj.transform.position, NPCItem.transform.position) <= ZhaDan)
            {
                Vector3 vector = NPCItem.transform.position - obj.transform.position;
                Superman superMan = NPCItem.GetComponent<Superman>();
                if (superMan.IsWudi)//敌人是无敌状态不造成伤害
                {
                    continue;
                }
                else
                {

                    // With knockback, the target is pushed away from the blast and its HP is
                    // floored to a multiple of 1000 before the fixed ZHADAN item damage. For
                    // example, 3400 HP becomes 3000, and 2500 damage leaves 500, a kill; without
                    // knockback, 3400 would drop to 900.
                    if (isJiTui)
                    {
                        superMan.ShoudaoAttackVector = vector;
                        superMan.Startco(0.65f);
                        superMan.currentHP = (superMan.currentHP / 1000) * 1000;
                    }

                    superMan.currentHP -= (int)GameManager.Instance.daojuTable[DaoJuType.ZHADAN].zengjialiang;
                    superMan.SetHP(true);
                    string objname = superMan.transform.name;
                    EnemyManager eManager = GameManager.Instance.enemyManager;
                    // A killed NPC gets the same removal bookkeeping as in Hand_Head, but no
                    // killer, experience or revive roll.
                    if (superMan.currentHP < 1000)
                    {
                        if (eManager.NPCManager.ContainsKey(objname))
                            eManager.NPCManager.Remove(objname);
                        if (eManager.EnemyDic.ContainsKey(objname))
                        {
                            if (!eManager.DieNPC.ContainsKey(objname))
                                eManager.DieNPC.Add(objname, eManager.EnemyDic[objname]);

                            eManager.EnemyDic.Remove(objname);
                        }
                        Destroy(superMan.transform.gameObject);
                        if (eManager.NPCManager.Count == 0)
                        {
                            GameManager.Instance.StopGame = true;
                            GameManager.Instance.zhandouScript.GameOver();
                        }
                    }
                }



            }
        }
        NPCList.Clear();
        // ZHU objects are gathered from CaiDanZhuNum the same way, since killed ones are removed
        // from it inside the loop.
        foreach (Zhu item in GameManager.Instance.enemyManager.CaiDanZhuNum)
        {
            NPCList.Add(item.gameObject);
        }
        for (int i = 0; i < NPCList.Count; i++)
        {
            GameObject NPCItem = NPCList[i];
            if (Vector3.Distance(obj.transform.position, NPCItem.transform.position) <= ZhaDan)
            {
                Vector3 vector = NPCItem.transform.position - obj.transform.position;
                Superman superMan = NPCItem.GetComponent<Superman>();
                if (superMan.IsWudi)//敌人是无敌状态不造成伤害
                {
                    continue;

                }
                else
                {

                    if (isJiTui)
                    {
                        superMan.ShoudaoAttackVector = vector;
                        superMan.Startco(0.65f);
                        superMan.currentHP = (superMan.currentHP / 1000) * 1000;
                    }
                    superMan.currentHP -= (int)GameManager.Instance.daojuTable[DaoJuType.ZHADAN].zengjialiang;
                    superMan.SetHP(true);
                    // A dying ZHU stops colliding and plays its die animation on track 1 at 0.2
                    // speed with its HP bar hidden. It is destroyed after 1.5 s, and InitDaoju is
                    // called with the same 1.5 s at its position.
                    if (superMan.currentHP < 1000)
                    {
                        GameManager.Instance.enemyManager.CaiDanZhuNum.Remove(superMan as Zhu);
                        superMan.gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
                        superMan.sa.AnimationState.SetAnimation(1, "die", false);
                        superMan.sa.timeScale = 0.2f;
                        superMan.HPPanel.SetActive(false);
                        Destroy(superMan.gameObject, 1.5f);
                        GameManager.Instance.enemyManager.InitDaoju(1.5f, superMan.transform.position);
                    }
                }

            }
        }
        // The boom sound plays only when the player is inside the radius. An invincible player
        // returns here, which ends the method because the player is checked last.
        if (Vector3.Distance(obj.transform.position, GameManager.Instance.pl.transform.position) <= ZhaDan)
        {
            SoundManager.Instance.PlayAudioSource("boom");
            Vector3 vector = GameManager.Instance.pl.transform.position - obj.transform.position;
            Superman superMan = GameManager.Instance.pl;
            if (superMan.IsWudi)//敌人是无敌状态不造成伤害
            {
                return;
            }
            else
            {

                if (isJiTui)
                {
                    superMan.ShoudaoAttackVector = vector;
                    superMan.Startco(0.65f);
                    superMan.currentHP = (superMan.currentHP / 1000) * 1000;
                }
                superMan.currentHP -= (int)GameManager.Instance.daojuTable[DaoJuType.ZHADAN].zengjialiang;
                superMan.SetHP(true);
                // The player is not destroyed here; the revive panel is shown while revives are
                // left, otherwise the match ends.
                if (superMan.currentHP < 1000)
                {
                    if (superMan.FuhuoCiShu < GameManager.Instance.constData.MaxFuhuo)
                    {
                        GameManager.Instance.pl.HPISDie();
                        GameManager.Instance.zhandouScript.ShowORHidefuhuoObj(true);
                    }
                    else
                    {
                        GameManager.Instance.StopGame = true;
                        GameManager.Instance.pl.HPISDie();
                        GameManager.Instance.zhandouScript.GameOver();
                    }
                }

            }
        }
    }

}
