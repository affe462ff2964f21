using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

/// <summary>
/// 광고 매니저 (배너: 애드몹, 보상형 광고: 유니티 애즈)
/// </summary>
public class AdManager
{
    public AdMobManager m_AdMob = new AdMobManager();
    public UnityAdManager m_UnityAd = new UnityAdManager();
}

/// <summary>
/// 애드몹 배너 광고
/// </summary>
public class AdMobManager
{
    const string m_BannerId = "YOUR_ADMOB_BANNER_ID";

    BannerView m_Banner;

    public void Init()
    {
        if (m_Banner == null)
        {
            m_Banner = new BannerView(m_BannerId, AdSize.Banner, AdPosition.Bottom);
        }
    }

    public void ShowBanner()
    {
        Init();
        m_Banner.Show();
    }

    public void HideBanner()
    {
        if (m_Banner != null)
        {
            m_Banner.Hide();
        }
    }
}

/// <summary>
/// 유니티 애즈 보상형 광고
/// </summary>
public class UnityAdManager
{
    const string m_GameId = "YOUR_UNITY_ADS_GAME_ID";
    const string m_RewardedId = "rewardedVideo";

    public void Init()
    {
        Advertisement.Initialize(m_GameId);
    }

    /// <summary>
    /// 보상형 광고 보기 (보상은 MyObject.adRewardNum 에 따라)
    /// </summary>
    public void MainAd()
    {
        ShowOptions options = new ShowOptions { resultCallback = OnAdResult };
        Advertisement.Show(m_RewardedId, options);
    }

    void OnAdResult(ShowResult _result)
    {
        switch (_result)
        {
            case ShowResult.Finished:   //끝까지 봄
                LobbyManager.Instance.GetAdReward();
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped");
                break;
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                break;
        }
    }
}
