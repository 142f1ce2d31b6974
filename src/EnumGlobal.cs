using UnityEngine;
/// <summary>
///游戏数据定义
/// </summary>
public class EnumGlobal : MonoBehaviour
{
}

/// <summary>
/// 道具类型
/// </summary>
public enum DaoJuType
{
    YICIJIAXUE,  //一次加血
    CIXUJIAXUE,  //持续加血
    KUANBAO,  //狂暴
    JIASU,  //加速
    JIAOSHUI,  //减速
    ZHADAN,  //炸弹
    CIYUAN
}

public enum SuperManTyep
{
    PLAYER,
    ENEMY,
    ZHU
}

/// <summary>
/// 动画状态，PlayAnim 播放小写名字
/// </summary>
public enum PlayerState
{
    IDLE,
    RUN,
    ATTACK0,
    ATTACK1,
    FANGYU
}

public enum EnemyAIState
{
    XUNLUO,  //巡逻
    ATTACK,  //攻击
    TAOPAO,  //逃跑
    FANGYU  //防御
}

/// <summary>
/// NPC性格，值是 GameManager.npcGexing 的下标
/// </summary>
public enum AIXingGe
{
    GONGJI,
    FANGSHOU,
    ZHONGLI
}

/// <summary>
/// 广告奖励类型
/// </summary>
public enum GuangGaoListener
{
    TWOLEVEL,
    THREEBEI,
    FUHUO
}
