using System;

/// <summary>
/// The remote config as the server sends it (XML, one element per field). A new one is the local
/// config, used until a download succeeds.
/// </summary>
[Serializable]
public class RemoteConfig
{
    public string ConfigSource = OGRemote.ConfigSourceLocal;
    public int ConfigVersion = 0;
    public bool InReview = false;

    public int OGRemoteConfigRefreshRateInHours = 4;
    public int OGCrossSellDownloadConfigOnlyAfterXHours = 4;
    public bool OGCrossSellEnable = true;
    public bool OGAnalyticsEnable = true;
    public bool OGAnalyticsEnableSampling = false;

    public string setName = "D";
    /// <summary>Flat pairs "attempts,seconds,..." read by GameMgr.</summary>
    public string AdInterstitialShowLogic = "1,60,3,30";
    public string AdInterstitialShowLogic_EndlessMode = "1,90,3,45";
    public int AdInterstitialShowFromStageNum = 3;
    public int AdVideoWatchLimitPerDay = 10;
    public int OGCrossSellInterstitialShowProbability = 30;
    public int OGCrossSellHomeShowInterval = 3;
    public int EndlessModeShowFromDay = 0;
    public int EndlessModeShowFromStage = 10;
    public bool EnableImpossibleTestIntro = true;
}
