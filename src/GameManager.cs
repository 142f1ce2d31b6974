/*
 * Holds the game's global state as a single MonoBehaviour reached through the static Instance
 * field, and drives the whole session. Awake restores or seeds the player's saved progress in
 * PlayerPrefs. Start then runs InitData, which parses the JSON data tables, loads the sprites and
 * builds the main page. StartGame prepares one match through ShowLoading: the map, the player, the
 * enemy manager and the battle panel. EndGame tallies the results against the unlock table, saves
 * the counters, tears the match down and returns to the main page. The tooltip and hint helpers
 * lazily build their UI once and hide it again with timed coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using System;

public class GameManager : MonoBehaviour
{

    public static int currentStar = 0;

    public static int PlayerLevel; 
    public static Dictionary<int, int> GameRanking;
    private GameObject PlayerObj;

    private ETCJoystick joy;
    /// <summary>
    /// Base address for the table downloads in InitData; each table's file name plus ".txt" is
    /// appended to it.
    /// </summary>
    public const string url = "http://192.168.1.196/";
    #region 在线数据
    //在线数据

    public Dictionary<int, ParagraphTable> paragraphTable;
    public Dictionary<int, PlayerAttr> playerAttrTable;
    public Dictionary<int, JiangliStar> jiangliStar;
    public Dictionary<int, JieSuo> JieSuoTable;
    public Dictionary<int, string> JiDaTable;
    public Dictionary<int, Furit> FuritTable;
    public List<NpcGexing> npcGexing;
    /// <summary>
    /// Reset to 1 in Start and advanced by EndGame after a first-place finish, cycling through 1 to
    /// 4; CreateMap and DeleteMap build prefab names from it.
    /// </summary>
    public int MapLevel;
    public List<string> PlayerNames;
    /// <summary>
    /// Keyed by the row's daojuType cast to DaoJuType; when several rows share a type, only the
    /// first is kept.
    /// </summary>
    public Dictionary<DaoJuType, DaoJuData> daojuTable;
    public Dictionary<DaoJuType, CaiZhu> caizhuTable;
    public bool ISTwoLevel = false;
    /// <summary>
    /// Holds only the last row of the global table, because InitData overwrites it for each row.
    /// </summary>
    public ConstData constData;
    /// <summary>
    /// Read and cleared by EndGame, which shows the rank-up view when it is true.
    /// </summary>
    public bool Isshengji;
    public GameObject EnemyManagerObj;

    public List<Sprite> LevelImageIcon;
    public EnemyManager enemyManager;
    #endregion
    //对外接口

    public GuangGaoListener GuanggaoType;
    /// <summary>
    /// Set to true in Start.
    /// </summary>
    public bool StopGame;
    /// <summary>
    /// Star total loaded from the "xingxing" key; SetDengji compares it with each level's
    /// UnlockStar.
    /// </summary>
    public int Playerxingxing;
    public int HeroId;
    public int Dengji;
    /// <summary>
    /// True only in a session that began without the "OneStartGame" key; it gates the analytics
    /// calls in Start, CreateMap and EndGame.
    /// </summary>
    public bool ISOneStartGame = false;
    /// <summary>
    /// Set to 120 by ShowLoading at the start of each match.
    /// </summary>
    public static float GameTimer;
    public List<Sprite> LevelIcons;
    public List<Sprite> Bigs;
    public List<Sprite> Smalls;
    public Sprite star1;
    public Sprite star2;
    public List<Sprite> paimingIcons;
   
    public string PlayerName;
    //玩家
    public Player pl;
    /// <summary>
    /// Assigned in Start, not Awake, so Showtips, which reads Instance, can run only after Start.
    /// </summary>
    public static GameManager Instance;

    public bool ISOneKillenemy;

    /// <summary>
    /// Awake always writes the "OneStartGame" key at its end, so the first-run branch runs only
    /// while that key has never been saved.
    /// </summary>
    void Awake()
    {
        // First run: seeds every saved key with its default. The matching fields that are not set
        // here keep their default values.
        if (!PlayerPrefs.HasKey("OneStartGame"))//INT
        {
            PlayerPrefs.SetInt("xingxing", 0);//XINT
            PlayerPrefs.SetInt("Sound", 1);//SINT
            PlayerPrefs.SetInt("zhendong", 1);//ZINT
            PlayerPrefs.SetInt("HeroId", 1);//HINT
            PlayerPrefs.SetInt("jishawanjia", 0);//JINT
            PlayerPrefs.SetInt("jushu", 0);//SINT
            PlayerPrefs.SetInt("oneNumber", 0);//ONINT
            PlayerPrefs.SetInt("GuanggaoNum", 0);//GINT
            // The date is stored as year-month-day without zero padding. Later launches compare it
            // as a string to detect a new calendar day.
            PlayerPrefs.SetString("dengluDate", string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));//STRING
            PlayerPrefs.SetInt("dengluDay", 1);//DINT
            PlayerPrefs.SetInt("ChangeName", 1);//CINT
            PlayerPrefs.SetString("PlayerName", "请留下大名");
            PlayerPrefs.SetInt("xinshouyingdao", 0);
            IsCloseSound = true;
            IsZhenDong = true;
            Debug.Log("第一次进入游戏");
            Playerxingxing = 0;
            HeroId = 1;
            ISOneStartGame = true;

            ISOneKillenemy = true;
        }
        else
        {

            HeroId = PlayerPrefs.GetInt("HeroId");//HINT
            // A stored 0, or a missing key, falls back to hero 1.
            if (HeroId == 0)
            {
                HeroId = 1;
            }
            dengluDay = PlayerPrefs.GetInt("dengluDay");//DINT
            string DateOne = string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            string DateTwo = PlayerPrefs.GetString("dengluDate");//STRING
            // Runs at most once per calendar day. dengluDay therefore counts the distinct days the
            // game was opened, not consecutive days, and "ChangeName" is reset to that count each
            // time.
            if (DateOne != DateTwo)
            {
                dengluDay++;
                PlayerPrefs.SetInt("dengluDay", dengluDay);//DINT
                PlayerPrefs.SetString("dengluDate", DateOne);
                PlayerPrefs.SetInt("ChangeName", dengluDay);//CINT
            }

            Playerxingxing = PlayerPrefs.GetInt("xingxing");//XINT
            jishawanjia = PlayerPrefs.GetInt("jishawanjia");//JINT
            jushu = PlayerPrefs.GetInt("jushu");//JUINT
            oneNumber = PlayerPrefs.GetInt("oneNumber");//ONINT
            GuanggaoNum = PlayerPrefs.GetInt("GuanggaoNum");//GINT

            Debug.Log("不是第一次进入游戏");
            
            PlayerName= PlayerPrefs.GetString("PlayerName");
            // A stored 1 maps to true and any other value maps to false; the same holds for
            // "zhendong" below.
            IsCloseSound = PlayerPrefs.GetInt("Sound") == 1 ? true : false;//SINT
            IsZhenDong = PlayerPrefs.GetInt("zhendong") == 1 ? true : false;//ZINT
            ISOneStartGame = false;
            ISOneKillenemy = false;
        }
        xinshouyingdao = PlayerPrefs.GetInt("xinshouyingdao");
        IsTest =false;
        PlayerPrefs.SetString("OneStartGame","Yes");
        Application.targetFrameRate = 60;
        // Start calls LoadRewardAd on this component, so it must be added here, before Start runs.
        example = gameObject.AddComponent<Example>();
    }


    //设置

    public bool IsCloseSound;
    public bool IsZhenDong;
    public int xinshouyingdao;

    public GameObject Dunpai;
    //动画换装
    public SkeletonAnimation LevelUP;

    public Sprite xuetiao1;
    public Sprite xuetiao2;
    public Sprite xuetiao3;

    public Sprite dunpai;
    public Sprite dunpai1;
    public Sprite dunpai2;

    public int jishawanjia;
    /// <summary>
    /// Count of distinct launch days, read and updated in Awake.
    /// </summary>
    public int dengluDay = 0;
    public int jushu;
    public int oneNumber;
    /// <summary>
    /// Loaded from prefs in Awake; EndGame matches it against each unlock row's guanggaoNum.
    /// </summary>
    public int GuanggaoNum;

    void Start()
    {
        // The key must be set before the analytics session is started on the next line.
        appkey="YOUR_UMENG_APP_KEY";
		Umeng.Analytics.StartWithAppKeyAndChannelId(appkey, "TapTap");
		Umeng.Analytics.SetLogEnabled(false);
	
			
        Instance = this;
        StopGame = true;
        // The ring sprite is created once, kept hidden, and rescaled and repositioned by CreateMap
        // for every match.
        wuquan = Instantiate(Resources.Load<SpriteRenderer>("wuquan")).transform;
        wuquan.gameObject.SetActive(false);
        MapLevel = 1;
        // StartCoroutine runs the body at once until its first yield. InitData yields only when
        // IsTest is set, so otherwise all tables and UI are ready before Start returns.
        StartCoroutine(InitData());
        if (Application.platform == RuntimePlatform.Android)
        {
                    example.LoadRewardAd();
        }
        if (ISOneStartGame)
        {
            Umeng.Analytics.Event("Zhujiemian");
        }

    }
    //隐藏提示
    public void Hidetips()
    {
        if (ShowTips != null)
        {
            // The text sits directly under the panel root, so its parent is the object that is
            // hidden.
            ShowTips.transform.parent.gameObject.SetActive(false);
        }
    }
    public void Hidetootip()
    {
        if (tootip != null)
        {
            // The text is two levels below the tooltip root, so it hides the grandparent.
            tootip.transform.parent.parent.gameObject.SetActive(false);

        }
    }
    //加载提示
    public void Showtootip(string str, float timer = 1.5f)
    {

        // The prefab is instantiated only on the first call. Later calls reuse the cached Text, so
        // the canvas must already have been found by InitData.
        if (tootip != null)
        {
            tootip.text = str;
        }
        else
        {
            var g = Instantiate(Resources.Load<GameObject>("UIPerfab/tootip"));
            g.transform.SetParent(canvas);
            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = Vector3.one;
            // The Text is reached by child index: the first child of the root's second child.
            tootip = g.transform.GetChild(1).GetChild(0).GetComponent<Text>();
            tootip.text = str;
        }
        tootip.transform.parent.parent.gameObject.SetActive(true);
        // With timer 0 the tooltip stays up until Hidetootip is called. Otherwise any pending hide
        // is stopped first, so an older timer cannot close the new message early.
        if (timer != 0)
        {
            if (tootip_co != null)
            {
                StopCoroutine(tootip_co);
                tootip_co = null;
            }
            tootip_co = StartCoroutine(StartHidetootip(timer));
        }
    }

    //加载提示
    public void Showtips(string str, float timer = 0, int time = 0, string text = "", int yindao = 0)
    {

        if (ShowTips != null)
        {
            ShowTips.text = str;
            // The hint animation shows only while xinshouyingdao is 0.
            if (Instance.xinshouyingdao == 0)
            {
                ShowAni.SetActive(true);
            }
            else
            {
                ShowAni.SetActive(false);

            }
        }
        else
        {
            var g = Instantiate(Resources.Load<GameObject>("ShowTips"));
            ShowTips = g.transform.GetChild(0).GetComponent<Text>();
            ShowAni = g.transform.GetChild(1).gameObject;
            if (Instance.xinshouyingdao == 0)
            {
                ShowAni.SetActive(true);
            }
            else
            {
                ShowAni.SetActive(false);

            }
            ShowTips.text = str;
        }
        ShowTips.transform.parent.gameObject.SetActive(true);
        // As with Showtootip, timer 0 keeps the hint open. A new timed call cancels the previous
        // chain, including a second message that has not yet been shown.
        if (timer != 0)
        {
            if (yingdao_co != null)
            {
                StopCoroutine(yingdao_co);
                yingdao_co = null;
            }
            yingdao_co = StartCoroutine(StartHidetipes(timer, time, text, yindao));
        }
    }
    /// <summary>
    /// Handles of the pending hide coroutines, kept so that a newer message can stop them.
    /// </summary>
    Coroutine yingdao_co;
    Coroutine tootip_co;

    /// <summary>
    /// yingdao_co is cleared before the chain continues, so the new hide coroutine that Showtips
    /// stores there can still be stopped by a later Showtips call.
    /// </summary>
    IEnumerator StartHidetipes(float timer, int time = 0, string text = "", int yindao = 0)
    {
        yield return new WaitForSeconds(timer);
        yingdao_co = null;
        // A nonzero time chains a second message. For example, Showtips("A", 2, 3, "B", 1) shows A
        // for 2 s, then shows B for 3 s and saves 1 to xinshouyingdao. Showtips runs before the
        // value is updated, so B's animation still follows the old value.
        if (time != 0)
        {
            Showtips(text, time);
            PlayerPrefs.SetInt("xinshouyingdao", yindao);
            Instance.xinshouyingdao = yindao;
        }
        else
        {
            Hidetips();
        }
    }
    IEnumerator StartHidetootip(float timer)
    {
        yield return new WaitForSeconds(timer);
        Hidetootip();
        tootip_co = null;
    }
    //动画

    void InitSpineAni()
    {
        //动画赋值
        var g = Instantiate(Resources.Load<GameObject>("PlayerFab/Spine GameObject (levelup)"));
        // Dunpai is only loaded here as a prefab reference and is not instantiated.
        LevelUP = g.GetComponent<SkeletonAnimation>();
        Dunpai = Resources.Load<GameObject>("Dunpai");
        g.SetActive(false);
        // One Complete handler, added once, hides the animation when it ends.
        LevelUP.state.Complete += (trackEntry) =>
        {
            LevelUP.gameObject.SetActive(false);
        };
    }
    /// <summary>
    /// The animation is placed at z 0 and restarted on track 1 without looping. The Complete
    /// handler from InitSpineAni hides it again when it ends.
    /// </summary>
    public void PlayLevelUP(Vector3 pos)
    {
        // The time scale is reset to 1 before each play.
        LevelUP.timeScale = 1;
        LevelUP.transform.position = new Vector3(pos.x, pos.y, 0);
        LevelUP.AnimationState.SetAnimation(1, "idle", false);
        if (LevelUP.gameObject.activeSelf == false)
        {
            LevelUP.gameObject.SetActive(true);
        }


    }
    //等级照片
    void InitDengjiImage()
    {
        LevelIcons = new List<Sprite>();
        Bigs = new List<Sprite>();
        Smalls = new List<Sprite>();
        // Loads sprites level1 to level12, Big1 to Big4 and Small1 to Small3 into new lists.
        for (int i = 1; i <= 12; i++)
        {
            LevelIcons.Add(Resources.Load<Sprite>("UIImage/level" + i));
        }
        for (int i = 1; i <= 4; i++)
        {
            Bigs.Add(Resources.Load<Sprite>("UIImage/Big" + i));
        }
        for (int i = 1; i <= 3; i++)
        {
            Smalls.Add(Resources.Load<Sprite>("UIImage/Small" + i));
        }
        star1 = Resources.Load<Sprite>("UIImage/Star1");
        star2 = Resources.Load<Sprite>("UIImage/Star2");
        // paimingIcons is not recreated here, so paiming0 to paiming9 are appended to whatever the
        // list already holds.
        for (int i = 0; i < 10; i++)
        {
            paimingIcons.Add(Resources.Load<Sprite>("UIImage/paiming" + i));
        }

    }

    /// <summary>
    /// Picks the first level whose UnlockStar is above the star total, or 12 when none is. With
    /// UnlockStar values 10, 30, 60 for levels 1 to 3 and 25 stars, the result is 2. The table's
    /// keys must run from 1 to Count.
    /// </summary>
    public void SetDengji()
    {
        for (int i = 1; i <= paragraphTable.Count; i++)
        {
            if (Playerxingxing < paragraphTable[i].UnlockStar)
            {
                Dengji = i;
                return;
            }
        }
        Dengji = 12;
    }

    GameObject zhuye;
    GameObject zhandoupanel;
    void Loadzhandoupanel()
    {
        // The panel is created once per match: EndGame destroys it, and Unity then reports the
        // field as null, so the next match builds a new one.
        if (zhandoupanel == null)
        {
            zhandoupanel = Instantiate(ResourcesManager.GetSupermanPerfab("UIPerfab","zhandouPanel"));
            zhandoupanel.name = "zhandouPanel";
            zhandouScript = zhandoupanel.AddComponent<zhandouPanel>();
            zhandoupanel.transform.SetParent(canvas);
            var zhandourect = zhandoupanel.GetComponent<RectTransform>();
            // Zero offsets stretch the panel to fill the canvas. It stays hidden until it is
            // activated elsewhere.
            zhandourect.offsetMax = new Vector2(0, 0);
            zhandourect.offsetMin = new Vector2(0, 0);
            zhandourect.localScale = Vector3.one;
            zhandoupanel.transform.localPosition = Vector3.one;
            zhandoupanel.SetActive(false);
        }

    }
    public RectTransform zhuyeRect;
    public ZhuyePanelUI zhuyeScript;
    public zhandouPanel zhandouScript;
    /// <summary>
    /// Found in InitData; the tooltip and both panels are parented to it.
    /// </summary>
    RectTransform canvas;
    /// <summary>
    /// Loads each table the same way. It starts from the bundled resource text and, when IsTest is
    /// set, replaces that text with the downloaded file unless the request reports an error. The
    /// text is parsed with LitJson into a list and copied into a dictionary where the first row for
    /// each key wins.
    /// </summary>
    IEnumerator InitData()
    {
        paragraphTable = new Dictionary<int, ParagraphTable>();
        playerAttrTable = new Dictionary<int, PlayerAttr>();
        jiangliStar = new Dictionary<int, JiangliStar>();
        JiDaTable = new Dictionary<int, string>();
        JieSuoTable = new Dictionary<int, JieSuo> { };
        daojuTable = new Dictionary<DaoJuType, DaoJuData>();
        caizhuTable = new Dictionary<DaoJuType, CaiZhu>();
        FuritTable = new Dictionary<int, Furit>();
        string text = "";
        TextAsset json = null;
        text = Resources.Load<TextAsset>("duanweipeizhibiao").text;
        if (IsTest)
        {
            WWW w = new WWW(url + "duanweipeizhibiao.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        // Rows are keyed by Level, and SetDengji later looks them up as 1 to Count.
        var paragraphRows = LitJson.JsonMapper.ToObject<List<ParagraphTable>>(text);

        for (int i = 0; i < paragraphRows.Count; i++)
        {
            if (!paragraphTable.ContainsKey(paragraphRows[i].Level))
            {
                paragraphTable.Add(paragraphRows[i].Level, paragraphRows[i]);

            }
        }
        paragraphRows = null;

        json = Resources.Load<TextAsset>("jiaosheshuxingbiao");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "jiaosheshuxingbiao.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        var playerAttrRows = LitJson.JsonMapper.ToObject<List<PlayerAttr>>(text);
        for (int i = 0; i < playerAttrRows.Count; i++)
        {
            if (!playerAttrTable.ContainsKey(playerAttrRows[i].Level))
            {
                playerAttrTable.Add(playerAttrRows[i].Level, playerAttrRows[i]);

            }
        }
        playerAttrRows = null;

        json = Resources.Load<TextAsset>("global");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "global.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        // No dictionary here: each row overwrites constData, so only the last row remains.
        var constRows = LitJson.JsonMapper.ToObject<List<ConstData>>(text);
        for (int i = 0; i < constRows.Count; i++)
        {
            constData = constRows[i];
        }


        json = Resources.Load<TextAsset>("paimingjiangli");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "paimingjiangli.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        var jiangliRows = LitJson.JsonMapper.ToObject<List<JiangliStar>>(text);
        for (int i = 0; i < jiangliRows.Count; i++)
        {
            if (!jiangliStar.ContainsKey(jiangliRows[i].paiming))
            {
                jiangliStar.Add(jiangliRows[i].paiming, jiangliRows[i]);

            }
        }
        json = Resources.Load<TextAsset>("jidaosezhi");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "jidaosezhi.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        var colorRows = LitJson.JsonMapper.ToObject<List<JiDaColor>>(text);
        for (int i = 0; i < colorRows.Count; i++)
        {
            if (!JiDaTable.ContainsKey(colorRows[i].id))
            {
                // Color strings are stored in upper case.
                JiDaTable.Add(colorRows[i].id, colorRows[i].color.ToUpper());

            }
        }
        json = Resources.Load<TextAsset>("daoju");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "daoju.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        var daojuRows = LitJson.JsonMapper.ToObject<List<DaoJuData>>(text);
        for (int i = 0; i < daojuRows.Count; i++)
        {
            // The integer daojuType is cast to the enum to form the key; caizhuTable below uses
            // the same key.
            if (!daojuTable.ContainsKey((DaoJuType)daojuRows[i].daojuType))
            {
                daojuTable.Add((DaoJuType)daojuRows[i].daojuType, daojuRows[i]);
            }
        }
        json = Resources.Load<TextAsset>("caizhu");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "caizhu.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        var caizhuRows = LitJson.JsonMapper.ToObject<List<CaiZhu>>(text);
        for (int i = 0; i < caizhuRows.Count; i++)
        {
            if (!caizhuTable.ContainsKey((DaoJuType)caizhuRows[i].daojuType))
            {
                caizhuTable.Add((DaoJuType)caizhuRows[i].daojuType, caizhuRows[i]);
            }
        }
        json = Resources.Load<TextAsset>("pifuTable");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "pifuTable.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        var jieSuoRows = LitJson.JsonMapper.ToObject<List<JieSuo>>(text);
        for (int i = 0; i < jieSuoRows.Count; i++)
        {
            // Keyed by HeroId. EndGame walks this table from 1 to Count, and StartGame looks up
            // the skin id in it.
            if (!JieSuoTable.ContainsKey(jieSuoRows[i].HeroId))
            {
                JieSuoTable.Add(jieSuoRows[i].HeroId, jieSuoRows[i]);
            }
        }
        json = Resources.Load<TextAsset>("furitTable");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "furitTable.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        var furitRows = LitJson.JsonMapper.ToObject<List<Furit>>(text);
        for (int i = 0; i < furitRows.Count; i++)
        {
            if (!FuritTable.ContainsKey(furitRows[i].id))
            {
                FuritTable.Add(furitRows[i].id, furitRows[i]);
            }
        }
        //npc个性
        npcGexing = new List<NpcGexing>();
        json = Resources.Load<TextAsset>("NPCgexing");
        text = json.text;
        if (IsTest)
        {
            WWW w = new WWW(url + "NPCgexing.txt");
            yield return w;
            if (w.error == null)
            {
                text = w.text;
            }
        }
        // The parsed list replaces the empty list created above, so no duplicates are removed
        // here.
        npcGexing = LitJson.JsonMapper.ToObject<List<NpcGexing>>(text);
        // SetDengji must come after the paragraph table is filled.
        SetDengji();
        InitDengjiImage();
        InitSpineAni();
        LevelImageIcon = new List<Sprite>();
        for (int i = 1; i <= 6; i++)
        {
            LevelImageIcon.Add(Resources.Load<Sprite>("UIImage/" + i));
        }
        // Both objects are looked up by name, so the scene must contain "Canvas" and
        // "EasyTouchControlsCanvas" with a child named "MyJoyStick".
        canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        joy = GameObject.Find("EasyTouchControlsCanvas").transform.Find("MyJoyStick").GetComponent<ETCJoystick>();
        zhuye = Instantiate(ResourcesManager.GetSupermanPerfab("UIPerfab", "zhuye"));
        zhuyeScript = zhuye.AddComponent<ZhuyePanelUI>();
        zhuyeRect = zhuye.GetComponent<RectTransform>();
        zhuyeRect.SetParent(canvas);
        zhuyeRect.offsetMax = new Vector2(0, 0);
        zhuyeRect.offsetMin = new Vector2(0, 0);
        zhuyeRect.localScale = Vector3.one;
        zhuyeRect.localPosition = Vector3.zero;
        xuetiao1 = Resources.Load<Sprite>("UIImage/xueliang1");
        xuetiao2 = Resources.Load<Sprite>("UIImage/xueliang2");
        xuetiao3 = Resources.Load<Sprite>("UIImage/xueliang3");

        dunpai = Resources.Load<Sprite>("UIImage/dunpai");
        dunpai1 = Resources.Load<Sprite>("UIImage/dunpai1");
        dunpai2 = Resources.Load<Sprite>("UIImage/dunpai2");
        // Keeps the manager alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// Rebuilds the name list for each match from the PlayerName text asset, one name per line.
    /// </summary>
    void SetName()
    {
        PlayerNames = new List<string>();
        // Only CRLF separators split the text; lines ending with a bare LF stay joined.
        var str = Resources.Load<TextAsset>("PlayerName").text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
        for (int i = 0; i < str.Length; i++)
        {
            string s = str[i];
            // Names longer than five characters are cut, so "abcdefg" becomes "abcde". Empty lines
            // are skipped.
            if (str[i].Length >= 5)
            {
                s = s.Substring(0, 5);
            }
            if (!string.IsNullOrEmpty(s))
            {
                PlayerNames.Add(s);
            }

        }
    }
    public IEnumerator ShowLoading(int pifu)
    {
        // Setup is deferred by one frame after StartGame has activated the loading panel.
        yield return null;
        SetName();
       
        // The map comes first because CreateMap sets the static Map values that CreatePlayer uses
        // for the spawn position.
        CreateMap(MapLevel);
        joy.visible = true;
        GameTimer = 120;
        CreatePlayer(pifu);
        
        // The enemy manager is created after the player exists.
        EnemyManagerObj = new GameObject("EnemyManager");
        enemyManager = EnemyManagerObj.AddComponent<EnemyManager>();
        Loadzhandoupanel();
         
    }
    //开始游戏

    public void StartGame(int pifu)
    {
       
        zhuyeScript.loadingPanel.gameObject.SetActive(true);
        // Skin 1 is excluded. Any other skin sends one analytics event the first time it is
        // played, mapping the hero's name to its id, and records a "HeroPifu" key so the event is
        // not repeated.
        if (pifu != 1)
        {
            if (!PlayerPrefs.HasKey("HeroPifu" + pifu))
            {
                PlayerPrefs.SetInt("HeroPifu" + pifu, 1);

                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Throws if JieSuoTable has no row for this skin id.
                dic[JieSuoTable[pifu].HeroName] = pifu.ToString();
                Umeng.Analytics.Event("OnePlayPifu", dic);
            }
        }
        StartCoroutine(ShowLoading(pifu));
    }
    //加载地图
    void CreateMap(int level = 1)
    {
        //缩放时间
        Map.MapsScaleTimer = 5;
        Map.ScaleTimer = 10;
        Map.IsMapScale = false;
        //初始坐标
        Map.pos = new Vector2(0, 0);
        //地图宽高
        Map.width = 50;
        Map.height = 50;
        //缩放半径
        Map.Rad = 40;
        Map.MaxRad = 40;
        //缩放系数
        Map.Scale = Map.MaxRad * 0.15f * 0.02f / Map.MapsScaleTimer;
        // With Rad 40 the ring's scale is 4 on every axis.
        wuquan.transform.localScale = new Vector3(Map.Rad * 0.1f, Map.Rad * 0.1f, Map.Rad * 0.1f);
        wuquan.transform.position = new Vector3(0, 0, 0);
        wuquan.gameObject.SetActive(false);
        // Each instance is renamed without the "(Clone)" suffix, so DeleteMap can find it by the
        // same name.
        Instantiate(Resources.Load<GameObject>("Map/bukejisui" + level)).name = "bukejisui" + level;
        Instantiate(Resources.Load<GameObject>("Map/jisuidaoju" + level)).name = "jisuidaoju" + level;
        Instantiate(Resources.Load<GameObject>("Map/map" + level)).name = "map" + level;
        if (ISOneStartGame)
        {
            // The level label is "00" plus the level, for example "001".
            Umeng.GA.StartLevel("00" + level);
        }
    }

    //删除地图
    void DeleteMap(int level = 1)
    {
        // The level must be the one passed to CreateMap. EndGame calls this before it advances
        // MapLevel.
        Destroy(GameObject.Find("bukejisui" + level));
        Destroy(GameObject.Find("jisuidaoju" + level));
        Destroy(GameObject.Find("map" + level));

    }

    /// <param name="GameTimer">游戏时间到结算</param>
    /// <param name="IsPlayer">  游戏的key 玩家 或者是乌鸦</param>
    public void EndGame(bool GameTimer = false, bool IsPlayer = true)
    {
        // Checks four unlock criteria in turn: ads watched, total kills, matches played and first
        // places. A value of -1 disables a criterion. Each scan stops at its first match, so one
        // criterion opens at most one skin view per call.
        for (int i = 1; i <= JieSuoTable.Count; i++)
        {
            if (JieSuoTable[i].guanggaoNum != -1)
            {
                // Saving the count in "IsGuanggaojie" keeps the same ad count from triggering the
                // view again.
                if (JieSuoTable[i].guanggaoNum == GuanggaoNum && PlayerPrefs.GetInt("IsGuanggaojie") != GuanggaoNum)
                {
                    PlayerPrefs.SetInt("IsGuanggaojie", GuanggaoNum);
                    zhuyeScript.ShowJieSuoPifu(i);
                    break;
                }
            }

        }
        DeleteMap(MapLevel);
        zhuyeScript.shengjiBtn.transform.parent.gameObject.SetActive(true);
        if (Isshengji)
        {
            zhuyeScript.duanweitisheng.gameObject.SetActive(true);
            zhuyeScript.InitDuanwei();
            Isshengji = false;
        }

        for (int i = 1; i <= JieSuoTable.Count; i++)
        {
            if (JieSuoTable[i].jishawanjia != -1)
            {
                // Fires only when this match crosses the threshold. With 8 saved kills, 3 kills
                // this match and a threshold of 10, 8 < 10 and 11 >= 10, so the view is shown.
                // This check must run before the kills are added below.
                if (jishawanjia < JieSuoTable[i].jishawanjia && jishawanjia + pl.KillMaxSuperman >= JieSuoTable[i].jishawanjia)
                {
                    zhuyeScript.ShowJieSuoPifu(i);
                    break;
                }
            }
        }
        jishawanjia += pl.KillMaxSuperman;
        PlayerPrefs.SetInt("jishawanjia", jishawanjia);

        // The match count is raised before the check, so a row with jushu 1 fires at the end of
        // the first match.
        jushu++;
        
        for (int i = 1; i <= JieSuoTable.Count; i++)
        {
            if (JieSuoTable[i].jushu != -1)
            {
                if (JieSuoTable[i].jushu == jushu)
                {
                    zhuyeScript.ShowJieSuoPifu(i);
                    break;
                }
            }
        }
        PlayerPrefs.SetInt("jushu", jushu);


        // A rank of -1 skips the first-place handling.
        if (pl.paiming != -1)
        {
            if (pl.paiming == 1)
            {
                oneNumber++;
                PlayerPrefs.SetInt("oneNumber", oneNumber);
                for (int i = 1; i <= JieSuoTable.Count; i++)
                {
                    if (JieSuoTable[i].oneNumber != -1)
                    {
                        if (JieSuoTable[i].oneNumber == oneNumber)
                        {
                            zhuyeScript.ShowJieSuoPifu(i);
                            break;
                        }
                    }
                }
                MapLevel++;
                // MapLevel cycles through 1 to 4: after a win on level 4 it goes to 5 and wraps
                // back to 1.
                if (MapLevel > 4)//**最大关卡
                {
                    MapLevel = 1;
                }
            }
           
        }

        if (ISOneStartGame)
        {
            // All three events reuse one dictionary under the same key, so each is sent with only
            // its own overwritten value.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["局数" + jushu] = "击杀玩家" + jishawanjia;
            Umeng.Analytics.Event("JIShaNPC", dic);
            dic["局数" + jushu] = "复活次数" + pl.FuhuoCiShu;
            Umeng.Analytics.Event("DieNnmber", dic);
            dic["局数" + jushu] = "排名" + pl.paiming;
            Umeng.Analytics.Event("PaiMing", dic);
        }
       
        // The joystick listeners added in CreatePlayer go with the player.
        joy.onTouchStart.RemoveAllListeners();
        joy.onMove.RemoveAllListeners();
        joy.onMoveEnd.RemoveAllListeners();
        // The player and the object named "Mediator" are destroyed, the references are cleared and
        // the camera is reset before the main page is rebuilt.
        Destroy(PlayerObj);
        Destroy(GameObject.Find("Mediator"));
        pl = null;
        enemyManager = null;
        GameObject.Find("Main Camera").transform.position = new Vector3(0, 0, -10);
        zhuyeRect.gameObject.SetActive(true);
        zhuyeScript.InitZhuye();
        // Destroying the panel lets Loadzhandoupanel build a new one for the next match.
        Destroy(zhandoupanel);
    }
    //加载角色
    public void CreatePlayer(int r)
    {

        // The prefab name follows the pattern "Spine GameObject (r)", with r the skin id.
        GameObject l = ResourcesManager.GetSupermanPerfab("PlayerFab", string.Format("Spine GameObject ({0})",r));

        PlayerObj = Instantiate(l);
        PlayerObj.name = "Player";
        // The scale factor comes from player attribute level 1, or level 2 when ISTwoLevel is set.
        // A negative x mirrors the sprite, so a factor of 1.5 gives (-1.5, 1.5, 1.5).
        float bianda = playerAttrTable[1].BiandaBeishu;
        if (ISTwoLevel)
        {
            bianda = playerAttrTable[2].BiandaBeishu;
        }
        PlayerObj.transform.localScale = new Vector3(-bianda, bianda, bianda);
        pl = PlayerObj.AddComponent<Player>();
        pl.ID = r;
        // These joystick listeners stay attached until EndGame removes them, so they must not be
        // added twice for one match.
        joy.onTouchStart.AddListener(pl.startMove);
        joy.onMove.AddListener(pl.Move);
        joy.onMoveEnd.AddListener(pl.XiaohaoLiqi);
        Vector3 pos = Map.GetPos(7, true);
        PlayerObj.transform.position = pos;
        // The arrow is parented to the player, so it moves with the player and is destroyed with
        // it.
        GameObject jiantou = Instantiate(Resources.Load<GameObject>("jiantou"));
        jiantou.transform.SetParent(PlayerObj.transform);
        jiantou.transform.localScale = new Vector3(2, 2, 2);
        jiantou.transform.localPosition = new Vector3(0, -2.15f, 0);
        jiantou.transform.localRotation = Quaternion.Euler(0, 0, -90);

    }


    #region 后续代码

    //1表示看广告返回false表示面板消失
    public bool IsGuanggaoSuccess = true;
    #endregion
    public GameObject ShowAni;
    public Text ShowTips;
    public Text tootip;

    /// <summary>
    /// Set to false in Awake. When it is true, InitData downloads each table from url.
    /// </summary>
    public bool IsTest;
    public Transform wuquan;
    public Example example;
    private string appkey;


}
