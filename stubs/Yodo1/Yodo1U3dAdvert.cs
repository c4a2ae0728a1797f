// Stand-in for the Yodo1 ad SDK's advert API (Yodo1U3dAdvert), written from the game's calls
// (Yodo1Ads.cs and the game's bridge Yodo1SdkManager). There is no ad network here: every ad is
// always ready, showing one logs "[Yodo1 stand-in] ..." and then reports what a viewer watching it to
// the end would cause, through the delegate set for that ad type (the last one set; none set: the
// events are dropped):
//   interstitial: AdEventShowSuccess, AdEventClose
//   reward video: AdEventShowSuccess, AdEventFinish (watched to the end: reward), AdEventClose
//   native ad, banner: AdEventShowSuccess;   splash: AdEventShowSuccess, AdEventClose
// Timing: the events are delivered in that order on the next frame (from a hidden driver object's
// Update), never inside the Show call, as a real ad answers after it has been on screen; so the
// caller's code after Show runs first. EngineHost.Reset drops events not yet delivered.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using AdEvent = Yodo1U3dConstants.AdEvent;

public static class Yodo1U3dAdvert
{
    static Action<AdEvent> interstitialDelegate, rewardVideoDelegate, bannerDelegate, nativeDelegate, splashDelegate;
    static Yodo1U3dConstants.BannerAdAlign bannerAlign = Yodo1U3dConstants.BannerAdAlign.BannerAdAlignCenterHorizontal | Yodo1U3dConstants.BannerAdAlign.BannerAdAlignBottom;
    static bool bannerShown, nativeShown;
    static Yodo1SdkDriver driver;

    public static void SetInterstitialAdDelegate(Action<AdEvent> callback) { interstitialDelegate = callback; }
    public static void SetRewardVideoDelegate(Action<AdEvent> callback) { rewardVideoDelegate = callback; }
    public static void SetBannerdDelegate(Action<AdEvent> callback) { bannerDelegate = callback; }
    public static void SetNativeAdDelegate(Action<AdEvent> callback) { nativeDelegate = callback; }
    public static void SetSplashAdvertDelegate(Action<AdEvent> callback) { splashDelegate = callback; }

    public static bool VideoIsReady() { return true; }
    public static bool NativeIsReady() { return true; }

    public static void ShowInterstitialAd()
    {
        Debug.Log("[Yodo1 stand-in] interstitial ad shown and closed");
        Report(() => interstitialDelegate, AdEvent.AdEventShowSuccess, AdEvent.AdEventClose);
    }

    public static void ShowRewardVideo()
    {
        Debug.Log("[Yodo1 stand-in] reward video shown, watched to the end and closed");
        Report(() => rewardVideoDelegate, AdEvent.AdEventShowSuccess, AdEvent.AdEventFinish, AdEvent.AdEventClose);
    }

    public static void ShowNativeAd(float x, float y, float width, float height)
    {
        nativeShown = true;
        Debug.Log("[Yodo1 stand-in] native ad shown at (" + x + ", " + y + ") size " + width + "x" + height);
        Report(() => nativeDelegate, AdEvent.AdEventShowSuccess);
    }

    public static void RemoveNativeAd()
    {
        if (!nativeShown) return;
        nativeShown = false;
        Debug.Log("[Yodo1 stand-in] native ad removed");
    }

    public static void SetBannerAlign(Yodo1U3dConstants.BannerAdAlign align)
    {
        bannerAlign = align;
        Debug.Log("[Yodo1 stand-in] banner align " + align);
    }

    public static void ShowBanner()
    {
        if (bannerShown) return;
        bannerShown = true;
        Debug.Log("[Yodo1 stand-in] banner shown (" + bannerAlign + ")");
        Report(() => bannerDelegate, AdEvent.AdEventShowSuccess);
    }

    public static void HideBanner()
    {
        if (!bannerShown) return;
        bannerShown = false;
        Debug.Log("[Yodo1 stand-in] banner hidden");
    }

    public static void ShowSplash()
    {
        Debug.Log("[Yodo1 stand-in] splash ad shown and closed");
        Report(() => splashDelegate, AdEvent.AdEventShowSuccess, AdEvent.AdEventClose);
    }

    /// <summary>Queues the events for the next frame; the delegate is the one set at delivery.</summary>
    static void Report(Func<Action<AdEvent>> target, params AdEvent[] events)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~Yodo1Sdk");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<Yodo1SdkDriver>();
        }
        foreach (AdEvent e in events) driver.pending.Enqueue(() => target()?.Invoke(e));
    }
}

/// <summary>The hidden object's component that delivers the queued ad events.</summary>
sealed class Yodo1SdkDriver : MonoBehaviour
{
    internal readonly Queue<Action> pending = new Queue<Action>();

    void Update()
    {
        Exception error = null;
        for (int n = pending.Count; n > 0; n--)   // events queued while delivering wait a frame
        {
            try { pending.Dequeue()(); }
            catch (Exception e) { error = error ?? e; }   // a failing handler does not stop the next events
        }
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();   // reported by the engine
    }
}
