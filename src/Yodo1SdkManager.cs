using System;
using UnityEngine;

/// <summary>
/// Outcome of an ad shown through Yodo1SdkManager.
/// </summary>
public enum Yodo1AdvertState
{
    /// <summary>Interstitial shown and closed, or video watched to the end.</summary>
    SUCCESSFUL,
    /// <summary>Video closed before its end: no reward.</summary>
    CLOSED,
    /// <summary>Nothing shown: no video ready or today's video quota used up.</summary>
    FAILED,
}

/// <summary>
/// The game's bridge to the Yodo1 ad SDK: shows an ad and answers the caller once with the
/// outcome made from the SDK's ad events. A video watched to the end counts toward today's quota
/// (GameDb.NumOfTodayVideoWatch); once GameMgr has marked the quota used up, no video is ready.
/// GameMgr.isAdsShowing is set while an ad is on screen.
/// </summary>
public class Yodo1SdkManager
{
    private static Yodo1SdkManager instance;

    private Action<Yodo1AdvertState> interstitialCallback;
    private Action<Yodo1AdvertState> videoCallback;

    public static Yodo1SdkManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Yodo1SdkManager();
            }
            return instance;
        }
    }

    public bool VideoIsReady()
    {
        return !TechMgr.Datastore.GameDb.RunOutOfVideoQuota && Yodo1U3dAdvert.VideoIsReady();
    }

    public void ShowAdInterstitial(Action<Yodo1AdvertState> callback)
    {
        interstitialCallback = callback;
        SetAdsShowing(true);
        // Set on each show: the SDK keeps one delegate per ad type, and the SDK test screen sets its own.
        Yodo1U3dAdvert.SetInterstitialAdDelegate(OnInterstitialEvent);
        Yodo1U3dAdvert.ShowInterstitialAd();
    }

    public void ShowAdVideo(Action<Yodo1AdvertState> callback)
    {
        if (!VideoIsReady())
        {
            if (callback != null) callback(Yodo1AdvertState.FAILED);
            return;
        }
        videoCallback = callback;
        SetAdsShowing(true);
        Yodo1U3dAdvert.SetRewardVideoDelegate(OnVideoEvent);
        Yodo1U3dAdvert.ShowRewardVideo();
    }

    private void OnInterstitialEvent(Yodo1U3dConstants.AdEvent adEvent)
    {
        if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClose)
        {
            SetAdsShowing(false);
            Answer(ref interstitialCallback, Yodo1AdvertState.SUCCESSFUL);
        }
    }

    private void OnVideoEvent(Yodo1U3dConstants.AdEvent adEvent)
    {
        if (adEvent == Yodo1U3dConstants.AdEvent.AdEventFinish)
        {
            // The count is kept with the day it belongs to (the day key GameMgr.LoadAndRefreshVideo
            // compares), so it is cleared on a later day only.
            TechMgr.Datastore.GameDb.NumOfTodayVideoWatch++;
            TechMgr.Datastore.GameDb.RunOutOfVideoQuotaDate = DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            SetAdsShowing(false);
            Answer(ref videoCallback, Yodo1AdvertState.SUCCESSFUL);
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClose)
        {
            SetAdsShowing(false);
            Answer(ref videoCallback, Yodo1AdvertState.CLOSED);
        }
    }

    /// <summary>Each show is answered once: the first outcome wins.</summary>
    private static void Answer(ref Action<Yodo1AdvertState> callback, Yodo1AdvertState state)
    {
        Action<Yodo1AdvertState> answer = callback;
        callback = null;
        if (answer != null) answer(state);
    }

    private static void SetAdsShowing(bool showing)
    {
        if (Singleton<GameMgr>.Instance != null)
        {
            Singleton<GameMgr>.Instance.isAdsShowing = showing;
        }
    }
}
