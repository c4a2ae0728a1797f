/*
 * Wraps banner, interstitial and rewarded-video ads behind `IOGAd`. Default unit IDs are picked
 * per platform from `OGKey` when the instance is created. The public unit-ID properties return an
 * override if one is set, or else fall back to those defaults. Interstitial and video display go
 * through `Yodo1SdkManager`, with `Yodo1SDKAdCallBack` passed as the callback. The delegate
 * properties let other code, such as the logging handlers in the other part of this class,
 * subscribe to ad events. Most entry points return early unless both `OGKey.EnableAllTech` and
 * `OGKey.EnableOGAd` are true.
 */
using UnityEngine;
using System;

public partial class OGAd : BasePlugin, IOGAd {
    void _OnAdLoaded(object sender, EventArgs args) {
    }
    void _OnAdOpening(object sender, EventArgs args) {
    }
    void _OnAdClosed(object sender, EventArgs args) {
    }
    void _OnAdLeavingApplication(object sender, EventArgs args) {
    }

    /// <summary>
    /// `Application.platform` is read once per instance; every platform other than iPhonePlayer,
    /// the editor included, gets the Android IDs.
    /// </summary>
    string OGAdBannerUnitId         = (Application.platform == RuntimePlatform.IPhonePlayer ? OGKey.OGAdIOSAdmobBannerID : OGKey.OGAdAndroidAdmobBannerID);
    string OGAdInterstitialUnitId   = (Application.platform == RuntimePlatform.IPhonePlayer ? OGKey.OGAdIOSAdmobInterstitialID : OGKey.OGAdAndroidAdmobInterstitialID);
    string OGAdVideoUnitId          = (Application.platform == RuntimePlatform.IPhonePlayer ? OGKey.OGAdIOSAdmobVideoID : OGKey.OGAdAndroidAdmobVideoID);

    /// <summary>
    /// Override fields: while one is empty, its property getter supplies the default ID.
    /// </summary>
    string bannerAdUnitId = string.Empty;
    string interstitialAdUnitId = string.Empty;
    string videoAdUnitId = string.Empty;

    string max_ad_content_ratingString;
    /// <summary>
    /// The string is stored as given, with no check against the listed values.
    /// </summary>
    public void SetAdsContentRating(string rating) {
        // Rating must be one of the following values:
        //         G    (for content suitable for general audiences, including families)
        //         PG   (for content suitable for most audiences with parental guidance)
        //         T    (for content suitable for teenagers and up)
        //         MA   (for content suitable only for mature audiences)
        this.max_ad_content_ratingString = rating;
    }

    /// <summary>
    /// Returns early when ads are disabled or when running in the editor, so the rating is set only
    /// on a device. It overwrites any rating chosen earlier with `SetAdsContentRating`, so calling
    /// `Init` again resets the rating to "MA".
    /// </summary>
    public override void Init()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd) return;
        if (Application.isEditor) return;

        BannerInit();
        max_ad_content_ratingString = "MA"; // MA is for mature audience.
    }

    /// <summary>
    /// The getter copies the default into the field when the field is empty. Setting null or ""
    /// therefore makes the next read return the default again.
    /// </summary>
    public string BannerAdUnitId {
        get {
            if (string.IsNullOrEmpty(bannerAdUnitId)) bannerAdUnitId = OGAdBannerUnitId;
            return bannerAdUnitId;
        }
        set {
            bannerAdUnitId = value;
        }
    }

    private void BannerInit()
    {
    }

    public void LoadBanner()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd) return;
    }
    public void ShowBanner()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd) return;
    }
    public void HideBanner()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd) return;
    }

    /// <summary>
    /// Auto-properties, so `+=` and `-=` read the current delegate, combine it and write the result
    /// back.
    /// </summary>
    public OGAdDelegate OnBannerLoaded { get ; set; }
    public OGAdDelegateFail OnBannerFailedToLoad { get ; set; }

    public OGAdDelegate OnBannerOpening { get ; set; }
    public OGAdDelegate OnBannerClosed { get ; set; }
    public OGAdDelegate OnBannerLeavingApplication { get ; set; }


    public string InterstitialAdUnitId {
        get {
            if (string.IsNullOrEmpty(interstitialAdUnitId)) interstitialAdUnitId = OGAdInterstitialUnitId;
            return interstitialAdUnitId;
        }
        set {
            interstitialAdUnitId = value;
        }
    }
    public void LoadInterstitial()
    {
    }
    public bool HasInterstitial()
    {
        return true; 
    }

    /// <summary>
    /// Both this and `ShowVideo` report through the same `Yodo1SDKAdCallBack`.
    /// </summary>
    public void ShowInterstitial()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd) return;
        Yodo1SdkManager.Instance.ShowAdInterstitial(Yodo1SDKAdCallBack);
    }

    public OGAdDelegate OnInterstitialLoaded { get ; set; }
    public OGAdDelegateFail OnInterstitialFailedToLoad { get ; set; }

    public OGAdDelegate OnInterstitialOpening { get ; set; }
    public OGAdDelegate OnInterstitialClosed { get ; set; }
    public OGAdDelegate OnInterstitialLeavingApplication { get ; set; }

    public string VideoAdUnitId {
        get {
            if (string.IsNullOrEmpty(videoAdUnitId)) videoAdUnitId = OGAdVideoUnitId;
            return videoAdUnitId;
        }
        set {
            videoAdUnitId = value;
        }
    }
    public void LoadVideo()
    {
    }
    /// <summary>
    /// Asks `Yodo1SdkManager` for readiness directly, without checking the enable flags.
    /// </summary>
    public bool HasVideo()
    {
        return Yodo1SdkManager.Instance.VideoIsReady();
    }

    private void Yodo1SDKAdCallBack(Yodo1AdvertState state)
    {

    }

    public void ShowVideo()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd) return;
        Yodo1SdkManager.Instance.ShowAdVideo(Yodo1SDKAdCallBack);
    }

    public OGAdDelegate OnVideoLoaded { get ; set; }
    public OGAdDelegateFail OnVideoFailedToLoad { get ; set; }
    public OGAdDelegate OnVideoOpening { get ; set; }
    public OGAdDelegate OnVideoClosed { get ; set; }
    public OGAdDelegate OnVideoLeavingApplication { get ; set; }
    public OGAdDelegateReward OnVideoRewarded { get ; set; }
}
