/*
 * Runs an in-match Unity UI panel and a set of pooled world-space particle effects. Start loads
 * sprites and prefabs and creates one hidden instance per effect pool. It then wires the revive,
 * ranking, clock and kill-count, settlement and kill-banner sections by finding named children.
 * Update redraws the clock, the fill bar and the edge arrows for off-screen enemies every frame.
 * The public Start* methods take a free pooled effect or make a new one, and a coroutine frees it
 * again after a delay. Death passes through a revive countdown or the ad callbacks into the
 * settlement view, where SetPaiHangText ranks everyone and the claim buttons add stars before
 * GameManager ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Expects to sit on a RectTransform that has the children it looks up by name (Left_top,
/// Right_top, Fuhuo, jiesuanjiemian, Image, jiantou0-5 and level0-5) and an AudioSource. If a child
/// is missing, Find returns null and the GetComponent call that follows throws.
/// </summary>
public class zhandouPanel : MonoBehaviour {

    /// <summary>
    /// Digit sprites num0 to num9, indexed by digit value. The clock and the kill counter both use
    /// them.
    /// </summary>
    List<Sprite> numImages;
    Image fen;
    Image shimiao;
    Image gemiao;
    Transform jisha;
    /// <summary>
    /// These three digits are recomputed every frame in SetTimeImage.
    /// </summary>
    int fennum;   //h分
    int shimiaonum;  //h十秒
    int gemiaonum;  //h个秒

    /// <summary>
    /// Combo box. ShowLianJiPanel shows it and HideLianjiPanel hides it again.
    /// </summary>
    GameObject lianjiBg;
    Image lianji_shiwei;
    Image lianji_gewei;
    /// <summary>
    /// Combo digit sprites, indexed by digit value 0 to 9.
    /// </summary>
    List<Sprite> lianjiSprite;

    /// <summary>
    /// Score per ranking key. The keys are each enemy key from EnemyDic plus the literal key
    /// "Player" for the local player. InitPaiHangBang fills it and SetPaiHangText refreshes it.
    /// </summary>
    public Dictionary<string, int> SorcePaihang;
    List<Text> NameText;    //p排行榜名字
    List<Text> sorceText;   //p排行榜分数
    /// <summary>
    /// Ranking keys in display order, rebuilt from scratch on every SetPaiHangText call.
    /// </summary>
    List<string> sortstr;   //德i字典排序 String序列
    Text selfpaimin;   //我的排名
    Text selfName;    //p排行榜名字
    Text selfSorce;    //p排行榜分数

    GameObject fuhuoObj;      //复活界面
    Image daojishiImage;
    /// <summary>
    /// Seconds left on the revive countdown, counted down from 3 in Daojishu.
    /// </summary>
    float daojishinum;
    Button FuhuoBtn;
    /// <summary>
    /// Countdown sprites daojishi0 to daojishi9, indexed by whole seconds left plus one.
    /// </summary>
    List<Sprite> daojishiIcon;

    /// <summary>
    /// The running revive countdown. It is kept so StartFuHuo and CallFuHuoFail can stop it before
    /// it opens the settlement view itself.
    /// </summary>
    Coroutine co;
    /// <summary>
    /// The running hide timer for the combo box. Each ShowLianJiPanel call replaces it, so the box
    /// stays up for the full time after the latest combo.
    /// </summary>
    Coroutine Lianji_co;
    //结算界面
    GameObject jiesuanjiemianObj;   //结算界面对象
    //第一个界面
    Image paimingImage;
    /// <summary>
    /// Grid panel that lists every player's rank and reward. Btn_co shows it only when the game is
    /// over.
    /// </summary>
    GameObject EndGameObjPanel;
    /// <summary>
    /// Settlement background, turned on by SetDieJiesuanjiemian.
    /// </summary>
    GameObject bg;
    /// <summary>
    /// Bounds for the random play time before a fruit burst pauses. Random.Range with floats can
    /// pick any value from 0.2 to 0.4.
    /// </summary>
    float liziPausetimer_UP = 0.4f;   //力气暂停之上保留时间
    float liziPausetimer_Down = 0.2f;   //力气暂停之下保留时间

    /// <summary>
    /// Parallel lists with one entry per row of the settlement grid. The same index in each list
    /// refers to the same row.
    /// </summary>
    List<Image> Allduanwei;      //所有玩家的段位图标
    List<Text> AllName;           //所有玩家的名字
    List<Text> Allxingxing;       //所有玩家的星星数量


    Button lingquBtn;           //领取奖励按钮
    Button lingquBtn3;           //领取奖励X3按钮
    Button fenxiangBtn;          //分享奖励按钮
    Text Getxingxing;       //获得星星的数量
    Image duanweiIcon;        //段位图标
    Image duanweiTextImage;   //“新人”文字图
    Image duanweiNum;   //“段位数字”
    Text dangqianxingxing;  //当前星星数量
    /// <summary>
    /// Up to three digit images of the kill counter, placed by Setjisha.
    /// </summary>
    RectTransform child1;
    RectTransform child2;
    RectTransform child3;
    //第二个界面
    Image LevelIcon;  //右边扇形图标
    Image Bigduanwei;   //文字图片
    Image Smallduanwei;  //数字图片
    List<Image> starsIcon;  //星星数组
    /// <summary>
    /// Fill image whose fillAmount is the player's currentLiqi divided by LiqiMax.
    /// </summary>
    Image xuli;

    //_局结算界面
    Transform Center;  //玩家结算界面
    GameObject jishaParent;            //击杀父物体
    Text HandText;              //击杀武器
    Text HeadText;             //这是+玩家名/怪物名
    Coroutine jisha_co;         //击杀动画协程
    /// <summary>
    /// Pending kill banners. The head entry is the one on screen, and it stays queued until its
    /// animation ends.
    /// </summary>
    Queue<JIShaClass> queuejisha;   //队列
    /// <summary>
    /// Keys of dead NPCs that SetPaiHangText takes out of sortstr, kept in ranked order so the
    /// game-over pass can place them again.
    /// </summary>
    private List<string> dieStr = new List<string>();

    // 箭头指示和红线连接
    List<RectTransform> JiantouRectList;
    List<Image> JiantouImages;
    /// <summary>
    /// Arrow sprites for enemy levels 1 to 5, indexed by Level - 1.
    /// </summary>
    List<Sprite> jiantousprite;

    List<RectTransform> LevelIcons;
    List<Image> LevelImages;
    /// <summary>
    /// Level icon sprites for enemy levels 1 to 5, indexed by Level - 1.
    /// </summary>
    List<Sprite> Levelsprite;

    GameObject DunPai_SuiPian;
    GameObject DunPai_SuiPian1;
    GameObject DunPai_SuiPian2;
    GameObject DunPai_SuiPian3;
    GameObject Zhadanbaozha;  //炸弹爆炸
    /// <summary>
    /// Each effect pool maps an instance to a flag: true means free, false means playing. Start
    /// seeds every pool with one free, inactive instance, and more are added when every instance is
    /// busy.
    /// </summary>
    Dictionary<ParticleSystem, bool> liziDic;  //粒子 + 对象池 盾牌
    Dictionary<ParticleSystem, bool> liziDic1;
    Dictionary<ParticleSystem, bool> liziDic2;
    Dictionary<ParticleSystem, bool> liziDic3;
    Dictionary<ParticleSystem, bool> ZhadanbaozhaDic;

    GameObject apple;  //苹果爆炸
    GameObject cherry;  //樱桃爆炸
    GameObject orange;  //橙子爆炸
    GameObject Watermelon;  //西瓜爆炸
    GameObject durian;  //榴莲爆炸

    GameObject zhu;  //竹子爆炸
    GameObject pingzi;  //瓶子爆炸

    Dictionary<ParticleSystem, bool> apple_BapZha;  //苹果爆炸

    Dictionary<ParticleSystem, bool> cherry_BapZha;  //樱桃爆炸
    Dictionary<ParticleSystem, bool> orange_BapZha;  //橙子爆炸
    Dictionary<ParticleSystem, bool> Watermelon_BapZha;  //西瓜爆炸
    Dictionary<ParticleSystem, bool> durian_BapZha;  //榴莲爆炸
    Dictionary<ParticleSystem, bool> PingZi_BaoZha;     //瓶子爆炸
    Dictionary<ParticleSystem, bool> Zhu_BaoZha;        //竹子爆炸

    GameObject JingYanTuoWei;        //经验飘来的特效
    Dictionary<ParticleSystem, bool> JingYanTuoWei_Dic;

    GameObject JingYan_Shouji;        //经验收集的特效
    Dictionary<ParticleSystem, bool> JingYan_Shouji_Dic;

    GameObject TongYong;        //通用的命中特效
    Dictionary<ParticleSystem, bool> TongYong_BaoDian;


    GameObject shaohuo;        //火丛林火点的们中特效
    Dictionary<ParticleSystem, bool> shaohuo_BaoDian;

    /// <summary>
    /// Half-extent used by the off-screen test in SetJiantouPos. Start sets it to 7.5.
    /// </summary>
    float camSize;
    /// <summary>
    /// Half of this panel's width and height in its local units. Arrows are placed against these
    /// edges.
    /// </summary>
    float PanelWidth;
    float PanelHeight;
    /// <summary>
    /// Half of the panel's diagonal, computed from the half width and half height.
    /// </summary>
    float r;
    Transform zhuanquanquan;
    /// <summary>
    /// Designed local position of the kill banner. HideJiShaParent resets the banner to it before
    /// each slide-in.
    /// </summary>
    Vector3 ImagePos;
    /// <summary>
    /// Star images that StartStarAni animates from the reward area to targetPos.
    /// </summary>
    List<RectTransform> StarLists;
    /// <summary>
    /// Point that the reward stars fly to in StartStarAni.
    /// </summary>
    RectTransform targetPos;
    Transform xingxingParent;
    /// <summary>
    /// Shown by Btn_co only when the game is over, not after a failed revive.
    /// </summary>
    GameObject JieSuan_JieMian;
    /// <summary>
    /// Stars added by the last successful claim. StartStarAni counts up from the new total minus
    /// this value.
    /// </summary>
    int AddXingxing;


    /// <summary>
    /// The pools and lists are built before the Init calls. The order of those calls matters:
    /// InitPaiHangBang must fill the ranking lists before SetPaiHangText runs, and Update relies on
    /// everything being set up.
    /// </summary>
    void Start() {
        queuejisha = new Queue<JIShaClass>();
        liziDic = new Dictionary<ParticleSystem, bool>();
        liziDic1 = new Dictionary<ParticleSystem, bool>();
        liziDic2 = new Dictionary<ParticleSystem, bool>();
        liziDic3 = new Dictionary<ParticleSystem, bool>();
        ZhadanbaozhaDic = new Dictionary<ParticleSystem, bool>();

        apple_BapZha = new Dictionary<ParticleSystem, bool>();
        cherry_BapZha = new Dictionary<ParticleSystem, bool>();
        orange_BapZha = new Dictionary<ParticleSystem, bool>();
        Watermelon_BapZha = new Dictionary<ParticleSystem, bool>();
        durian_BapZha = new Dictionary<ParticleSystem, bool>();

        Zhu_BaoZha = new Dictionary<ParticleSystem, bool>();
        PingZi_BaoZha = new Dictionary<ParticleSystem, bool>();

        JiantouRectList = new List<RectTransform>();
        JiantouImages = new List<Image>();
        jiantousprite = new List<Sprite>();

        // Five sprites each, named 1s to 5s for arrows and 1 to 5 for level icons. SetJiantouPos
        // indexes them by Level - 1, so enemy levels are expected to fall in 1 to 5.
        for (int i = 1; i < 6; i++)
        {
            jiantousprite.Add(Resources.Load<Sprite>("UIImage/quanquanzhixiang/" + i + "s"));
        }
        LevelIcons = new List<RectTransform>();
        LevelImages = new List<Image>();
        Levelsprite = new List<Sprite>();
        for (int i = 1; i < 6; i++)
        {
            Levelsprite.Add(Resources.Load<Sprite>("UIImage/quanquanzhixiang/" + i));
        }

        TongYong_BaoDian = new Dictionary<ParticleSystem, bool>();

        JingYanTuoWei_Dic = new Dictionary<ParticleSystem, bool>();
        JingYan_Shouji_Dic = new Dictionary<ParticleSystem, bool>();

        // 箭头和连线 
        camSize = 7.5f;
        // Half extents, used as the distance from the centre to each edge when arrows are placed.
        PanelWidth = transform.GetComponent<RectTransform>().rect.width / 2;
        PanelHeight = transform.GetComponent<RectTransform>().rect.height / 2;
        r = Mathf.Sqrt(PanelWidth * PanelWidth + PanelHeight * PanelHeight);
        // Six arrow and level pairs, jiantou0-5 and level0-5. All start hidden, and SetJiantouPos
        // shows at most this many.
        for (int i = 0; i <= 5; i++)
        {
            JiantouRectList.Add(transform.Find("jiantou" + i).GetComponent<RectTransform>());
            JiantouImages.Add(JiantouRectList[i].GetComponent<Image>());
            LevelIcons.Add(transform.Find("level" + i).GetComponent<RectTransform>());
            LevelImages.Add(LevelIcons[i].GetComponent<Image>());
            LevelIcons[i].gameObject.SetActive(false);
            JiantouRectList[i].gameObject.SetActive(false);
        }

        // Each block below loads a prefab, instantiates one copy with no parent, hides it and
        // registers it as free in its pool. The copies are not under this panel, so OnDestroy has
        // to destroy them explicitly.
        DunPai_SuiPian = Resources.Load<GameObject>("DunPai_SuiPian");
        ParticleSystem ps = Instantiate(DunPai_SuiPian).GetComponent<ParticleSystem>();
        ps.gameObject.SetActive(false);
        liziDic.Add(ps, true);

        DunPai_SuiPian1 = Resources.Load<GameObject>("DunPai_SuiPian1");
        ParticleSystem ps1 = Instantiate(DunPai_SuiPian1).GetComponent<ParticleSystem>();
        ps1.gameObject.SetActive(false);
        liziDic1.Add(ps1, true);

        DunPai_SuiPian2 = Resources.Load<GameObject>("DunPai_SuiPian2");
        ParticleSystem ps2 = Instantiate(DunPai_SuiPian2).GetComponent<ParticleSystem>();
        ps2.gameObject.SetActive(false);
        liziDic2.Add(ps2, true);

        DunPai_SuiPian3 = Resources.Load<GameObject>("DunPai_SuiPian3");
        ParticleSystem ps3 = Instantiate(DunPai_SuiPian3).GetComponent<ParticleSystem>();
        ps3.gameObject.SetActive(false);
        liziDic3.Add(ps3, true);

        Zhadanbaozha = Resources.Load<GameObject>("ZhaDan_BaoZha");
        ParticleSystem ZhadaPs = Instantiate(Zhadanbaozha).GetComponent<ParticleSystem>();
        ZhadaPs.gameObject.SetActive(false);
        ZhadanbaozhaDic.Add(ZhadaPs, true);
        // 通用爆发特效
        TongYong = Resources.Load<GameObject>("TongYong_BaoDian");
        ParticleSystem Tongyong_ps = Instantiate(TongYong).GetComponent<ParticleSystem>();
        Tongyong_ps.gameObject.SetActive(false);
        TongYong_BaoDian.Add(Tongyong_ps, true);


        // 瓶子爆炸
        pingzi = Resources.Load<GameObject>("PingZi_BaoZha");
        ParticleSystem Pingzi_ps = Instantiate(pingzi).GetComponent<ParticleSystem>();
        Pingzi_ps.gameObject.SetActive(false);
        PingZi_BaoZha.Add(Pingzi_ps, true);
        // 竹子爆炸
        zhu = Resources.Load<GameObject>("Zhu_BaoZha");
        ParticleSystem zhu_Ps = Instantiate(zhu).GetComponent<ParticleSystem>();
        zhu_Ps.gameObject.SetActive(false);
        Zhu_BaoZha.Add(zhu_Ps, true);

        apple = Resources.Load<GameObject>("Furit/apple_BapZha");
        ParticleSystem apple_Ps = Instantiate(apple).GetComponent<ParticleSystem>();
        apple_Ps.gameObject.SetActive(false);
        apple_BapZha.Add(apple_Ps, true);

        orange = Resources.Load<GameObject>("Furit/orange_BapZha");
        ParticleSystem orange_Ps = Instantiate(orange).GetComponent<ParticleSystem>();
        orange_Ps.gameObject.SetActive(false);
        orange_BapZha.Add(orange_Ps, true);

        cherry = Resources.Load<GameObject>("Furit/cherry_BapZha");
        ParticleSystem cherry_Ps = Instantiate(cherry).GetComponent<ParticleSystem>();
        cherry_Ps.gameObject.SetActive(false);
        cherry_BapZha.Add(cherry_Ps, true);

        Watermelon = Resources.Load<GameObject>("Furit/Watermelon_BapZha");
        ParticleSystem Watermelon_Ps = Instantiate(Watermelon).GetComponent<ParticleSystem>();
        Watermelon_Ps.gameObject.SetActive(false);
        Watermelon_BapZha.Add(Watermelon_Ps, true);

        durian = Resources.Load<GameObject>("Furit/durian_BapZha");
        ParticleSystem durian_Ps = Instantiate(durian).GetComponent<ParticleSystem>();
        durian_Ps.gameObject.SetActive(false);
        durian_BapZha.Add(durian_Ps, true);


        JingYanTuoWei = Resources.Load<GameObject>("JingYanTuoWei");
        ParticleSystem JingYanTuoWei_Ps = Instantiate(JingYanTuoWei).GetComponent<ParticleSystem>();
        JingYanTuoWei_Ps.gameObject.SetActive(false);
        JingYanTuoWei_Dic.Add(JingYanTuoWei_Ps, true);

        JingYan_Shouji = Resources.Load<GameObject>("JingYan_Shouji");
        ParticleSystem JingYan_Shouji_Ps = Instantiate(JingYan_Shouji).GetComponent<ParticleSystem>();
        JingYan_Shouji_Ps.gameObject.SetActive(false);
        JingYan_Shouji_Dic.Add(JingYan_Shouji_Ps, true);

        shaohuo_BaoDian = new Dictionary<ParticleSystem, bool>();
        shaohuo = Resources.Load<GameObject>("ShaoHuo");
        ParticleSystem shaohuo_ps = Instantiate(shaohuo).GetComponent<ParticleSystem>();
        shaohuo_ps.gameObject.SetActive(false);
        shaohuo_BaoDian.Add(shaohuo_ps, true);

        InitFuhuo();
        InitPaiHangBang();
        SetPaiHangText();
        InitTimeOrJiSha();
        InitJieSuanJiemian();
        InitJiShaParent();

        // Volume is 1 when GameManager's IsCloseSound flag is true and 0 otherwise.
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        if (GameManager.Instance.IsCloseSound)
        {
            audioSource.volume = 1;
        }
        else
        {
            audioSource.volume = 0;
        }
    }

    /// <summary>
    /// 开始盾牌碎了的粒子效果
    /// </summary>
    /// <param name="pos">产生特效的位置</param>
    public void StartLizi(Vector3 pos)
    {
        // Picks a free instance; if several are free, the last one the dictionary yields wins. If
        // none is free, a new instance is created and added as busy, so overlapping calls each get
        // their own copy.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in liziDic.Keys)
        {
            if (liziDic[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(DunPai_SuiPian).GetComponent<ParticleSystem>();
            liziDic.Add(ps, false);
        }
        StartCoroutine(StartPlayLizi(ps, pos));
    }

    IEnumerator StartPlayLizi(ParticleSystem ps, Vector3 pos)
    {
        // The instance is marked busy before anything else, so another call in the same frame
        // cannot pick it. After 5 seconds it is hidden and returned to the pool.
        liziDic[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(5f);
        liziDic[ps] = true;
        ps.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始盾牌碎了的粒子效果
    /// </summary>
    /// <param name="pos">产生特效的位置</param>
    public void StartLizi1(Vector3 pos)
    {
        // Same pooling as StartLizi, over liziDic1 and its own prefab.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in liziDic1.Keys)
        {
            if (liziDic1[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(DunPai_SuiPian1).GetComponent<ParticleSystem>();
            liziDic1.Add(ps, false);
        }
        StartCoroutine(StartPlayLizi1(ps, pos));
    }

    IEnumerator StartPlayLizi1(ParticleSystem ps, Vector3 pos)
    {
        liziDic1[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(5f);
        liziDic1[ps] = true;
        ps.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始盾牌碎了的粒子效果
    /// </summary>
    /// <param name="pos">产生特效的位置</param>
    public void StartLizi2(Vector3 pos)
    {
        // Same pooling as StartLizi, over liziDic2 and its own prefab.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in liziDic2.Keys)
        {
            if (liziDic2[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(DunPai_SuiPian2).GetComponent<ParticleSystem>();
            liziDic2.Add(ps, false);
        }
        StartCoroutine(StartPlayLizi2(ps, pos));
    }

    IEnumerator StartPlayLizi2(ParticleSystem ps, Vector3 pos)
    {
        liziDic2[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(5f);
        liziDic2[ps] = true;
        ps.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始盾牌碎了的粒子效果
    /// </summary>
    /// <param name="pos">产生特效的位置</param>
    public void StartLizi3(Vector3 pos)
    {
        // Same pooling as StartLizi, over liziDic3 and its own prefab.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in liziDic3.Keys)
        {
            if (liziDic3[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(DunPai_SuiPian3).GetComponent<ParticleSystem>();
            liziDic3.Add(ps, false);
        }
        StartCoroutine(StartPlayLizi3(ps, pos));
    }

    IEnumerator StartPlayLizi3(ParticleSystem ps, Vector3 pos)
    {
        liziDic3[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(5f);
        liziDic3[ps] = true;
        ps.gameObject.SetActive(false);
    }

    
    // 开始炸弹爆炸
    public void StartBoom(Vector3 pos)
    {
        // Same pooling over ZhadanbaozhaDic. An instance is freed 5 seconds after it starts.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in ZhadanbaozhaDic.Keys)
        {
            if (ZhadanbaozhaDic[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(Zhadanbaozha).GetComponent<ParticleSystem>();
            ZhadanbaozhaDic.Add(ps, false);
        }
        StartCoroutine(StartPlayBoom(ps, pos));
    }

    IEnumerator StartPlayBoom(ParticleSystem ps, Vector3 pos)
    {
        ZhadanbaozhaDic[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(5f);
        ZhadanbaozhaDic[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始竹子爆炸
    public void StartZhuBoom(Vector3 pos)
    {
        // Same pooling over Zhu_BaoZha.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in Zhu_BaoZha.Keys)
        {
            if (Zhu_BaoZha[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(zhu).GetComponent<ParticleSystem>();
            Zhu_BaoZha.Add(ps, false);
        }
        StartCoroutine(StartPlayZhuBoom(ps, pos));
    }

    IEnumerator StartPlayZhuBoom(ParticleSystem ps, Vector3 pos)
    {
        Zhu_BaoZha[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        // Bamboo bursts are freed after 3 seconds instead of 5.
        yield return new WaitForSeconds(3f);
        Zhu_BaoZha[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始通用爆炸(1、收集星星飘过去 2、死亡聚集变身、切换羽毛武器  、收集大星星(五角星、樱桃))
    public void StartTongyong(Vector3 pos, float beishu = 1f)
    {
        // Same pooling. beishu is the uniform scale applied to whichever instance is chosen.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in TongYong_BaoDian.Keys)
        {
            if (TongYong_BaoDian[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(TongYong).GetComponent<ParticleSystem>();
            TongYong_BaoDian.Add(ps, false);
        }
        StartCoroutine(StartPlayTongyong(ps, pos, beishu));
    }

    IEnumerator StartPlayTongyong(ParticleSystem ps, Vector3 pos, float beishu = 1f)
    {
        TongYong_BaoDian[ps] = false;
        ps.gameObject.SetActive(true);
        // Scale is set on every use because a pooled instance keeps the scale its previous caller
        // gave it.
        ps.transform.localScale = new Vector3(beishu, beishu, beishu);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(2f);
        TongYong_BaoDian[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始火丛林火点爆炸
    public void Startshaohuo(Vector3 pos, float beishu = 1f)
    {
        // Same pooling and scaling as StartTongyong, over shaohuo_BaoDian. An instance is freed
        // after 2 seconds.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in shaohuo_BaoDian.Keys)
        {
            if (shaohuo_BaoDian[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(shaohuo).GetComponent<ParticleSystem>();
            shaohuo_BaoDian.Add(ps, false);
        }
        StartCoroutine(StartPlayshaohuo(ps, pos, beishu));
    }

    IEnumerator StartPlayshaohuo(ParticleSystem ps, Vector3 pos, float beishu = 1f)
    {
        shaohuo_BaoDian[ps] = false;
        ps.gameObject.SetActive(true);
        ps.transform.localScale = new Vector3(beishu, beishu, beishu);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(2f);
        shaohuo_BaoDian[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始苹果爆炸
    public void StartApple(Vector3 pos)
    {
        // Same pooling over apple_BapZha.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in apple_BapZha.Keys)
        {
            if (apple_BapZha[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(apple).GetComponent<ParticleSystem>();
            apple_BapZha.Add(ps, false);
        }
        StartCoroutine(StartPlayApple(ps, pos));
    }

    IEnumerator StartPlayApple(ParticleSystem ps, Vector3 pos)
    {
        apple_BapZha[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        // Plays for a random 0.2 to 0.4 seconds, then freezes the particles in place for 2 seconds
        // before the instance is hidden and freed.
        yield return new WaitForSeconds(UnityEngine.Random.Range(liziPausetimer_Down, liziPausetimer_UP));
        ps.Pause();
        yield return new WaitForSeconds(2f);
        ps.Play();
        apple_BapZha[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始樱桃爆炸
    public void Startcherry(Vector3 pos)
    {
        // Same pooling and pause timing as StartApple, over cherry_BapZha.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in cherry_BapZha.Keys)
        {
            if (cherry_BapZha[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(cherry).GetComponent<ParticleSystem>();
            cherry_BapZha.Add(ps, false);
        }
        StartCoroutine(StartPlaycherry(ps, pos));
    }

    IEnumerator StartPlaycherry(ParticleSystem ps, Vector3 pos)
    {
        cherry_BapZha[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(UnityEngine.Random.Range(liziPausetimer_Down, liziPausetimer_UP));
        ps.Pause();
        yield return new WaitForSeconds(2f);
        cherry_BapZha[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始橙子爆炸
    public void Startorange(Vector3 pos)
    {
        // Same pooling and pause timing as StartApple, over orange_BapZha.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in orange_BapZha.Keys)
        {
            if (orange_BapZha[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(orange).GetComponent<ParticleSystem>();
            orange_BapZha.Add(ps, false);
        }
        StartCoroutine(StartPlayorange(ps, pos));
    }

    IEnumerator StartPlayorange(ParticleSystem ps, Vector3 pos)
    {
        orange_BapZha[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(UnityEngine.Random.Range(liziPausetimer_Down, liziPausetimer_UP));
        ps.Pause();
        yield return new WaitForSeconds(2f);
        orange_BapZha[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始Watermelon爆炸
    public void StartWatermelon(Vector3 pos)
    {
        // Same pooling and pause timing as StartApple, over Watermelon_BapZha.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in Watermelon_BapZha.Keys)
        {
            if (Watermelon_BapZha[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(Watermelon).GetComponent<ParticleSystem>();
            Watermelon_BapZha.Add(ps, false);
        }
        StartCoroutine(StartPlayWatermelon(ps, pos));
    }

    IEnumerator StartPlayWatermelon(ParticleSystem ps, Vector3 pos)
    {
        Watermelon_BapZha[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(UnityEngine.Random.Range(liziPausetimer_Down, liziPausetimer_UP));
        ps.Pause();
        yield return new WaitForSeconds(2f);
        Watermelon_BapZha[ps] = true;
        ps.gameObject.SetActive(false);
    }

    // 开始榴莲爆炸
    public void Startdurian(Vector3 pos)
    {
        // Same pooling and pause timing as StartApple, over durian_BapZha.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in durian_BapZha.Keys)
        {
            if (durian_BapZha[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(durian).GetComponent<ParticleSystem>();
            durian_BapZha.Add(ps, false);
        }
        StartCoroutine(StartPlaydurian(ps, pos));
    }

    IEnumerator StartPlaydurian(ParticleSystem ps, Vector3 pos)
    {
        durian_BapZha[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        yield return new WaitForSeconds(UnityEngine.Random.Range(liziPausetimer_Down, liziPausetimer_UP));
        ps.Pause();
        yield return new WaitForSeconds(2f);
        durian_BapZha[ps] = true;
        ps.gameObject.SetActive(false);
    }


    // 开始瓶子爆炸
    public void StartPingzi(Vector3 pos)
    {
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in PingZi_BaoZha.Keys)
        {
            if (PingZi_BaoZha[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(pingzi).GetComponent<ParticleSystem>();
            PingZi_BaoZha.Add(ps, false);
        }
        StartCoroutine(StartPlayPingzi(ps, pos));
    }

    IEnumerator StartPlayPingzi(ParticleSystem ps, Vector3 pos)
    {
        PingZi_BaoZha[ps] = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        ps.transform.position = pos;
        // Bottle bursts are freed after 2 seconds, with no pause.
        yield return new WaitForSeconds(2f);
        PingZi_BaoZha[ps] = true;
        ps.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始播放经验脱离特效
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="sup"></param>
    /// <param name="exp"></param>
    public void StartGetExp(Vector3 pos, Superman sup, int exp)
    {
        // Same pooling as the bursts. The coroutine also hands the experience to sup when the
        // effect reaches the player.
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in JingYanTuoWei_Dic.Keys)
        {
            if (JingYanTuoWei_Dic[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(JingYanTuoWei).GetComponent<ParticleSystem>();
            JingYanTuoWei_Dic.Add(ps, false);
        }
        StartCoroutine(StartPlayGetExp(ps, pos, sup, exp));
    }

    IEnumerator StartPlayGetExp(ParticleSystem ps, Vector3 pos, Superman sup, int exp)
    {
        JingYanTuoWei_Dic[ps] = false;
        ps.gameObject.SetActive(true);
        ps.transform.position = pos;


        // Keeps the effect at the pickup point for half a second before it starts to fly.
        yield return new WaitForSeconds(0.5f);
        bool IsContinue = true;
        // The wait between steps starts at 0.1 and drops by 0.05 each step. The first wait is 0.05
        // s and the second is 0. After that a non-positive wait resumes on the next frame, so the
        // effect moves every frame.
        float timer = 0.1f;
        while (IsContinue)
        {
            // Moves at most 10 units per second toward the player's current position, so it
            // follows a player who is moving. The loop ends once the effect is within 0.01 units.
            ps.transform.position = Vector3.MoveTowards(ps.transform.position, GameManager.Instance.pl.transform.position, 10 * Time.deltaTime);
            if (Vector3.Distance(ps.transform.position, GameManager.Instance.pl.transform.position) < 0.01f)
            {
                IsContinue = false;
            }

            timer -= 0.05f;
            yield return new WaitForSeconds(timer);
        }
        // Experience is granted only on arrival, followed by the collect burst on the player.
        sup.GetExp(exp);
        StartShouji();
        JingYanTuoWei_Dic[ps] = true;
        ps.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始播放经验收集特效
    /// </summary>
    public void StartShouji()
    {
        ParticleSystem ps = null;
        foreach (ParticleSystem particle in JingYan_Shouji_Dic.Keys)
        {
            if (JingYan_Shouji_Dic[particle])
            {
                ps = particle;
            }
        }
        if (ps == null)
        {
            ps = Instantiate(JingYan_Shouji).GetComponent<ParticleSystem>();
            JingYan_Shouji_Dic.Add(ps, false);
        }
        StartCoroutine(StartPlayShouji(ps));
    }

    /// <summary>
    /// 播放经验收集特效
    /// </summary>
    /// <returns></returns>
    IEnumerator StartPlayShouji(ParticleSystem ps)
    {
        JingYan_Shouji_Dic[ps] = false;
        ps.gameObject.SetActive(true);
        // The collect burst is sized to 1.2 times the player's vertical scale at the moment it
        // starts.
        float temp = GameManager.Instance.pl.transform.localScale.y * 1.2f;
        ps.transform.localScale = new Vector3(temp, temp, temp);
        ps.Play();

        // Follows the player through 100 waits of 0.01 s. Each wait lasts at least one frame, so
        // the burst runs for roughly a second, or longer at low frame rates.
        for (int i = 0; i < 100; i++)
        {
            // If the player object is gone, the burst stays where it last was until the loop ends.
            if (GameManager.Instance.pl != null)
            {
                ps.transform.position = GameManager.Instance.pl.transform.position;
            }
            yield return new WaitForSeconds(0.01f);
        }
        JingYan_Shouji_Dic[ps] = true;
        ps.gameObject.SetActive(false);
    }


    private void InitJiShaParent()
    {
        // Saves the banner's designed position before it is hidden, so later slides can start from
        // it.
        jishaParent = transform.Find("Image").gameObject;
        ImagePos = jishaParent.transform.localPosition;

        HandText = jishaParent.transform.Find("hand").Find("Text").GetComponent<Text>();
        HeadText = jishaParent.transform.Find("head").Find("Text").GetComponent<Text>();

        jishaParent.SetActive(false);
    }

    private void InitTimeOrJiSha()
    {
        // The digit sprites must be loaded before the Setjisha call below, which reads them.
        numImages = new List<Sprite>();
        for (int i = 0; i < 10; i++)
        {
            numImages.Add(Resources.Load<Sprite>("UIImage/num" + i));
        }

        Transform Left_top = transform.Find("Left_top");

        Transform time = Left_top.Find("time");
        xuli = Left_top.Find("bg").Find("Fill").GetComponent<Image>();
        // Starting fill fraction. Update refreshes it every frame from the same two values.
        xuli.fillAmount = GameManager.Instance.pl.currentLiqi / GameManager.Instance.pl.LiqiMax;
        fen = time.Find("fen").GetComponent<Image>();
        shimiao = time.Find("shimiao").GetComponent<Image>();
        gemiao = time.Find("gemiao").GetComponent<Image>();

        jisha = Left_top.Find("jisha");
        child1 = jisha.GetChild(0).GetComponent<RectTransform>();
        child2 = jisha.GetChild(1).GetComponent<RectTransform>();
        child3 = jisha.GetChild(2).GetComponent<RectTransform>();

        // Setjisha uses numImages and child1 to child3, so it has to run after they are assigned.
        Setjisha(GameManager.Instance.pl.KillMaxSuperman);
        lianjiBg = Left_top.Find("lianjiBg").gameObject;
        lianji_shiwei = lianjiBg.transform.Find("shiwei").GetComponent<Image>();
        lianji_gewei = lianjiBg.transform.Find("gewei").GetComponent<Image>();
        lianjiBg.gameObject.SetActive(false);

        lianjiSprite = new List<Sprite>();
        for (int i = 0; i < 10; i++)
        {
            // Combo digit sprites come from ten consecutively numbered assets and are indexed 0 to
            // 9 by digit.
            lianjiSprite.Add(Resources.Load<Sprite>("UIImage/4.25-" + (32 + i)));
        }
    }

    /// <summary>
    /// 设置_IcE在左上角的图片
    /// </summary>
    /// <param name="index"></param>
    public void Setjisha(int index)
    {
        // Shows a number of one, two or three digits centred around x = 0. 7 shows one digit at 0.
        // 42 shows 4 at -7.5 and 2 at 7.5. 357 shows 3, 5 and 7 at -15, 0 and 15. Values below 0
        // or from 1000 up match no branch and leave the display unchanged.
        if (index >= 0 && index < 10)
        {
            child1.GetComponent<Image>().sprite = numImages[index];
            child1.localPosition = new Vector3(0, 0.3f, 0);
            child2.gameObject.SetActive(false);
            child3.gameObject.SetActive(false);
        }
        else if (index >= 10 && index < 100)
        {
            child1.GetComponent<Image>().sprite = numImages[index / 10];
            child1.localPosition = new Vector3(-7.5f, 0.3f, 0);
            child2.gameObject.SetActive(true);
            child2.GetComponent<Image>().sprite = numImages[index % 10];
            child2.localPosition = new Vector3(7.5f, 0.3f, 0);
            child3.gameObject.SetActive(false);
        }
        else if (index >= 100 && index < 1000)
        {
            child1.GetComponent<Image>().sprite = numImages[index / 100];
            child1.localPosition = new Vector3(-15, 0.3f, 0);
            child2.gameObject.SetActive(true);
            child2.GetComponent<Image>().sprite = numImages[(index % 100) / 10];
            child2.localPosition = new Vector3(0, 0.3f, 0);
            child3.gameObject.SetActive(true);
            child3.GetComponent<Image>().sprite = numImages[index % 10];
            child3.localPosition = new Vector3(15, 0.3f, 0);
        }
    }

    /// <summary>
    /// p更新时间 p游戏结束的那一秒
    /// </summary>
    private void SetTimeImage()
    {
        // Truncates GameManager.GameTimer to whole seconds and splits it into digits: 125 gives
        // minutes 2, tens 0 and units 5, shown as 2:05. A negative value leaves the last digits
        // shown.
        int index = (int)GameManager.GameTimer;
        if (index < 0)
        {
            return;
        }
        fennum = index / 60;
        shimiaonum = (index % 60) / 10;
        gemiaonum = index % 10;

        // Each digit indexes numImages directly, so the minutes use a single sprite.
        fen.sprite = numImages[fennum];
        shimiao.sprite = numImages[shimiaonum];
        gemiao.sprite = numImages[gemiaonum];
    }

    /// <summary>
    /// 显示击杀面板，不用时，对数字连击进行处理
    /// </summary>
    /// <param name="timer"></param>
    public void ShowLianJiPanel(float timer)
    {
        lianjiBg.SetActive(true);
        // A combo of 23 shows 2 in the tens image and 3 in the units image. Below 10, the tens
        // image holds the single digit and the units image is hidden.
        if (GameManager.Instance.pl.Lianji >= 10)
        {
            lianji_gewei.sprite = lianjiSprite[GameManager.Instance.pl.Lianji % 10];
            lianji_shiwei.sprite = lianjiSprite[GameManager.Instance.pl.Lianji / 10];
            lianji_gewei.gameObject.SetActive(true);
        }
        else
        {
            lianji_gewei.gameObject.SetActive(false);
            lianji_shiwei.sprite = lianjiSprite[GameManager.Instance.pl.Lianji];
        }
        // The old hide coroutine is stopped first, so only the latest call's timer decides when
        // the box hides.
        if (Lianji_co != null)
        {
            StopCoroutine(Lianji_co);
            Lianji_co = null;
        }
        Lianji_co = StartCoroutine(HideLianjiPanel(timer));
    }

    IEnumerator HideLianjiPanel(float timer)
    {
        yield return new WaitForSeconds(timer);
        lianjiBg.SetActive(false);
        Lianji_co = null;
    }

    private void InitFuhuo()
    {
        daojishiIcon = new List<Sprite>();
        fuhuoObj = transform.Find("Fuhuo").gameObject;
        zhuanquanquan = fuhuoObj.transform.Find("Image");
        daojishiImage = fuhuoObj.transform.Find("daojishi").GetComponent<Image>();

        for (int i = 0; i < 10; i++)
        {
            daojishiIcon.Add(Resources.Load<Sprite>("UIImage/daojishi" + i));
        }

        FuhuoBtn = fuhuoObj.transform.Find("FuhuoBtn").GetComponent<Button>();
        // A press goes to StartFuHuo, which acts only on Android and iPhone.
        FuhuoBtn.onClick.AddListener(StartFuHuo);




        fuhuoObj.SetActive(false);
    }

    private void InitJieSuanJiemian()
    {
        Allduanwei = new List<Image>();
        AllName = new List<Text>();
        Allxingxing = new List<Text>();


        jiesuanjiemianObj = transform.Find("jiesuanjiemian").gameObject;
        bg = jiesuanjiemianObj.transform.Find("bg").gameObject;

        Transform top = jiesuanjiemianObj.transform.Find("top");
        JieSuan_JieMian = top.Find("JieSuan_JieMian").gameObject;
        paimingImage = top.Find("Image (2)").Find("paiming").GetComponent<Image>();

        EndGameObjPanel = top.Find("Image (1)").gameObject;
        Transform grid = EndGameObjPanel.transform.Find("Grid");
        // Registers one row per grid child, in the same order, into the three parallel lists.
        for (int i = 0; i < grid.childCount; i++)
        {
            Transform child = grid.GetChild(i);
            Allduanwei.Add(child.Find("duanweiIcon").GetComponent<Image>());
            AllName.Add(child.Find("Name").GetComponent<Text>());
            Allxingxing.Add(child.Find("sorce").GetComponent<Text>());
        }

        Center = jiesuanjiemianObj.transform.Find("center");
        lingquBtn = Center.Find("lingquBtn").GetComponent<Button>();
        lingquBtn3 = Center.Find("lingquBtn3").GetComponent<Button>();
        lingquBtn.onClick.AddListener(lingquOnClick);
        lingquBtn3.onClick.AddListener(lingqu3OnClick);


        fenxiangBtn = Center.Find("fenxiangBtn").GetComponent<Button>();
        Transform xingxing = Center.Find("xingxing");
        Getxingxing = xingxing.Find("Image").Find("Getxingxing").GetComponent<Text>();
        xingxingParent = Center.Find("xingxingParent");
        StarLists = new List<RectTransform>();
        for (int i = 0; i < xingxingParent.childCount; i++)
        {
            
            StarLists.Add(xingxingParent.GetChild(i).GetComponent<RectTransform>());
        }
        // The stars stay hidden until StartStarAni shows them.
        xingxingParent.gameObject.SetActive(false);

        Transform gerenxinxi = Center.Find("gerenxinxi");

        duanweiIcon = gerenxinxi.Find("duanweiIcon").GetComponent<Image>();
        targetPos = gerenxinxi.Find("Image").GetComponent<RectTransform>();
        duanweiTextImage = gerenxinxi.Find("duanweiTextImage").GetComponent<Image>();
        duanweiNum = gerenxinxi.Find("duanweiNum").GetComponent<Image>();
        dangqianxingxing = gerenxinxi.Find("dangqianxingxing").GetComponent<Text>();

        jiesuanjiemianObj.SetActive(false);
    }

    /// <summary>
    /// Public coroutine that both claim paths start after they update AddXingxing and
    /// Playerxingxing. It ends by calling SetDengji and then EndGame(false, true).
    /// </summary>
    public IEnumerator StartStarAni()
    {
        xingxingParent.gameObject.SetActive(true);

        for(int i = 0; i < StarLists.Count; i++)
        {
            // A random rotation gives each star its own outward direction.
            StarLists[i].transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        }

        bool IsContinue = true;
        float timer = 0;
        // First phase, 0.4 s: stars fly outward along their rotated up axis at a speed that starts
        // at 4.5 and drops by 0.01 per frame. index grows by 0.5 per frame, and star i starts
        // moving once index exceeds i, so a new star joins every two frames.
        float speed = 4.5f;
        float index = 0;
        while (IsContinue)
        {
            timer += Time.deltaTime;
            speed -= 0.01f;
            index += 0.5f;
            for (int i = 0; i < StarLists.Count; i++)
            {
                if (i >= index)
                {
                    break;
                }
                StarLists[i].transform.Translate(StarLists[i].transform.up * speed * Time.deltaTime);
            }

            if (timer > 0.4f)
            {
                IsContinue = false;
            }
            yield return null;
        }
        
        IsContinue = true;
        timer = 0;
        index = 0;
        // The counter starts at the total before this claim and grows by AddXingxing * 1.25 per
        // second, so over the 0.8 s phase it climbs by the whole reward. With 50 stars before and
        // 20 added, it counts from 50 to about 70.
        float xingxingindex = GameManager.Instance.Playerxingxing - AddXingxing;
        while (IsContinue)
        {
            timer += Time.deltaTime;
            index += 0.5f;

            for (int i = 0; i < StarLists.Count; i++)
            {
                if (i >= index)
                {
                    break;
                }
                // Stars then move at 15 units per second toward targetPos and are hidden on
                // arrival. index again releases them one every two frames.
                StarLists[i].transform.position = Vector3.MoveTowards(StarLists[i].transform.position, targetPos.position, 15 * Time.deltaTime);

                if (Vector3.Distance(StarLists[i].transform.position, targetPos.position) <= 0.01f)
                {
                    StarLists[i].gameObject.SetActive(false);
                }
            }
            if (timer > 0.8f)
            {
                IsContinue = false;
            }

            // 平稳增加加分
            xingxingindex += AddXingxing * Time.deltaTime * 1.25f;
            // The displayed threshold is UnlockStar of the paragraphTable entry for the current
            // Dengji.
            dangqianxingxing.text = (int)xingxingindex + "/" + GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].UnlockStar;
            yield return null;
        }

        // The exact total is written afterward, because the frame-based count can stop slightly
        // short of it or go slightly past it.
        dangqianxingxing.text = GameManager.Instance.Playerxingxing + "/" + GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].UnlockStar;
        yield return new WaitForSeconds(0.2f);
        xingxingParent.gameObject.SetActive(false);
        // SetDengji runs only after the star total is final, and before EndGame.
        GameManager.Instance.SetDengji();
        GameManager.Instance.EndGame(false, true);
    }

    /// <summary>
    /// 播放按钮界面动画
    /// </summary>
    /// <returns></returns>
    IEnumerator Btn_co(bool isOver)
    {
        // The grid panel is shown only when isOver is true.
        if (isOver)
        {
            EndGameObjPanel.SetActive(true);
        }
        else
        {
            EndGameObjPanel.SetActive(false);
        }
        // Both claim buttons start hidden at zero scale and grow in only after the slide ends.
        lingquBtn.transform.localScale = Vector3.zero;
        lingquBtn3.transform.localScale = Vector3.zero;
        RectTransform rt = Center.GetComponent<RectTransform>();
        // Slides the center section from x = 673 to 0 in 26 steps of 673/25, about 26.9 each. The
        // last step would go below 0 and is clamped, so the section ends exactly at 0.
        float posx = 673;
        float temp = posx / 25;
        for (int i = 0; i <= 25; i++)
        {
            posx = posx - temp;
            if (posx <= 0)
            {
                posx = 0;
            }
            rt.localPosition = new Vector3(posx, rt.localPosition.y, 0);
            yield return new WaitForSeconds(0.01f);
        }

        if (isOver)
        {
            JieSuan_JieMian.gameObject.SetActive(true);
        }

        // The triple-claim button grows first, from scale 0 to 1 in steps of 0.05; then the
        // single-claim button does the same.
        for (int i = 0; i <= 20; i++)
        {
            float temp1 = i * 0.05f;
            lingquBtn3.transform.localScale = new Vector3(temp1, temp1, temp1);
            yield return new WaitForSeconds(0.01f);
        }

        for (int i = 0; i <= 20; i++)
        {
            float temp1 = i * 0.05f;
            lingquBtn.transform.localScale = new Vector3(temp1, temp1, temp1);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// 添加击杀队列
    /// </summary>
    /// <param name="timer"></param>
    public void ShowJiShaParent(string HandName, string HeadName, float timer = 1.2f)
    {
        JIShaClass jiSha = new JIShaClass();
        jiSha.HandName = HandName;
        jiSha.HeadName = HeadName;
        jiSha.timer = timer;
        // Only the first queued entry starts the coroutine. While a banner is running, the
        // coroutine starts the next one itself after dequeuing, so later entries just wait.
        queuejisha.Enqueue(jiSha);
        if (queuejisha.Count == 1)
        {
            jisha_co = StartCoroutine(HideJiShaParent());
        }
    }

    /// <summary>
    /// 击杀和死亡文字的面板
    /// </summary>
    /// <param name="timer">默认1.2秒 否则就是保留时间就是此值</param>
    /// <returns></returns>
    IEnumerator HideJiShaParent()
    {
        // 取出队头击杀i息
        JIShaClass jiSha = queuejisha.Peek();
        // 显示界面
        jishaParent.SetActive(true);
        HandText.text = jiSha.HandName;
        HeadText.text = jiSha.HeadName;

        // Entries with a timer below 2 slide in and then out. A timer of 2 or more, such as the
        // 1000 the death paths pass, skips the animation: the texts are set, the banner stays
        // shown and the entry is dequeued at once.
        if (jiSha.timer < 2f)
        {
            // _II末时间为1.2秒
            RectTransform rt = jishaParent.GetComponent<RectTransform>();
            rt.localPosition = ImagePos;
            float jishaWidth = rt.sizeDelta.x;
            // The slide-in step count is timer * 15, truncated. The default of 1.2 gives 18 steps
            // of width/18 each, moving from -width to 0 with a 0.01 s wait per step.
            int r = (int)(jiSha.timer * 15);
            float temp = jishaWidth / r;  //老子动画时间
            float posx = -jishaWidth;

            for (int i = 0; i <= r; i++)
            {
                posx += temp;
                if (posx >= 0)
                {
                    posx = 0;
                }
                rt.localPosition = new Vector3(posx, rt.localPosition.y, 0);

                yield return new WaitForSeconds(0.01f);
            }
            // Holds for a fixed 1.5 s whatever the timer is, then slides on for 11 more steps.
            // Each of those steps also rises by temp times the tangent of a fixed angle given in
            // radians.
            yield return new WaitForSeconds(1.5f);
            for (int i = 0; i <= 10; i++)
            {
                posx += temp;
                float tempY = temp * Mathf.Tan(0.122173056f);
                rt.localPosition = new Vector3(posx, rt.localPosition.y + tempY, 0);

                yield return new WaitForSeconds(0.01f);
            }
            jishaParent.SetActive(false);
        }


        // The entry is dequeued only after its display ends, so the queue count that
        // ShowJiShaParent checks includes the banner on screen.
        queuejisha.Dequeue();

        if (queuejisha.Count > 0)
        {
            // Each following entry runs in a new coroutine. jisha_co tracks the latest one so
            // SetDieJiesuanjiemian can stop it.
            jisha_co = StartCoroutine(HideJiShaParent());
        }
    }

    public void lingquOnClick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
        // The reward is read from Getxingxing's text, which SetDieJiesuanjiemian fills. If the
        // text does not parse or is not positive, nothing is added and AddXingxing keeps its
        // previous value.
        int temp = -1;
        if (int.TryParse(Getxingxing.text, out temp))
        {
            // The level-up check compares the totals before and after this reward, so it has to
            // run before Playerxingxing is increased.
            if (temp > 0)
            {
                // 是否升级判断,脱战之前就判断
                GameManager.Instance.Isshengji = IsShengji(GameManager.Instance.Playerxingxing, GameManager.Instance.Playerxingxing + temp);


                GameManager.Instance.Playerxingxing += temp;
                AddXingxing = temp;
                // The new total is saved under the PlayerPrefs key "xingxing" right away.
                PlayerPrefs.SetInt("xingxing", GameManager.Instance.Playerxingxing);
            }
        }

        if (GameManager.Instance.ISOneStartGame)
        {
            Umeng.Analytics.Event("onejangli1");
        }
        // Both buttons are disabled, so a reward is claimed at most once per settlement view.
        lingquBtn.interactable = false;
        lingquBtn3.interactable = false;
        StartCoroutine(StartStarAni());
    }

    public void CallThree()
    {
        // Same as lingquOnClick but with three times the parsed reward, so text "5" adds 15. It
        // plays no click sound and sends no analytics event.
        int temp = -1;
        if (int.TryParse(Getxingxing.text, out temp))
        {
            if (temp > 0)
            {
                // 是否升级判断,脱战之前就判断
                GameManager.Instance.Isshengji = IsShengji(GameManager.Instance.Playerxingxing, GameManager.Instance.Playerxingxing + temp*3);
                temp *= 3;
                AddXingxing = temp;
                GameManager.Instance.Playerxingxing += temp;
                PlayerPrefs.SetInt("xingxing", GameManager.Instance.Playerxingxing);
            }
        }

        lingquBtn.interactable = false;
        lingquBtn3.interactable = false;
        StartCoroutine(StartStarAni());
    }

    public void lingqu3OnClick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");

        if (GameManager.Instance.ISOneStartGame)
        {
            Umeng.Analytics.Event("onejiangli3");
        }

        // On Android and iPhone this only requests a rewarded ad tagged THREEBEI and adds nothing
        // itself. On any other platform the press does nothing beyond the sound and the event.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GameManager.Instance.GuanggaoType = GuangGaoListener.THREEBEI;
            GameManager.Instance.example.ShowRewardAd();
        }
    }

    /// <summary>
    /// 检查xing1 到 xing2的这段区间是否有升级
    /// </summary>
    /// <param name="xing1"></param>
    /// <param name="xing2"></param>
    /// <returns></returns>
    private bool IsShengji(int xing1, int xing2)
    {
        // Reads keys 1 to Count of paragraphTable and returns true if any threshold is crossed by
        // the gain, meaning xing1 < UnlockStar <= xing2. With a threshold of 100, going from 95 to
        // 105 counts, but 100 to 110 does not, since 100 was already reached.
        bool IsShengji = false;
        for (int i = 1; i <= GameManager.Instance.paragraphTable.Count; i++)
        {
            if (xing1 < GameManager.Instance.paragraphTable[i].UnlockStar && xing2 >= GameManager.Instance.paragraphTable[i].UnlockStar)
            {
                IsShengji = true;
            }
        }
        return IsShengji;
    }

    /// <summary>
    /// 开启界面复活按钮
    /// </summary>
    public void ShowORHidefuhuoObj(bool ISShow)
    {
        if (ISShow)
        {
            // The countdown opens the revive view itself after a one-second delay.
            co = StartCoroutine(Daojishu());
        }
        else
        {
            fuhuoObj.SetActive(false);
        }
    }

    public void StartFuHuo()
    {
        if (GameManager.Instance.ISOneStartGame)
        {
            Umeng.Analytics.Event("oneFuHuoclick");
        }

        // On mobile, the countdown is stopped before the ad, so it cannot open the settlement view
        // while the ad runs. On other platforms the press changes nothing and the countdown
        // continues.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (co != null)
            {
                StopCoroutine(co);
                co = null;
            }
            GameManager.Instance.GuanggaoType = GuangGaoListener.FUHUO;
            GameManager.Instance.example.ShowRewardAd();
        }
    }

    /// <summary>
    /// 广p播放完毕，复活回调
    /// </summary>
    public void CallFuhuo()
    {
        // Resets the player and hides the revive view. This is the path in which the match carries
        // on.
        GameManager.Instance.pl.ResetPlayer();
        fuhuoObj.SetActive(false);
    }

    public void CallFuHuoFail()
    {
        // Stops the countdown if it is still running, then opens the same settlement layout the
        // countdown opens when it runs out. That layout puts the rank row at y 246 and the center
        // section at y 125.
        if (co != null)
        {
            StopCoroutine(co);
            co = null;
        }
        GameManager.Instance.StopGame = true;
        jiesuanjiemianObj.SetActive(true);
        EndGameObjPanel.SetActive(false);
        RectTransform rt = paimingImage.transform.parent.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(rt.localPosition.x, 246f, 0);
        RectTransform Center_rt = Center.GetComponent<RectTransform>();
        Center.localPosition = new Vector3(Center_rt.localPosition.x, 125f, 0);
        // A timer of 1000 takes the no-animation branch of HideJiShaParent.
        ShowJiShaParent(GameManager.Instance.pl.BeiJishaName, GameManager.Instance.pl.PlayerName, 1000);
        fuhuoObj.SetActive(false);
        // false selects the death layout: the grid panel is hidden, JieSuan_JieMian stays off, and
        // the ranking pass skips the game-over ordering.
        SetDieJiesuanjiemian(false);
    }

    /// <summary>
    /// 3秒的 p复活p务
    /// </summary>
    /// <returns></returns>
    IEnumerator Daojishu()
    {
        if (GameManager.Instance.ISOneStartGame)
        {
            Umeng.Analytics.Event("oneFuHuo");
        }

        // One second passes before the revive view appears.
        yield return new WaitForSeconds(1f);
        fuhuoObj.SetActive(true);
        daojishinum = 3f;
        bool IsContinue = true;
        // The sprite index is whole seconds left plus one: 2.x shows icon 3, 1.x shows icon 2 and
        // 0.x shows icon 1. The loop stops on the first step with less than a second left, so the
        // visible count runs 3, 2, 1 for about two seconds.
        int temp = (int)daojishinum;
        while (IsContinue)
        {
            daojishinum -= Time.deltaTime;
            temp = (int)daojishinum;
            daojishiImage.sprite = daojishiIcon[(temp + 1)];
            // Turns the spinner by 360 degrees per second of Time.deltaTime.
            zhuanquanquan.Rotate(-zhuanquanquan.forward * 360 * Time.deltaTime);
            if (temp <= 0)
            {
                IsContinue = false;
            }
            yield return new WaitForFixedUpdate();
        }

        // This runs only if StartFuHuo or CallFuHuoFail did not stop the countdown first.
        GameManager.Instance.StopGame = true;
        jiesuanjiemianObj.SetActive(true);
        EndGameObjPanel.SetActive(false);
        RectTransform rt = paimingImage.transform.parent.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(rt.localPosition.x, 246f, 0);
        RectTransform Center_rt = Center.GetComponent<RectTransform>();
        Center.localPosition = new Vector3(Center_rt.localPosition.x, 125f, 0);
        ShowJiShaParent(GameManager.Instance.pl.BeiJishaName, GameManager.Instance.pl.PlayerName, 1000);
        fuhuoObj.SetActive(false);
        SetDieJiesuanjiemian(false);
    }

    private void OnDestroy()
    {
        // The pooled instances were created without a parent, so they are not destroyed with this
        // panel. They are destroyed here, including any that are still playing.
        foreach (ParticleSystem particle in liziDic.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in liziDic1.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in liziDic2.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in liziDic3.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in ZhadanbaozhaDic.Keys)
        {
            Destroy(particle.gameObject);
        }


        foreach (ParticleSystem particle in apple_BapZha.Keys)
        {
            Destroy(particle.gameObject);
        }
        foreach (ParticleSystem particle in durian_BapZha.Keys)
        {
            Destroy(particle.gameObject);
        }
        foreach (ParticleSystem particle in orange_BapZha.Keys)
        {
            Destroy(particle.gameObject);
        }
        foreach (ParticleSystem particle in Watermelon_BapZha.Keys)
        {
            Destroy(particle.gameObject);
        }
        foreach (ParticleSystem particle in cherry_BapZha.Keys)
        {
            Destroy(particle.gameObject);
        }
        foreach (ParticleSystem particle in Zhu_BaoZha.Keys)
        {
            Destroy(particle.gameObject);
        }
        foreach (ParticleSystem particle in PingZi_BaoZha.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in TongYong_BaoDian.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in JingYanTuoWei_Dic.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in JingYan_Shouji_Dic.Keys)
        {
            Destroy(particle.gameObject);
        }

        foreach (ParticleSystem particle in shaohuo_BaoDian.Keys)
        {
            Destroy(particle.gameObject);
        }
    }

    /// <summary>
    /// p游戏结束
    /// </summary>
    public void GameOver()
    {
        // StopGame is set at once; the settlement view opens 1.5 s later.
        GameManager.Instance.StopGame = true;
        StartCoroutine(StartGameOver());
    }

    IEnumerator StartGameOver()
    {
        yield return new WaitForSeconds(1.5f);
        jiesuanjiemianObj.SetActive(true);

        RectTransform rt = paimingImage.transform.parent.GetComponent<RectTransform>();
        // The game-over layout puts the rank image row at y 481 and the center section at y 0,
        // unlike the death layout.
        rt.localPosition = new Vector3(rt.localPosition.x, 481f, 0);

        RectTransform Center_rt = Center.GetComponent<RectTransform>();
        Center.localPosition = new Vector3(Center_rt.localPosition.x, 0f, 0);
        fuhuoObj.SetActive(false);
        SetDieJiesuanjiemian(true);
        // SetDieJiesuanjiemian already runs the ranking pass; this call runs it once more with the
        // game-over ordering.
        SetPaiHangText(true);
    }

    private void SetDieJiesuanjiemian(bool IsOver)
    {
        GameManager.Instance.wuquan.gameObject.SetActive(false);
        // Destroy takes effect after the current frame's update, so anything on that object can
        // still be used for the rest of this call.
        Destroy(GameManager.Instance.EnemyManagerObj);
        SetPaiHangText(IsOver);

        bg.SetActive(true);
        // Stops the kill-banner chain and hides the banner. Entries still waiting stay in the
        // queue.
        if (jisha_co != null)
        {
            StopCoroutine(jisha_co);
            jisha_co = null;
        }
        jishaParent.SetActive(false);

        // With a recorded rank from 1 to 10, paimingIcons and jiangliStar are indexed by that
        // rank. With no rank (-1), the rank is taken as the living NPC count + 1 and used only
        // when it is below 10; for example, 4 NPCs alive gives rank 5. Other values leave the
        // image and the reward text unchanged.
        if (GameManager.Instance.pl.paiming != -1)
        {
            if (GameManager.Instance.pl.paiming - 1 < 10)
            {
                paimingImage.sprite = GameManager.Instance.paimingIcons[GameManager.Instance.pl.paiming];
                Getxingxing.text = GameManager.Instance.jiangliStar[GameManager.Instance.pl.paiming].star.ToString();
            }
        }
        else
        {
            if (GameManager.Instance.enemyManager.NPCManager.Count + 1 < 10)
            {
                paimingImage.sprite = GameManager.Instance.paimingIcons[GameManager.Instance.enemyManager.NPCManager.Count + 1];
                Getxingxing.text = GameManager.Instance.jiangliStar[GameManager.Instance.enemyManager.NPCManager.Count + 1].star.ToString();
            }
        }

        // Current stars are shown against the UnlockStar threshold of the current Dengji.
        dangqianxingxing.text = GameManager.Instance.Playerxingxing + "/" + GameManager.Instance.paragraphTable[GameManager.Instance.Dengji].UnlockStar;

        // Dengji starts at 1. Every three levels share one Bigs sprite and cycle through Smalls 0,
        // 1 and 2. Level 5 gives Bigs[1] and Smalls[1], level 6 gives Bigs[1] and Smalls[2], and
        // level 7 gives Bigs[2] and Smalls[0].
        duanweiIcon.sprite = GameManager.Instance.LevelIcons[GameManager.Instance.Dengji - 1];
        duanweiTextImage.sprite = GameManager.Instance.Bigs[(int)Mathf.Ceil(GameManager.Instance.Dengji / 3f)-1];
        if (GameManager.Instance.Dengji % 3 == 0)
        {
            duanweiNum.sprite = GameManager.Instance.Smalls[2];
        }
        else
        {
            duanweiNum.sprite = GameManager.Instance.Smalls[(GameManager.Instance.Dengji % 3) - 1];
        }
        // The slide and button animation runs last, after all the texts and sprites are set.
        StartCoroutine(Btn_co(IsOver));
    }

    private void InitPaiHangBang()
    {
        SorcePaihang = new Dictionary<string, int>();
        sortstr = new List<string>();
        NameText = new List<Text>();
        sorceText = new List<Text>();

        selfName = transform.Find("Right_top").Find("self").Find("Name").GetComponent<Text>();
        selfName.text = GameManager.Instance.PlayerName;
        selfSorce = transform.Find("Right_top").Find("self").Find("Sorce").GetComponent<Text>();
        selfSorce.text = GameManager.Instance.pl.Score.ToString();
        selfpaimin = transform.Find("Right_top").Find("self").Find("paimin").GetComponent<Text>();

        Transform grid = transform.Find("Right_top").Find("bg").Find("grid");
        // Without an enemy manager, the ranking dictionary and the row lists stay empty.
        if (GameManager.Instance.enemyManager == null)
        {
            return;
        }
        // Uses the first six grid rows and hides every row past the living NPC count + 1. With 3
        // NPCs, rows 0 to 3 are bound and rows 4 and 5 are hidden. With more than five NPCs, only
        // six rows are still bound.
        int num = GameManager.Instance.enemyManager.NPCManager.Count + 1;
        for (int i = 0; i < 6; i++)
        {
            if (i >= num)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                NameText.Add(grid.GetChild(i).Find("Name").GetComponent<Text>());
                sorceText.Add(grid.GetChild(i).Find("sorce").GetComponent<Text>());
            }
        }


        // Enemy keys are added first, then "Player". SetPaiHangText only updates existing keys, so
        // these are the only keys it ever ranks. Dictionary.Add would throw on a repeated key,
        // which the ContainsKey checks prevent.
        foreach (string str in GameManager.Instance.enemyManager.EnemyDic.Keys)
        {
            if (!SorcePaihang.ContainsKey(str))
            {
                SorcePaihang.Add(str, GameManager.Instance.enemyManager.EnemyDic[str].Score);
            }
        }

        if (!SorcePaihang.ContainsKey("Player"))
        {
            if (GameManager.Instance.pl != null)
            {
                SorcePaihang.Add("Player", GameManager.Instance.pl.Score);
            }
        }
    }

    public void SetPaiHangText(bool GameOver = false)
    {
        if (SorcePaihang == null)
        {
            return;
        }


        if (GameManager.Instance.enemyManager == null)
        {
            return;
        }
        if (GameManager.Instance.enemyManager.EnemyDic == null)
        {
            return;
        }
        //更新排行榜字典
        List<string> list = new List<string>(SorcePaihang.Keys);
        // Scores are refreshed only for keys still in EnemyDic. A key that has left it keeps its
        // last score.
        for (int i = 0; i < list.Count; i++)
        {
            if (GameManager.Instance.enemyManager.EnemyDic.ContainsKey(list[i]))
            {
                SorcePaihang[list[i]] = GameManager.Instance.enemyManager.EnemyDic[list[i]].Score;
            }
        }

        if (GameManager.Instance.pl != null && SorcePaihang.ContainsKey("Player"))
        {
            SorcePaihang["Player"] = GameManager.Instance.pl.Score;
        }



        //排行榜排序
        sortstr.Clear();
        // Insertion sort with the highest score first. Each key goes in before the first entry
        // whose score is not above its own, so between equal scores the later key ranks higher.
        // For A 30, B 50 and C 30 in that order, the list goes [A], then [B, A], then [B, C, A].
        // On an empty list j stays -1 and the key is appended.
        foreach (string str in SorcePaihang.Keys)
        {
            int j = -1;
            for (int i = 0; i < sortstr.Count; i++)
            {
                //把他S行停在r前的位置
                if (SorcePaihang[str] >= SorcePaihang[sortstr[i]])
                {
                    j = i;
                    break;
                }
                else
                {
                    j = i + 1; //若v分比每一都小，就放在最后
                }
            }

            if (j != -1)
            {
                sortstr.Insert(j, str);
            }

            if (sortstr.Count == 0)
            {
                sortstr.Add(str);
            }
        }

        dieStr.Clear();
        for (int i = 0; i < sortstr.Count; i++)
        {
            // Dead NPC keys are pulled out in ranked order. i-- keeps the loop on the element that
            // shifted into slot i.
            if (GameManager.Instance.enemyManager.DieNPC.ContainsKey(sortstr[i]))
            {
                dieStr.Add(sortstr[i]);
                sortstr.Remove(sortstr[i]);
                i--;
            }
        }

        //将死亡的I家放在列表最后面
        for (int i = 0; i < dieStr.Count; i++)
        {
            // The dead are appended after all living keys, keeping their order by score.
            sortstr.Add(dieStr[i]);
        }


        // When no NPCs are left, the player is moved to the top whatever the score.
        if (GameManager.Instance.enemyManager.NPCManager.Count == 0)
        {
            sortstr.Remove("Player");
            sortstr.Insert(0, "Player");
        }

        //排行榜赋值
        for (int i = 0; i < NameText.Count; i++)
        {
            // Rows are filled by rank, and rows past the ranked count are hidden. Rich-text color
            // tags make the first live row yellow, other live rows white and dead NPCs gray. A key
            // found in neither enemy dictionary and not equal to "Player" shows as the raw key.
            if (sortstr.Count > i)
            {
                NameText[i].text = sortstr[i];
                if (GameManager.Instance.enemyManager.EnemyDic.ContainsKey(sortstr[i]))
                {
                    if (i == 0)
                    {
                        NameText[i].text = "<color=#FFFF00FF>" + GameManager.Instance.enemyManager.EnemyDic[sortstr[i]].PlayerName + "</color>";
                        sorceText[i].text = ("<color=#FFFF00FF>" + SorcePaihang[sortstr[i]].ToString()) + "</color>";
                    }
                    else
                    {
                        sorceText[i].text = "<color=#FFFFFFFF>" + SorcePaihang[sortstr[i]].ToString() + "</color>";
                        NameText[i].text = "<color=#FFFFFFFF>" + GameManager.Instance.enemyManager.EnemyDic[sortstr[i]].PlayerName + "</color>";

                    }
                }
                else if (GameManager.Instance.enemyManager.DieNPC.ContainsKey(sortstr[i]))
                {
                    NameText[i].text = "<color=#717171FF>" + GameManager.Instance.enemyManager.DieNPC[sortstr[i]].PlayerName + "</color>";
                    sorceText[i].text = "<color=#717171FF>" + SorcePaihang[sortstr[i]].ToString() + "</color>";
                }

                // The player row uses the live score and GameManager's PlayerName rather than the
                // stored ranking value.
                if (sortstr[i] == "Player")
                {
                    if (i == 0)
                    {
                        NameText[i].text = ("<color=#FFFF00FF>" + GameManager.Instance.PlayerName) + "</color>";
                        sorceText[i].text = ("<color=#FFFF00FF>" + GameManager.Instance.pl.Score) + "</color>";
                    }
                    else
                    {
                        NameText[i].text = ("<color=#FFFFFFFF>" + GameManager.Instance.PlayerName) + "</color>";
                        sorceText[i].text = ("<color=#FFFFFFFF>" + GameManager.Instance.pl.Score) + "</color>";
                    }
                }
                NameText[i].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                NameText[i].transform.parent.gameObject.SetActive(false);
            }
        }

        //获取自己的名次
        //p游戏未结束时更新自己的名次
        int num = 0;
        // Own rank is the 1-based position of "Player", or 0 if that key is absent.
        for (int i = 0; i < sortstr.Count; i++)
        {
            if (sortstr[i] == "Player")
            {
                num = i + 1;
                break;
            }
        }
        selfpaimin.text = num.ToString();
        //自己的名字分数
        selfSorce.text = GameManager.Instance.pl.Score.ToString();


        //结算界面
        if (GameOver)
        {
            // Game-over ordering: the living keys keep their order and the dead follow them. temp
            // starts as the dead NPCs in ranked order, and sortstr keeps only the living.
            List<string> temp = new List<string>();
            foreach (string str in dieStr)
            {
                temp.Add(str);
                sortstr.Remove(str);
            }

            // A dead player is removed from the live part and placed among the dead, before the
            // first dead NPC with a lower score, or after them all.
            if (GameManager.Instance.pl.IsDie)
            {
                //结算界面 若玩家死亡，就设置为未上榜名次
                if (sortstr.Contains("Player"))
                {
                    sortstr.Remove("Player");
                }

                // The player goes in before the first dead NPC with a lower stored score, or at
                // the end otherwise. Example: living [X, Player], dead D1 with 40 and D2 with 10,
                // and a dead player with 25 gives [X, D1, Player, D2] and paiming 3.
                for (int i = 0; i < temp.Count; i++)
                {
                    //我的名次就是我死亡时的名次
                    //IsDie==true  结算界面中me死亡   然後根据v分排名
                    if (SorcePaihang[temp[i]] < SorcePaihang["Player"])
                    {
                        temp.Insert(i, "Player");
                        break;
                    }
                }
                if (!temp.Contains("Player"))
                {
                    temp.Add("Player");
                }
            }

            // Appends the dead part, skipping any key already present.
            for (int i = 0; i < temp.Count; i++)
            {
                if (!sortstr.Contains(temp[i]))
                {
                    sortstr.Insert(sortstr.Count, temp[i]);
                }
            }


            for (int i = 0; i < sortstr.Count; i++)
            {
                if (sortstr[i] == "Player")
                {
                    // SetDieJiesuanjiemian calls this method before it reads paiming, so the
                    // reward lookup sees the value set here.
                    GameManager.Instance.pl.paiming = (i + 1);
                }
            }


            for (int i = 0; i < Allduanwei.Count; i++)
            {
                if (sortstr.Count > i)
                {
                    // Rows for other players get a random level icon from indices 0 to 11, since
                    // integer Random.Range excludes its upper bound. The player's row gets the
                    // real icon.
                    Allduanwei[i].sprite = GameManager.Instance.LevelIcons[UnityEngine.Random.Range(0, 12)];
                    if (GameManager.Instance.enemyManager.EnemyDic.ContainsKey(sortstr[i]))
                    {
                        AllName[i].text = GameManager.Instance.enemyManager.EnemyDic[sortstr[i]].PlayerName;
                    }

                    if (GameManager.Instance.enemyManager.DieNPC.ContainsKey(sortstr[i]))
                    {
                        AllName[i].text = GameManager.Instance.enemyManager.DieNPC[sortstr[i]].PlayerName;
                    }
                    if (sortstr[i] == "Player")
                    {
                        AllName[i].text = GameManager.Instance.PlayerName;
                        Allduanwei[i].sprite = GameManager.Instance.LevelIcons[GameManager.Instance.Dengji - 1];
                    }
                    // Row i shows jiangliStar[i + 1], so the reward table is keyed by 1-based
                    // rank.
                    Allxingxing[i].text = GameManager.Instance.jiangliStar[i + 1].star.ToString();
                    Allduanwei[i].transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    Allduanwei[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    void Update()
    {
        // The clock, fill bar and arrows are all redrawn every frame from the current GameManager
        // state.
        SetTimeImage();
        xuli.fillAmount = GameManager.Instance.pl.currentLiqi / GameManager.Instance.pl.LiqiMax;
        SetJiantouPos();
    }

    /// <summary>
    /// 设置箭头和红线指向和粗细
    /// </summary>
    private void SetJiantouPos()
    {
        // Arrows are rebuilt from scratch each frame. All six pairs are hidden, then shown again
        // for up to six off-screen enemies in EnemyDic order; enemies after those get no arrow.
        int index = 0;
        // 隐藏所有列表
        for (int i = 0; i < 6; i++)
        {
            JiantouRectList[i].gameObject.SetActive(false);
            LevelIcons[i].gameObject.SetActive(false);
        }
        foreach (Enemy ey in GameManager.Instance.enemyManager.EnemyDic.Values)
        {
            if (index >= 6)
            {
                return;
            }

            // Off-screen test: enemydistance is camSize divided by the absolute cosine of the
            // direction, which is the distance along that direction to the lines x = ±camSize. An
            // enemy at (10, 0) has a limit of 7.5 and a distance of 10, so its arrow shows. At (3,
            // 6), temp is 15, the limit is about 16.8 and the distance about 6.7, so no arrow
            // shows. When x is 0 the limit is infinite or NaN, and no arrow shows.
            float distance = Vector3.Distance(ey.transform.position, GameManager.Instance.pl.transform.position);
            Vector2 vector2 = ey.transform.position - GameManager.Instance.pl.transform.position;
            float temp = camSize * vector2.y / vector2.x;
            float enemydistance = Mathf.Sqrt(temp * temp + camSize * camSize);

            if (distance > enemydistance)
            {
                JiantouRectList[index].gameObject.SetActive(true);
                LevelIcons[index].gameObject.SetActive(true);

                // Both sprites are chosen by the enemy's Level, expected to be 1 to 5.
                LevelImages[index].sprite = Levelsprite[ey.Level - 1];
                JiantouImages[index].sprite = jiantousprite[ey.Level - 1];
                //wP: 玩家位置  eP: 敌人位置

                //1. 红线和箭头的设置
                float angle = Vector2.Angle(vector2, new Vector2(1, 0));
                if (vector2.y < 0)
                {
                    angle = 360 - angle;
                }
                //设置箭头方向
                JiantouRectList[index].transform.localRotation = Quaternion.Euler(0, 0, angle);

                // Directions within 45 degrees of straight up or down go to the top or bottom
                // edge, with x = PanelWidth * cos(angle). The rest go to the left or right edge,
                // with y = PanelHeight * sin(angle); for example, an angle of 30 lands on the
                // right edge at half of PanelHeight. Arrows sit 40 units in from the edge and
                // level icons 80.
                if (Mathf.Abs(angle - 90) <= 45 || Mathf.Abs(angle - 270) <= 45)
                {
                    if (vector2.y > 0)
                    {
                        JiantouRectList[index].transform.localPosition = new Vector3(PanelWidth * Mathf.Cos(angle * Mathf.Deg2Rad), PanelHeight - 40, 0);
                        LevelIcons[index].transform.localPosition = new Vector3(PanelWidth * Mathf.Cos(angle * Mathf.Deg2Rad), PanelHeight - 80, 0);

                    }
                    else
                    {
                        JiantouRectList[index].transform.localPosition = new Vector3(PanelWidth * Mathf.Cos(angle * Mathf.Deg2Rad), -PanelHeight + 40, 0);
                        LevelIcons[index].transform.localPosition = new Vector3(PanelWidth * Mathf.Cos(angle * Mathf.Deg2Rad), -PanelHeight + 80, 0);
                    }
                }
                else
                {
                    if (vector2.x > 0)
                    {
                        JiantouRectList[index].transform.localPosition = new Vector3(PanelWidth - 40, PanelHeight * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
                        LevelIcons[index].transform.localPosition = new Vector3(PanelWidth - 80, PanelHeight * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
                    }
                    else
                    {
                        JiantouRectList[index].transform.localPosition = new Vector3(-PanelWidth + 40, PanelHeight * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
                        LevelIcons[index].transform.localPosition = new Vector3(-PanelWidth + 80, PanelHeight * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
                    }
                }
                // index counts only the arrows shown, so enemies that are in view do not use up
                // slots.
                index++;
            }
        }
    }
}
