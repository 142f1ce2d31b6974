/*
 * Applies a prop's effect when a character's Head touches it; ZHU characters are ignored. The
 * DaoJu component's type picks a row of GameManager.daojuTable: a one-time heal, a heal over time,
 * an attack boost, or a JiaSU call (JIASU and JIAOSHUI each pass their own row), or a bomb. Each
 * prop that applies an effect is then removed from DaoJuNum and destroyed. ZhaDan damages and
 * knocks back every NPC, every CaiDanZhuNum entry and the player within constData.ZhaDan of the
 * prop, handling deaths differently for each group. The game ends when no NPCs remain or the
 * player has no revives left.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具碰撞
/// </summary>
public class daojuCollision : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Head")
        {
            Superman sm = collision.transform.root.GetComponent<Superman>();
            if (sm.supertype != SuperManTyep.ZHU)
            {
                
                DaoJu dao = gameObject.GetComponent<DaoJu>();
                switch (dao.daojutype)
                {
                    case DaoJuType.YICIJIAXUE:
                        DaoJuData yiciData = GameManager.Instance.daojuTable[DaoJuType.YICIJIAXUE];
                        // A one-time heal passes 1 as the number of applications, while the timed
                        // heal takes its count from the table.
                        sm.AddHP((int)yiciData.zengjialiang, yiciData.chixuTime, 1);
                        break;
                    case DaoJuType.CIXUJIAXUE:
                        DaoJuData cixuData = GameManager.Instance.daojuTable[DaoJuType.CIXUJIAXUE];
                        sm.AddHP((int)cixuData.zengjialiang, cixuData.chixuTime, cixuData.zuoyongcishu);
                        break;
                    case DaoJuType.KUANBAO:
                        DaoJuData kuanbaoData = GameManager.Instance.daojuTable[DaoJuType.KUANBAO];
                        sm.AddAttack(kuanbaoData.zengjialiang, kuanbaoData.chixuTime);
                        break;
                    case DaoJuType.JIASU:
                        DaoJuData jiasuData = GameManager.Instance.daojuTable[DaoJuType.JIASU];
                        sm. JiaSU( jiasuData.zengjialiang, jiasuData.chixuTime);
                        break;
                    case DaoJuType.JIAOSHUI:
                        DaoJuData jiaoshuiData = GameManager.Instance.daojuTable[DaoJuType.JIAOSHUI];
                        sm.JiaSU( jiaoshuiData.zengjialiang, jiaoshuiData.chixuTime);
                        break;
                    case DaoJuType.ZHADAN:
                        ZhaDan();
                        break;
                }
                // Removal and destruction happen after the effect for every prop type, including
                // the bomb.
                GameManager.Instance.enemyManager.DaoJuNum.Remove(dao);
                Destroy(gameObject);

            }
        }
    }
    /// <summary>
    /// 执行炸弹功能
    /// </summary>
    public void ZhaDan()
    {
        GameManager.Instance.zhandouScript.StartBoom(transform.position);
        // The values are copied because the loop removes entries from NPCManager, and changing a
        // dictionary while enumerating it throws InvalidOperationException.
        List<GameObject> NPCList = new List<GameObject>();
        foreach (var item in GameManager.Instance.enemyManager.NPCManager.Values)
        {
            NPCList.Add(item);
        }
        for (int i = 0; i < NPCList.Count; i++)
        {
            GameObject s = NPCList[i];
            // The range test is a plain distance from the prop against constData.ZhaDan.
            if (Vector3.Distance(transform.position, s.transform.position) <= GameManager.Instance.constData.ZhaDan)
            {

                Vector3 fanxiang = (s.transform.position - transform.position);
                Superman sm = s.GetComponent<Superman>();
                // Invulnerable targets take neither knockback nor damage.
                if(sm.IsWudi)
                {
                    continue;
                }
                // Knockback points from the prop toward the target and lasts 0.65 seconds.
                sm.ShoudaoAttackVector = fanxiang;
              
                sm.Startco(0.65f);
                // Integer division first rounds HP down to a whole thousand, then the bomb damage
                // is subtracted: 3750 becomes 3000, and a damage of 1000 leaves 2000.
                sm.currentHP = sm.currentHP / 1000 * 1000;
                sm.currentHP -= (int)(GameManager.Instance.daojuTable[DaoJuType.ZHADAN].zengjialiang);
                sm.SetHP(true);
                string objname = sm.transform.name;
                EnemyManager em = GameManager.Instance.enemyManager;
                // Under 1000 HP counts as dead.
                if (sm.currentHP < 1000)
                {      
                    if (em.NPCManager.ContainsKey(objname))
                    {
                        em.NPCManager.Remove(objname);
                    }
                    if (em.EnemyDic.ContainsKey(objname))
                    {
                        if (!em.DieNPC.ContainsKey(objname))
                        {
                            // The dead NPC moves from EnemyDic into DieNPC, which is added to only
                            // once per name.
                            em.DieNPC.Add(objname, em.EnemyDic[objname]);
                        }
                        em.EnemyDic.Remove(objname);
                    }

                    Destroy(sm.transform.gameObject);
                    // Killing the last NPC stops the game and shows game over.
                    if (em.NPCManager.Count == 0)
                    {
                        GameManager.Instance.StopGame = true;
                        GameManager.Instance.zhandouScript.GameOver();
                    }
                  

                }
            }
        }
        // The list is reused for the second group.
        NPCList.Clear();

        foreach (Zhu item in GameManager.Instance.enemyManager.CaiDanZhuNum)
        {
            NPCList.Add(item.gameObject);
        }
        for (int i = 0; i < NPCList.Count; i++)
        {
            GameObject s = NPCList[i];
            if (Vector3.Distance(transform.position, s.transform.position) <= GameManager.Instance.constData.ZhaDan)
            {
                Vector3 fanxiang = (s.transform.position - transform.position);
                Superman sm = s.GetComponent<Superman>();
                if (sm.IsWudi)
                {
                    continue;
                }
                sm.ShoudaoAttackVector = fanxiang;
            
                sm.Startco(0.65f);
                sm.currentHP = sm.currentHP / 1000 * 1000;
                sm.currentHP -= (int)(GameManager.Instance.daojuTable[DaoJuType.ZHADAN].zengjialiang);
                sm.SetHP(true);               
                if (sm.currentHP < 1000)
                {
                    
                    // A dying Zhu loses its list entry and its collider at once. Its die animation
                    // plays at 0.2 speed with the HP panel hidden, the object is destroyed after
                    // 1.5 s, and InitDaoju gets 1.5 and its position.
                    GameManager.Instance.enemyManager.CaiDanZhuNum.Remove(sm as Zhu);
                    sm.gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
                    sm.sa.AnimationState.SetAnimation(1, "die", false);
                    sm.sa.timeScale = 0.2f;
                    sm.HPPanel.SetActive(false);       
                    Destroy(sm.gameObject, 1.5f);
                    GameManager.Instance.enemyManager.InitDaoju(1.5f, sm.transform.position);
                }
            }
        }
        // The player is checked last, so the return below for an invulnerable player skips nothing
        // else.
        if(Vector3.Distance(transform.position, GameManager.Instance.pl.transform.position) <= GameManager.Instance.constData.ZhaDan)
        {
            SoundManager.Instance.PlayAudioSource("boom");
            //炸到自己了
            Vector3 fanxiang = (GameManager.Instance.pl.transform.position - transform.position);
            Superman sm = GameManager.Instance.pl;
            if (sm.IsWudi)
            {
                return;
            }
            sm.ShoudaoAttackVector = fanxiang;
          
            sm.Startco(0.65f);
            sm.currentHP = sm.currentHP / 1000 * 1000;
            sm.currentHP -= (int)(GameManager.Instance.daojuTable[DaoJuType.ZHADAN].zengjialiang);
            sm.SetHP(true);
            if (sm.currentHP < 1000)
            {             
                // The player object is not destroyed. It is marked dead and the revive panel is
                // shown while revives are left, otherwise the match ends.
                if (sm.FuhuoCiShu < GameManager.Instance.constData.MaxFuhuo)
                {
                    // With MaxFuhuo 2, a player with FuhuoCiShu 1 still sees the revive panel,
                    // while one with FuhuoCiShu 2 ends the game.
                    GameManager.Instance.pl.HPISDie();
                    GameManager.Instance.zhandouScript.ShowORHidefuhuoObj(true);
                }
                else
                {
                    // StopGame is set before the player is marked dead and game over is shown.
                    GameManager.Instance.StopGame = true;
                    GameManager.Instance.pl.HPISDie();
                    GameManager.Instance.zhandouScript.GameOver();
                }
            }
        }

    }
}
