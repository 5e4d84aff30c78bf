// Stand-in for the MoPub ads SDK (an ad service, not rebuilt here): it prints each call, keeps which
// ad units have their plugins and which are loaded, and raises the events that the game subscribes to
// on the next frame, as the native side's messages arrive.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MoPubBase
{
    public enum AdPosition { BottomCenter }

    public class SdkConfiguration
    {
        public string AdUnitId;
    }
}

public static class MoPubManager
{
    public static Action<string> OnInterstitialLoadedEvent, OnInterstitialShownEvent, OnInterstitialDismissedEvent;
    public static Action<string> OnRewardedVideoLoadedEvent, OnRewardedVideoShownEvent, OnRewardedVideoClickedEvent;
    public static Action<string> OnRewardedVideoClosedEvent, OnRewardedVideoLeavingApplicationEvent;
    public static Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
}

public static class MoPubAndroid
{
    static readonly HashSet<string> loaded = new(), interstitialPlugins = new(), rewardedPlugins = new();

    static void Print(string call, params object[] args) =>
        Debug.Log("MoPub: " + call + "(" + string.Join(", ", args.Select(a => a is string[] list ? "[" + string.Join(", ", list) + "]" : a)) + ")");

    // A unit whose plugin was not loaded is reported and loads no ad.
    static void Load(string adUnitId, bool rewarded)
    {
        if (!(rewarded ? rewardedPlugins : interstitialPlugins).Contains(adUnitId))
        {
            Debug.LogError("MoPub: ad unit " + adUnitId + " not found, its plugin was not loaded");
            return;
        }
        loaded.Add(adUnitId);
        EngineLoop.Post(() => (rewarded ? MoPubManager.OnRewardedVideoLoadedEvent : MoPubManager.OnInterstitialLoadedEvent)?.Invoke(adUnitId));
    }

    public static void InitializeSdk(MoPubBase.SdkConfiguration configuration)
    {
        Print("InitializeSdk", configuration.AdUnitId);
        loaded.Clear();
        interstitialPlugins.Clear();
        rewardedPlugins.Clear();
    }

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) => Print("LoadBannerPluginsForAdUnits", [adUnitIds]);
    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) => LoadPlugins("LoadInterstitialPluginsForAdUnits", adUnitIds, interstitialPlugins);
    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) => LoadPlugins("LoadRewardedVideoPluginsForAdUnits", adUnitIds, rewardedPlugins);

    static void LoadPlugins(string call, string[] adUnitIds, HashSet<string> plugins)
    {
        Print(call, [adUnitIds]);
        plugins.UnionWith(adUnitIds);
    }

    public static void CreateBanner(string adUnitId, MoPubBase.AdPosition position) => Print("CreateBanner", adUnitId, position);
    public static void ShowBanner(string adUnitId, bool shouldShow) => Print("ShowBanner", adUnitId, shouldShow);
    public static void RefreshBanner(string adUnitId, string keywords, string userDataKeywords) => Print("RefreshBanner", adUnitId, keywords, userDataKeywords);

    public static void RequestInterstitialAd(string adUnitId, string keywords, string userDataKeywords)
    {
        Print("RequestInterstitialAd", adUnitId, keywords, userDataKeywords);
        Load(adUnitId, false);
    }

    public static void RequestRewardedVideo(string adUnitId, object mediationSettings, string keywords, string userDataKeywords,
        double latitude, double longitude, string customerId)
    {
        Print("RequestRewardedVideo", adUnitId, keywords, userDataKeywords);
        Load(adUnitId, true);
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        Print("ShowInterstitialAd", adUnitId);
        if (loaded.Remove(adUnitId))
            EngineLoop.Post(() =>
            {
                MoPubManager.OnInterstitialShownEvent?.Invoke(adUnitId);
                MoPubManager.OnInterstitialDismissedEvent?.Invoke(adUnitId);
            });
    }

    public static void ShowRewardedVideo(string adUnitId, string customData)
    {
        Print("ShowRewardedVideo", adUnitId);
        if (!loaded.Remove(adUnitId))
        {
            EngineLoop.Post(() => MoPubManager.OnRewardedVideoFailedToPlayEvent?.Invoke(adUnitId, "no ad loaded"));
            return;
        }
        EngineLoop.Post(() =>
        {
            MoPubManager.OnRewardedVideoShownEvent?.Invoke(adUnitId);
            MoPubManager.OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "", 1);
            MoPubManager.OnRewardedVideoClosedEvent?.Invoke(adUnitId);
        });
    }
}
