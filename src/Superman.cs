/*
 * Runs one fighter in a 2D arena: its stats, Spine animation state, hand hit colliders, stamina
 * shield, knockback, experience and levelling, floating HP bar, and timed item effects. Start
 * seeds the item flags, spawns the shield child, tags skeleton bones for collision and sets
 * starting stamina. SetHP, Shengji and ResetPlayer use the HP-bar fields that LoadHPPanel fills,
 * so LoadHPPanel has to run first. SetPlayerState records a state and plays the matching lowercase
 * animation; every non-idle animation hooks AniEnd, which returns the fighter to IDLE. Many
 * branches test transform.name == "Player" to add player-only UI, tutorial steps and stat bonuses.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subclasses reach this through Enemy; FixedUpdate casts this to Enemy for any object not named
/// "Player".
/// </summary>
public class Superman : MonoBehaviour
{
    //玩家名字
    public int ID;
    public string PlayerName;
    //击杀玩家名字
    public string BeiJishaName;
    public int Score;
    public bool IsDie;
    public int Level;
    public int currentHP;//当前血量

    //血量恢复速度
    public int HPRecoveryRate;
    //恢复血量时间
    public float HPRecoveryTime;
    public bool IsGongji;                           //是否为攻击状态
    //蓝量管理
    public float LiqiMax;                           //最大值
    public float currentLiqi;                       //当前值
    /// <summary>
    /// Start sets this to -10.
    /// </summary>
    public float DunPaiTimer;                       //无敌防御时间
    public float Liqi_huifu;                        //力气恢复
    public float Liqi_xiaohao;                      //力气消耗
    /// <summary>
    /// True while in shield mode. GetLiqi shows or hides the shield from this flag, and Attack
    /// turns into blocking while it is set.
    /// </summary>
    public bool ISXiaohaoliqi;                      //是否消耗力气
    //技能力气恢复
    public float SlillRecoveryRate;
    public SuperManTyep supertype;//类型
    public bool isDuquan;                           //是否独拳
    //血量上限
    public int MaxHP;
    //性格
    public AIXingGe xingge;
    //协程管理
    public Dictionary<DaoJuType, bool> co_Manager;

    //单词杀的最高等级
    public int KillMaxLevel;
    //单次杀人数
    public int KillMaxSuperman;
    //玩家大小
    public float SupermanSize;
    //眩晕恢复速度
    public float LevelRecoveryRate;
    //攻击时间
    public float AttackTimer;
    //移动速度
    public float MoveSpeed;
    //攻击力
    public int AttackDamage;
    //当前酷企的状态
    public PlayerState currentState;

    //是否处于无敌状态
    public bool IsWudi = false;
    //无敌时间
    public float wudiTime = 0;
    //玩家的经验值
    public int exp = 0;

    //骨骼动画
    public SkeletonAnimation sa;
    private float FangyuTimer = 0.0f;
    /// <summary>
    /// FixedUpdate fills this with a random defend duration when a struck non-player drops into
    /// shield mode.
    /// </summary>
    public float totalFangyuTimer = 0.0f;


    //玩家的物理组件
    public Rigidbody2D rigid2d;
    /// <summary>
    /// Besides picking the hand, this sets facing: Fangda mirrors the x scale when it is false, and
    /// each attack flips it.
    /// </summary>
    public bool ISRight;                            //是攻击的哪只手
    public bool ISJIneng;                           //是否是技能攻击
    public int DuidaNum = 0;                        //是AI对打的次数
    /// <summary>
    /// Attack cooldown: Attack goes ahead only while this is negative, and each attack resets it to
    /// AttackTimer.
    /// </summary>
    public float timer;                             //攻击时间计时器
    /// <summary>
    /// The z rotation set in FixedUpdate so that a defending fighter turns toward its attacker.
    /// </summary>
    public float RandomAngles = 0;


    //协程管理
    public Coroutine co;
    public Coroutine totalFangyuTimer_co;


    //受到冲击击飞
    public bool ShoudaoAttack;
    public Vector3 ShoudaoAttackVector;
    public float ShoudaoAttackSpeed;

    //左右手
    public GameObject Left_Hand;
    public GameObject Right_Hand;
    //血条Panel
    public GameObject HPPanel;
    private GridLayoutGroup gridGroup;       //网格布局组件
    private Image LevelImgIcon;             //等级图片文件
    public Image ExpIcon;                   //经验图片文件
    private Slider[] sliders;               //slider数组
    private Image[] Images;                 //image数组
    public float AniScale;
    //复活次数
    public int FuhuoCiShu;

    //防御
    private GameObject dunpai;
    public SkeletonAnimation DunpaitexiaoSA;
    //放大缩小协程
    private Coroutine Fangda_co;
    private Material mat;
    private SpriteRenderer dunpaiImage;

    //经验值
    private List<Text> expText;
    /// <summary>
    /// Knockback multiplier stored by Startco. It scales the speed lost in each FixedUpdate step.
    /// </summary>
    private float beishu;
    /// <summary>
    /// Counts the FixedUpdate steps left in the current knockback; the knockback ends when it
    /// reaches 0.
    /// </summary>
    private float fps;
    /// <summary>
    /// The attacker passed to Startco. A non-player turns toward it when it drops into shield mode.
    /// </summary>
    private Transform enemyTr;
    private Coroutine Hp_co;
    private Coroutine jiasu_co;
    private Coroutine AddAttack_co;
    /// <summary>
    /// Attack states play at AniScale speed so that a faster level attacks faster; every other
    /// state plays at normal speed.
    /// </summary>
    public void SetPlayerState(PlayerState state, bool isloop)
    {
        //改变播放速度
        if (state == PlayerState.ATTACK0 || state == PlayerState.ATTACK1)
        {
            sa.timeScale = AniScale;
        }
        else
        {
            sa.timeScale = 1;
        }

        // Assigned before PlayAnim, which reads currentState to set the hand colliders and to
        // choose whether AniEnd gets hooked.
        currentState = state;
        PlayAnim(state.ToString(), isloop);
    }

    protected void Start()
    {
        rigid2d = GetComponent<Rigidbody2D>();
        co_Manager = new Dictionary<DaoJuType, bool>();
        // Adds a false flag for each item type 0 to 5; Jiasu_co reads flags through the indexer,
        // which throws for a missing key.
        for (int i = 0; i <= 5; i++)
        {
            co_Manager.Add((DaoJuType)i, false);
        }
        IsGongji = true;
        IsWudi = false;
        wudiTime = 0;
        FangyuTimer = 0.0f;
        DunPaiTimer = -10;

        //防御盾
        mat = GetComponent<MeshRenderer>().material;
        dunpai = Instantiate(GameManager.Instance.Dunpai);
        dunpaiImage = dunpai.GetComponent<SpriteRenderer>();
        // Places the shield 1.04 units below the body centre before parenting, then resets its
        // local scale so it follows the fighter's size.
        dunpai.transform.position = new Vector3(transform.position.x, transform.position.y - 1.04f, 0);
        dunpai.transform.SetParent(transform);
        dunpai.transform.localScale = Vector3.one;
        dunpai.SetActive(false);

        KillMaxSuperman = 0;
        //恢复血量时间
        HPRecoveryTime = 1.0f;

        exp = 0;//初始化经验为0

        sa = gameObject.GetComponent<SkeletonAnimation>();

        //初始状态为站立
        currentState = PlayerState.IDLE;

        // Tags the head and hand bones and stores the hands in Left_Hand and Right_Hand, so
        // ChangeHandcollider below can switch them.
        AddcollisionDetection(gameObject);

        //初始化力气
        InitLiqi();

        // The state is IDLE at this point, so both hand colliders start inactive.
        ChangeHandcollider();
    }


    /// <summary>
    /// Respawn: reloads the speed for the current level, refills stamina and HP, and grants 5
    /// seconds of invulnerability except on objects whose name contains "zhu".
    /// </summary>
    public void ResetPlayer()
    {
        MoveSpeed = GameManager.Instance.playerAttrTable[Level].moveSpeed;
        currentLiqi = LiqiMax;
        currentHP = MaxHP;
        wudiTime = 5.0f;
        IsWudi = true;
        if (transform.name.Contains("zhu"))
        {
            IsWudi = false;
        }
        IsDie = false;
        FuhuoCiShu++;
        ShoudaoAttack = false;

        HPPanel.SetActive(true);
        SetHP();


        // Only the player resets the experience bar and begins in shield mode through XiaohaoLiqi.
        if (transform.name == "Player")
        {
            ExpIcon.fillAmount = 0;
            XiaohaoLiqi();
        }

        gameObject.SetActive(true);
        transform.position = Map.GetPos(7.0f);

        AniManager.instance.PlayWudi(wudiTime, GameManager.Instance.playerAttrTable[Level].BiandaBeishu * 0.5f, transform);

    }


    /// <summary>
    /// Chooses a shield sprite from the stamina fraction. With LiqiMax 100: 33 to 66 gives dunpai2,
    /// above 66 up to 99 gives dunpai1, exactly 100 gives dunpai. Values below 33 or between 99 and
    /// 100 leave the sprite as it was.
    /// </summary>
    public void SetDunPaiSprite()
    {
        if (currentLiqi >= LiqiMax * 0.33f && currentLiqi <= LiqiMax * 0.66f)
        {
            dunpaiImage.sprite = GameManager.Instance.dunpai2;
        }
        else if (currentLiqi > LiqiMax * 0.66f && currentLiqi <= LiqiMax * 0.99f)
        {
            dunpaiImage.sprite = GameManager.Instance.dunpai1;
        }
        else if (currentLiqi == LiqiMax)
        {
            dunpaiImage.sprite = GameManager.Instance.dunpai;
        }
    }

    public void InitLiqi()
    {
        LiqiMax = GameManager.Instance.constData.LiqiMax;
        Liqi_huifu = GameManager.Instance.constData.Liqi_huifu;
        Liqi_xiaohao = GameManager.Instance.constData.Liqi_xiaohao;
        // Each fighter starts at half stamina.
        currentLiqi = LiqiMax / 2.0f;
        ISXiaohaoliqi = false;

    }

    /// <summary>
    /// Uses Time.deltaTime, so Liqi_huifu is stamina per second. Stamina refills only outside
    /// shield mode, capped at LiqiMax, and this method never spends any.
    /// </summary>
    public void GetLiqi()
    {
        if (ISXiaohaoliqi == false)
        {
            dunpai.SetActive(false);
            currentLiqi += Liqi_huifu * Time.deltaTime;
            if (currentLiqi > LiqiMax)
            {
                currentLiqi = LiqiMax;
            }
        }
        else
        {
            // Below 10 stamina, a visible shield drops and shield mode ends; if the shield was
            // already hidden, the mode stays on.
            if(currentLiqi < 10)
            {
                if (dunpai.activeSelf)
                {
                    dunpai.SetActive(false);
                    ISXiaohaoliqi = false;
                }
            }
            else
            {
                // The sprite is chosen only when the shield appears, so it does not follow stamina
                // changes while the shield stays up.
                if(dunpai.activeSelf==false)
                {
                    dunpai.SetActive(true);
                    SetDunPaiSprite();
                }
            }
        }
    }

    /// <summary>
    /// Enters shield mode and stops the body dead. On tutorial step 2 the player advances to step
    /// 3, which is saved in PlayerPrefs, and sees a hint.
    /// </summary>
    public void XiaohaoLiqi()
    {
        //第一次防御时出现教会玩家如何切换到防御模式
        if (transform.name == "Player" && GameManager.Instance.xinshouyingdao == 2)
        {
            //第二次引导
            PlayerPrefs.SetInt("xinshouyingdao", 3);
            GameManager.Instance.xinshouyingdao = 3;
            GameManager.Instance.Showtips("松开手指进入防御状态", 5.0f, 10, "防御状态可以防御前方敌人",4);
        }
        ISXiaohaoliqi = true;
        rigid2d.velocity = Vector2.zero;
    }


    public void startMove()
    {
        ISXiaohaoliqi = false;
    }

    /// <summary>
    /// 攻击(用Timer控制攻击是否成功,攻击成功设置状态为攻击状态，然后等待动画完毕设置状态为站立状态)
    /// </summary>
    public void Attack()
    {
        if (timer >= 0.0f)
        {
            return;
        }
        // In shield mode with stamina left, the call blocks instead of attacking. It plays a
        // looping IDLE animation, so AniEnd is not hooked, and then overwrites the state with
        // FANGYU.
        if (ISXiaohaoliqi == true && currentLiqi > 0)
        {
            if (currentState != PlayerState.FANGYU)
            {
                SetPlayerState(PlayerState.IDLE, true);
                currentState = PlayerState.FANGYU;
            }
        }
        else
        {
            // Otherwise this is an attack: hide the shield, restart the cooldown, clear IsGongji,
            // swap hands and play ATTACK0 once.
            dunpai.SetActive(false);
            timer = AttackTimer;
            IsGongji = false;
            ISRight = !ISRight;
            SetPlayerState(PlayerState.ATTACK0, false);
        }
    }

    public void HideHandcollider()
    {
        if (Left_Hand != null) Left_Hand.gameObject.SetActive(false);
        if (Right_Hand != null) Right_Hand.gameObject.SetActive(false);
    }


    //改变攻击手
    public void ChangeHandcollider()
    {
        // During either attack state only Left_Hand is switched on, whatever ISRight holds; in
        // every other state both hands are off.
        if (currentState == PlayerState.ATTACK0 || currentState == PlayerState.ATTACK1)
        {
            if (Left_Hand != null) Left_Hand.gameObject.SetActive(true);
            if (Right_Hand != null) Right_Hand.gameObject.SetActive(false);
        }
        else
        {
            if (Left_Hand != null) Left_Hand.gameObject.SetActive(false);
            if (Right_Hand != null) Right_Hand.gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// 播放动画接口
    /// </summary>
    public void PlayAnim(string animName, bool isloop)
    {
        if (sa != null)
        {
            // Resets the bones and clears all tracks, so nothing from the previous animation
            // carries over into track 1.
            sa.skeleton.SetToSetupPose();
            sa.ClearState();

            ChangeHandcollider();

            sa.AnimationState.SetAnimation(1, animName.ToLower(), isloop);

            // Non-idle animations get AniEnd on completion. IDLE instead reapplies the level's
            // scale, which also restores facing from ISRight.
            if (currentState != PlayerState.IDLE)
            {
                sa.state.Complete += AniEnd;
            }
            else
            {
                Fangda(GameManager.Instance.playerAttrTable[Level].BiandaBeishu);
            }
        }
    }


    /// <summary>
    /// 动漫播放完毕的回调
    /// </summary>
    public void AniEnd(Spine.TrackEntry trackEntry)
    {
        // Unsubscribes first, so each subscription made in PlayAnim fires only once.
        sa.state.Complete -= AniEnd;
        // When an ATTACK0 animation ends, IsGongji stays false; any other state that ends sets it
        // back to true.
        if (currentState != PlayerState.ATTACK0)
            IsGongji = true;
        SetPlayerState(PlayerState.IDLE, true);
    }


    public void FixedUpdate()
    {
        if (ShoudaoAttack)
        {
            //防止速度玩过发生方向改变
            ShoudaoAttackSpeed -= GameManager.Instance.constData.Dijian_Speed * beishu;
            rigid2d.velocity = ShoudaoAttackVector.normalized * 5 * ShoudaoAttackSpeed;

            fps--;
            if (ShoudaoAttackSpeed < 0)
            {
                ShoudaoAttackSpeed = 0;
            }

            //玩家被攻击有几率进入防御状态
            if (transform.name!= "Player" && ISXiaohaoliqi==false)
            {
                if (SuperManUtil.GetRandom(SuperManUtil.Random_ShouJiFangshou_Random(GameManager.Instance.npcGexing[(int)xingge].fangshougailv)) && enemyTr!=null)
                {
                    // Vector2.Angle gives 0 to 180; reflecting when v.y < 0 makes it 0 to 360. For
                    // an attacker straight below, v is (0,-1), the angle is 90, it becomes 270,
                    // and the rotation is 360.
                    Vector2 v = enemyTr.position - transform.position;
                    var angle = Vector2.Angle(v, new Vector2(1, 0));
                    if (v.y < 0)
                    {
                        angle = 360 - angle;
                    }
                    RandomAngles = angle+90;
                        //朝向对面玩家
                        transform.localRotation = Quaternion.Euler(0, 0, RandomAngles);
                    XiaohaoLiqi();
                    totalFangyuTimer = SuperManUtil.Random_FangShouTime();
                    (this as Enemy).AIState = EnemyAIState.FANGYU;
                }
            }

            // The knockback lasts a fixed number of physics steps, whatever the remaining speed,
            // then the body is stopped.
            if (fps <= 0)
            {
                ShoudaoAttack = false;
                rigid2d.velocity = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// 击飞
    /// </summary>
    public void Startco(float chengshu =1.0f,Transform tr=null)
    {
        // chengshu scales both the starting speed and the loss per step, and fps restarts from the
        // configured step count.
        ShoudaoAttack = true;
        ShoudaoAttackSpeed = GameManager.Instance.constData.Start_Speed * chengshu;
        fps = GameManager.Instance.constData.FPS;
        enemyTr = tr;//敌人的transform
        beishu = chengshu;
    }

    /// <summary>
    /// Atan of v.y/v.x only covers -90 to 90, so quadrants are fixed by hand. For v = (1,1): 45,
    /// then -315, then -225 after +90. When v.x is 0, or v.x &gt; 0 with v.y 0, no branch matches
    /// and the result is 90. Every result then has the object's z position subtracted, not its
    /// rotation.
    /// </summary>
    public float GetAngle(Vector3 target,Vector3 self)
    {
        Vector2 v = new Vector2(target.x - self.x, target.y - self.y);

        float angle = Mathf.Atan(v.y/v.x)* Mathf.Rad2Deg;

        float rotate=0 ;

        if (v.x > 0 && v.y > 0)
        {
            rotate = angle - 360;
        }else if (v.x > 0 && v.y < 0)
        {
            rotate = angle;
        }
        else if (v.x < 0)
        {
            rotate = angle - 180;
        }
        rotate -= transform.position.z;
        rotate += 90;
        return rotate;
    }

    private void AddcollisionDetection(GameObject obj)
    {
        // The skeleton is expected at child(0).child(0). Its first child's first child is the
        // head, and its second child's first two children each lead to an upper arm.
        Transform bones = obj.transform.GetChild(0).GetChild(0);
        if (bones != null)
        {
            if (bones.childCount == 0)
            {
                return;
            }
            Transform root = bones.GetChild(0);
            if (root != null)
            {
                if (root.childCount == 0)
                {
                    // Returning here, or at any later early return, also leaves the remaining
                    // hands untagged and their fields unassigned.
                    return;
                }
                Transform torso = root.GetChild(0);
                if (torso != null)
                {
                    torso.tag = "Head";
                    torso.gameObject.AddComponent<collisionDetection>();
                }
            }
            if (bones.childCount < 2)
            {
                return;
            }
            Transform spine1 = bones.GetChild(1);
            if (spine1 != null)
            {
                if (spine1.childCount == 0)
                {
                    return;
                }
                Transform clavicle1 = spine1.GetChild(0);
                if (clavicle1 != null)
                {
                    if (clavicle1.childCount == 0)
                    {
                        return;
                    }

                    Transform upperArm = clavicle1.GetChild(0);
                    if (upperArm != null)
                    {
                        upperArm.tag = "Hand";
                        Left_Hand = upperArm.gameObject;
                        upperArm.gameObject.AddComponent<collisionDetection>();
                    }
                }
                if (spine1.childCount < 2)
                {
                    return;
                }
                Transform clavicle2 = spine1.GetChild(1);
                if (clavicle2 != null)
                {
                    if (clavicle2.childCount == 0)
                    {
                        return;
                    }

                    Transform upperArm = clavicle2.GetChild(0);
                    if (upperArm != null)
                    {
                        upperArm.tag = "Hand";
                        Right_Hand = upperArm.gameObject;
                        upperArm.gameObject.AddComponent<collisionDetection>();
                    }
                }
            }
        }
    }

    public void GetExp(int expNum)
    {
        if (expNum <= 0)
            return;

        //等级比玩家高出一定值时无法获得经验值
        if (transform.name != "Player" && Level - GameManager.Instance.pl.Level >= GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].dayuwanjia)
        {
            // An enemy that is already dayuwanjia or more levels above the player gains nothing.
            return;
        }
        exp += expNum;
        Score += expNum;//添加分数
        GameManager.Instance.zhandouScript.SetPaiHangText(false);

        //开启飘字
        if (transform.name == "Player" && expText != null && expText.Count > 0)
        {
            // Uses the first of the three pooled texts that is invisible or inactive; toggling it
            // off and on re-triggers its enable. If all three are busy, no text shows.
            for (int i = 0; i < expText.Count; i++)
            {
                if (expText[i].color.a == 0 || expText[i].gameObject.activeSelf == false)
                {
                    expText[i].gameObject.SetActive(false);
                    expText[i].gameObject.SetActive(true);
                    expText[i].text = "Exp:" + expNum;
                    break;
                }
            }
        }

        // Walks the levels above the current one. For each affordable level it subtracts that
        // level's cost and levels up; at the first level it cannot afford it updates the player's
        // bar and stops. Example: Level 1, exp 150, costs 100 and 200 for levels 2 and 3. That
        // gives exp 50 and Level 2, then a fill of 0.25.
        for (int i = Level + 1; i <= GameManager.Instance.playerAttrTable.Count; i++)
        {
            if (GameManager.Instance.playerAttrTable.ContainsKey(i))
            {
                if (exp >= GameManager.Instance.playerAttrTable[i].exp)
                {
                    if (transform.name != "Player")
                    {
                        //如果敌人有比玩家高的
                        if (GameManager.Instance.enemyManager.GetMaxLevel() - (GameManager.Instance.pl.Level) >= 1)
                        {
                            //排行榜中比玩家高级的人数达到上限
                            if (GameManager.Instance.enemyManager.GetMaxNumLevel() >= GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].dayuwanjia)
                            {
                                if (Level - GameManager.Instance.pl.Level >= 0)//比玩家等级高就不升级
                                {
                                    // A refusal rolls back this call's exp and Score, but the
                                    // floating text and leaderboard refresh have already run.
                                    exp = exp - expNum;
                                    Score -= expNum;//减去分数
                                    return;
                                }
                                else//自己等级比玩家小
                                {
                                    // A lower enemy is refused when the player's level is already
                                    // full (dengyuwanjia), the player is not level 1, and this
                                    // enemy is at most one level below the player.
                                    if (GameManager.Instance.enemyManager.GetNumLevel(GameManager.Instance.pl.Level) >= GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].dengyuwanjia
                                        && GameManager.Instance.pl.Level != 1 && Level >= (GameManager.Instance.pl.Level - 1))
                                    {
                                        exp = exp - expNum;
                                        Score -= expNum;//减去分数
                                        return;
                                    }
                                }
                            }
                        }
                        else//玩家等级最高
                        {
                            //与玩家同级的人数达到上限时直接return
                            if (GameManager.Instance.enemyManager.GetNumLevel(GameManager.Instance.pl.Level) >= GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].dengyuwanjia
                                && GameManager.Instance.pl.Level != 1)
                            {
                                // When no enemy outranks the player, only the count at the
                                // player's level is capped.
                                exp = exp - expNum;
                                Score -= expNum;//减去分数
                                return;
                            }
                        }
                    }
                    // Any exp left over carries toward the next level in this same loop.
                    exp = exp - GameManager.Instance.playerAttrTable[i].exp;
                    if (Level < GameManager.Instance.playerAttrTable.Count)//如果当前等级小于满级
                    {
                        Shengji();
                    }
                }
                else
                {
                    if (transform.name == "Player")
                    {
                        ExpIcon.fillAmount = (float)exp / GameManager.Instance.playerAttrTable[i].exp;
                    }
                    break;
                }
            }
        }
    }

    public void Shengji()
    {
        // Each level adds 1000 to both current and max HP, which is one more bar segment in SetHP.
        ++Level;//换级
        //升级变大后缩小
        StartFangda_co();
        currentHP += 1000;
        MaxHP += 1000;
        MoveSpeed = GameManager.Instance.playerAttrTable[Level].moveSpeed;
        AttackTimer = GameManager.Instance.playerAttrTable[Level].GongJiJianGe;
        AniScale = GameManager.Instance.playerAttrTable[Level].AniScale;
        // Needs LevelImgIcon, which only LoadHPPanel assigns.
        LevelImgIcon.sprite = GameManager.Instance.LevelImageIcon[Level-1];
        if (transform.name == "Player")
        {
            SoundManager.Instance.PlayAudioSource("Level");
            GameManager.Instance.PlayLevelUP(transform.position);//播放升级动画
            // The player's stats override the table values: 1.2 times the move speed, 0.9 times
            // the attack interval and 1.1 times the animation speed.
            MoveSpeed = GameManager.Instance.playerAttrTable[Level].moveSpeed*1.2f;
            AttackTimer = GameManager.Instance.playerAttrTable[Level].GongJiJianGe*0.9f;
            AniScale = GameManager.Instance.playerAttrTable[Level].AniScale*1.1f;
        }
        SetHP();
    }

    public void StartFangda_co()
    {
        // Stops any running pulse first, so two level-ups in a row don't fight over the scale.
        if (Fangda_co != null)
        {
            StopCoroutine(Fangda_co);
            Fangda_co = null;
        }
        Fangda_co = StartCoroutine(FangdaSuoxiao());
    }

    //先放大再缩小到当前等级的大小
    IEnumerator FangdaSuoxiao()
    {
        // Grows over 30 steps to 1.5 times the level size, then shrinks over 30 steps back down to
        // it. Start 1 with size 1.2 gives a max of 1.8, growth of about 0.027 per step and
        // shrinkage of 0.02 per step. Each wait takes at least one frame.
        float size = transform.localScale.y;
        float maxSize = GameManager.Instance.playerAttrTable[Level].BiandaBeishu * 1.5f;
        float step1 = (maxSize - size) / 30.0f;
        float step2 = (maxSize - GameManager.Instance.playerAttrTable[Level].BiandaBeishu) / 30.0f;
        for (int i = 0; i < 30; i++)
        {
            size += step1;
            Fangda(size);
            yield return new WaitForSeconds(0.01f);
        }
        for (int i = 0; i < 30; i++)
        {
            size -= step2;
            Fangda(size);
            yield return new WaitForSeconds(0.01f);
        }
        Fangda(GameManager.Instance.playerAttrTable[Level].BiandaBeishu);
    }


    //血量显示初始化
    public void LoadHPPanel()
    {
        GameObject obj = Resources.Load<GameObject>("UIPerfab/HPPanel");
        HPPanel = Instantiate(obj);
        HPPanel.transform.Find("Name").GetComponent<Text>().text = PlayerName;
        //根据等级显示血量等级盒子模型个数
        LevelImgIcon = HPPanel.transform.Find("HP").Find("Image").GetComponent<Image>();
        LevelImgIcon.sprite = GameManager.Instance.LevelImageIcon[Level-1];
        GameObject exp = LevelImgIcon.transform.Find("exp").gameObject;
        if (transform.name == "Player")
        {
            exp.SetActive(true);
            ExpIcon = exp.transform.Find("Image").GetComponent<Image>();
            ExpIcon.fillAmount = 0;
        }
        else
        {
            exp.SetActive(false);
        }

        gridGroup = HPPanel.transform.Find("HPManager").GetComponent<GridLayoutGroup>();
        sliders = gridGroup.transform.GetComponentsInChildren<Slider>();
        // One fill Image per child of HPManager, fetched by path, alongside the sliders found in
        // the same group.
        Images = new Image[gridGroup.transform.childCount];

        for (int i = 0; i < gridGroup.transform.childCount; i++)
        {
            Images[i] = gridGroup.transform.GetChild(i).Find("Fill Area").Find("Fill").GetComponent<Image>();
        }
        // The grid gets one column per level plus one.
        gridGroup.constraintCount = Level + 1;
        SetHP();
        HPPanel.transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        if (transform.name == "Player")
        {
            expText = new List<Text>();

            // Pools three floating experience texts under the HP panel for GetExp to reuse.
            for (int i = 0; i < 3; i++)
            {
                GameObject expTextObj = Instantiate(Resources.Load<GameObject>("UIPerfab/EXP"));
                expTextObj.SetActive(false);
                expText.Add(expTextObj.GetComponent<Text>());
                expTextObj.transform.SetParent(HPPanel.transform);
                expTextObj.transform.localScale = Vector3.one;
            }
        }
    }

    public void SetHP(bool ISAttack =  false)
    {
        gridGroup.constraintCount = Level + 1;
        //根据格子数设置背景
        RectTransform rect = gridGroup.GetComponent<RectTransform>();
        // Moves the grid 17 units left for each extra column so it stays centred; for example,
        // Level 1 gives 31 - 34 = -3.
        rect.localPosition = new Vector3(31 - ((Level + 1) * 17), rect.localPosition.y, rect.localPosition.z);

        RectTransform rect2 = LevelImgIcon.transform.parent.GetComponent<RectTransform>();
        rect2.localPosition = new Vector3(33 - ((Level + 1) * 17), rect2.localPosition.y, rect2.localPosition.z);

        // One segment per full 1000 max HP. MaxHP 3500 gives 3 segments; with currentHP 2500,
        // indices 0 and 1 are full and index 2 is empty, since partial fills are left to
        // SetHPSlider.
        int gezhishu = MaxHP / 1000;
        for (int i = 0; i < gezhishu; i++)
        {
            sliders[i].gameObject.SetActive(true);
            if (i <= (currentHP / 1000 - 1))
            {
                Images[i].sprite = GameManager.Instance.xuetiao1;
                sliders[i].value = 1;
            }
            else
            {
                sliders[i].value = 0;
            }
        }

        // Hides the unused segments up to index 5, so the panel has to hold at least six sliders.
        for (int i = gezhishu; i < 6; i++)
        {
            sliders[i].gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 恢复血量
    /// </summary>
    public void SetHPSlider()
    {
        // Each call takes 0.02 off the countdown, so HP regenerates about once every 50 calls.
        HPRecoveryTime -= 0.02f;
        if (HPRecoveryTime < 0)
        {
            if (currentHP < MaxHP)
            {
                currentHP += HPRecoveryRate;
                if (currentHP > MaxHP)
                    currentHP = MaxHP;
                //算出当前血量应该显示的格子数
                int gezhishu = currentHP / 1000;
                if (gezhishu < 0) return;
                for (int i = 0; i < gezhishu; i++)
                {
                    // Length checks keep a count above the segment arrays from going out of range.
                    if (i < Images.Length)
                        Images[i].sprite = GameManager.Instance.xuetiao1;
                    if (i < sliders.Length)
                        sliders[i].value = 1;
                }
                if (gezhishu < MaxHP)
                {
                    if (gezhishu < Images.Length)
                        Images[gezhishu].sprite = GameManager.Instance.xuetiao2;
                    if (gezhishu < sliders.Length)
                        sliders[gezhishu].value = (currentHP % 1000) / 1000.0f;
                }
            }
            HPRecoveryTime = 1.0f;
        }
    }

    private void OnDestroy()
    {
        if (co != null)
        {
            ShoudaoAttackSpeed = 0;
            StopCoroutine(co);
        }
        // The HP panel was instantiated on its own, not as a child, so it has to be destroyed
        // here.
        Destroy(HPPanel);
        Destroy(mat);
    }

    public void Fangda(float num)
    {
        if (ISRight)
        {
            // Sets a uniform scale, with x mirrored when ISRight is false.
            transform.localScale = new Vector3(num, num, num);
        }
        else
        {
            transform.localScale = new Vector3(-num, num, num);
        }
    }

    public void AddHP(int AddHP, float timer,int Cishu=1)
    {
        // Cishu 1 heals at once. A higher count restarts a chain of Cishu heals, one after each
        // timer; for example, (500, 2, 3) heals 500 at 2, 4 and 6 seconds.
        if (Cishu == 1)
        {
            currentHP += AddHP;
            AniManager.instance.StartDaojuTexiao(2, DaoJuType.YICIJIAXUE, AniManager.instance.jiaxue, 0.1f, transform, 1f);
            if (currentHP > MaxHP)
            {
                currentHP = MaxHP;
            }
            SetHP(true);
        }
        else
        {
            if (Hp_co != null)
            {
                StopCoroutine(Hp_co);
                Hp_co = null;
            }
            Hp_co = StartCoroutine(CixuAddHP(AddHP, timer,Cishu));
        }
    }

    IEnumerator CixuAddHP(int AddHP, float timer, int Cishu)
    {
        yield return new WaitForSeconds(timer);
        currentHP += AddHP;
        AniManager.instance.StartDaojuTexiao(2, DaoJuType.YICIJIAXUE, AniManager.instance.jiaxue, 0.1f, transform,timer);
        if (currentHP > MaxHP)
        {
            currentHP = MaxHP;
        }
        SetHP(true);
        --Cishu;
        if (Cishu > 0)
        {
            // Each step schedules the next as a new coroutine and keeps it in Hp_co, so a later
            // AddHP can stop it.
            Hp_co = StartCoroutine(CixuAddHP(AddHP,timer,Cishu));
        }
        
    }

    public void JiaSU(float beishu,float timer)
    {
        // Speed is set from the level's base, not the current value, so boosts don't stack.
        MoveSpeed = GameManager.Instance.playerAttrTable[Level].moveSpeed * beishu;
        if (jiasu_co != null)
        {
            StopCoroutine(jiasu_co);
            jiasu_co = null;
        }
        jiasu_co = StartCoroutine(Jiasu_co(timer,beishu));
    }

    IEnumerator Jiasu_co(float timer,float beishu)
    {
        // A multiplier of 1 or more counts as a speed-up and clears the slow flag; below 1 counts
        // as a slow and clears the speed-up flag.
        if (beishu >= 1)
        {
            co_Manager[DaoJuType.JIAOSHUI] = false;
            co_Manager[DaoJuType.JIASU] = true;
            AniManager.instance.StartDaojuTexiao(2, DaoJuType.JIASU, AniManager.instance.speedup, -1, transform, timer);
        }
        else
        {
            co_Manager[DaoJuType.JIASU] = false;
            co_Manager[DaoJuType.JIAOSHUI] = true;
            AniManager.instance.StartDaojuTexiao(0, DaoJuType.JIAOSHUI, AniManager.instance.slowdown, 0.04f, transform, timer);
        }

        bool ISRun = true;
        // timer only goes to the effect animation; the speed change lasts until both flags read
        // false, checked every 0.1 seconds.
        while (ISRun)
        {
            if (co_Manager[DaoJuType.JIAOSHUI]==false && co_Manager[DaoJuType.JIASU] == false)
            {
                ISRun = false;
            }
            yield return new WaitForSeconds(0.1f);
        }
        MoveSpeed = GameManager.Instance.playerAttrTable[Level].moveSpeed;
        jiasu_co = null;
    }

    public void AddAttack(float beishu,float timer)
    {
        // Multiplies the current damage, so re-triggering stacks: 1000 times 1.5 is 1500, and
        // again is 2250.
        AttackDamage = (int)(AttackDamage * beishu);
        if (AddAttack_co != null)
        {
            StopCoroutine(AddAttack_co);
            AddAttack_co = null;
        }
        AddAttack_co = StartCoroutine(AddAttack_CO(timer));
    }

    IEnumerator AddAttack_CO(float timer)
    {
        co_Manager[DaoJuType.KUANBAO] = true;
        AniManager.instance.StartDaojuTexiao(2, DaoJuType.KUANBAO, AniManager.instance.fire, 0.04f, transform, timer);
        yield return new WaitForSeconds(timer);
        // When the timer ends, damage resets to a fixed 1000, not to its earlier value.
        AttackDamage = 1000;
        AddAttack_co = null;
    }
}
