/*
 * Spawns fruit pickups across the map in waves while the game is not stopped. Each wave's size
 * grows with the number of NPCs, and each fruit's level is chosen randomly relative to the
 * player's level. GetPos finds a random spawn point free of colliders and away from the player and
 * existing fruit. Spawned fruit are kept in a dictionary with their level and are destroyed
 * together when the manager is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FruitManager : MonoBehaviour
{
    /// <summary>
    /// Maps each spawned fruit object to the level it was given.
    /// </summary>
    public Dictionary<GameObject, int> FuritObj;
    private float timer;
    private GameObject perfabFruit;

    void Start()
    {
        FuritObj = new Dictionary<GameObject, int>();
        // Starting at zero makes the first Update spawn a wave at once; later waves follow every
        // 15 seconds.
        timer = 0;
        perfabFruit = Resources.Load<GameObject>("Furit/furit");
    }

    void OnDestroy()
    {
        foreach (var item in FuritObj.Keys)
        {
            Destroy(item);
        }
    }
    void Update()
    {
        if (GameManager.Instance.StopGame)
            return;
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer =15;
            CreateAllFruit();
        }
    }


    
    void CreateAllFruit()
    {
        // Example: 4 NPCs give 4 * 3 + 3 = 15 fruit in a wave.
        int count = GameManager.Instance.enemyManager.NPCManager.Count * 3 + 3;
        if (count <= 0)
        {
            count = 1;
        }
        for (int i = 0; i < count; i++)
        {
            CreateFruit();
        }
    }

    void CreateFruit()
    {
        int fruitlevel = 1;
        GameObject fruitObj = GameObject.Instantiate(perfabFruit);
        FruitFood food = fruitObj.AddComponent<FruitFood>();


        // Random.Range(0, 100) returns 0 to 99, so this branch has a 10% chance and gives player
        // level + 1, capped at 5.
        if (Random.Range(0, 100) >= 90)
        {
            if (GameManager.Instance.pl.Level <= 4)
            {
                food.InitData(GameManager.Instance.pl.Level + 1);
                fruitlevel = GameManager.Instance.pl.Level + 1;
            }
            else
            {
                food.InitData(5);
                fruitlevel =5;

            }
        }
        else
        {
            if(GameManager.Instance.pl.Level==1)
            {
                food.InitData(1);
                fruitlevel = 1;
            }
            else
            {
                int level = 1;
                // Values 81 to 99 give a 19% chance. With int arguments the upper bound is
                // excluded, so Random.Range(L, L + 1) is always L, and Random.Range(1, L) gives 1
                // to L - 1. For player level 3 the result is level 4 with 10%, level 3 with about
                // 17% and level 1 or 2 otherwise.
                if (Random.Range(0, 100) > 80)
                {
                    level = Random.Range(GameManager.Instance.pl.Level, GameManager.Instance.pl.Level + 1);

                }
                else
                {
                    level = Random.Range(1, GameManager.Instance.pl.Level);

                }
                food.InitData(level);
                fruitlevel = level;
            }
        }

        fruitObj.transform.position=GetPos(3);
        FuritObj.Add(fruitObj, fruitlevel);
    }

    /// <summary>
    /// Tries random points up to 499 times and returns the first that hits no 2D collider. For the
    /// player any such point is accepted. For fruit the point must also lie more than rdis from the
    /// player and from every existing fruit.
    /// </summary>
    public Vector3 GetPos(float rdis,bool isPlayer=false)
    {
        Vector3 pos=Vector3.zero;

        int tries = 1;
        do
        {
            tries++;
            float x = 0;
            float y = 0;
            // Once Map.Rad exceeds half the map width, the whole map rectangle centred on the
            // origin is used. Otherwise points are drawn from the square around Map.pos, shrunk by
            // Map.Weixianquyu on each side.
            if (Map.Rad > Map.width/2)
            {
                x = Random.Range(-Map.width / 2, Map.width / 2);
                y = Random.Range(-Map.height / 2, Map.height / 2);

            }
            else
            {
                x = Random.Range(Map.pos.x- Map.Rad+Map.Weixianquyu, Map.pos.x + Map.Rad- Map.Weixianquyu);
                y = Random.Range(Map.pos.y - Map.Rad+ Map.Weixianquyu, Map.pos.y + Map.Rad - Map.Weixianquyu);
            }

            // A zero-direction raycast tests only whether the point lies inside a collider.
            bool hit= Physics2D.Raycast(new Vector3(x,y) , Vector2.zero);
            if(!hit)
            {
                pos = new Vector3(x, y, 0);
                if(isPlayer)
                {
                    return pos;
                }
                else
                {
                    if (FuritObj.Count == 0 && Vector3.Distance(GameManager.Instance.pl.transform.position, pos) > rdis)
                    {
                        return pos;
                    }
                    else
                    {
                        bool free = true;
                        foreach (var item in FuritObj.Keys)
                        {

                            if (Vector3.Distance(item.transform.position, pos) <= rdis)
                            {
                                free = false;
                                break;
                            }
                        }

                        if(Vector3.Distance(GameManager.Instance.pl.transform.position, pos) <= rdis)
                        {
                            free = false;
                           
                        }

                        if (free)
                        {
                            return pos;
                        }
                    }
                }
                
            }

        } while (tries < 500);

        // Returned when every attempt fails, so callers receive this fixed point instead of a free
        // one.
        return new Vector3(-10, -10, -10);
       
    }

}
