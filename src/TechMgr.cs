using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The framework's hub and start. The scene's "TechMgr" object holds this component: it adds the
/// plugins to its own object (Awake), runs their Init in an order where each finds what it reads
/// (Start: datastore, stats, remote config, geo-IP, cross-sell, ads, analytics), and then starts
/// the game (GameMgr.Init). App pause/resume goes to every plugin,
/// and the plugins' debug panel entries are added when the panel is authorized.
/// </summary>
public class TechMgr : MonoBehaviour
{
    public static OGDatastore Datastore { get; private set; }
    public static OGStats Stats { get; private set; }
    public static OGRemote Remote { get; private set; }
    public static OGGeoip Geoip { get; private set; }
    public static OGCrossSell CrossSell { get; private set; }
    public static OGAd Ad { get; private set; }
    public static JalraTorAnalytics Analytics { get; private set; }
    public static OGBackdoor Backdoor { get; private set; }
    public static OGNativeHelper NativeHelper { get; private set; }
    public static OGRateUs RateUs { get; private set; }

    private List<BasePlugin> plugins = new List<BasePlugin>();

    void Awake()
    {
        NativeHelper = new OGNativeHelper();
        RateUs = new OGRateUs();
        Backdoor = gameObject.AddComponent<OGBackdoor>();
        Datastore = AddPlugin<OGDatastore>();
        Stats = AddPlugin<OGStats>();
        Remote = AddPlugin<OGRemote>();
        Geoip = AddPlugin<OGGeoip>();
        CrossSell = AddPlugin<OGCrossSell>();
        Ad = AddPlugin<OGAd>();
        Analytics = AddPlugin<JalraTorAnalytics>();
    }

    private T AddPlugin<T>() where T : BasePlugin
    {
        T plugin = gameObject.AddComponent<T>();
        plugins.Add(plugin);
        return plugin;
    }

    void Start()
    {
        foreach (BasePlugin plugin in plugins)
        {
            plugin.Init();
        }
        Backdoor.onBackdoorAuthorizedDelegate += RegisterBackdoors;

        // Start the game.
        if (Singleton<GameMgr>.Instance != null)
        {
            Singleton<GameMgr>.Instance.Init();
        }
    }

    private void RegisterBackdoors()
    {
        foreach (BasePlugin plugin in plugins)
        {
            plugin._RegisterBackdoor();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        foreach (BasePlugin plugin in plugins)
        {
            plugin._OnApplicationPause(pauseStatus);
        }
    }
}
