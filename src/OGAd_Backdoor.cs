/*
 * Adds ad debug controls to the `TechMgr.Backdoor` panel: a log toggle, content-rating setters,
 * load, show and hide actions, readiness checks, and switches for each ad kind's unit ID. The ID
 * switches write the override fields directly, either to the `OGKey` defaults or to fixed
 * per-platform literals grouped by ad network. Banner switches then call `Init`; interstitial and
 * video switches log the resulting ID through the property getters. The log toggle attaches or
 * detaches sixteen handlers that write each ad event and its current unit ID to the Unity console.
 */
using UnityEngine;

public partial class OGAd : BasePlugin { 
    /// <summary>
    /// Does nothing when ads are disabled, so the panel gets no ad section. `AddSpacing` calls
    /// separate the groups of buttons.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd) return;

        TechMgr.Backdoor.AddTitle("[ OGAd ]");
        // Enabling removes the handlers before adding them, so pressing the button repeatedly
        // never leaves two copies attached. Disabling only removes them.
        TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => {
            LogEnabled = !LogEnabled;
            TechMgr.Backdoor.SetStatus("AdMgr Log Enabled = " + LogEnabled);
            if (LogEnabled) {
                _RemoveCallback();
                _AddCallback();
            } else {
                _RemoveCallback();
            }
        });

        TechMgr.Backdoor.AddSpacing();
        // These only store the rating. Any later `Init`, including from the banner ID buttons
        // below, sets it back to "MA".
        TechMgr.Backdoor.AddButton("Set Rating G", () => { SetAdsContentRating("G"); });
        TechMgr.Backdoor.AddButton("Set Rating PG", () => { SetAdsContentRating("PG"); });
        TechMgr.Backdoor.AddButton("Set Rating T", () => { SetAdsContentRating("T"); });
        TechMgr.Backdoor.AddButton("Set Rating MA", () => { SetAdsContentRating("MA"); });
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Load Banner", LoadBanner);
        TechMgr.Backdoor.AddButton("Show Banner", ShowBanner);
        TechMgr.Backdoor.AddButton("Hide Banner", HideBanner);
        TechMgr.Backdoor.AddSpacing();
        // Shows the result on the panel status line and also writes it to the log.
        TechMgr.Backdoor.AddButton("Has Interstitial", () => {
            bool hasInterstitial = HasInterstitial();
            TechMgr.Backdoor.SetStatus("HasInterstitial " + hasInterstitial);
            Debug.Log("[OGAd] Has Interstitial:" + hasInterstitial);
        });
        TechMgr.Backdoor.AddButton("Load Interstitial", LoadInterstitial);
        TechMgr.Backdoor.AddButton("Show Interstitial", ShowInterstitial);
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Has Video", () => {
            bool hasVideo = HasVideo();
            TechMgr.Backdoor.SetStatus("Has Video " + hasVideo);
            Debug.Log("[OGAd] Has Video:" + hasVideo);
        });
        TechMgr.Backdoor.AddButton("Load Video", LoadVideo);
        TechMgr.Backdoor.AddButton("Show Video", ShowVideo);
        TechMgr.Backdoor.AddSpacing();
        // Puts the `OGKey` default back into the banner override, then reruns `Init`; on a device
        // that also resets the rating to "MA", and in the editor `Init` returns at once.
        TechMgr.Backdoor.AddButton("Banner Use OGkey ID", () =>{
            bannerAdUnitId = OGAdBannerUnitId;
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use OGkey ID");
        });
        TechMgr.Backdoor.AddSpacing();
        // Only iOS takes the first literal; Android, the editor and anything else take the second.
        TechMgr.Backdoor.AddButton("Banner Use Test(Google) ID", () =>{
            if (OGPlatform.IsIOS)
            bannerAdUnitId = "ca-app-pub-3940256099942544/2934735716";
            else
            bannerAdUnitId = "ca-app-pub-3940256099942544/6300978111";
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use Test ID");
        });
        TechMgr.Backdoor.AddButton("Interstitial Use Test(Google) ID", () =>{
            if (OGPlatform.IsIOS)
            interstitialAdUnitId = "ca-app-pub-3940256099942544/4411468910";
            else
            interstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712";
            // Logs through the property, so the line shows the ID that will actually be used; if
            // the literal were empty, that would be the default.
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Test ID");
        });
        TechMgr.Backdoor.AddButton("Video Use Test(Google) ID", () =>{
            if (OGPlatform.IsIOS)
            videoAdUnitId = "ca-app-pub-3940256099942544/1712485313";
            else
            videoAdUnitId = "ca-app-pub-3940256099942544/5224354917";
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Google ID");
        });
        TechMgr.Backdoor.AddSpacing();
        // Same pattern as the Google set: pick the literal by platform, then rerun `Init` for the
        // banner.
        TechMgr.Backdoor.AddButton("Banner Use Test(Facebook) ID", () =>{
            if (OGPlatform.IsIOS)
            bannerAdUnitId = "YOUR_FACEBOOK_BANNER_IOS_AD_UNIT_ID";
            else
            bannerAdUnitId = "YOUR_FACEBOOK_BANNER_ANDROID_AD_UNIT_ID";
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use Facebook ID");
        });
        TechMgr.Backdoor.AddButton("Interstitial Use Test(Facebook) ID", () =>{
            if (OGPlatform.IsIOS)
            interstitialAdUnitId = "YOUR_FACEBOOK_INTERSTITIAL_IOS_AD_UNIT_ID";
            else
            interstitialAdUnitId = "YOUR_FACEBOOK_INTERSTITIAL_ANDROID_AD_UNIT_ID";
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Facebook ID");
        });
        TechMgr.Backdoor.AddButton("Video Use Test(Facebook) ID", () =>{
            if (OGPlatform.IsIOS)
            videoAdUnitId = "YOUR_FACEBOOK_VIDEO_IOS_AD_UNIT_ID";
            else
            videoAdUnitId = "YOUR_FACEBOOK_VIDEO_ANDROID_AD_UNIT_ID";
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Facebook ID");
        });
        // Both branches assign the same literal, so the platform check does not change the result.
        TechMgr.Backdoor.AddButton("Video Use Test(Facebook Test) ID", () =>{
            if (OGPlatform.IsIOS)
            videoAdUnitId = "YOUR_FACEBOOK_TEST_VIDEO_AD_UNIT_ID";
            else
            videoAdUnitId = "YOUR_FACEBOOK_TEST_VIDEO_AD_UNIT_ID";
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Facebook ID");
        });
        TechMgr.Backdoor.AddSpacing();
        // Banner switching always ends with `Init`, unlike the interstitial and video buttons,
        // which only log.
        TechMgr.Backdoor.AddButton("Banner Use Test(AppLovin) ID", () =>{
            if (OGPlatform.IsIOS)
            bannerAdUnitId = "YOUR_APPLOVIN_BANNER_IOS_AD_UNIT_ID";
            else
            bannerAdUnitId = "YOUR_APPLOVIN_BANNER_ANDROID_AD_UNIT_ID";
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use AppLovin ID");
        });
        TechMgr.Backdoor.AddButton("Interstitial Use Test(AppLovin) ID", () =>{
            if (OGPlatform.IsIOS)
            interstitialAdUnitId = "YOUR_APPLOVIN_INTERSTITIAL_IOS_AD_UNIT_ID";
            else
            interstitialAdUnitId = "YOUR_APPLOVIN_INTERSTITIAL_ANDROID_AD_UNIT_ID";
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use AppLovin ID");
        });
        TechMgr.Backdoor.AddButton("Video Use Test(AppLovin) ID", () =>{
            if (OGPlatform.IsIOS)
            videoAdUnitId = "YOUR_APPLOVIN_VIDEO_IOS_AD_UNIT_ID";
            else
            videoAdUnitId = "YOUR_APPLOVIN_VIDEO_ANDROID_AD_UNIT_ID";
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use AppLovin ID");
        });
        TechMgr.Backdoor.AddSpacing();
        // This group has no banner button; only the interstitial and video IDs can be switched to
        // it.
        TechMgr.Backdoor.AddButton("Interstitial Use Test(Unity) ID", () =>{
            if (OGPlatform.IsIOS)
            interstitialAdUnitId = "YOUR_UNITY_INTERSTITIAL_IOS_AD_UNIT_ID";
            else
            interstitialAdUnitId = "YOUR_UNITY_INTERSTITIAL_ANDROID_AD_UNIT_ID";
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Unity ID");
        });
        TechMgr.Backdoor.AddButton("Video Use Test(Unity) ID", () =>{
            if (OGPlatform.IsIOS)
            videoAdUnitId = "YOUR_UNITY_VIDEO_IOS_AD_UNIT_ID";
            else
            videoAdUnitId = "YOUR_UNITY_VIDEO_ANDROID_AD_UNIT_ID";
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Unity ID");
        });
        TechMgr.Backdoor.AddSpacing();

        // Gives the same result as clearing the field, because the getter falls back to this
        // default when the field is empty.
        TechMgr.Backdoor.AddButton("Interstitial Use OGkey ID", () => {
            interstitialAdUnitId = OGAdInterstitialUnitId;
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use OGkey ID");
        });

        TechMgr.Backdoor.AddButton("Vidoe Use OGkey ID", () => {
            videoAdUnitId = OGAdVideoUnitId;
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use OGkey ID");
        });

        TechMgr.Backdoor.AddSpacing();
    }


    /// <summary>
    /// Each `-=` removes one matching handler, and removing one that is not attached leaves the
    /// delegate unchanged, so this is fine to call when nothing is subscribed.
    /// </summary>
    void _RemoveCallback() {
        OnBannerLoaded -= _OnBannerLoadedBackdoor;
        OnBannerFailedToLoad -= _OnBannerFailedToLoadBackdoor;
        OnBannerOpening -= _OnBannerOpeningBackdoor;
        OnBannerClosed -= _OnBannerClosedBackdoor;
        OnBannerLeavingApplication -= _OnBannerLeavingApplicationBackdoor;
        OnInterstitialLoaded -= _OnInterstitialLoadedBackdoor;
        OnInterstitialFailedToLoad -= _OnInterstitialFailedToLoadBackdoor;
        OnInterstitialOpening -= _OnInterstitialOpeningBackdoor;
        OnInterstitialClosed -= _OnInterstitialClosedBackdoor;
        OnInterstitialLeavingApplication -= _OnInterstitialLeavingApplicationBackdoor;
        OnVideoLoaded -= _OnVideoLoadedBackdoor;
        OnVideoFailedToLoad -= _OnVideoFailedToLoadBackdoor;
        OnVideoOpening -= _OnVideoOpeningBackdoor;
        OnVideoClosed -= _OnVideoClosedBackdoor;
        OnVideoLeavingApplication -= _OnVideoLeavingApplicationBackdoor;
        OnVideoRewarded -= _OnVideoRewardedBackdoor;
    }
    /// <summary>
    /// Each `+=` appends a handler. A second call without `_RemoveCallback` first would log every
    /// event twice, which is why the toggle removes before adding.
    /// </summary>
    void _AddCallback() {
        OnBannerLoaded += _OnBannerLoadedBackdoor;
        OnBannerFailedToLoad += _OnBannerFailedToLoadBackdoor;
        OnBannerOpening += _OnBannerOpeningBackdoor;
        OnBannerClosed += _OnBannerClosedBackdoor;
        OnBannerLeavingApplication += _OnBannerLeavingApplicationBackdoor;
        OnInterstitialLoaded += _OnInterstitialLoadedBackdoor;
        OnInterstitialFailedToLoad += _OnInterstitialFailedToLoadBackdoor;
        OnInterstitialOpening += _OnInterstitialOpeningBackdoor;
        OnInterstitialClosed += _OnInterstitialClosedBackdoor;
        OnInterstitialLeavingApplication += _OnInterstitialLeavingApplicationBackdoor;
        OnVideoLoaded += _OnVideoLoadedBackdoor;
        OnVideoFailedToLoad += _OnVideoFailedToLoadBackdoor;
        OnVideoOpening += _OnVideoOpeningBackdoor;
        OnVideoClosed += _OnVideoClosedBackdoor;
        OnVideoLeavingApplication += _OnVideoLeavingApplicationBackdoor;
        OnVideoRewarded += _OnVideoRewardedBackdoor;
    }



    /// <summary>
    /// Each handler reads the unit ID through its property when the event fires, so it reports the
    /// ID in use at that moment, not the one when logging was enabled.
    /// </summary>
    void _OnBannerLoadedBackdoor() { Debug.Log("[OGAd] OnBannerLoadedBackdoor (" + BannerAdUnitId + ")"); }
    void _OnBannerFailedToLoadBackdoor(string failStr) { Debug.Log("[OGAd] OnBannerFailedToLoadBackdoor:" + failStr + " (" + BannerAdUnitId + ")"); }
    void _OnBannerOpeningBackdoor() { Debug.Log("[OGAd] OnBannerOpeningBackdoor (" + BannerAdUnitId + ")"); }
    void _OnBannerClosedBackdoor() { Debug.Log("[OGAd] OnBannerClosedBackdoor (" + BannerAdUnitId + ")"); }
    void _OnBannerLeavingApplicationBackdoor() { Debug.Log("[OGAd] OnBannerLeavingApplicationBackdoor (" + BannerAdUnitId + ")"); }

    void _OnInterstitialLoadedBackdoor() { Debug.Log("[OGAd] _OnInterstitialLoadedBackdoor (" + InterstitialAdUnitId + ")"); }
    void _OnInterstitialFailedToLoadBackdoor(string failStr) { Debug.Log("[OGAd] _OnInterstitialFailedToLoadBackdoor:" + failStr + " (" + InterstitialAdUnitId + ")"); }
    void _OnInterstitialOpeningBackdoor() { Debug.Log("[OGAd] _OnInterstitialOpeningBackdoor (" + InterstitialAdUnitId + ")"); }
    void _OnInterstitialClosedBackdoor() { Debug.Log("[OGAd] _OnInterstitialClosedBackdoor (" + InterstitialAdUnitId + ")"); }
    void _OnInterstitialLeavingApplicationBackdoor() { Debug.Log("[OGAd] _OnInterstitialLeavingApplicationBackdoor (" + InterstitialAdUnitId + ")"); }

    void _OnVideoLoadedBackdoor() { Debug.Log("[OGAd] _OnVideoLoadedBackdoor (" + VideoAdUnitId + ")"); }
    void _OnVideoFailedToLoadBackdoor(string failStr) { Debug.Log("[OGAd] _OnVideoFailedToLoadBackdoor:" + failStr + " (" + VideoAdUnitId + ")"); }
    void _OnVideoOpeningBackdoor() { Debug.Log("[OGAd] _OnVideoOpeningBackdoor (" + VideoAdUnitId + ")"); }
    void _OnVideoClosedBackdoor() { Debug.Log("[OGAd] _OnVideoClosedBackdoor (" + VideoAdUnitId + ")"); }
    void _OnVideoLeavingApplicationBackdoor() { Debug.Log("[OGAd] _OnVideoLeavingApplicationBackdoor (" + VideoAdUnitId + ")"); }
    /// <summary>
    /// Logs the amount before the reward type, followed by the video unit ID.
    /// </summary>
    void _OnVideoRewardedBackdoor(string type, double amount) { Debug.Log("[OGAd] _OnVideoRewardedBackdoor: " + amount + " " + type + " (" + VideoAdUnitId + ")"); }


}
