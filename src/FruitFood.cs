/*
 * Implements a fruit pickup that a character eats by touching it with a "Hand" collider, or with a
 * "Head" collider whose name lacks "zhu". InitData sets the fruit's kind, size, experience and
 * sprite from the GameManager tables, then starts an endless grow-and-shrink pulse. If the
 * toucher's Level is at least the fruit id, it gains experience, the fruit leaves FM.FuritObj, an
 * effect matching the id plays and the object is destroyed. Otherwise only the object named
 * "Player" bumps it: the collider briefly turns solid and the fruit is pushed away. The co field
 * keeps at most one push coroutine running.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 果实
/// </summary>
public class FruitFood : MonoBehaviour
{
    /// <summary>
    /// 自己是果实的种类
    /// </summary>
    public int id;
    /// <summary>
    /// Set by InitData to 0.8 times the player-attribute table's BiandaBeishu for the fruit's
    /// level, and used as the base size of the pulse.
    /// </summary>
    public float scale;
    public int exp;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //撞到了头/身体
        if (collision.tag == "Hand" || (collision.tag == "Head"&&!collision.name.Contains("zhu")))
        {

            Superman sm = collision.transform.root.GetComponent<Superman>();
            // A fruit can only be eaten when its id is no higher than the toucher's Level: a fruit
            // of id 3 touched at Level 2 goes to the bump branch instead.
            if (id <= sm.Level)
            {
                if (sm.name == "Player")
                {
                    SoundManager.Instance.PlayAudioSource("dasuifruit");
                    // The player's experience goes through the battle script, starting from the
                    // fruit's position; any other character receives it at once through GetExp.
                    GameManager.Instance.zhandouScript.StartGetExp(transform.position, sm, exp);
                    if (GameManager.Instance.IsZhenDong == true)
                    {
                        //震动
                        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Selection);
                    }
                }
                else
                {
                    sm.GetExp(exp);
                }
               
                    // The entry is dropped before Destroy so that the dictionary does not keep the
                    // destroyed object as a key.
                    if (GameManager.Instance.enemyManager.FM.FuritObj.ContainsKey(this.gameObject))
                {
                    GameManager.Instance.enemyManager.FM.FuritObj.Remove(this.gameObject);
                }
               
                // Only ids 1 to 5 have an effect; any other id is eaten with no effect.
                if (id == 1)
                {
                    GameManager.Instance.zhandouScript.Startcherry(transform.position);
                }
                if (id == 2)
                {
                    GameManager.Instance.zhandouScript.Startorange(transform.position);
                }
                if (id == 3)
                {
                    GameManager.Instance.zhandouScript.StartApple(transform.position);
                }
                if (id == 4)
                {
                    GameManager.Instance.zhandouScript.StartWatermelon(transform.position);
                }
                if (id == 5)
                {
                    GameManager.Instance.zhandouScript.Startdurian(transform.position);
                }                
                Destroy(gameObject);
                
            }
            else
            {
                if (sm.name == "Player")
                {
                    SoundManager.Instance.PlayAudioSource("dajifruit");
                    //受到了撞击力
                    Vector3 v = transform.position - collision.transform.root.position;
                    // The push points from the character's root toward the fruit and lasts 0.8
                    // seconds.
                    Startco(v, 0.8f);
                }

            }



        }
    }

    /// <summary>
    /// 根据果实等级来设置果实
    /// </summary>
    /// <param name="level"></param>
    public void InitData(int level)
    {
        // The level is used both as the id and as the index into playerAttrTable and FuritTable,
        // so it must exist in both.
        id = level;
        scale = GameManager.Instance.playerAttrTable[level].BiandaBeishu * 0.8f;
        exp = GameManager.Instance.FuritTable[level].exp;
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Furit/" + GameManager.Instance.FuritTable[level].Name);
        transform.localScale = new Vector3(scale, scale, scale);
        // Stores the base size that every pulse cycle starts from and returns to.
        BiandaBeishu = scale;
        StartCoroutine(FangdaSuoxiao());
    }
    Coroutine co;
    /// <summary>
    /// 收到玩家攻击 启动协程
    /// </summary>
    public void Startco(Vector3 v, float timer)
    {
        //防止之前的一直动
        if (co != null)
        {
            // Stopping a push part-way skips the cleanup at its end, so the trigger flag is
            // restored here before the new push makes the collider solid again.
            StopCoroutine(co);
            co = null;
            GetComponent<CircleCollider2D>().isTrigger = true;
        }
        co = StartCoroutine(SetShoudaoAttackCanshu(v, timer));
    }
    /// <summary>
    /// 自己还是受到攻击的
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShoudaoAttackCanshu(Vector3 v, float timer)
    {
        //获取自己的刚体
        Rigidbody2D rig = GetComponent<Rigidbody2D>();
        CircleCollider2D cir = GetComponent<CircleCollider2D>();
        // While it is pushed the fruit has a solid collider and collides physically; the trigger
        // is restored when the push ends.
        cir.isTrigger = false;
        // Speed starts at 7 and drops 0.1 every physics step, clamped at 0: after 10 steps it is
        // 6. The loop stops once the summed Time.deltaTime reaches timer.
        float target = 7.0f;
        bool IsMove = true;
        float time = 0;
        while (IsMove)
        {
            //每次减一点速度
            if (target < 0)
            {
                target = 0;
            }
            rig.velocity = v.normalized * target;
            target -= 0.1f;
            time += Time.deltaTime;
            if (time >= timer)
            {
                IsMove = false;
            }
            yield return new WaitForFixedUpdate();
        }
        // After the loop the fruit is stopped and co is cleared, so the next Startco has nothing
        // to stop.
        rig.velocity = Vector3.zero;
        co = null;
        cir.isTrigger = true;

    }
    /// <summary>
    /// 判断出界
    /// </summary>
    /// <returns></returns>
    public bool IsWalkoutMap(Transform tr)
    {
        // Clamps tr into a rectangle of Map.width by Map.height centred on the origin, setting z
        // to 0 when it clamps, and returns true if any edge was reached.
        bool Walkout = false;
        if (tr.position.x >= (Map.width / 2f))//出界
        {
            tr.position = new Vector3(Map.width / 2f, tr.position.y, 0);
            Walkout = true;

        }
        if (tr.position.x <= (-Map.width / 2f))//出界
        {
            tr.position = new Vector3(-Map.width / 2f, tr.position.y, 0);
            Walkout = true;
        }
        if (tr.position.y >= (Map.height / 2f))//出界
        {
            tr.position = new Vector3(tr.position.x, Map.height / 2f, 0);
            Walkout = true;
        }
        if (tr.position.y <= (-Map.height / 2f))//出界
        {
            tr.position = new Vector3(tr.position.x, -Map.height / 2f, 0);
            Walkout = true;

        }
        return Walkout;
    }
    private float BiandaBeishu;
    private IEnumerator FangdaSuoxiao()
    {
        // step and Step are equal, one thirtieth of a quarter of the base size. With a base of 1.0
        // the size rises in 30 steps to 1.25, then falls back in 30 steps, with a 0.01 s wait on
        // each step.
        float X = BiandaBeishu;
        float YMax = BiandaBeishu * 1.25f;
        float step = (YMax - X) / 30;
        float Step = (YMax - BiandaBeishu) / 30;
        for (int i = 0; i < 30; i++)
        {
            X += step;
            Fangda(X);
            yield return new WaitForSeconds(0.01f);
        }
        for (int i = 0; i < 30; i++)
        {
            X -= Step;
            Fangda(X);
            yield return new WaitForSeconds(0.01f);
        }
        // Snaps to the exact base size to cancel float drift from the 60 additions and
        // subtractions.
        Fangda(BiandaBeishu);
        // Each cycle starts a fresh coroutine, so the pulse repeats until the object is destroyed
        // or disabled.
        StartCoroutine(FangdaSuoxiao());

    }
    /// <summary>
    /// 变大缩小 
    /// </summary>
    /// <param name="num"></param>
    public void Fangda(float num)
    {
        this.transform.localScale = new Vector3(num, num, num);
    }
}
