/*
 * Declares the base class the framework's plugins derive from, the callback delegates they raise
 * for ads, datastore, rewards and country detection, and the interfaces through which ads,
 * cross-sell, remote config, geoip, analytics and the saved data are reached. Each plugin
 * overrides only the hooks it needs.
 */
using UnityEngine;

/// <summary>
/// Base of the framework's plugins. TechMgr adds each plugin to its own object, runs Init in
/// start-up order, forwards OnApplicationPause to _OnApplicationPause, and calls
/// _RegisterBackdoor when the debug panel is authorized.
/// </summary>
public class BasePlugin : MonoBehaviour
{
    /// <summary>
    /// Each plugin reads OGKey.IsDevMode once, when it is created, and may change its own flag
    /// afterwards.
    /// </summary>
    public bool LogEnabled { get; set; } = OGKey.IsDevMode;

    public virtual void Init() { }

    public virtual void _RegisterBackdoor() { }

    public virtual void _OnApplicationPause(bool pauseStatus) { }
}

public delegate void OGAdDelegate();
public delegate void OGAdDelegateFail(string message);
/// <summary>
/// A reward arrives as a type name and an amount.
/// </summary>
public delegate void OGAdDelegateReward(string type, double amount);
public delegate void OGDatastoreDelegate();
public delegate void OnCountryDetect(bool isDetectSuccess, string iso_code, string geoname_id, GeoipData.Names names);

public interface IOGDatastore
{
    GameDb GameDb { get; set; }
    /// <summary>
    /// The class and new() constraints let an implementation create a T with its parameterless
    /// constructor.
    /// </summary>
    T GetModel<T>() where T : class, new();
    void SaveGameDbToDiskIfOk();
    void SaveModelToDisk<T>();
    void __DeleteModelFromDisk<T>() where T : class;
    void _DeleteAllDataAndInitGameMgr();
}

public interface IOGRemote
{
    RemoteConfig Config { get; }
    bool LogEnabled { get; set; }
    OGRemote.OnRemoteConfigRefreshedDelegate onRemoteConfigRefreshedDelegate { get; set; }
    void _LoadLocalConfig();
    void _DownloadStagingConfig();
    void _DownloadLiveConfig();
    void _PrintDiskConfig();
    void _PrintConfig();
    void _ClearData();
}

public interface IOGAd
{
    bool HasInterstitial();
    void LoadInterstitial();
    void ShowInterstitial();
    bool HasVideo();
    void LoadVideo();
}

public interface IOGCrossSell
{
    bool ShowFullAd();
    void TickButtonClicked();
    void CrossButtonClicked();
}

public interface IOGGeoip
{
    /// <summary>
    /// The result comes back through the callback, not as a return value.
    /// </summary>
    void DetectCountry(OnCountryDetect onCountryDetect);
}

public interface IOGGameAnalytics
{
    void PostDataToServerIfOk();
}
