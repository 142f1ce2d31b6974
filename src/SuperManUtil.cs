using UnityEngine;

/// <summary>
/// Random draws of the AI. Each draws from the current rank's ParagraphTable range that its name
/// carries (the _UP/_DOWN pair), scaled by the personality value its caller passes.
/// </summary>
public static class SuperManUtil
{
    static ParagraphTable Paragraph
    {
        get { return GameManager.Instance.paragraphTable[GameManager.Instance.Dengji]; }
    }

    /// <summary>
    /// True with the given chance in percent, 0..100.
    /// </summary>
    public static bool GetRandom(float percent)
    {
        return Random.Range(0f, 100f) < percent;
    }

    public static float Random_RunAway_CD_Timer()
    {
        return Random.Range(Paragraph.RunAway_CD_Timer_DOWN, Paragraph.RunAway_CD_Timer_UP);
    }

    public static float Random_ShouJiFangshou_Random(float gexing)
    {
        return Random.Range(Paragraph.ShouJiFangshou_Random_DOWN, Paragraph.ShouJiFangshou_Random_UP) * gexing;
    }

    public static float Random_FangShouTime()
    {
        return Random.Range(Paragraph.FangShouTime_DOWN, Paragraph.FangShouTime_UP);
    }

    public static float Random_RunAway(float gexing)
    {
        return Random.Range(Paragraph.RunAway_Random_DOWN, Paragraph.RunAway_Random_UP) * gexing;
    }

    public static float Random_Attack(float gexing)
    {
        return Random.Range(Paragraph.Attact_Random_DOWN, Paragraph.Attact_Random_UP) * gexing;
    }

    public static float Random_fllowUP_NPC_timer(float gexing)
    {
        return Random.Range(Paragraph.fllowUP_NPC_timer_DOWN, Paragraph.fllowUP_NPC_timer_UP) * gexing;
    }

    /// <summary>
    /// 彩猪权重: picks a power-up type with a chance of its quanzhong over the sum of all weights.
    /// </summary>
    public static DaoJuType CaiZhuQuanzhong()
    {
        int sum = 0;
        foreach (var item in GameManager.Instance.caizhuTable.Values)
        {
            sum += item.quanzhong;
        }
        int r = Random.Range(0, sum);
        foreach (var item in GameManager.Instance.caizhuTable)
        {
            if (r < item.Value.quanzhong)
            {
                return item.Key;
            }
            r -= item.Value.quanzhong;
        }
        return DaoJuType.YICIJIAXUE;
    }
}
