// Stand-ins for the three ad networks the game calls (Unity Ads, Chartboost, and the AdMob demo script that sits
// on the "Admob" object): no ad service is rebuilt. Each prints one line when it shows an ad, and a shown
// rewarded video always completes (the viewer watched it). KNIFE_NO_ADS=1 makes every network answer that no
// ad is ready, so the game's "no video" panels can be reached.
using System;
using UnityEngine;

public static class AdStandIns
{
    public static bool NoFill = Environment.GetEnvironmentVariable("KNIFE_NO_ADS") == "1";
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    bool loaded;
    public void RequestInterstitial() => loaded = !AdStandIns.NoFill;
    public void ShowInterstitial()
    {
        if (loaded) Console.WriteLine("[AdMob] interstitial shown");
        loaded = false;
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized && !AdStandIns.NoFill;
        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[Unity Ads] " + placementId + " watched");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    // One cached rewarded video, used up when shown.
    public static class Chartboost
    {
        static bool cached;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static void cacheRewardedVideo(CBLocation location) => cached = !AdStandIns.NoFill;
        public static bool hasRewardedVideo(CBLocation location) => cached && !AdStandIns.NoFill;
        public static void showRewardedVideo(CBLocation location)
        {
            if (!hasRewardedVideo(location)) return;
            cached = false;
            Console.WriteLine("[Chartboost] rewarded video watched");
            didCompleteRewardedVideo?.Invoke(location, 10);
        }
    }
}
