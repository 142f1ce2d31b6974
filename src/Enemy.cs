/*
 * Runs an AI-controlled Superman inside the circular zone kept by Map. Each physics step it
 * updates the health bar and requests a new path to a random free point when near the edge. Near
 * the border it pushes itself back toward Map.pos, and it loses 1000 HP per second spent outside
 * Map.Rad, which can remove it from the EnemyManager registries and destroy it. Paths arrive
 * asynchronously from the Seeker through OnPathComplete, after which FixedUpdate walks the
 * waypoints and turns toward each one with StartLookAt. ReUpdate advances its Time.deltaTime
 * timers only when called from outside, and StartRotate chooses between the ATTACK and TAOPAO
 * states.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Superman
{
    public float Attack_CD_Timer;
    /// <summary>
    /// Countdown that limits edge-triggered path requests to one per second.
    /// </summary>
    float AIPathTimer;
    public float RunAway_CD_Timer;
    public float fllowUP_NPC_timer;
    /// <summary>
    /// While true, FixedUpdate skips waypoint following; it starts true and is set again after the
    /// last waypoint.
    /// </summary>
    public bool stopMove = true;

    public float Walltimer;
    public bool WallBool;
    public float ZhuijiJianceTimer;
    public float ZhuijiJianceTimer_AI;

    public float MaxXunluo;
    public float XunluoJianceTimer;
    public float XunluoJianceTimer_AI;
    public float ZhuijiTimer;

    public EnemyAIState AIState;

    public GameObject EnemyTarget;

    /// <summary>
    /// Seconds spent continuously outside Map.Rad; reset on returning inside and after each damage
    /// tick.
    /// </summary>
    float DuquanTimer = 0;
     
    private void FixedUpdate()
    {
        base.FixedUpdate();

        AIPathTimer -= 0.02f;
        SetHPSlider();

        // With Rad 20 and Weixianquyu 3, any distance of 17 or more triggers startAIXunLu, at most
        // once per second.
        if (Vector3.Distance(transform.position, Map.pos) >= Map.Rad-Map.Weixianquyu)
        {
            if (AIPathTimer <= 0)
            {
                startAIXunLu();
                AIPathTimer = 1;
            }
        }

        // Within 1.2 of the border the enemy is pushed toward Map.pos. A moving body gains
        // direction times MoveSpeed+1 each step, and a resting one gains a unit vector; isDuquan
        // lets the first step back inside zero the velocity once.
        if (Vector3.Distance(transform.position, Map.pos) >= Map.Rad - 1.2f)
        {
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

            // 50 steps of 0.02 make one uninterrupted second outside Rad, which costs 1000 HP.
            if (DuquanTimer >= 1)
            {
                currentHP -= 1000;
                SetHPSlider();
                // Under 1000 HP the enemy dies. While FuhuoCiShu is below MaxFuhuo, integer
                // Random.Range yields 0 to 99, so with FuHuo_Enemy 30 the enemy is removed in 31
                // of 100 rolls; otherwise ResetPlayer is called.
                if (currentHP < 1000)
                {
                    IsDie = true;

                    int value = UnityEngine.Random.Range(0, 100);

                    string name = transform.name;
                    EnemyManager em = GameManager.Instance.enemyManager;

                    if (this.FuhuoCiShu < GameManager.Instance.constData.MaxFuhuo)
                    {
                        int gailv = GameManager.Instance.constData.FuHuo_Enemy;

                        if (value <= gailv)
                        {
                            // The transform name keys NPCManager, EnemyDic and DieNPC; the
                            // EnemyDic entry moves to DieNPC without overwriting one already
                            // there.
                            if(em.NPCManager.ContainsKey(name))
                            {
                                em.NPCManager.Remove(name);
                            }

                            if (em.EnemyDic.ContainsKey(name))
                            {
                                if (!em.DieNPC.ContainsKey(name))
                                {
                                    em.DieNPC.Add(name, em.EnemyDic[name]);
                                }
                                em.EnemyDic.Remove(name);
                            }
                            
                            // This enemy is already out of EnemyDic, so only others are visited;
                            // those targeting it drop the target and return to XUNLUO.
                            foreach (var item1 in em.EnemyDic.Values)
                            {
                                if (item1.EnemyTarget == gameObject)
                                {
                                    item1.EnemyTarget = null;
                                    item1.AIState = EnemyAIState.XUNLUO;
                                }
                            }

                            Destroy(gameObject);
                        }
                        else
                        {
                            ResetPlayer();
                        }
                    }
                    else
                    {
                        if (em.NPCManager.ContainsKey(name))
                        {
                            em.NPCManager.Remove(name);
                        }

                        if (em.EnemyDic.ContainsKey(name))
                        {
                            if (!em.DieNPC.ContainsKey(name))
                            {
                                em.DieNPC.Add(name, em.EnemyDic[name]);
                            }
                            em.EnemyDic.Remove(name);
                        }

                        foreach (var item1 in em.EnemyDic.Values)
                        {
                            if (item1.EnemyTarget == gameObject)
                            {
                                item1.EnemyTarget = null;
                                item1.AIState = EnemyAIState.XUNLUO;
                            }
                        }

                        Destroy(gameObject);
                    }
                }
                DuquanTimer = 0;
            }
        }
        else
        {
            DuquanTimer = 0;
        }

        if (path == null || stopMove)
        {
            return;
        }
         
        Vector2 v2 = new Vector3(path.vectorPath[currentWayPoint].x, path.vectorPath[currentWayPoint].y);
        Vector2 v1 = new Vector2(v2.x - transform.position.x, v2.y - transform.position.y);
        
        StartLookAt(v1);

        float dis = Vector3.Distance(this.transform.localPosition, v2);

        // Within 0.1 the next waypoint becomes the target; passing the last one clears path and
        // sets stopMove.
        if (dis < 0.1f)
        {
            currentWayPoint++;
            if (currentWayPoint == path.vectorPath.Count)
            {
                stopMove = true;
                currentWayPoint = 0;
                path = null;
                return;
            }
        }
        else if (v1.magnitude > dis)
        {
            currentWayPoint++;
            if (currentWayPoint == path.vectorPath.Count)
            {
                stopMove = true;
                currentWayPoint = 0;
                path = null;
            }
        }
    }

    public void startAIXunLu()
    {          
        AIState = EnemyAIState.XUNLUO;
        // GetPos returns z 0 on success and (-10,-10,-10) on failure, so the z test drops failed
        // searches.
        Vector3 v = Map.GetPos(3);

        if (v.z == 0)
        {
            // No request is made while a path is held but paused by stopMove.
            if (path == null || !stopMove)
            {
                seeker.StartPath(transform.position, v, OnPathComplete);
            }
        }
    }

    public void StopAIXunLu()
    {
        // Clears the path but sets stopMove false; FixedUpdate still returns early until
        // OnPathComplete stores a new path.
        if (path != null || stopMove)
        {
            currentWayPoint = 0;
            path = null;
            stopMove = false;
        }
    }
    public Seeker seeker;
    public Path path;
    int currentWayPoint = 0;

    float _currentZaw;
    float _currentZ;

    public void OnPathComplete(Path p)
    {
        // Failed paths are ignored, leaving the earlier path state unchanged.
        if (!p.error)
        {
            currentWayPoint = 0;
            path = p;
            stopMove = false;
        }
    }

    /// <summary>
    /// No Unity message has this name, so it runs only when called from outside; nothing happens
    /// while StopGame is set.
    /// </summary>
    public void ReUpdate()
    {
        if (GameManager.Instance.StopGame)
        {
            return;
        }
        HPPanel.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
         
        GetLiqi();
        if (IsGongji)
        {
            timer -= Time.deltaTime;
        }

        if (DunPaiTimer > 0)
        {
            DunPaiTimer -= Time.deltaTime;
        }

        if (IsWudi)
        {
            this.wudiTime -= Time.deltaTime;
            if (this.wudiTime <= 0)
            {
                IsWudi = false;
            }
        }

        if (WallBool)
        {
            Walltimer += Time.deltaTime;
        }

    }

    public void StartTaoPao()
    {
        AIState = EnemyAIState.TAOPAO;
        RunAway_CD_Timer = 3;
    }

    public void StartRotate(Superman sup)
    {
        // Fleeing needs the other Superman to have at least twice this HP and the random check to
        // pass; otherwise control falls through to ATTACK.
        if (sup.currentHP >= currentHP*2)
        {
            if (SuperManUtil.GetRandom(SuperManUtil.Random_RunAway_CD_Timer()))
            {
                float angle = GetAngle(sup.transform.position, transform.position);
                // For angle 90 the escape heading falls between 235 and 295 degrees.
                RandomAngles = UnityEngine.Random.Range(325 - angle, 385 - angle);

                StartTaoPao();
                return;
            }
        }
        
        float angle1 = GetAngle(sup.transform.position, transform.position);
        // For angle 90 the attack heading falls between 65 and 115 degrees.
        RandomAngles = UnityEngine.Random.Range(angle1 - 25, angle1 + 25);
        AIState = EnemyAIState.ATTACK;
    }

    public void StartLookAt(Vector2 move,float PianCha = 0)
    {
        // Vector2.Angle is unsigned, 0 to 180, so a negative y is mirrored: (0,-1) gives 90, then
        // 270, then 360 after the offset.
        float _targetZaw = Vector2.Angle(move, new Vector2(1, 0));

        if (move.y < 0)
        {
            _targetZaw = 360 - _targetZaw;
        }

        if (PianCha == 0)
        {
            _targetZaw += 90;
        }
        else
        {
            _targetZaw = UnityEngine.Random.Range(_targetZaw + 90 - PianCha, _targetZaw + 90 + PianCha); ;
        }
        // Turning is capped at Lingmingdu degrees per second; in FixedUpdate Time.deltaTime is the
        // fixed step, so Lingmingdu 360 allows 7.2 degrees per 0.02 step.
        _currentZaw = Mathf.MoveTowardsAngle(_currentZaw, _targetZaw, Time.deltaTime * GameManager.Instance.constData.Lingmingdu);

        transform.localRotation = Quaternion.Euler(0f, 0, _currentZaw);
    }

    public void StartLookAt(float Angle)
    {
        _currentZaw = Mathf.MoveTowardsAngle(_currentZaw, Angle + 90, Time.deltaTime * GameManager.Instance.constData.Lingmingdu);

        transform.localRotation = Quaternion.Euler(0, 0, _currentZaw);
    }
}
