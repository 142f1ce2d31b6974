using UnityEngine;
/// <summary>
///游戏数据定义
/// </summary>
public class EnumGlobal : MonoBehaviour
{
}
