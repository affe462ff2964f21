// Stand-in for the ad SDKs: Unity Ads (UnityEngine.Advertisements) and Google AdMob (GoogleMobileAds.Api).
// Nothing is shown; a rewarded ad is reported as watched to the end, on the next frame (after it "closes").
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool s_Initialized;

        public static void Initialize(string gameId)
        {
            s_Initialized = true;
        }

        static CallbackExecutor s_Executor;

        // 광고를 끝까지 봄 (초기화 전이면 실패): 결과는 다음 프레임에
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = s_Initialized ? ShowResult.Finished : ShowResult.Failed;
            if (showOptions == null || showOptions.resultCallback == null)
                return;
            if (s_Executor == null)
            {
                GameObject go = new GameObject("UnityAdsCallbackExecutor");
                Object.DontDestroyOnLoad(go);
                s_Executor = go.AddComponent<CallbackExecutor>();
            }
            s_Executor.Post(() => showOptions.resultCallback(result));
        }
    }

    // SDK 콜백을 게임의 메인 루프에서 부른다
    public class CallbackExecutor : MonoBehaviour
    {
        readonly Queue<Action> m_Queue = new Queue<Action>();

        public void Post(Action _action) { m_Queue.Enqueue(_action); }

        void Update()
        {
            while (m_Queue.Count > 0)
                m_Queue.Dequeue()();
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void Show() { }
        public void Hide() { }
    }
}
