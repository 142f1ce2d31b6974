/*
 * Spawns and drives the level's NPC enemies, and times the spawning of DaoJu pickups and Zhu
 * objects. Start reads the level's row from GameManager.Instance.paragraphTable at Dengji and
 * creates the collections and the NPCs. After that, each Update, unless StopGame is set, counts
 * down the shared game timer. It then runs every enemy through ReUpdate, a state change, movement
 * and attack, decrements that state's timers, and respawns items once their collection is empty. A
 * patrol check finds the nearest NPC, player or Zhu within range and picks flee, chase or defence
 * from HP and personality odds. Otherwise the enemy steers toward a pickup or fruit. NPCManager
 * and EnemyDic use the same name keys and must be changed together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    //NPC数量
    public int surplusNPC;
    //NPC字典
    public Dictionary<string, GameObject> NPCManager;
    public Dictionary<string, Enemy> DieNPC;

    /// <summary>
    /// Holds each NPC's Enemy component, under the same key as NPCManager. It is walked every frame
    /// by AllenemyMove and AllTimeChange.
    /// </summary>
    public Dictionary<string, Enemy> EnemyDic;

    //玩家
    public Player player;

    //关卡NPC数量
    public int NPCNumber;

    //是否2级NPC
    private int TwoLevelNPC;
    //角度计算
    private Quaternion xq;
    private Quaternion yq;


    //机器猪生成CD
    private float CaiDanZhuTimer;
    //道具生成CD
    private float Daojutimer;
    //掉落物
    public List<Zhu> CaiDanZhuNum;
    /// <summary>
    /// Maps each spawned pickup to its type. New pickups come from the timer only while this
    /// dictionary is empty.
    /// </summary>
    public Dictionary<DaoJu, DaoJuType> DaoJuNum;

    /// <summary>
    /// Added in Start after the NPCs exist. Rotateenemyfood reads its FuritObj to find fruit.
    /// </summary>
    public FruitManager FM;

    /// <summary>
    /// Remaining quota of attack-personality NPCs. InitEnemyData hands these out, in creation
    /// order, before the defence quota below.
    /// </summary>
    private int gongjixinge = 0;
    private int fangyuxingge = 0;
    /// <summary>
    /// Relies on the collections created in Start, so it throws if Start never ran.
    /// </summary>
    private void OnDestroy()
    {
        // The NPC objects are gathered into a list first and destroyed from it, and the
        // dictionaries are cleared afterwards.
        List<GameObject> gameObjects = new List<GameObject>();
        foreach (var o in NPCManager.Values)
        {
            gameObjects.Add(o);
        }

        for (int i = 0; i < gameObjects.Count; i++)
        {
            Destroy(gameObjects[i]);
        }

        for (int i = 0; i < CaiDanZhuNum.Count; i++)
        {
            // Unity's overloaded null check also skips Zhu objects that were already destroyed
            // elsewhere.
            if (CaiDanZhuNum[i] != null)
            {
                Destroy(CaiDanZhuNum[i].gameObject);
            }
        }
        foreach (var item in DaoJuNum.Keys)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        gameObjects.Clear();
        NPCManager.Clear();
        EnemyDic.Clear();
    }
    // Start is called before the first frame update
    void Start()
    {
        //初始化掉落物
        CaiDanZhuNum = new List<Zhu>();
        // These must exist before InitEnemy, because CreateEnemy adds to NPCManager and EnemyDic.
        DaoJuNum = new Dictionary<DaoJu, DaoJuType>();
        DieNPC = new Dictionary<string, Enemy>();
        NPCManager = new Dictionary<string, GameObject>();
        EnemyDic = new Dictionary<string, Enemy>();


        // An angle of zero makes both of these identity rotations.
        xq = Quaternion.AngleAxis(0, Vector3.right);
        yq = Quaternion.AngleAxis(0, Vector3.up);

        //初始化玩家
        player = GameObject.Find("Player").GetComponent<Player>();
        // The personality quotas are read before InitEnemy, because InitEnemyData uses them up as
        // each NPC is made.
        gongjixinge = GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].gongjixing;
        fangyuxingge = GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].fangshouxing;
        //初始化关卡数据
        InitData(GameManager.Instance.Dengji);

        //根据关卡初始化NPC
        InitEnemy();

        //初始化机器猪生成CD
        CaiDanZhuTimer = GetCaiDanZhuTime();
        //初始化道具生成CD
        Daojutimer = GetDaojuTime();

        // FruitManager is added last, so it exists before the first Update uses FM.
        FM = this.gameObject.AddComponent<FruitManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // While stopped, nothing below runs, so every timer and the AI freeze.
        if (GameManager.Instance.StopGame)
        {
            return;
        }
        // GameTimer is static. GameOver is called on every unstopped frame where the timer is
        // negative.
        GameManager.GameTimer -= Time.deltaTime;
        if (GameManager.GameTimer < 0)
        {
            GameManager.Instance.zhandouScript.GameOver();
        }
        //改变NPC当前状态
        AllenemyMove();

        //所有变量
        AllTimeChange();

        DaojutimerChange();
    }
    /// <summary>
    /// 控制时间 判断生成时间
    /// </summary>
    private void DaojutimerChange()
    {
        // The pickup countdown only runs while no pickups are tracked.
        if (DaoJuNum.Count == 0)
        {
            Daojutimer -= Time.deltaTime;
            if (Daojutimer <= 0)
            {
                Daojutimer = GetDaojuTime();
                // n is drawn once. Each try takes a point from Map.GetPos and spawns only when z
                // is 0, the same convention CreateEnemy uses. Example: n = 3 with one rejected
                // point gives 2 pickups.
                for (int i = 0, n = GetDaojuNum(); i < n; i++)
                {
                    Vector3 vt = Map.GetPos(7, false);
                    if (vt.z == 0)
                    {
                        LoadDaoju(vt);
                    }
                }
            }

        }

        // Same scheme as above, for Zhu objects.
        if (CaiDanZhuNum.Count == 0)
        {
            CaiDanZhuTimer -= Time.deltaTime;
            if (CaiDanZhuTimer <= 0)
            {
                CaiDanZhuTimer = GetCaiDanZhuTime();
                for (int i = 0, n = GetCaiDanZhuNum(); i < n; i++)
                {
                    Vector3 vt = Map.GetPos(7, false);
                    if (vt.z == 0)
                    {
                        LoadCaiDanZhu(vt);
                    }
                }
            }

        }
    }
    /// <summary>
    /// NPC状态设置
    /// </summary>
    private void AllenemyMove()
    {
        // Enemies act in dictionary enumeration order. A null entry skips ReUpdate and the state
        // change, but movement still depends on its GameObject.
        foreach (var key in EnemyDic.Keys)
        {
            if (EnemyDic[key] != null)
            {
                EnemyDic[key].ReUpdate();
                ChangeCurrentEnemyState(EnemyDic[key], key);
            }

            if (NPCManager.ContainsKey(key) && NPCManager[key] != null)
            {
                Move(NPCManager[key].transform, EnemyDic[key]);
                EnemyDic[key].Attack();
            }


        }

    }

    /// <summary>
    /// 其他变量赋值
    /// </summary>
    private void AllTimeChange()
    {
        // Each state decrements only its own timers. ChangeCurrentEnemyState compares those timers
        // with zero.
        foreach (Enemy enemy in EnemyDic.Values)
        {
            // A null enemy is skipped; the enemies after it still get their timers decremented.
            if (enemy == null)
            {
                continue;
            }
            if (enemy.AIState == EnemyAIState.XUNLUO)
            {
                enemy.XunluoJianceTimer -= Time.deltaTime;
            }

            if (enemy.AIState == EnemyAIState.ATTACK)
            {
                enemy.ZhuijiTimer -= Time.deltaTime;
                enemy.ZhuijiJianceTimer -= Time.deltaTime;
            }
            if (enemy.AIState == EnemyAIState.TAOPAO)
            {
                enemy.RunAway_CD_Timer -= Time.deltaTime;
            }

            if (enemy.AIState == EnemyAIState.FANGYU)
            {
                enemy.totalFangyuTimer -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 已知两点坐标求角度
    /// </summary>
    /// <param name="target"></param>
    /// <param name="self"></param>
    /// <returns></returns>
    float GetAngle(Vector3 target, Vector3 self)
    {

        // Builds an angle in degrees from atan(dy/dx) and shifts it by quadrant. It then subtracts
        // this manager's own position z, not the enemy's, and adds 90. Example: an offset of (1,1)
        // gives 45, then -315, then -225 when z is 0. An offset of (-1,1) gives -45, then -225,
        // then -135.
        Vector2 pos = new Vector2(target.x - self.x, target.y - self.y);
        float angle = Mathf.Atan(pos.y / pos.x) * Mathf.Rad2Deg;
        float add = 0;
        // When dx is 0, or dx > 0 with dy = 0, no branch matches and add stays 0 before the
        // offset.
        if (pos.x > 0 && pos.y > 0)
        {
            add = angle - 360;
        }
        else if (pos.x > 0 && pos.y < 0)
        {
            add = angle;
        }
        else if (pos.x < 0)
        {
            add = angle - 180;
        }

        add = add - transform.position.z + 90;

        return add;
    }

    /// <summary>
    /// 关卡赋值
    /// </summary>
    /// <param name="Level"></param>
    private void InitData(int Level)
    {

        NPCNumber = GameManager.Instance.paragraphTable[Level].NpcNumber;

        // TwoNpcRandom is only tested for zero by the callee. Its size does not matter.
        TwoLevelNPC = RandomChangeTwoLevelNPC(GameManager.Instance.paragraphTable[Level].TwoLevelNpcRandom, GameManager.Instance.paragraphTable[Level].One_Random, GameManager.Instance.paragraphTable[Level].Two_Random);
    }

    /// <summary>
    /// 初始化NPC
    /// </summary>
    private void InitEnemy()
    {

        // The random id, 1 to 20 because the integer Range excludes its max, picks the prefab.
        // Because i is passed as both ISright and index, only the NPC with i == 1 gets ISRight
        // true.
        for (int i = 0; i < TwoLevelNPC; i++)
        {
            int id = UnityEngine.Random.Range(1, 21);
            CreateEnemy("Spine GameObject (" + id + ")", id, 2, i, i);
        }
        // If TwoLevelNPC exceeds NPCNumber, this loop runs zero times. The NPC total can also fall
        // short, because CreateEnemy may return without creating.
        for (int i = TwoLevelNPC; i < NPCNumber; i++)
        {
            int id = UnityEngine.Random.Range(1, 21);
            CreateEnemy("Spine GameObject (" + id + ")", id, 1, i, i);
        }
    }

    /// <summary>
    /// 随机是否2级NPC
    /// </summary>
    /// <param name="SuccessRandom"></param>
    /// <param name="OneNpcRandom"></param>
    /// <param name="TwoNpcRandom"></param>
    /// <returns></returns>
    private int RandomChangeTwoLevelNPC(float SuccessRandom, float OneNpcRandom, float TwoNpcRandom)
    {
        // Integer Range(0, 100) yields 0 to 99, and the test is <=, so a SuccessRandom of 0 still
        // passes on a roll of 0. Example: SuccessRandom 50 and OneNpcRandom 70, with rolls 30 then
        // 80, returns 2.
        if (UnityEngine.Random.Range(0, 100) <= SuccessRandom)
        {
            if (UnityEngine.Random.Range(0, 100) <= OneNpcRandom)
            {
                if (TwoNpcRandom != 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
            else
            {
                return 2;
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 创建NPC
    /// </summary>
    /// <param name="PerfabName"></param>
    /// <param name="id"></param>
    /// <param name="Level"></param>
    /// <param name="ISright"></param>
    private void CreateEnemy(string PerfabName, int id, int Level, int ISright, int index)
    {
        //随机地图点
        Vector3 pos = Map.GetPos(7, false);
        // A non-zero z from Map.GetPos means no usable point, and this NPC is silently not
        // created.
        if (pos.z != 0)
        {
            return;
        }
        //加载NPC预制件
        GameObject perfab = ResourcesManager.GetSupermanPerfab("PlayerFab", PerfabName);
        if (perfab != null)
        {
            //实例ihua预制件
            GameObject TmPerfabObj = Instantiate(perfab);

            //挂脚本
            Enemy TmEnemy = TmPerfabObj.AddComponent<Enemy>();
            TmPerfabObj.transform.position = pos;
            if (ISright == 1)
            {
                TmEnemy.ISRight = true;
            }
            else
            {
                TmEnemy.ISRight = false;
            }
            TmPerfabObj.tag = "Enemy";
            TmPerfabObj.name = "Enemy_Index_" + index;


            // Each dictionary is checked once and "_1" is appended on a clash. If the suffixed
            // name is also taken, the Add calls below throw.
            if (NPCManager.ContainsKey(TmPerfabObj.name))
            {
                TmPerfabObj.name = TmPerfabObj.name + "_1";
            }

            if (EnemyDic.ContainsKey(TmPerfabObj.name))
            {
                TmPerfabObj.name = TmPerfabObj.name + "_1";
            }
            //添加的字典进行管理
            NPCManager.Add(TmPerfabObj.name, TmPerfabObj);
            EnemyDic.Add(TmPerfabObj.name, TmEnemy);
            // Runs after the NPC is registered, so its entry is already in both dictionaries.
            InitEnemyData(TmEnemy, Level, ISright, id);

        }
    }

    /// <summary>
    /// NPC赋值
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="Level"></param>
    /// <param name="ISright"></param>
    /// <param name="id"> spine Id</param>
    private void InitEnemyData(Enemy enemy, int Level, int ISright, int id)
    {
        enemy.Level = Level;
        // Speed, attack interval and scale come from playerAttrTable indexed by Level, so the
        // table needs rows 1 and 2.
        enemy.MoveSpeed = GameManager.Instance.playerAttrTable[Level].moveSpeed;
        enemy.AttackTimer = GameManager.Instance.playerAttrTable[Level].GongJiJianGe;
        enemy.AniScale = GameManager.Instance.playerAttrTable[Level].AniScale;
        enemy.timer = enemy.AttackTimer;

        // The chosen name is removed so later NPCs cannot draw it. With an empty list, Range
        // returns 0 and the indexing throws.
        int randomNum = Random.Range(0, GameManager.Instance.PlayerNames.Count);
        enemy.PlayerName = GameManager.Instance.PlayerNames[randomNum];

        GameManager.Instance.PlayerNames.Remove(GameManager.Instance.PlayerNames[randomNum]);

        enemy.seeker = enemy.gameObject.AddComponent<Seeker>();
        // This repeats the ISRight setting made in CreateEnemy.
        if (ISright != 1)
        {
            enemy.ISRight = false;
        }
        else
        {
            enemy.ISRight = true;
        }
        enemy.ID = id;

        // Example: quotas of 2 attack and 1 defence over 5 NPCs give GONGJI, GONGJI, FANGSHOU,
        // ZHONGLI, ZHONGLI. Level-2 NPCs come first, so they take the attack slots first.
        if (gongjixinge > 0)
        {
            enemy.xingge = AIXingGe.GONGJI;
            gongjixinge--;
        }
        else if (fangyuxingge > 0)
        {
            enemy.xingge = AIXingGe.FANGSHOU;
            fangyuxingge--;
        }
        else
        {
            enemy.xingge = AIXingGe.ZHONGLI;
        }


        enemy.supertype = SuperManTyep.ENEMY;
        // Level 1 gets 2000 HP and level 2 gets 3000. The patrol check compares HP divided by
        // 1000.
        enemy.MaxHP = enemy.Level * 1000 + 1000;
        enemy.ISXiaohaoliqi = false;
        enemy.currentHP = enemy.MaxHP;
        enemy.HPRecoveryRate = GameManager.Instance.constData.HP_huifu;
        enemy.AttackDamage = 1000;
        enemy.currentState = PlayerState.IDLE;
        // Every NPC starts patrolling, and its first patrol check comes after 0.1 s.
        enemy.AIState = EnemyAIState.XUNLUO;

        //初始化巡逻检测时间
        enemy.XunluoJianceTimer_AI = 0.1f;

        //初始化追击检测时间
        enemy.ZhuijiJianceTimer_AI = 0.2f;
        enemy.XunluoJianceTimer = enemy.XunluoJianceTimer_AI;

        // Also serves as the detection range for targets, pickups and fruit.
        enemy.MaxXunluo = 7;

        enemy.RandomAngles = Random.Range(0f, 360f);

        enemy.LoadHPPanel();

        enemy.Fangda(GameManager.Instance.playerAttrTable[enemy.Level].BiandaBeishu);
    }

    /// <summary>
    /// 改变NPC状态
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="selfName">NPC name</param>
    private void ChangeCurrentEnemyState(Enemy enemy, string selfName)
    {
        switch (enemy.AIState)
        {
            case EnemyAIState.XUNLUO:
                // The target is cleared before each check, so a patrolling NPC only keeps a target
                // by choosing it again.
                if (enemy.XunluoJianceTimer <= 0)
                {
                    enemy.EnemyTarget = null;

                    XunLuoStateJianCe(enemy, selfName);
                }

                break;
            case EnemyAIState.ATTACK:
                enemy.StopAIXunLu();
                // The chase ends when ZhuijiTimer runs out. Until then the facing is refreshed
                // every ZhuijiJianceTimer_AI seconds, which is 0.2 s, rather than every frame.
                if (enemy.ZhuijiTimer <= 0)
                {
                    enemy.AIState = EnemyAIState.XUNLUO;
                    enemy.XunluoJianceTimer = enemy.XunluoJianceTimer_AI;
                    enemy.EnemyTarget = null;
                }
                else
                {
                    if (enemy.ZhuijiJianceTimer <= 0)
                    {
                        enemy.ZhuijiJianceTimer = enemy.ZhuijiJianceTimer_AI;
                        if (enemy.EnemyTarget != null)
                        {
                            Vector2 dis = enemy.EnemyTarget.transform.position - enemy.transform.position;
                            // While strength is being used, the facing is not refreshed.
                            if (enemy.ISXiaohaoliqi == false)
                            {
                                enemy.StartLookAt(dis);
                            }
                        }
                    }


                }
                break;
            case EnemyAIState.TAOPAO:
                // Unlike the other states, this test is strictly below zero.
                if (enemy.RunAway_CD_Timer < 0)
                {
                    enemy.AIState = EnemyAIState.XUNLUO;
                }
                break;
            case EnemyAIState.FANGYU:
                // totalFangyuTimer is set by Random_FangShouTime when the patrol check picks
                // defence.
                if (enemy.totalFangyuTimer <= 0)
                {
                    enemy.AIState = EnemyAIState.XUNLUO;
                }
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// 当前另个或者和超过玩家设置人数是否有锁定玩家的NPC
    /// </summary>
    /// <returns></returns>
    private bool IsTarget()
    {
        // Counts enemies whose target is named "Player". It returns true while that count is
        // strictly below togethorAttcakPlayer_UP, whatever the asking enemy means to chase.
        // Example: with a limit of 3, two chasers give true and three give false.
        bool b = false;
        int num = 0;
        foreach (var item in EnemyDic.Values)
        {
            //锁定玩家人数
            if (item.EnemyTarget != null && item.EnemyTarget.name == "Player")
            {
                num++;
            }
        }

        //判断是否和超过可锁定人数
        if (num <= GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].togethorAttcakPlayer_UP - 1)
        {
            b = true;
        }

        return b;
    }

    /// <summary>
    /// 巡逻状态检测
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="selfName"></param>
    private void XunLuoStateJianCe(Enemy enemy, string selfName)
    {
        //取消消耗力气
        enemy.ISXiaohaoliqi = false;
        // The large start value makes the first candidate win. Because the tests use <=, ties go
        // to the one checked later, so the player beats an equally near NPC.
        float distance = 10000;

        float tmp;
        //最近对象
        GameObject go = null;
        //最近对象
        Superman superm = null;
        //寻找NPC
        foreach (var key in NPCManager.Keys)
        {
            //不是自己并且不为空
            if (key != selfName && NPCManager[key] != null)
            {
                tmp = Vector3.Distance(NPCManager[key].transform.position, enemy.transform.position);
                //距离对比
                if (tmp <= distance)
                {
                    distance = tmp;
                    go = NPCManager[key];

                    // superm is only updated when the key is also in EnemyDic.
                    if (EnemyDic.ContainsKey(key))
                    {
                        superm = EnemyDic[key];
                    }

                }
            }
        }


        //寻找Player
        if (player == null)
        {
            return;
        }
        tmp = Vector3.Distance(player.transform.position, enemy.transform.position);
        if (tmp <= distance)
        {
            distance = tmp;
            go = player.gameObject;
            // The Superman used for the player's HP is GameManager.Instance.pl, not the found
            // Player component.
            superm = GameManager.Instance.pl;
        }

        //寻找机器猪
        for (int i = 0; i < CaiDanZhuNum.Count; i++)
        {
            if (CaiDanZhuNum[i].gameObject != null)
            {
                tmp = Vector3.Distance(CaiDanZhuNum[i].transform.position, enemy.transform.position);
                if (tmp <= distance)
                {
                    distance = tmp;
                    go = CaiDanZhuNum[i].gameObject;
                    superm = CaiDanZhuNum[i];
                }
            }
        }


        //判断是否进入逃跑状态



        //最近距离小于侦测距离
        if (superm != null && distance < enemy.MaxXunluo && superm.currentHP / 1000 >= (enemy.currentHP / 1000) * 2 && SuperManUtil.GetRandom(SuperManUtil.Random_RunAway(GameManager.Instance.npcGexing[(int)enemy.xingge].taopaogailv)))
        {
            // angle starts as the 0..360 heading away from the threat. Adding 70..110 turns the
            // sprite, whose forward is its local down axis, roughly away from that threat.
            // Example: a threat straight to the left gives angle = 0, then 70..110.
            Vector2 away = enemy.transform.position - superm.transform.position;
            float angle = Vector2.Angle(away, new Vector2(1, 0));
            if (away.y < 0)
            {
                angle = 360 - angle;
            }
            angle = Random.Range(angle + 70, angle + 110);
            enemy.transform.localRotation = Quaternion.Euler(0, 0, angle);
            enemy.EnemyTarget = null;
            enemy.StartTaoPao();
            enemy.XunluoJianceTimer = enemy.XunluoJianceTimer_AI;
            enemy.StopAIXunLu();
            return;
        }
        ///判断是否进入追击
        if (distance <= enemy.MaxXunluo)
        {
            //等级高于NPC
            if (superm.currentHP / 1000 <= enemy.currentHP / 1000)
            {
                //随机数判定条件
                if (GetRandomBool(0, 100, SuperManUtil.Random_Attack(GameManager.Instance.npcGexing[(int)enemy.xingge].gongjigailv)))
                {
                    //小于最大随机数设置为追击模式
                    if (IsTarget())
                    {
                        enemy.EnemyTarget = go;
                        enemy.AIState = EnemyAIState.ATTACK;
                        // The GetAngle result is stored as RandomAngles and used for the first
                        // facing.
                        float angles = GetAngle(enemy.EnemyTarget.transform.position, enemy.transform.position);
                        enemy.RandomAngles = angles;
                        enemy.StartLookAt(enemy.RandomAngles);
                        // The chase length comes from the personality table. When it ends,
                        // ChangeCurrentEnemyState returns the enemy to patrol.
                        enemy.ZhuijiTimer = SuperManUtil.Random_fllowUP_NPC_timer(GameManager.Instance.npcGexing[(int)enemy.xingge].zhuijishishang);
                        enemy.ZhuijiJianceTimer = enemy.ZhuijiJianceTimer_AI;
                        enemy.StopAIXunLu();
                    }
                }
            }
            else
            {

                // A stronger target gets a second flee roll with the same odds, so the first check
                // can fail on the HP ratio alone.
                if (SuperManUtil.GetRandom(SuperManUtil.Random_RunAway(GameManager.Instance.npcGexing[(int)enemy.xingge].taopaogailv)))
                {
                    Vector2 away = enemy.transform.position - superm.transform.position;
                    float angle = Vector2.Angle(away, new Vector2(1, 0));
                    if (away.y < 0)
                    {
                        angle = 360 - angle;
                    }
                    angle = Random.Range(angle + 70, angle + 110);
                    enemy.transform.localRotation = Quaternion.Euler(0, 0, angle);
                    enemy.EnemyTarget = null;
                    enemy.StartTaoPao();
                    enemy.XunluoJianceTimer = enemy.XunluoJianceTimer_AI;
                    enemy.StopAIXunLu();
                    return;
                }

                //力气大于10
                if (enemy.currentLiqi >= 10)
                {
                    //进入防守状态
                    if (SuperManUtil.GetRandom(SuperManUtil.Random_ShouJiFangshou_Random(GameManager.Instance.npcGexing[(int)enemy.xingge].fangshougailv)))
                    {
                        enemy.XiaohaoLiqi();
                        enemy.totalFangyuTimer = SuperManUtil.Random_FangShouTime();
                        enemy.AIState = EnemyAIState.FANGYU;
                    }
                    else
                    {
                        //进入追击模式
                        if (IsTarget())
                        {
                            enemy.EnemyTarget = go;
                            enemy.AIState = EnemyAIState.ATTACK;
                            float angles = GetAngle(enemy.EnemyTarget.transform.position, enemy.transform.position);
                            enemy.RandomAngles = angles;
                            enemy.StartLookAt(enemy.RandomAngles);
                            enemy.ZhuijiTimer = SuperManUtil.Random_fllowUP_NPC_timer(GameManager.Instance.npcGexing[(int)enemy.xingge].zhuijishishang);
                            enemy.ZhuijiJianceTimer = enemy.ZhuijiJianceTimer_AI;
                            enemy.StopAIXunLu();
                        }
                    }

                }
                else
                {
                    //进入追击模式
                    if (IsTarget())
                    {
                        enemy.EnemyTarget = go;
                        enemy.AIState = EnemyAIState.ATTACK;
                        float angles = GetAngle(enemy.EnemyTarget.transform.position, enemy.transform.position);
                        enemy.RandomAngles = angles;
                        enemy.StartLookAt(enemy.RandomAngles);
                        enemy.ZhuijiTimer = SuperManUtil.Random_fllowUP_NPC_timer(GameManager.Instance.npcGexing[(int)enemy.xingge].zhuijishishang);
                        enemy.ZhuijiJianceTimer = enemy.ZhuijiJianceTimer_AI;
                        enemy.StopAIXunLu();
                    }
                }
            }
        }
        else
        {
            // Nothing is within range, so it looks for a pickup or fruit instead.
            Rotateenemyfood(enemy);
        }

        // Reached on every path except the flee returns and the missing-player return.
        enemy.XunluoJianceTimer = enemy.XunluoJianceTimer_AI;
    }

    /// <summary>
    /// 寻找空气墙里面的道具
    /// </summary>
    /// <param name="enemy"></param>
    private void Rotateenemyfood(Enemy enemy)
    {
        GameObject go = null;
        // Candidates farther than MaxXunluo are skipped first, so the start value of 100 only
        // seeds the minimum.
        float distance = 100;
        if (DaoJuNum != null)
        {
            foreach (var item in DaoJuNum.Keys)
            {
                // JIAOSHUI and ZHADAN pickups are never approached.
                if (DaoJuNum[item] != DaoJuType.JIAOSHUI && DaoJuNum[item] != DaoJuType.ZHADAN)
                {

                    float dis = Vector3.Distance(enemy.transform.position, item.transform.position);
                    if (dis > enemy.MaxXunluo)
                        continue;
                    if (dis < distance)
                    {
                        // Pickups outside the circle of radius Map.Rad around Map.pos are ignored.
                        if (Vector3.Distance(item.transform.position, Map.pos) > Map.Rad)
                        {
                            continue;
                        }
                        distance = dis;
                        go = item.gameObject;
                    }
                }
            }
        }


        // A pickup always wins over fruit, so the fruit search is skipped.
        if (go != null)
        {
            Vector2 dis = go.transform.position - enemy.transform.position;
            enemy.StartLookAt(dis);
            enemy.StopAIXunLu();
            return;
        }


        // Fruit is searched only when no pickup qualified, with distance still at its start value.
        if (FM.FuritObj != null)
        {
            foreach (var item in FM.FuritObj.Keys)
            {


                float dis = Vector3.Distance(enemy.transform.position, item.transform.position);

                if (dis > enemy.MaxXunluo)
                    continue;
                if (dis < distance)
                {
                    if (Vector3.Distance(item.transform.position, Map.pos) > Map.Rad)
                    {
                        continue;
                    }
                    distance = dis;
                    go = item;
                }

            }
        }

        // Turns toward the nearest fruit only if its FuritObj value is no higher than the enemy's
        // Level. Otherwise the enemy keeps its heading.
        if (go != null && FM.FuritObj[go] <= enemy.Level)
        {
            Vector2 dis = go.transform.position - enemy.transform.position;
            enemy.StartLookAt(dis);
            enemy.StopAIXunLu();
        }

    }

    /// <summary>
    /// 给刚体赋值
    /// </summary>
    /// <param name="tr"></param>
    /// <param name="enemy"></param>
    void Move(Transform tr, Enemy enemy)
    {

        // No movement is applied while strength is being used.
        if (enemy.ISXiaohaoliqi)
        {
            return;
        }
        //选择时改变状态
        if (enemy.currentState == PlayerState.IDLE)
        {
            enemy.SetPlayerState(PlayerState.RUN, true);
        }
        //设置刚体向头部移动速度
        if (!enemy.ShoudaoAttack)
        {
            // Velocity runs along the local down axis, which is why the flee code treats that axis
            // as forward. It is not set while ShoudaoAttack is true.
            enemy.rigid2d.velocity = -tr.up * enemy.MoveSpeed;
        }

    }


    /// <summary>
    /// 随机机率计算
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    private bool GetRandomBool(float min, float max, float point)
    {
        // Float Range includes both ends, so this is true about point/(max - min) of the time.
        // Example: 0, 100 and 30 gives about 30 %.
        if (Random.Range(min, max) < point)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 随机机率计算
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private bool GetRandomBool(float point)
    {
        // The same test as above, fixed to the range 0 to 100.
        if (Random.Range(0f, 100f) < point)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// 随机道具生成时间
    /// </summary>
    /// <returns></returns>
    private float GetDaojuTime()
    {
        // A float draw, so both table bounds can occur.
        return Random.Range(GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].daojuTime_Down, GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].daojuTime_UP);
    }

    /// <summary>
    /// 随机道具生成数量
    /// </summary>
    /// <returns></returns>
    private int GetDaojuNum()
    {
        // Integer Range excludes its max, so daojuNum_UP itself is never returned. Example: 1 and
        // 3 give 1 or 2. Equal bounds return that value.
        return Random.Range(GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].daojuNum_Down, GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].daojuNum_UP);

    }

    /// <summary>
    /// 机器猪生成时间
    /// </summary>
    /// <returns></returns>
    private float GetCaiDanZhuTime()
    {
        // A float draw between the level's Zhu time bounds.
        return Random.Range(GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].caidanzhuTime_Down, GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].caidanzhuTime_UP);

    }
    /// <summary>
    /// 机器猪生成数量
    /// </summary>
    /// <returns></returns>
    private int GetCaiDanZhuNum()
    {
        // Like GetDaojuNum, the upper bound is never returned.
        return Random.Range(GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].caidanzhuNum_Down, GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].caidanzhuNum_UP);
    }

    /// <summary>
    /// 加载机器猪
    /// </summary>
    /// <param name="pos"></param>
    private void LoadCaiDanZhu(Vector3 pos)
    {
        // Loads the prefab from Resources on each call. Adding to CaiDanZhuNum stops the Zhu timer
        // until the list is empty again.
        GameObject perZhu = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("PlayerFab/zhu"));
        Zhu zhu = perZhu.AddComponent<Zhu>();
        zhu.seeker = perZhu.AddComponent<Seeker>();
        CaiDanZhuNum.Add(zhu);
        perZhu.AddComponent<collisionDetection>();
        perZhu.transform.position = pos;
    }

    /// <summary>
    /// 加载道具
    /// </summary>
    /// <param name="pos"></param>
    private void LoadDaoju(Vector3 pos)
    {

        // The type is drawn by SuperManUtil.CaiZhuQuanzhong. Its enum name picks the prefab under
        // "jinengIcon/".
        DaoJuType dj = SuperManUtil.CaiZhuQuanzhong();
        GameObject perDaoju = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("jinengIcon/" + dj.ToString()));
        DaoJu daoju = perDaoju.AddComponent<DaoJu>();
        // Registering the pickup here stops the timed pickup spawns while it remains tracked.
        DaoJuNum.Add(daoju, dj);
        perDaoju.AddComponent<daojuCollision>();
        daoju.daojutype = dj;
        perDaoju.transform.position = pos;
    }

    /// <summary>
    /// 特别添加数据
    /// </summary>
    /// <param name="timer"></param>
    /// <param name="pos"></param>
    public void InitDaoju(float timer, Vector3 pos)
    {

        // Spawns one pickup at pos after timer seconds, even when other pickups exist. Unity stops
        // the coroutine if this object is disabled or destroyed first.
        StartCoroutine(InitDaoju_co(timer, pos));
    }

    private IEnumerator InitDaoju_co(float timer, Vector3 pos)
    {
        yield return new WaitForSeconds(timer);

        LoadDaoju(pos);
    }

    /// <summary>
    /// 获取最大等级
    /// </summary>
    /// <returns></returns>
    public int GetMaxLevel()
    {
        // Starts at 1, so an empty EnemyDic gives 1.
        int level = 1;
        foreach (var item in EnemyDic.Values)
        {
            if (item.Level > level)
            {
                level = item.Level;
            }
        }
        return level;
    }

    /// <summary>
    /// Counts enemies at the highest level. An empty EnemyDic gives 0.
    /// </summary>
    public int GetMaxNumLevel()
    {
        int count = 0;
        int maxLevel = GetMaxLevel();
        foreach (var item in EnemyDic.Values)
        {
            if (item.Level == maxLevel)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 获取数量
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetNumLevel(int level)
    {
        // Counts enemies whose Level equals the argument exactly.
        int num = 0;
        foreach (var item in EnemyDic.Values)
        {
            if (item.Level == level)
            {
                num++;
            }
        }
        return num;
    }
}
