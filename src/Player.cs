/*
 * Drives the human-controlled Superman. Start loads stats by Level and runs Cam_co, which swaps UI
 * panels, zooms the camera and clears StopGame, and Move turns input into heading and velocity.
 * FixedUpdate also advances the shared Map zone cycle, then applies the border push and the
 * out-of-zone damage that ends in revival UI or game over. Update ticks timers and calls Attack,
 * and LateUpdate makes the camera follow unless doudong is shaking it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : Superman
{
    public int bearAttack;

    Quaternion xq;
    Quaternion yq;
    private Transform cam;
    bool CamISDouDong;
    /// <summary>
    /// Handle of the running shake, so CamDouDong can stop it first.
    /// </summary>
    Coroutine doudongco;

    public int paiming;

    public int Lianji;
    public float LianjiTimer;
    private float _currentZaw;

    float DuquanTimer =0;


    private void Start()
    {
        base.Start();
        supertype = SuperManTyep.PLAYER;
        InitData();
        // GameObject.Find returns null when no object is named Main Camera, and .transform then
        // throws.
        cam = GameObject.Find("Main Camera").transform;
        paiming = -1;

        Lianji = 0;
        LianjiTimer = 2;

        StartCoroutine(Cam_co());
    }

    IEnumerator Cam_co()
    {
        yield return new WaitForSeconds(Random.Range(1.5f, 5));
        GameManager.Instance.zhuyeScript.loadingPanel.SetActive(false);
        GameManager.Instance.zhuyeRect.gameObject.SetActive(false);
        GameManager.Instance.zhandouScript.gameObject.SetActive(true);

        float size = 4;
        Camera camera = cam.GetComponent<Camera>();
        // 50 steps of 0.16 grow orthographicSize from 4 to 12; each wait lasts at least a frame,
        // so the zoom takes half a second or more.
        for (int i = 0; i < 50; i++)
        {
            size += 0.16f;
            camera.orthographicSize = size;
            yield return new WaitForSeconds(0.01f);
        }

        // Update and FixedUpdate skip their work while StopGame is true; clearing it here starts
        // play.
        GameManager.Instance.StopGame = false;

        // xinshouyingdao is a step counter kept in PlayerPrefs; Move later advances it from 1 to 2
        // and from 5 to 6.
        if (GameManager.Instance.xinshouyingdao <= 1)
        {
            GameManager.Instance.Showtips("滑动屏幕控制角色移动", 0, 0, "", 0);
            PlayerPrefs.SetInt("xinshouyingdao", 1);
            GameManager.Instance.xinshouyingdao = 1;
        }
    }

    public void InitData()
    {
        // ISTwoLevel is consumed once: Level becomes 2, the flag is cleared, and GuanggaoNum is
        // incremented and saved.
        if (GameManager.Instance.ISTwoLevel)
        {
            Level = 2;
            GameManager.Instance.ISTwoLevel = false;
            GameManager.Instance.GuanggaoNum += 1;
            PlayerPrefs.SetInt("GuanggaoNum", GameManager.Instance.GuanggaoNum);
        }
        else
        {
            Level = 1;
        }
        PlayerName = GameManager.Instance.PlayerName;
        xq = Quaternion.AngleAxis(0, Vector3.right);
        yq = Quaternion.AngleAxis(0, Vector3.up);

        sa.loop = false;
        ISRight = false;

        timer = AttackTimer;

        MoveSpeed = GameManager.Instance.playerAttrTable[Level].moveSpeed * 1.2f;
        AttackTimer = GameManager.Instance.playerAttrTable[Level].GongJiJianGe*0.9f;
        AniScale = GameManager.Instance.playerAttrTable[Level].AniScale * 1.1f;

        // Level 1 gives 2000 HP and Level 2 gives 3000; outside the zone a Level 1 player drops to
        // 1000, then 0, dying on the second tick unless HP recovers.
        MaxHP = Level * 1000+1000;
        currentHP = MaxHP;
        HPRecoveryRate = GameManager.Instance.constData.HP_huifu;
        AttackDamage = 1000;

        IsDie = false;
        LoadHPPanel();
        CamISDouDong = false;
        ShoudaoAttack = false;
        XiaohaoLiqi();
    }

    private void FixedUpdate()
    {
        if(GameManager.Instance.StopGame)
        {
            return;
        }
        base.FixedUpdate();

        // While IsMapScale, Rad shrinks by Scale each step until MapsScaleTimer passes below 0 and
        // resets to 5. ScaleTimer then counts down from 10 to the next shrink phase, so each later
        // shrink phase lasts about 250 steps.
        if (Map.IsMapScale)
        {
            if (!GameManager.Instance.wuquan.gameObject.activeSelf)
            {
                GameManager.Instance.wuquan.gameObject.SetActive(true);
            }
            Map.MapsScaleTimer -= 0.02f;
            Map.ScaleWuquan();
        }
        else
        {
            Map.ScaleTimer -= 0.02f;
        }

        if(Map.MapsScaleTimer < 0)
        {
            Map.MapsScaleTimer = 5;
            Map.IsMapScale = false;
        }

        if (Map.ScaleTimer < 0)
        {
            Map.ScaleTimer = 10;
            Map.IsMapScale = true;
        }

        SetHPSlider();

        //超区域后的处理
        if (Vector3.Distance(transform.position, Map.pos) >= Map.Rad - 1.2f)
        {
            // Within 1.2 of Rad the velocity is bent toward Map.pos, as for Enemy; the first step
            // back inside zeroes it.
            Vector2 v = Map.pos - new Vector2(transform.position.x, transform.position.y);
            if (rigid2d.velocity != Vector2.zero)
            {
                rigid2d.velocity += v.normalized * MoveSpeed + v.normalized;
            }
            else
            {
                rigid2d.velocity += v.normalized;
            }
            isDuquan = true;
        }
        else
        {
            if (isDuquan)
            {
                rigid2d.velocity = Vector2.zero;
                isDuquan = false;
            }
        }

        if (Vector3.Distance(transform.position, Map.pos) > Map.Rad)
        {
            DuquanTimer += 0.02f;

            if (DuquanTimer >= 1)
            {
                currentHP -= 1000;
                SetHPSlider();
                if (currentHP < 1000)
                {
                    // While revives remain, the player is hidden, the revive UI appears and
                    // enemies targeting it return to XUNLUO; otherwise the game stops and GameOver
                    // runs.
                    IsDie = true;
                    //复活代码
                    if (this.FuhuoCiShu < GameManager.Instance.constData.MaxFuhuo)
                    {
                        GameManager.Instance.pl.HPISDie();
                        GameManager.Instance.zhandouScript.ShowORHidefuhuoObj(true);

                        foreach (var item in GameManager.Instance.enemyManager.EnemyDic.Values)
                        {
                            if (item.EnemyTarget == gameObject)
                            {
                                item.EnemyTarget = null;
                                item.AIState = EnemyAIState.XUNLUO;
                            }
                        }
                    }
                    else
                    {
                        GameManager.Instance.StopGame = true;
                        GameManager.Instance.pl.HPISDie();
                        GameManager.Instance.zhandouScript.GameOver();
                    }
                }
                DuquanTimer = 0;
            }
        }
        else
        {
            DuquanTimer = 0;
        }
    }

    private void Update()
    {
        if (GameManager.Instance.StopGame)
        {
            // Zeroing velocity every frame keeps physics from carrying the stopped player.
            rigid2d.velocity = Vector2.zero;
            return;
        }

        if (GameManager.Instance.LevelUP.gameObject.activeSelf)
        {
            GameManager.Instance.LevelUP.transform.position = new Vector3(transform.position.x, transform.position.y + 2);
        }

        GetLiqi();

        // Lianji resets to 0 once LianjiTimer runs out while Lianji is positive.
        if (Lianji > 0)
        {
            LianjiTimer -= Time.deltaTime;

            if (LianjiTimer <= 0)
            {
                Lianji = 0;
            }
        }

        if (IsGongji)
        {
            timer -= Time.deltaTime;
        }

        if (IsWudi)
        {
            this.wudiTime -= Time.deltaTime;
            if (this.wudiTime <= 0)
            {
                IsWudi = false;
            }
        }

        if(DunPaiTimer >= 0)
        {
            DunPaiTimer -= Time.deltaTime;
        }

        // IDLE turns into RUN on the same frame, so the player is never left idle.
        if (currentState == PlayerState.IDLE)
        {
            SetPlayerState(PlayerState.RUN,true);
        }

        Attack();
        HPPanel.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    private void LateUpdate()
    {
        if (!CamISDouDong)
        {
            // LateUpdate runs after movement, so the camera sits on the final position; it is
            // skipped during a shake.
            cam.position = new Vector3(transform.position.x , transform.position.y, -161);
        }
    }

    public void CamDouDong()
    {

        // Stopping the old shake keeps two coroutines from writing the camera at once; doudong
        // sets the flag again immediately.
        if (doudongco != null)
        {
            CamISDouDong = false;
            StopCoroutine(doudongco);
        }
        doudongco = StartCoroutine(doudong());
    }

    IEnumerator doudong()
    {
        CamISDouDong = true;
        // Ten physics steps alternate 0.1 above and below the player, then LateUpdate takes the
        // camera back.
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForFixedUpdate();
            if (i % 2 == 0)
            {
                cam.position = new Vector3(this.transform.position.x, this.transform.position.y + 0.1f, -30);
            }
            else
            {
                cam.position = new Vector3(this.transform.position.x, this.transform.position.y - 0.1f, -30);
            }
        }
        CamISDouDong = false;
    }

    public void HPISDie()
    {
        SoundManager.Instance.PlayAudioSource("PlayerDie");
        // An inactive object no longer receives Update, FixedUpdate or LateUpdate.
        transform.gameObject.SetActive(false);
        HPPanel.SetActive(false);
        IsDie = true;

        GameManager.Instance.Hidetips();
    }

    public void Move(Vector2 move)
    {
        // These step checks run before the StopGame test, so they advance even while stopped.
        if (GameManager.Instance.xinshouyingdao == 1)
        {
            PlayerPrefs.SetInt("xinshouyingdao", 2);
            GameManager.Instance.xinshouyingdao = 2;
            GameManager.Instance.Showtips("角色移动会自动出拳攻击敌人", 5, 10, "松开手指进入防御状态", 3);
        }
        if (GameManager.Instance.xinshouyingdao == 5)
        {
            PlayerPrefs.SetInt("xinshouyingdao", 6);
            GameManager.Instance.xinshouyingdao = 6;
            GameManager.Instance.Showtips("移动可以增加防御能量修复盾牌", 5, 0, "", 0);
        }

        if (GameManager.Instance.StopGame)
        {
            return;
        }

        // Cleared on every call that passes the StopGame test, even when ShoudaoAttack then blocks
        // steering.
        ISXiaohaoliqi = false;

        if (ShoudaoAttack)
        {
            return;
        }

        //计算角度
        float _targetZaw = Vector2.Angle(move, new Vector2(1, 0));

        if (move.y < 0)
        {
            _targetZaw = 360 - _targetZaw;

        }

        // RandomAngles keeps the target heading, while _currentZaw turns toward it by at most
        // Lingmingdu degrees per second.
        RandomAngles = _targetZaw  + 90;
        _currentZaw = Mathf.MoveTowardsAngle(_currentZaw, RandomAngles, Time.deltaTime * GameManager.Instance.constData.Lingmingdu);

        transform.localRotation = Quaternion.Euler(0f, 0, _currentZaw);

        // Only direction counts: speed is always MoveSpeed, and a zero move normalizes to zero and
        // stops the player.
        rigid2d.velocity = new Vector2(move.normalized.x * MoveSpeed, move.normalized.y * MoveSpeed);
        HPPanel.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
}
