/*
 * Sits on a character's head, hand or "zhu" collider and turns trigger contacts into combat and
 * enemy AI events. All three callbacks ignore props ("daoju") and fruit. Walls drive enemy AI,
 * with every wall branch skipping the object rooted at "Player". On entering a wall the enemy sets
 * WallBool and starts pathfinding. While staying it re-plans whenever Walltimer passes 0.5, and on
 * leaving it clears WallBool. Contacts with another character's parts go to Mediator according to
 * which tags met, and none are sent if either side is IsWudi.
 */
using UnityEngine;

//检测头和身体碰撞
public class collisionDetection : MonoBehaviour
{
    /// <summary>
    /// 头部碰撞离开触发
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "daoju" || collision.tag == "fruit")
        {
            return;
        }
        // Only an enemy's head clears WallBool; hands and the player are ignored.
        if (collision.tag == "wall" && gameObject.tag == "Head" && transform.root.name != "Player")
        {
            //进入二种状态之一 路线或者寻路
            transform.root.GetComponent<Enemy>().WallBool = false;
        }
    }

    /// <summary>
    /// 头部碰撞持续停留
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "daoju" || collision.tag == "fruit")
        {
            return;
        }
        // Stay runs on every physics step of overlap, so two heads pressed together report
        // Head_Head again and again. The attacker is this collider's root and the defender is the
        // other collider's root.
        Superman attackobj = transform.root.GetComponent<Superman>();//攻击者
        Superman beatackobj = collision.transform.root.GetComponent<Superman>();//防守者

        if (collision.tag == "Head" && collision.transform.root.name != transform.root.name && !attackobj.IsWudi && !beatackobj.IsWudi)
        {
            if (gameObject.tag == "Head" || gameObject.tag == "zhu")
            {

                Mediator.Instance.Head_Head(attackobj, beatackobj);
            }
        }
        if (collision.tag == "wall" && gameObject.tag == "Head" && transform.root.name != "Player")
        {
            //进入二种状态之一 路线或者寻路
            Enemy re = transform.root.GetComponent<Enemy>();
            // The 0.5 threshold limits how often pathfinding restarts while the head stays against
            // a wall; resetting Walltimer to 0 starts the next wait.
            if (re.Walltimer > 0.5f)
            {
                re.startAIXunLu();
                re.Walltimer = 0;
            }

        }
    }
    /// <summary>
    /// 碰撞触发
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "daoju" || collision.tag == "fruit")
        {
            return;
        }
        //撞到带箭头的墙
        if (collision.tag == "wall" && gameObject.tag == "Hand" && collision.transform.parent.name.Contains("jisuidaoju"))
        {
            // A hand touching a wall whose parent's name contains "jisuidaoju" is passed to
            // MapManag, for the player too.
            Mediator.Instance.MapManag(this.gameObject, collision.gameObject);
        }
        if (collision.tag == "wall" && gameObject.tag == "Head" && transform.root.name != "Player")
        {

            //进入二种状态之一 路线或者寻路
            Enemy re = transform.root.GetComponent<Enemy>();
            re.WallBool = true;
            re.startAIXunLu();

        }
        // Walls stop here, so the Superman lookups below only ever run for character parts.
        if (collision.tag == "wall")
        {
            return;
        }
        Superman attackobj = transform.root.GetComponent<Superman>();//攻击者
        Superman beatackobj = collision.transform.root.GetComponent<Superman>();//防守者
        if(attackobj.IsWudi|| beatackobj.IsWudi)
        {
            return;
        }
        // Hand on head calls Hand_Head and head on head calls Head_Head. Hand on hand calls
        // Hand_Hand unless this collider is a head, hand on shield (Dunpai) calls Hand_Dunpai, and
        // head on shield counts as Head_Head. When both colliders carry this script, each of them
        // gets its own callback.
        if (collision.tag == "Head" && collision.transform.root.name != transform.root.name)
        {
            if (gameObject.tag == "Hand")
            {
                Mediator.Instance.Hand_Head(attackobj, beatackobj);
            }
            if (gameObject.tag == "Head")
            {
                Mediator.Instance.Head_Head(attackobj, beatackobj);
            }
        }

        if (collision.tag == "Hand" && collision.transform.root.name != transform.root.name && gameObject.tag != "Head")
        {
            Mediator.Instance.Hand_Hand(attackobj, beatackobj);

        }

        if (collision.tag == "Dunpai" && collision.transform.root.name != transform.root.name)
        {
            if (gameObject.tag == "Hand")
            {
                Mediator.Instance.Hand_Dunpai(attackobj, beatackobj);
            }
            if (gameObject.tag == "Head")
            {
                Mediator.Instance.Head_Head(attackobj, beatackobj);
            }
        }
    }

}
