using UnityEngine;

/// <summary>
/// 激励视频广告: loads and shows the rewarded ad, and hands the reward on by
/// GameManager.Instance.GuanggaoType when the ad was watched to the end.
/// </summary>
public class Example : MonoBehaviour
{
    public void LoadRewardAd()
    {
        Ads.RewardedVideo.Load();
    }

    public void ShowRewardAd()
    {
        Ads.RewardedVideo.Show(OnAdClosed);
    }

    void OnAdClosed(bool watched)
    {
        GameManager.Instance.IsGuanggaoSuccess = watched;
        if (watched)
        {
            switch (GameManager.Instance.GuanggaoType)
            {
                case GuangGaoListener.TWOLEVEL:
                    GameManager.Instance.zhuyeScript.CallTwoLevel();
                    break;
                case GuangGaoListener.THREEBEI:
                    GameManager.Instance.zhandouScript.CallThree();
                    break;
                case GuangGaoListener.FUHUO:
                    GameManager.Instance.zhandouScript.CallFuhuo();
                    break;
            }
        }
        else if (GameManager.Instance.GuanggaoType == GuangGaoListener.FUHUO)
        {
            GameManager.Instance.zhandouScript.CallFuHuoFail();
        }
        LoadRewardAd();
    }
}
