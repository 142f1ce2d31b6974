/*
 * Plain row types for the game's data tables. Each class holds only public fields and has no logic
 * of its own. Many ParagraphTable fields come in _UP and _DOWN (or _Down) pairs. Mediator reads
 * PlayerAttr, ConstData, DaoJuData and ParagraphTable values for experience, revives, bomb radius,
 * bomb damage and enemy retreat.
 */
using UnityEngine;

public class ParagraphTable
{
    public int Level;  //等级
    public int UnlockStar;//解锁星数
    public string ParagraphName;  //名字
    public int NpcNumber;  //敌人总数
    public float TwoLevelNpcRandom;
    public float One_Random; 
    public float Two_Random;
    public int togethorAttcakPlayer_UP;  //一起攻击玩家
    public int togethorAttcakPlayer_Down;
    public float Attack_CD_Timer_UP;  //攻击时间
    public float Attack_CD_Timer_DOWN;
    public float RunAway_CD_Timer_UP;  //逃跑时间
    public float RunAway_CD_Timer_DOWN;
    public float fllowUP_NPC_timer_UP;
    public float fllowUP_NPC_timer_DOWN;
    public float Attact_Random_UP;
    public float Attact_Random_DOWN;
    public float RunAway_Random_UP;
    public float RunAway_Random_DOWN;
    public float ShouJiFangshou_Random_UP;
    public float ShouJiFangshou_Random_DOWN;
    public float XunluoFangshou_Random_UP;
    public float XunluoFangshou_Random_Down;
    public float FangShouTime_UP;
    public float FangShouTime_DOWN;
    public float FanhshouZhuijiTime_UP;
    public float FanhshouZhuijiTime_DOWN;
    public float daojuTime_Down;  //刷道具时间
    public float daojuTime_UP;
    public int daojuNum_Down;  //场景道具总数
    public int daojuNum_UP;
    public float caidanzhuTime_Down;  //刷双币时间
    public float caidanzhuTime_UP;
    public int caidanzhuNum_Down;  //场景鸡腿数量
    public int caidanzhuNum_UP;
    public float AttackPigRandom;
    public float eatDaojuRandom;
    public int fault_Attcak_UP;
    public int fault_Attcak_DOWN;
    /// <summary>
    /// Only these two fields carry defaults, 2 and 8, which stay in place unless the row is given
    /// other values.
    /// </summary>
    public float RandomaRotateTimer_UP = 2;
    public float RandomaRotateTimer_DOWN = 8;
    public int gongjixing;  //攻击
    public int fangshouxing;  //防守性格
    public int zhonglixing;  //中立性格
    public int dayuwanjia;//超过玩家攻击
    public int dengyuwanjia;  //跟随玩家攻击
    /// <summary>
    /// Mediator passes this to SuperManUtil.GetRandom when the player is hit and left under 2000
    /// HP; a true result makes the attacking enemy flee.
    /// </summary>
    public float bugongjiwanjia;
}

/// <summary>
/// Mediator looks rows up by the victim's Level. It uses Attack_exp for each hit, Attack_die_exp
/// for each kill, and BiandaBeishu as the scale of hit effects.
/// </summary>
public class PlayerAttr
{
    public int Level;  //等级
    public float BiandaBeishu;  //变大倍速
    public int exp;
    public int HP;   //血量
    public int Attack_exp;  //击中获得经验
    public int Attack_die_exp;  //击杀注入经验
    public int DiaoLuoTangGuo;
    public float moveSpeed; //速度
    public float GongJiJianGe;  //攻击间隔
    public float AniScale;
}

public class JiangliStar
{
    public int paiming;  //击杀排名
    public int star;  //获取星数
}

public class ConstData
{
    public float LiqiMax;
    public float Liqi_huifu;
    public float Liqi_xiaohao;
    public float Start_Speed;
    public int FPS;
    public float Dijian_Speed;
    public float Move_Speed;
    public int HP_huifu;
    public float Lingmingdu;
    /// <summary>
    /// The blast radius in ZhaDan, in world units; props that do not knock back use this value
    /// minus 2.
    /// </summary>
    public float ZhaDan;
    /// <summary>
    /// A fighter with FuhuoCiShu below this value gets the revive panel if it is the player, or a
    /// removal roll otherwise.
    /// </summary>
    public int MaxFuhuo;
    /// <summary>
    /// Compared with a roll of 0 to 99: a roll at or below it removes the victim for good. The
    /// player or enemy value is chosen by who the killer is.
    /// </summary>
    public int FuHuo_Player;
    public int FuHuo_Enemy;
}

public class JiDaColor
{
    public int id;  //颜色
    public string color;
}

public class JieSuo
{
    public int HeroId;   //解锁英雄id
    public string HeroName;
    public int duanwei;   //解锁段位
    public int jishawanjia;  //击杀玩家
    public int dengluDay; //登录时间
    public int jushu;  //游戏局数
    public int oneNumber;  //单次击杀
    public int guanggaoNum;
}

public class DaoJuData
{
    public string Name;
    public int daojuType;    //道具类型
    /// <summary>
    /// For the ZHADAN entry, ZhaDan subtracts this value, cast to int, from each target's HP.
    /// </summary>
    public float zengjialiang;  //增加数值
    public float chixuTime;
    public int zuoyongcishu;
    public int quanzhong;
}
public class CaiZhu
{
    public int daojuType;    //道具类型
    public int quanzhong;
}

public class Furit
{
    public int id;
    public string Name;
    public float scale;
    public int exp;
    public int one;
    public int two;
    public int three;
    public int four;
    public int five;
}

public class NpcGexing
{
    public int id;
    public string name;
    public float gongjigailv;  //攻击概率
    public float shifougongji;  //是否主动攻击
    public float zhuijishishang;
    public float taopaogailv;  //逃跑概率
    public float fangshougailv; //防守概率
    public float gongji;
    public float xunluofanghshou;
    public float fangshoutime;
    public float fangshouzhuiji;
}
