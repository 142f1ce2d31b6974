/*
 * Runs a fixed enemy: Start sets level 5, 2000 HP, speed 4 and a looping run animation, and Update
 * keeps its HP bar on it and pushes it along its negative up axis unless it is knocked back.
 */
using Spine.Unity;
using UnityEngine;

public class Zhu : Enemy
{

    // Use this for initialization
    void Start()
    {
        rigid2d = GetComponent<Rigidbody2D>();
        supertype = SuperManTyep.ZHU;
        Level = 5;
        MaxHP = 2000;
        currentHP = 2000;
        sa = gameObject.GetComponent<SkeletonAnimation>();
        MoveSpeed = 4;

        LoadHPPanel();
        sa.AnimationState.SetAnimation(1,"run",true);

        seeker = GetComponent<Seeker>();
        IsWudi = false;
    }



    // Update is called once per frame
    void Update()
    {
        // Walltimer grows whenever WallBool is set, even after death or while the game is stopped.
        if (WallBool)
        {
            Walltimer += Time.deltaTime;
        }
        if (currentHP <= 0)
            return;

        if (GameManager.Instance.StopGame == false)
        {
            HPPanel.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            if (ShoudaoAttack == false)
                rigid2d.velocity = -transform.up * MoveSpeed;
        }
    }

    float RotateTimer = 2.0f;
}
