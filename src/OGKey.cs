/*
 * Holds the framework's fixed settings: static switches, app identity constants, ad unit IDs and
 * server URLs, plus OGPlatform, which reads the engine's runtime platform and system language. The
 * server URLs are properties rather than constants, so every read consults the OG_SERVER
 * environment variable again. The API, remote and geo-IP paths are all built on that one base. The
 * switches are plain static fields, so other code can change them at runtime.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's framework settings. The server addresses are built from the setting OG_SERVER
/// (default http://127.0.0.1:5055), where the server stand-in answers.
/// </summary>
public static class OGKey
{
    // Switches
    public static bool EnableAllTech = true;
    public static bool EnableOGAd = true;
    public static bool EnableOGCrossSell = true;
    public static bool EnableOGGeoip = true;
    public static bool EnableJalraTorAnalytics = true;
    public static bool EnableOGDatastoreCountLog = false;
    public static bool OGDatastoreSaveAsXml = false;
    public static bool IsDevMode = false;
    public static bool IsPortrait = true;

    // App
    public const string Sku = "tabletennis";
    public const string OGCrossSellPriorityKey = "tabletennis";
    public const string ProjectVersionCode = "1";
    public const string AndroidPackageName = "com.example.tabletennis";
    public const string IOSAppID = "1000000000";
    public const string AppStoreTitle = "Table Tennis";
    public const string AppShortNameOnDevice = "Table Tennis";
    public const string DeepLinkScheme = "tabletennis://";
    public const string DeepLinkSchemeIOS9Index = "tabletennis";

    // Server
    public static string OGServerBase
    {
        get
        {
            // An unset or empty variable falls back to the built-in default.
            string server = Environment.GetEnvironmentVariable("OG_SERVER");
            // Trailing slashes are trimmed so the suffixes below add exactly one, e.g. a base
            // ending in "/" plus "/api" still gives a single slash.
            return (string.IsNullOrEmpty(server) ? "http://127.0.0.1:5055" : server).TrimEnd('/');
        }
    }
    public static string OGServerApiPath { get { return OGServerBase + "/api"; } }
    /// <summary>
    /// Resolves to the same path as OGServerApiPath.
    /// </summary>
    public static string OGRemoteServerPath { get { return OGServerBase + "/api"; } }
    public static string OGGeoipUrl { get { return OGServerBase + "/geoip/country/me"; } }
    public const string OGServerApiKey = "local-api-key";
    public const string OGRemoteSku = "tabletennis";
    public const string OGGeoipUserID = "local-user";
    public const string OGGeoipLicenseKey = "local-license";

    // Ad units
    public const string OGAdIOSAdmobBannerID = "ios-banner";
    public const string OGAdIOSAdmobInterstitialID = "ios-interstitial";
    public const string OGAdIOSAdmobVideoID = "ios-video";
    public const string OGAdAndroidAdmobBannerID = "android-banner";
    public const string OGAdAndroidAdmobInterstitialID = "android-interstitial";
    public const string OGAdAndroidAdmobVideoID = "android-video";
}

/// <summary>
/// The platform the game runs on, as the engine reports it.
/// </summary>
public static class OGPlatform
{
    /// <summary>
    /// Both checks are false in the editor, where the platform is an editor value and IsEditor is
    /// the one that holds.
    /// </summary>
    public static bool IsIOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
    public static bool IsAndroid { get { return Application.platform == RuntimePlatform.Android; } }
    public static bool IsEditor { get { return Application.isEditor; } }
    /// <summary>
    /// The SystemLanguage enum name, e.g. "English", not an ISO code.
    /// </summary>
    public static string LanguageName { get { return Application.systemLanguage.ToString(); } }
}
