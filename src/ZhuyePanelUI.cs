/*
 * Runs the main menu screen: the player's rank badge and stars, the name field, the displayed
 * hero, a settings dropdown for sound and vibration, a skin selection panel, a rank details popup,
 * a rank-up popup and a skin unlock popup. Start wires the buttons and runs the Init methods in an
 * order that matters, because IsJieSuo, ResetPanel and ShangZhenIndex write into objects that
 * InitPifu looks up. Most data comes from the GameManager singleton: JieSuoTable holds the skin
 * unlock requirements keyed from 1, and other fields hold the player's progress counters, Dengji
 * as the rank and HeroId as the equipped skin. Each hero visual is a Spine SkeletonGraphic prefab
 * loaded from Resources by number. It is kept as a child named "Hero" and is destroyed and rebuilt
 * whenever the shown skin changes.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using Umeng;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Each child lookup uses transform.Find with a fixed name. Renaming a child in the hierarchy makes
/// Find return null, and the GetComponent call that follows then throws.
/// </summary>
public class ZhuyePanelUI : MonoBehaviour {
    /// <summary>
    /// Skin id picked in the grid but not yet equipped. It starts at 0, and the equip button
    /// ignores clicks while it is 0.
    /// </summary>
    public int SelectIndex = 0;
    public Button StartBtn;
    public Button SetBtn;
    public Button PaihangbangBtn;
    public Button pifuBtn;
    Image quanquanIcon;
    /// <summary>
    /// Tracks whether the settings dropdown is open. It starts false to match the dropdown being
    /// hidden in InitGongnengPanel.
    /// </summary>
    bool GongNengPanel;
    Image LevelIcon;
    Image Bigduanwei;
    Image Smallduanwei;
    /// <summary>
    /// Star images on the main screen, filled by InitZhuye. starsIcon2 and starsIcon1 do the same
    /// job for the rank-up popup and the rank details popup.
    /// </summary>
    List<Image> starsIcon;
    Image LevelIcon2;
    Image Bigduanwei2;
    Image Smallduanwei2;
    List<Image> starsIcon2;
    Transform gongneng;

    Button ZhendongBtn;
    Button SoundBtn;

    Image ZhendongImg;
    Image SoundImg;

    GameObject DuanweiObj;
    Image DuanWeiIcon;
    Image DuanWeiIconText;
    RectTransform huadongSlider;
    Text huadongSlider_Text;
    Image dengji_slider;

    Text xing1;
    Text xing2;
    Text xing3;
    Text xing4;
    List<Image> starsIcon1;

    Transform center;
    Transform pifuPanel;
    Button pifuClose;

    /// <summary>
    /// One entry per grid cell, indexed by skin id minus 1: the equipped marker, the lock icon and
    /// the background shown while the skin is locked.
    /// </summary>
    List<Transform> shangzhen;
    List<Transform> GridSuo;
    List<Transform> GridBg;

    Text topText;
    Transform bg;
    Button ShangzhenBtn;
    GameObject miaosu;
    Image miaosuImage;
    Text SliderText;
    Text neirong;
    /// <summary>
    /// Half of the grid width left over beyond 630 units. Below 5 the grid switches to smaller
    /// cells, and GridListBtnOnClick reads it to scale the selection frame the same way.
    /// </summary>
    float scwidth;

    /// <summary>
    /// A single selection frame shared by all grid cells; it is reparented onto whichever cell was
    /// clicked last.
    /// </summary>
    GameObject BgBianKuang;

    InputField inputText;
    /// <summary>
    /// Handle of the running scale animation, kept so StartFangda_co can stop it before starting
    /// another.
    /// </summary>
    Coroutine Fangda_co;

    public Button shengjiBtn;
    public GameObject duanweitisheng;

    public GameObject loadingPanel;

    Text JieSuoHeroName;
    Transform pifujiesuo;
    /// <summary>
    /// Skin id currently shown in the unlock popup; the popup's equip button equips this skin.
    /// </summary>
    int jiesuoshangzheng = 0;
    private void Start()
    {
        InitShengji();
        InitGongnengPanel();
        Transform downtf = transform.Find("Down");
        StartBtn = downtf.Find("StartGame").GetComponent<Button>();
        StartBtn.onClick.AddListener(StartBtnOnclick);
        PaihangbangBtn = downtf.Find("Paihangbang").GetComponent<Button>();
        PaihangbangBtn.onClick.AddListener(PaihangbangBtnOnclick);
        pifuBtn = downtf.Find("pifu").GetComponent<Button>();

        center = transform.Find("Center");
        shengjiBtn = center.Find("shengji").GetChild(0).GetComponent<Button>();
        loadingPanel = transform.Find("loading").gameObject;
        loadingPanel.SetActive(false);

        // On Android and iOS the level-up button requests a rewarded ad tagged TWOLEVEL. On other
        // platforms a click only plays the sound.
        shengjiBtn.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayAudioSource("dianjiyinyue");
            if (Application.platform==RuntimePlatform.Android|| Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GameManager.Instance.GuanggaoType = GuangGaoListener.TWOLEVEL;
                GameManager.Instance.example.ShowRewardAd();
            }
        });
        // The saved name fills the field only when it is non-empty. Otherwise the field keeps its
        // scene text, and StartBtnOnclick treats an empty entry as the default name.
        inputText = center.Find("InputField").GetComponent<InputField>();
        if (!string.IsNullOrEmpty(GameManager.Instance.PlayerName))
        {
            inputText.text = GameManager.Instance.PlayerName;
        }
        LevelIcon = center.Find("LevelIcon").GetComponent<Image>();
        Initduanweixiangqing();
        LevelIcon.GetComponent<Button>().onClick.AddListener(ShowDuanwei);
        Bigduanwei = center.Find("duanwei").GetComponent<Image>();
        Smallduanwei = center.Find("duanwei").Find("Image").GetComponent<Image>();
        starsIcon = new List<Image>();
        Transform starParent = center.Find("xingxingParent");
        for (int i = 0; i < starParent.childCount; i++)
        {
            starsIcon.Add(starParent.GetChild(i).GetComponent<Image>());
        }
        pifuBtn.onClick.AddListener(pifuBtnOnclick);
        // InitPifu looks up the description objects that its own ResetPanel call writes into.
        // InitJieSuoPifu has to run before the loop below, which can open the unlock popup.
        InitZhuye();
        InitPifu();
        SetPlayerPifu();
        InitJieSuoPifu();
        // "IsDayjie" stores the login day count on which the daily unlock popup was last shown, so
        // the popup appears at most once per day value.
        int isdayjie = PlayerPrefs.GetInt("IsDayjie");
        // JieSuoTable is keyed from 1 to Count. The search ends at the first skin whose login-day
        // requirement equals the current login day count, and its popup opens only if it was not
        // already shown for that count. Example: dengluDay 3, a skin requiring 3 days and IsDayjie
        // 2 open the popup and set IsDayjie to 3; the next start with dengluDay still 3 skips it.
        for (int i = 1; i <= GameManager.Instance.JieSuoTable.Count; i++)
        {
            if (GameManager.Instance.JieSuoTable[i].dengluDay != -1)
            {
                if (GameManager.Instance.JieSuoTable[i].dengluDay == GameManager.Instance.dengluDay)
                {
                    {
                        if (isdayjie != GameManager.Instance.dengluDay)
                        {
                            GameManager.Instance.zhuyeScript.ShowJieSuoPifu(i);
                            PlayerPrefs.SetInt("IsDayjie", GameManager.Instance.dengluDay);
                        }
                        break;
                    }
                }
            }
        }
        // Reapplies the stored sound setting: IsCloseSound true writes 1 to "Sound" and passes 1
        // to SetSound, the same mapping SoundBtnOnClick uses.
        if (GameManager.Instance.IsCloseSound)
        {
            PlayerPrefs.SetInt("Sound", 1);
            SoundManager.Instance.SetSound(1);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
            SoundManager.Instance.SetSound(0);
        }
    }
    /// <summary>
    /// Plays the level-up effect on the main screen. It sets the two-level flag, runs the
    /// grow-then-shrink animation on the displayed hero and hides the level-up button's container.
    /// </summary>
    public void CallTwoLevel()
    {
        GameManager.Instance.ISTwoLevel = true;
        Transform heroTF = center.Find("Hero");
        if (heroTF != null)
        {
            StartFangda_co(heroTF);
        }
        shengjiBtn.transform.parent.gameObject.SetActive(false);
        GameManager.Instance.PlayLevelUP(heroTF.position);
    }
    /// <summary>
    /// Builds the skin unlock popup once. Both of its buttons close it and rebuild the main-screen
    /// hero through SetPlayerPifu. Only the equip button first writes the shown skin to HeroId and
    /// to the "HeroId" preference.
    /// </summary>
    private void InitJieSuoPifu()
    {
        pifujiesuo = transform.Find("pifujiesuo");
        JieSuoHeroName = pifujiesuo.Find("bg").GetChild(0).GetComponent<Text>();
        pifujiesuo.Find("shangBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayAudioSource("dianjiyinyue");
            PlayerPrefs.SetInt("HeroId", jiesuoshangzheng);
            GameManager.Instance.HeroId = jiesuoshangzheng;
            SetPlayerPifu();
            pifujiesuo.gameObject.SetActive(false);
        });
        pifujiesuo.Find("bushangBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayAudioSource("dianjiyinyue");
            pifujiesuo.gameObject.SetActive(false);
            SetPlayerPifu();

        });
        // Starts hidden; ShowJieSuoPifu is what opens it.
        pifujiesuo.gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens the unlock popup for skin index and replaces its previewed skeleton. It also logs a
    /// "jiesuoPifu" analytics event keyed by the skin's hero name, with the index as the value.
    /// </summary>
    public void ShowJieSuoPifu(int index)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(GameManager.Instance.JieSuoTable[index].HeroName, index.ToString());

        Umeng.Analytics.Event("jiesuoPifu", dic);

        pifujiesuo.gameObject.SetActive(true);
        bool flag = true;
        // Destroy only takes effect at the end of the frame, so each found "Hero" is detached
        // first. Otherwise Find would return the same child again and the loop would never end.
        // Detaching also clears any extra copies left by earlier calls.
        while (flag)
        {
            Transform heroTF = pifujiesuo.Find("Hero").Find("Hero");
            if (heroTF != null)
            {
                heroTF.SetParent(null);
                Destroy(heroTF.gameObject);
            }
            else
            {
                flag = false;
            }
        }
        // Remembered so the popup's equip button knows which skin to equip.
        jiesuoshangzheng = index;
        // Prefab names follow "SkeletonGraphic (N)", where N is the skin id; for example, index 3
        // loads "PlayerFabUI/SkeletonGraphic (3)".
        GameObject go = Instantiate(Resources.Load<GameObject>(string.Format("PlayerFabUI/SkeletonGraphic ({0})", index)));
        go.name = "Hero";
        JieSuoHeroName.text = GameManager.Instance.JieSuoTable[index].HeroName;
        go.transform.SetParent(pifujiesuo.Find("Hero"));
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = new Vector3(0, 0, 0);
        // Track 1 loops the "idle" animation.
        go.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(1, "idle", true);
    }
    /// <summary>
    /// Builds the skin panel once. It sets up the shared selection frame, the close and equip
    /// buttons, the description block, and one grid cell per child of the Mask's first child, with
    /// cell i showing skin i + 1.
    /// </summary>
    private void InitPifu()
    {
        BgBianKuang = Instantiate(Resources.Load<GameObject>("UIPerfab/BgBiankuang"));
        BgBianKuang.SetActive(false);
        pifuPanel = transform.Find("pifuPanel");
        pifuPanel.gameObject.SetActive(false);
        bg = pifuPanel.Find("bg");
        topText = bg.Find("Text (1)").GetComponent<Text>();
        pifuClose = bg.Find("Button").GetComponent<Button>();
        // Close restores the main-screen items that pifuBtnOnclick hid, including the center hero.
        pifuClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayAudioSource("dianjiyinyue");
            pifuPanel.gameObject.SetActive(false);
            quanquanIcon.gameObject.SetActive(true);
            inputText.gameObject.SetActive(true);
            Transform heroTF = center.Find("Hero");
            shengjiBtn.transform.parent.gameObject.SetActive(true);
            if (heroTF != null)
            {
                heroTF.gameObject.SetActive(true);
            }

        });
        ShangzhenBtn = bg.Find("Button (1)").GetComponent<Button>();
        // Equips the last grid pick. SetPlayerPifu(false) rebuilds the main-screen hero hidden
        // because the panel still covers it, and the close button reactivates it. The final
        // IsJieSuo call refills the description for the new skin, since ResetPanel leaves it
        // describing the last skin it checked.
        ShangzhenBtn.onClick.AddListener(() => {
            SoundManager.Instance.PlayAudioSource("dianjiyinyue");
            if (SelectIndex != 0)
            {
                PlayerPrefs.SetInt("HeroId", SelectIndex);
                GameManager.Instance.HeroId = SelectIndex;
                shangzhen[GameManager.Instance.HeroId - 1].gameObject.SetActive(true);
                ShangzhenBtn.gameObject.SetActive(false);
                miaosu.gameObject.SetActive(true);
                SetPlayerPifu(false);
                ShangZhenIndex(GameManager.Instance.HeroId);
                ResetPanel();
                IsJieSuo(GameManager.Instance.HeroId);
            }
        });
        ShangzhenBtn.gameObject.SetActive(false);
        miaosu = bg.Find("Image (1)").gameObject;
        miaosu.SetActive(false);
        miaosuImage = miaosu.transform.Find("Image").GetComponent<Image>();
        SliderText = miaosu.transform.Find("sliderText").GetComponent<Text>();
        neirong = miaosu.transform.Find("Text").GetComponent<Text>();
        Transform Imgtf = bg.Find("Mask").GetChild(0);
        shangzhen = new List<Transform>();
        GridSuo = new List<Transform>();
        GridBg = new List<Transform>();
        // Each cell gets its own skeleton instance. The click handler captures that instance, and
        // GridListBtnOnClick reads the skin id back from its name.
        for (int i = 0; i < Imgtf.childCount; i++)
        {
            Transform tf = Imgtf.GetChild(i);
            shangzhen.Add(tf.Find("shangzhen"));
            // JieSuoTable needs an entry for every cell, meaning keys 1 to childCount.
            tf.Find("Text").GetComponent<Text>().text = GameManager.Instance.JieSuoTable[i + 1].HeroName;
            GridSuo.Add(tf.Find("suo"));
            GridBg.Add(tf.Find("Image"));
            GameObject go = Resources.Load<GameObject>(string.Format("PlayerFabUI/SkeletonGraphic ({0})", i + 1));
            GameObject goSkeleton = Instantiate(go);
            tf.GetComponent<Button>().onClick.AddListener(() => {
                SoundManager.Instance.PlayAudioSource("dianjiyinyue");
                GridListBtnOnClick(goSkeleton);
            });
            goSkeleton.transform.SetParent(Imgtf.GetChild(i));
            goSkeleton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            goSkeleton.transform.localPosition = new Vector3(0.7f, 28.7f, 0.7f);
            // Sibling index 0 is drawn first, so the skeleton sits beneath the cell's other UI
            // children.
            goSkeleton.transform.SetSiblingIndex(0);
            shangzhen[i].gameObject.SetActive(false);
            // Every cell starts locked and unmarked; ResetPanel below sets the real state.
            GridSuo[i].gameObject.SetActive(true);
        }
        RectTransform maskRect = Imgtf.GetComponent<RectTransform>();
        // Example: a grid 700 wide gives scwidth 35, which is used as the horizontal spacing. A
        // grid 600 wide gives -15, so cells shrink to 189 by 202.5, spacing becomes (600 - 567) /
        // 2 = 16.5 and the cell backgrounds scale to 0.9.
        scwidth = (maskRect.rect.width - 630) * 0.5f;
        if (scwidth < 5)
        {
            Imgtf.GetComponent<GridLayoutGroup>().cellSize = new Vector2(189, 202.5f);
            Imgtf.GetComponent<GridLayoutGroup>().spacing = new Vector2((maskRect.rect.width - 567) * 0.5f, 20);
            for (int i = 0; i < GridBg.Count; i++)
            {
                GridBg[i].localScale = new Vector3(0.9f, 0.9f, 0.9f);
                GridBg[i].localPosition = new Vector3(0, 0, 0);
            }
        }
        else {
            Imgtf.GetComponent<GridLayoutGroup>().spacing = new Vector2(scwidth, 20);
        }
        ShangZhenIndex(GameManager.Instance.HeroId);
        ResetPanel();
    }
    /// <summary>
    /// Refreshes every grid cell from the unlock rules. Unlocked cells hide their lock icon and
    /// background, locked ones show both, and only the equipped skin's marker stays on. IsJieSuo
    /// also writes the description texts, so afterwards they describe the last skin in the grid;
    /// callers therefore call IsJieSuo again for the skin they want described.
    /// </summary>
    private void ResetPanel()
    {
        for (int j = 0; j < GridSuo.Count; j++)
        {
            if (IsJieSuo(j + 1))
            {
                GridSuo[j].gameObject.SetActive(false);
                GridBg[j].gameObject.SetActive(false);
            }
            else {
                GridSuo[j].gameObject.SetActive(true);
                GridBg[j].gameObject.SetActive(true);
            }
        }
        for (int i = 0; i < shangzhen.Count; i++)
        {
            shangzhen[i].gameObject.SetActive(false);
        }
        // HeroId is 1-based while the lists are 0-based, so HeroId has to lie between 1 and the
        // number of cells.
        shangzhen[GameManager.Instance.HeroId - 1].gameObject.SetActive(true);
    }
    /// <summary>
    /// Handles a grid click. The frame moves onto the clicked cell, then the skin id is parsed from
    /// the skeleton name. Instantiate names a copy of "SkeletonGraphic (3)" as "SkeletonGraphic
    /// (3)(Clone)"; splitting on '(' and ')' gives "SkeletonGraphic ", "3", "", "Clone", "", so
    /// element 1 yields id 3.
    /// </summary>
    private void GridListBtnOnClick(GameObject obj) {
        int id = 1;
        
        BgBianKuang.transform.SetParent(obj.transform.parent);
        // In the narrow layout the frame uses the same 0.9 scale as the cell backgrounds.
        if (scwidth<5)
        {
            BgBianKuang.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        else
        {
            BgBianKuang.transform.localScale = new Vector3(1, 1, 1);
        }
        BgBianKuang.transform.localPosition = new Vector3(0, 0, 0);
        BgBianKuang.SetActive(true);
        if (int.TryParse(obj.name.Split('(', ')')[1], out id))
        {
            // Clicking the equipped skin shows its description and hides the equip button;
            // SelectIndex keeps its previous value.
            if (id== GameManager.Instance.HeroId)
            {
                miaosu.SetActive(true);
                ShangzhenBtn.gameObject.SetActive(false);
                ResetPanel();
                IsJieSuo(id);
                ShangZhenIndex(id);
            }
            else
            {
                // Any other skin is previewed and becomes the pending pick. The equip button
                // appears only if that skin is unlocked; otherwise the description shows the
                // progress that IsJieSuo has just written.
                ShangZhenIndex(id);
                SelectIndex = id;
                if (IsJieSuo(id))
                {
                    ShangzhenBtn.gameObject.SetActive(true);
                    miaosu.SetActive(false);
                }
                else {
                    ShangzhenBtn.gameObject.SetActive(false);
                    miaosu.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Decides whether skin index is unlocked and, as a side effect, fills the description block
    /// with the requirement and the player's progress. Requirements are checked in a fixed order:
    /// rank, players killed, login days, matches played, first places, ads watched. The first field
    /// not equal to -1 decides and the rest are ignored. If every field is -1, nothing is written
    /// and the result is false.
    /// </summary>
    public bool IsJieSuo(int index) {
        bool isjiesuo = false;
        if (GameManager.Instance.JieSuoTable[index].duanwei!=-1)
        {
            // Progress fill is current over required; for example, rank 4 against a requirement of
            // 6 gives 0.667 and the text "4/6". Image.fillAmount clamps values above 1.
            miaosuImage.fillAmount = (float)GameManager.Instance.Dengji / GameManager.Instance.JieSuoTable[index].duanwei;
            SliderText.text = string.Format("{0}/{1}", GameManager.Instance.Dengji, GameManager.Instance.JieSuoTable[index].duanwei);
            string neironstr = "解锁段位";
            // Rank is 1-based. With dengji = duanwei - 1, dividing by 3 gives the tier: 0 bronze,
            // 1 silver, 2 gold, 3 diamond. duanwei % 3 gives the sub-rank: 1 is Ⅰ, 2 is Ⅱ, 0 is Ⅲ.
            // For example, duanwei 5 gives dengji 4, which is silver Ⅱ, and duanwei 3 gives bronze
            // Ⅲ.
            int dengji = GameManager.Instance.JieSuoTable[index].duanwei-1;
            //青铜3级 0-青铜 1-白银 2-黄金 3-钻石 =》dengji/3
            //级别 dengji%3==0-Ⅲ dengji%3==1-Ⅰ dengji%3==2-Ⅱ
            if (dengji / 3 == 0)
            {
                // A requirement above 12 gives dengji / 3 of 4 or more, which matches no tier
                // name, so only the sub-rank numeral is appended.
                neironstr += "青铜";
            }
            if (dengji/3==1)
            {
                neironstr += "白银";
            }
            if (dengji / 3 == 2)
            {
                neironstr += "黄金";
            }
            if (dengji / 3 == 3)
            {
                neironstr += "钻石";
            }
            if (GameManager.Instance.JieSuoTable[index].duanwei % 3==1)
            {
                neironstr += "Ⅰ";
            }
            if (GameManager.Instance.JieSuoTable[index].duanwei % 3 == 2)
            {
                neironstr += "Ⅱ";
            }
            if (GameManager.Instance.JieSuoTable[index].duanwei % 3 == 0)
            {
                neironstr += "Ⅲ";
            }
            neirong.text = neironstr;
            // The skin unlocks once the player's rank reaches the requirement; Dengji 6 unlocks a
            // skin with duanwei 6.
            if (GameManager.Instance.JieSuoTable[index].duanwei<=GameManager.Instance.Dengji)
            {
                isjiesuo = true;
            }
            else
            {
                isjiesuo = false;
            }
        }
        else if (GameManager.Instance.JieSuoTable[index].jishawanjia != -1)
        {
            miaosuImage.fillAmount = (float)GameManager.Instance.jishawanjia / GameManager.Instance.JieSuoTable[index].jishawanjia;
            SliderText.text = string.Format("{0}/{1}", GameManager.Instance.jishawanjia, GameManager.Instance.JieSuoTable[index].jishawanjia);
            neirong.text = "击杀玩家" + GameManager.Instance.JieSuoTable[index].jishawanjia + "次解锁";
            if (GameManager.Instance.JieSuoTable[index].jishawanjia <= GameManager.Instance.jishawanjia)
            {
                isjiesuo = true;
            }
            else
            {
                isjiesuo = false;
            }
        }
        else if (GameManager.Instance.JieSuoTable[index].dengluDay!=-1)
        {
            miaosuImage.fillAmount = (float)GameManager.Instance.dengluDay / GameManager.Instance.JieSuoTable[index].dengluDay;
            SliderText.text = string.Format("{0}/{1}", GameManager.Instance.dengluDay, GameManager.Instance.JieSuoTable[index].dengluDay);
            neirong.text = "登陆天数"+GameManager.Instance.JieSuoTable[index].dengluDay+"天解锁";
            if (GameManager.Instance.JieSuoTable[index].dengluDay<= GameManager.Instance.dengluDay)
            {
                isjiesuo= true;
            }
            else {
                isjiesuo = false;
            }
        }
        else if (GameManager.Instance.JieSuoTable[index].jushu != -1)
        {
            miaosuImage.fillAmount = (float)GameManager.Instance.jushu / GameManager.Instance.JieSuoTable[index].jushu;
            SliderText.text = string.Format("{0}/{1}", GameManager.Instance.jushu, GameManager.Instance.JieSuoTable[index].jushu);
            neirong.text = "完成局数" + GameManager.Instance.JieSuoTable[index].jushu + "局解锁";
            if (GameManager.Instance.JieSuoTable[index].jushu <= GameManager.Instance.jushu)
            {
                isjiesuo = true;
            }
            else
            {
                isjiesuo = false;
            }
        }
        else if (GameManager.Instance.JieSuoTable[index].oneNumber != -1)
        {
            miaosuImage.fillAmount = (float)GameManager.Instance.oneNumber / GameManager.Instance.JieSuoTable[index].oneNumber;
            SliderText.text = string.Format("{0}/{1}", GameManager.Instance.oneNumber, GameManager.Instance.JieSuoTable[index].oneNumber);
            neirong.text = "获得第一名" + GameManager.Instance.JieSuoTable[index].oneNumber + "次解锁";
            if (GameManager.Instance.JieSuoTable[index].oneNumber <= GameManager.Instance.oneNumber)
            {
                isjiesuo = true;
            }
            else
            {
                isjiesuo = false;
            }
        }
        else if (GameManager.Instance.JieSuoTable[index].guanggaoNum != -1)
        {
            miaosuImage.fillAmount = (float)GameManager.Instance.GuanggaoNum / GameManager.Instance.JieSuoTable[index].guanggaoNum;
            SliderText.text = string.Format("{0}/{1}", GameManager.Instance.GuanggaoNum, GameManager.Instance.JieSuoTable[index].guanggaoNum);
            neirong.text = "看广告" + GameManager.Instance.JieSuoTable[index].guanggaoNum + "次解锁";
            if (GameManager.Instance.JieSuoTable[index].guanggaoNum <= GameManager.Instance.GuanggaoNum)
            {
                isjiesuo = true;
            }
            else
            {
                isjiesuo = false;
            }
        }
        return isjiesuo;
    }
    /// <summary>
    /// Replaces the large preview at the top of the skin panel with skin index and shows its hero
    /// name. Detaching each child before Destroy keeps the loop from finding the same
    /// pending-destroy child forever.
    /// </summary>
    private void ShangZhenIndex(int index)
    {
        bool flag = true;
        while (flag)
        {
            Transform heroTF = bg.Find("Hero");
            if (heroTF != null)
            {
                heroTF.SetParent(null);
                Destroy(heroTF.gameObject);
            }
            else
            {
                flag = false;
            }
        }
        GameObject go = Instantiate(Resources.Load<GameObject>(string.Format("PlayerFabUI/SkeletonGraphic ({0})", index)));
        go.name = "Hero";
        topText.text=GameManager.Instance.JieSuoTable[index].HeroName;
        go.transform.SetParent(bg);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = new Vector3(9, 556f, 0);
        go.transform.Rotate(new Vector3(0, 0, 0));
        go.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(1, "idle", true);
    }
    /// <summary>
    /// Rebuilds the main-screen hero as the equipped skin, scaled by BiandaBeishu of
    /// playerAttrTable entry 1. Passing flag false builds it hidden.
    /// </summary>
    private void SetPlayerPifu(bool flag = true) {
        Transform heroTF = center.Find("Hero");
        if (heroTF != null)
        {
            Destroy(heroTF.gameObject);
        }
        GameObject go = Instantiate(Resources.Load<GameObject>(string.Format("PlayerFabUI/SkeletonGraphic ({0})",GameManager.Instance.HeroId)));
        go.name = "Hero";
        go.transform.SetParent(center);
        float scalenum = GameManager.Instance.playerAttrTable[1].BiandaBeishu;
        go.transform.localScale = new Vector3(scalenum, scalenum, scalenum);
        go.transform.localPosition = new Vector3(6, 25, 0);
        go.transform.Rotate(new Vector3(0, 0, 0));
        go.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(1, "idle", true);
        go.SetActive(flag);
    }
    /// <summary>
    /// Collects references for the rank details popup, which starts hidden and closes with its own
    /// button. The four threshold labels come from children of "Image (3)".
    /// </summary>
    private void Initduanweixiangqing() {
        DuanweiObj = transform.Find("duanweixiangqing").gameObject;
        DuanweiObj.SetActive(false);
        Transform tf = DuanweiObj.transform.Find("bg");
        tf.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(()=> {
            SoundManager.Instance.PlayAudioSource("dianjiyinyue");
            DuanweiObj.SetActive(false);
        });
        DuanWeiIcon = tf.Find("icon").GetComponent<Image>();
        DuanWeiIconText = tf.Find("Image").GetComponent<Image>();
        huadongSlider = tf.Find("Image (2)").GetComponent<RectTransform>();
        huadongSlider_Text = huadongSlider.Find("Text").GetComponent<Text>();
        Transform tf1 = tf.Find("Image (3)");
        dengji_slider= tf1.Find("Image (4)").GetComponent<Image>();
        //text
        xing1 = tf1.Find("Image").Find("Text").GetComponent<Text>();
        xing2 = tf1.Find("Image (1)").Find("Text (1)").GetComponent<Text>();
        xing3 = tf1.Find("Image (2)").Find("Text (2)").GetComponent<Text>();
        xing4 = tf1.Find("Image (3)").Find("Text (3)").GetComponent<Text>();
        Transform starParent = tf.Find("Image (1)");
        starsIcon1 = new List<Image>();
        for (int i = 0; i < starParent.childCount; i++)
        {
            starsIcon1.Add(starParent.GetChild(i).GetComponent<Image>());
        }
    }
    ////显示段位详情
    void ShowDuanwei()
    {
        // Opens the rank details popup. The four labels show UnlockStar for paragraphTable entries
        // 1, 4, 7 and 10. For the badge, Dengji 5 gives Bigs[ceil(5/3) - 1] = Bigs[1] and
        // LevelIcons[4].
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
        DuanweiObj.SetActive(true);
        xing1.text = GameManager.Instance.paragraphTable[1].UnlockStar.ToString();
        xing2.text = GameManager.Instance.paragraphTable[4].UnlockStar.ToString();
        xing3.text = GameManager.Instance.paragraphTable[7].UnlockStar.ToString();
        xing4.text = GameManager.Instance.paragraphTable[10].UnlockStar.ToString();
        DuanWeiIconText.sprite = GameManager.Instance.Bigs[(int)Mathf.Ceil(GameManager.Instance.Dengji / 3.0f) - 1];
        DuanWeiIcon.sprite = GameManager.Instance.LevelIcons[GameManager.Instance.Dengji - 1];
        //星星
        if (GameManager.Instance.Dengji % 3 == 0)
        {
            // When Dengji is a multiple of 3, all stars are lit. Otherwise the first Dengji % 3
            // stars are lit; for example, Dengji 5 lights stars 0 and 1.
            for (int i = 0; i < starsIcon1.Count; i++)
            {
                starsIcon1[i].sprite = GameManager.Instance.star1;
            }
        }
        else
        {
            for (int j = 0; j < starsIcon1.Count; j++)
            {
                if (j <= (GameManager.Instance.Dengji % 3 - 1))
                {
                    starsIcon1[j].sprite = GameManager.Instance.star1;
                }
                else
                {
                    starsIcon1[j].sprite = GameManager.Instance.star2;
                }
            }
        }
        // The progress bar is piecewise. Stars up to the entry-1 threshold map to 0 to 0.17, the
        // spans up to entries 4 and 7 each add 0.22, and the span up to entry 10 adds 0.245,
        // ending at 0.855. The marker x is 750 * fill - 350. Example: thresholds 10 and 30 with 20
        // stars give (20 - 10) / 20 * 0.22 + 0.17 = 0.28, so x = -140.
        if (GameManager.Instance.Playerxingxing <= GameManager.Instance.paragraphTable[1].UnlockStar)
        {
            float xingfloat = (float)GameManager.Instance.Playerxingxing / GameManager.Instance.paragraphTable[1].UnlockStar * 0.17f;
            dengji_slider.fillAmount = xingfloat;
            huadongSlider.localPosition = new Vector3(750 * xingfloat - 350, -95, 0);
            huadongSlider_Text.text = GameManager.Instance.Playerxingxing.ToString();
        }
        else if (GameManager.Instance.Playerxingxing > GameManager.Instance.paragraphTable[1].UnlockStar && GameManager.Instance.Playerxingxing <= GameManager.Instance.paragraphTable[4].UnlockStar)
        {
            float xingfloat = (float)(GameManager.Instance.Playerxingxing - GameManager.Instance.paragraphTable[1].UnlockStar) / (GameManager.Instance.paragraphTable[4].UnlockStar - GameManager.Instance.paragraphTable[1].UnlockStar) * 0.22f + 0.17f;
            huadongSlider.localPosition = new Vector3(750 * xingfloat - 350, -95, 0);
            huadongSlider_Text.text = GameManager.Instance.Playerxingxing.ToString();
            dengji_slider.fillAmount = xingfloat;
        }
        else if (GameManager.Instance.Playerxingxing > GameManager.Instance.paragraphTable[4].UnlockStar && GameManager.Instance.Playerxingxing <= GameManager.Instance.paragraphTable[7].UnlockStar)
        {
            float xingfloat = (float)(GameManager.Instance.Playerxingxing - GameManager.Instance.paragraphTable[4].UnlockStar) / (GameManager.Instance.paragraphTable[7].UnlockStar - GameManager.Instance.paragraphTable[4].UnlockStar) * 0.22f + 0.39f;
            huadongSlider.localPosition = new Vector3(750 * xingfloat - 350, -95, 0);
            huadongSlider_Text.text = GameManager.Instance.Playerxingxing.ToString();
            dengji_slider.fillAmount = xingfloat;
        }
        else if (GameManager.Instance.Playerxingxing > GameManager.Instance.paragraphTable[7].UnlockStar && GameManager.Instance.Playerxingxing <= GameManager.Instance.paragraphTable[10].UnlockStar)
        {
            float xingfloat = (float)(GameManager.Instance.Playerxingxing - GameManager.Instance.paragraphTable[7].UnlockStar) / (GameManager.Instance.paragraphTable[10].UnlockStar - GameManager.Instance.paragraphTable[7].UnlockStar) * 0.245f + 0.61f;
            huadongSlider.localPosition = new Vector3(750 * xingfloat - 350, -95, 0);
            huadongSlider_Text.text = GameManager.Instance.Playerxingxing.ToString();
            dengji_slider.fillAmount = xingfloat;
        }
        else
        {
            // Above the entry-10 threshold the fill is simply stars over the entry-12 threshold;
            // it does not continue from 0.855.
            float xingfloat = (float)GameManager.Instance.Playerxingxing / GameManager.Instance.paragraphTable[12].UnlockStar;
            dengji_slider.fillAmount = xingfloat;
            huadongSlider.localPosition = new Vector3(750 * xingfloat - 350, -95, 0);
            huadongSlider_Text.text = GameManager.Instance.Playerxingxing.ToString();
            dengji_slider.fillAmount = xingfloat;
        }
    }

    ////显示段位升级详情
    //==========================================================================================
    public void InitShengji() {
        // Sets up the rank-up popup and leaves it hidden. Its button closes it and, if some skin
        // requires exactly the current rank, opens the unlock popup for the first such skin; for
        // example, reaching Dengji 6 offers a skin with duanwei 6.
        duanweitisheng = transform.Find("duanweitisheng").gameObject;
        duanweitisheng.transform.Find("Btn").GetComponent<Button>().onClick.AddListener(()=> {
            SoundManager.Instance.PlayAudioSource("dianjiyinyue");
            duanweitisheng.SetActive(false);
            for (int i = 1; i <= GameManager.Instance.JieSuoTable.Count; i++)
            {
                if (GameManager.Instance.JieSuoTable[i].duanwei != -1)
                {
                    if (GameManager.Instance.JieSuoTable[i].duanwei == GameManager.Instance.Dengji)
                    {
                        GameManager.Instance.zhuyeScript.ShowJieSuoPifu(i);
                        break;
                    }
                }
            }
        });
        Transform tf = duanweitisheng.transform.Find("Center");
        LevelIcon2 = tf.Find("LevelIcon").GetComponent<Image>();
        Bigduanwei2 = tf.Find("duanwei").GetComponent<Image>();
        Smallduanwei2 = tf.Find("duanwei").Find("Image").GetComponent<Image>();
        starsIcon2 = new List<Image>();
        Transform starParent = tf.Find("xingxingParent");
        for (int i = 0; i < starParent.childCount; i++)
        {
            starsIcon2.Add(starParent.GetChild(i).GetComponent<Image>());
        }
        duanweitisheng.SetActive(false);
    }
    /// <summary>
    /// Builds the settings dropdown, closed at start. Its sound and vibration buttons show icons
    /// that follow the GameManager flags.
    /// </summary>
    public void InitGongnengPanel() {
        GongNengPanel = false;
        Transform toptf = transform.Find("top");
        quanquanIcon = toptf.Find("Image").GetComponent<Image>();
        SetBtn = toptf.Find("Set").GetComponent<Button>();
        SetBtn.onClick.AddListener(SetBtnOnClick);
        gongneng = toptf.Find("gongneng");
        GameObject ZhendongObj = gongneng.Find("zhendong").gameObject;
        ZhendongBtn = ZhendongObj.GetComponent<Button>();
        ZhendongBtn.onClick.AddListener(ZhendongBtnOnClick);
        ZhendongImg = ZhendongObj.GetComponent<Image>();
        GameObject SoundObj = gongneng.Find("sound").gameObject;
        SoundBtn = SoundObj.GetComponent<Button>();
        SoundBtn.onClick.AddListener(SoundBtnOnClick);
        SoundImg = SoundObj.GetComponent<Image>();
        SetGongNengImage();
        gongneng.gameObject.SetActive(false);
    }
    void SoundBtnOnClick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
        // IsCloseSound true is stored as 1 in "Sound" and passed to SetSound as 1; false stores
        // and passes 0.
        GameManager.Instance.IsCloseSound = !GameManager.Instance.IsCloseSound;
        if (GameManager.Instance.IsCloseSound)
        {
            PlayerPrefs.SetInt("Sound", 1);
            SoundManager.Instance.SetSound(1);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
            SoundManager.Instance.SetSound(0);
        }
        SetGongNengImage();
    }
    void ZhendongBtnOnClick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
        // Only the preference and the icon change here; nothing is sent to SoundManager.
        GameManager.Instance.IsZhenDong = !GameManager.Instance.IsZhenDong;
        if (GameManager.Instance.IsZhenDong)
        {
            PlayerPrefs.SetInt("zhendong", 1);
        }
        else
        {
            PlayerPrefs.SetInt("zhendong", 0);
        }
        SetGongNengImage();
    }
    /// <summary>
    /// IsCloseSound true shows "UIImage/opensound" and false shows "UIImage/closesound". The
    /// vibration icon follows IsZhenDong directly. Both sprites are loaded from Resources on every
    /// call.
    /// </summary>
    void SetGongNengImage()
    {
        if (GameManager.Instance.IsCloseSound)
        {
            SoundImg.sprite = Resources.Load<Sprite>("UIImage/opensound");
        }
        else
        {
            SoundImg.sprite = Resources.Load<Sprite>("UIImage/closesound");
        }
        if (GameManager.Instance.IsZhenDong)
        {
            ZhendongImg.sprite = Resources.Load<Sprite>("UIImage/openzhendong");
        }
        else
        {
            ZhendongImg.sprite = Resources.Load<Sprite>("UIImage/closezhendong");
        }
    }
    void SetBtnOnClick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
        GongNengPanel = !GongNengPanel;
        gongneng.gameObject.SetActive(GongNengPanel);
    }
    /// <summary>
    /// Fills the rank-up popup's badge, sub-rank and stars from Dengji; InitZhuye does the same for
    /// the main screen. Dengji 0 returns before any indexing, leaving the images unchanged.
    /// </summary>
    public void InitDuanwei()
    {
        if (GameManager.Instance.Dengji == 0)
        {
            return;
        }
        LevelIcon2.sprite = GameManager.Instance.LevelIcons[GameManager.Instance.Dengji - 1];
        // Example with Dengji 7: LevelIcons[6], Bigs[ceil(7/3) - 1] = Bigs[2] and Smalls[7 % 3 -
        // 1] = Smalls[0], with only star 0 lit. Dengji 9 uses Smalls[2] and lights all stars.
        Bigduanwei2.sprite = GameManager.Instance.Bigs[(int)Mathf.Ceil(GameManager.Instance.Dengji / 3.0f) - 1];
        if (GameManager.Instance.Dengji % 3 == 0)
        {
            Smallduanwei2.sprite = GameManager.Instance.Smalls[2];
            for (int i = 0; i < starsIcon2.Count; i++)
            {
                starsIcon2[i].sprite = GameManager.Instance.star1;
            }
        }
        else
        {
            Smallduanwei2.sprite = GameManager.Instance.Smalls[GameManager.Instance.Dengji % 3 - 1];
            for (int i = 0; i < starsIcon2.Count; i++)
            {
                if (i <= (GameManager.Instance.Dengji % 3 - 1))
                {
                    starsIcon2[i].sprite = GameManager.Instance.star1;
                }
                else
                {
                    starsIcon2[i].sprite = GameManager.Instance.star2;
                }
            }
        }
    }
    /// <summary>
    /// Applies the same badge logic as InitDuanwei to the main-screen images. Start calls it once,
    /// so a later rank change shows here only if it is called again.
    /// </summary>
    public void InitZhuye()
    {
        if (GameManager.Instance.Dengji == 0)
        {
            return;
        }
        LevelIcon.sprite = GameManager.Instance.LevelIcons[GameManager.Instance.Dengji - 1];
        Bigduanwei.sprite = GameManager.Instance.Bigs[(int)Mathf.Ceil(GameManager.Instance.Dengji / 3.0f) - 1];
        if (GameManager.Instance.Dengji % 3 == 0)
        {
            Smallduanwei.sprite = GameManager.Instance.Smalls[2];
            for (int i = 0; i < starsIcon.Count; i++)
            {
                starsIcon[i].sprite = GameManager.Instance.star1;
            }
        }
        else
        {
            Smallduanwei.sprite = GameManager.Instance.Smalls[GameManager.Instance.Dengji % 3 - 1];
            for (int i = 0; i < starsIcon.Count; i++)
            {
                if (i <= (GameManager.Instance.Dengji % 3 - 1))
                {
                    starsIcon[i].sprite = GameManager.Instance.star1;
                }
                else
                {
                    starsIcon[i].sprite = GameManager.Instance.star2;
                }
            }
        }
    }
    /// <summary>
    /// Saves the player name and starts a match with the equipped skin.
    /// </summary>
    void StartBtnOnclick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
        //设置名字
        if (inputText.text == "")
        {
            GameManager.Instance.PlayerName = "玩家";
            PlayerPrefs.SetString("PlayerName", GameManager.Instance.PlayerName);
        }
        else
        {
            //用户昵称修改统计
            //===============================
            if (GameManager.Instance.PlayerName != inputText.text)
            {
                // A changed name logs "changeName" at most once per login day value; the
                // "ChangeName" preference holds the day it was last logged.
                if (PlayerPrefs.GetInt("ChangeName") != GameManager.Instance.dengluDay)
                {
                    Umeng.Analytics.Event("changeName");
                    PlayerPrefs.SetInt("ChangeName", GameManager.Instance.dengluDay);
                }
            }
            GameManager.Instance.PlayerName = inputText.text;
            PlayerPrefs.SetString("PlayerName", GameManager.Instance.PlayerName);
        }
        // "kaishiBtn" is logged only while ISOneStartGame is set.
        if (GameManager.Instance.ISOneStartGame)
        {
            Umeng.Analytics.Event("kaishiBtn");
        }
        GameManager.Instance.StartGame(GameManager.Instance.HeroId);
    }
    /// <summary>
    /// The ranking button only plays the click sound here.
    /// </summary>
    void PaihangbangBtnOnclick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
    }
    /// <summary>
    /// Opens the skin panel and hides the main-screen items that would overlap it; the close button
    /// set up in InitPifu shows them again. IsJieSuo runs last so the description shows the
    /// equipped skin rather than the last skin ResetPanel checked.
    /// </summary>
    void pifuBtnOnclick()
    {
        SoundManager.Instance.PlayAudioSource("dianjiyinyue");
        shengjiBtn.transform.parent.gameObject.SetActive(false);
        pifuPanel.gameObject.SetActive(true);
        quanquanIcon.gameObject.SetActive(false);
        inputText.gameObject.SetActive(false);
        Transform heroTF = center.Find("Hero");
        if (heroTF != null)
        {
            heroTF.gameObject.SetActive(false);
        }
        ShangZhenIndex(GameManager.Instance.HeroId);
        ResetPanel();
        IsJieSuo(GameManager.Instance.HeroId);
    }
    /// <summary>
    /// Only one scale animation runs at a time. Starting a new one stops the previous run where it
    /// is, and the new run starts from that scale.
    /// </summary>
    public void StartFangda_co(Transform tr)
    {
        if (Fangda_co != null)
        {
            StopCoroutine(Fangda_co);
            Fangda_co = null;
        }
        Fangda_co = StartCoroutine(FangdaSuoxiao(tr));
    }
    /// <summary>
    /// Grows the transform from its current y scale to 1.5 times BiandaBeishu of playerAttrTable
    /// entry 2 in 30 steps, then shrinks it in 30 steps back to that base. Example: a start of 1
    /// and a base of 2 give a peak of 3, step1 of 2/30 and step2 of 1/30, ending at 3 - 1 = 2.
    /// </summary>
    IEnumerator FangdaSuoxiao(Transform tr)
    {
        float r = tr.localScale.y;
        float maxR = (GameManager.Instance.playerAttrTable[2].BiandaBeishu * 1.5f);
        float step1 = (maxR - r) / 30;
        float step2 = (maxR - GameManager.Instance.playerAttrTable[2].BiandaBeishu) / 30;
        for (int i = 0; i < 30; i++)
        {
            r = r + step1;
            Fangda(r, tr);
            // Each step waits at least 0.01 seconds and at least one frame, so the total time
            // depends on the frame rate.
            yield return new WaitForSeconds(0.01f);
        }
        for (int i = 0; i < 30; i++)
        {
            r = r - step2; Fangda(r, tr);
            yield return new WaitForSeconds(0.01f);
        }
        // Sets the base scale exactly, removing float drift from the repeated additions.
        Fangda(GameManager.Instance.playerAttrTable[2].BiandaBeishu, tr);
    }
    /// <summary>
    /// Applies the same scale on all three axes.
    /// </summary>
    public void Fangda(float num, Transform tr)
    {
        tr.localScale = new Vector3(num, num, num);
    }
}
