using System;

/// <summary>
/// The player's saved game state, kept by OGDatastore (TechMgr.Datastore.GameDb). A new one is a
/// first launch at the newest schema (gameDbSchemaVersion 5 in GameMgr.DBPatching), with the arrays
/// at the sizes the migrations make. Public fields with a zero-arg constructor, so XmlSerializer
/// and LitJson both read and write it.
/// </summary>
[Serializable]
public class GameDb
{
    public int gameDbSchemaVersion = 5;
    /// <summary>True until the first GameMgr.Init has run; analytics are posted from the second launch.</summary>
    public bool isVirginDb = true;
    public bool FirstTimeOpenApp = true;
    public bool FirstTimeOpenAfterUpdate = false;

    // Settings and ads
    public bool IsEnableSfx = true;
    public bool IsRemoveAds = false;
    public int LastInterstitialShowTimeInSeconds;
    public int NumOfInterstitialShow;
    public int NumOfCrossSellShow;
    public int NumOfHomeSceneShow;
    public int NumOfTodayVideoWatch;
    public bool RunOutOfVideoQuota = false;
    /// <summary>Day key Year*372 + Month*31 + Day of the last watched video (Yodo1SdkManager) or of the day the quota ran out (GameMgr.LoadAndRefreshVideo); a later day clears the count.</summary>
    public int RunOutOfVideoQuotaDate;

    // Rival ladder and tournament
    public string setName = "D";
    public int totalEnemyNum = 50;
    public int OutterStageOrder;
    public int OGTournamentStageOrder;
    public int ExtraRivalCount;
    public bool isTutorialPass;
    public int Tutorial_RetryCount;
    public bool IsRivalModeComplete;
    public bool isLevel5RatusShow;
    public bool IsBridgeScrolledByUser;
    public bool HomeScene_FirstTimeAlertShow;
    public bool[] RivalMode_GifShare = new bool[10];
    public int[] OutterStageRetryCount = new int[250];
    public int[] StageRetryCount = new int[300];
    public int[] ReviveCount = new int[250];

    // Difficulty bias: the base values are the ones SetUserLevel gives each user level type.
    public int UserLevelType;
    public float UserBiasPercentage = 0.45f;
    public float BiasPercentagePivot = 10f;
    public float Fast_BiasPercentage = 0.3f;
    public float Middle_BiasPercentage = 0.45f;
    public float MiddleHigh_BiasPercentage = 0.45f;
    public float Slow_BiasPercentage = 0.7f;

    // Endless modes
    public bool isEndlessModeShow;
    public bool isEndlessModeEnter;
    public bool isEndlessEndterAnyMode;
    public bool isTournamentModeEnter;
    public bool isDemoModeEnter;
    public EndlessModeData EyesightData = new EndlessModeData();
    public EndlessModeData InvertData = new EndlessModeData();
    public EndlessModeData ConcentrateData = new EndlessModeData();
}

/// <summary>
/// Saved record of one endless mode (eyesight, invert, concentrate): the same fields for each.
/// </summary>
[Serializable]
public class EndlessModeData
{
    public int RetryCount;
    public bool HasPlay;
    public float BestScore;
    public string ScoreClass = string.Empty;
    public string BadgeColor = string.Empty;
    public bool HasModeIntroShow;
}
