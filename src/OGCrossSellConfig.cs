using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// OGCrossSellConfig stores the information of each crossSell data, the server can change it in the run time
/// </summary>
public class OGCrossSellConfig
{
    public string configSource = "local";
    public int configVersion = 1;
    // Unity does not support List Serializer that much, XmlArrayItem("customClass") would capitalize customClass thus created a node that cannot be parsed by serializer
    [XmlArrayItem("csAppConfig")]
    public List<CsAppConfig> appConfigs = new List<CsAppConfig>();

    // to determine which app priority
    public List<string> crossPriorities = new List<string>();
};

/// <summary>
/// CsAppConfig store all information about the App we config in OGCrossSellConfig, server can modify it in run time
/// </summary>
public class CsAppConfig
{
    public string sku;
    public string appTitle;
    public string shortAppTitle;
    public string itunesAppId;
    public string androidPackage;
    public string deepLinkScheme;
    public string deepLinkSchemeIOS9Index;
    public int rotationLimit;
    public string fullAdPortraitUrl;
    public string fullAdPortraitHash;
    public string fullAdLandscapeUrl;
    public string fullAdLandscapeHash;
};






/// <summary>
/// OGCrossSellDb saves user data, users would not need to download from server when they open the game the 2nd time
/// </summary>
public class OGCrossSellDb
{
    public int dbCrossSellDsVersion;
    [XmlIgnore]
    public int AppCrossSellDsVersion = 3;

    public bool isDisableFullAd;

    // When user click yes, show into the server for this specific game that user has click yes
    public List<CsAppData> appData = new List<CsAppData>();

    /// <summary>
    /// Starts as an empty string rather than null, so a freshly created db can be appended to or
    /// searched without a null check.
    /// </summary>
    public string clickedYesStrings = String.Empty;
}

/// <summary>
/// Where a cross-sell app stands for this user. A new CsAppData starts at PreparingAd (value 0):
/// its image is downloaded only while it is not Installed.
/// </summary>
public enum CsAppStatus
{
    PreparingAd,
    ReadyToServe,
    LimitReached,
    Installed,
}

/// <summary>
/// CsAppData store the limited user data only
/// </summary>
public class CsAppData
{
    public string sku;
    public int impressionCount;
    public int currentRotationLimit;
    public int clickCount;
    public CsAppStatus status;
    public string fullAdHash;
    public string fullAdFilename;
};


/// <summary>
/// CsApp is a combined of CsAppData downloaded from server and CsAppConfig save user's data
/// </summary>
public class CsApp
{
    /// <summary>
    /// Holds the per-user data; appConfig holds the settings it is paired with, matched by sku.
    /// </summary>
    public CsAppData appData;
    public CsAppConfig appConfig;

    /// <summary>
    /// Not filled by either constructor; it stays false until a caller sets it.
    /// </summary>
    public bool IsClickedYes;

    /// <summary>
    /// Kept so XmlSerializer and LitJson can build the object without arguments.
    /// </summary>
    public CsApp()
    {
       
    }

    public CsApp(CsAppData appData, CsAppConfig appConfig)
    {
        this.appData = appData;
        this.appConfig = appConfig;
    }
}
