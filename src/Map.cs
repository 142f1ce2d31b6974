/*
 * Holds the static circular zone, center pos and radius Rad, which ScaleWuquan shrinks, and
 * samples free random points with GetPos.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    public static float Weixianquyu = 3;
    public static float width;
    public static float height;

    public static float MapsScaleTimer;
    public static float Scale;
    public static float ScaleTimer;
    public static bool IsMapScale;
    public static float Rad;
    public static float MaxRad;
    public static Vector2 pos;
    private static float Sca_R;

    public static void ScaleWuquan()
    {
        // Rad stays above 40% of MaxRad: with MaxRad 50, a step of 1 from 20.5 is undone. The
        // wuquan scale is Rad/10, e.g. 3 for Rad 30.
        Rad -= Scale;
        if (Rad <= MaxRad * 0.4F)
        {
            Rad += Scale;
        }
        else
        {
            if (GameManager.Instance.wuquan != null)
            {
                Sca_R = Rad * 0.1f;
                GameManager.Instance.wuquan.transform.localScale = new Vector3(Sca_R, Sca_R, Sca_R);
            }
        }
    }

    public static Vector3 GetPos(float rdis,bool isPlayer = false)
    {
        // This local shadows the static pos, hence the explicit Map.pos below.
        Vector3 pos = Vector3.zero;

        // tries runs from 2 to 500, giving 499 samples before the sentinel.
        int tries = 1;

        do
        {
            tries++;

            float x = 0;
            float y = 0;

            // A zone wider than half the map samples the whole origin-centered map; otherwise a
            // square around Map.pos inset by Weixianquyu is used, whose corners may lie outside
            // the circle.
            if (Map.Rad > width / 2)
            {
                x = UnityEngine.Random.Range(-width / 2, width / 2);
                y = UnityEngine.Random.Range(-height / 2, height / 2);
            }
            else
            {
                x = Random.Range(Map.pos.x - Map.Rad + Weixianquyu, Map.pos.x + Map.Rad - Weixianquyu);
                y = Random.Range(Map.pos.y - Map.Rad + Weixianquyu, Map.pos.y + Map.Rad - Weixianquyu);
            }
           

            Vector2 v2 = new Vector3(x, y);
            // A zero-direction raycast reports colliders overlapping the point, so occupied spots
            // are rejected.
            RaycastHit2D hit = Physics2D.Raycast(v2, Vector2.zero);
            if (hit)
            {
                continue;
            }
            else
            {
                pos = new Vector3(x, y, 0);

                if (isPlayer)
                {
                    return pos;
                }

                // With no NPCs in NPCManager, only the player distance is checked.
                if (GameManager.Instance.enemyManager.NPCManager.Count == 0 && Vector3.Distance(GameManager.Instance.pl.transform.position, pos) > rdis * 2)
                {
                    return pos;
                }
                else
                {
                    // A point must lie farther than rdis from each NPC and farther than 2*rdis
                    // from the player.
                    bool free = true;
                    foreach (GameObject item in GameManager.Instance.enemyManager.NPCManager.Values)
                    {
                        if (Vector3.Distance(item.transform.position, pos) <= rdis)
                        {
                            free = false;
                        }
                    }
                    if (Vector3.Distance(GameManager.Instance.pl.transform.position, pos) <= rdis*2)
                    {
                        free = false;
                    }

                    if (free)
                    {
                        return pos;
                    }
                }
            }
        } while (tries < 500);

        // Failure sentinel, recognized by its z of -10.
        return new Vector3(-10f, -10f, -10f);
    }
}
