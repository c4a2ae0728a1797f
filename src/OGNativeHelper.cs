using System;
using UnityEngine;

/// <summary>
/// The device's side of the framework (TechMgr.NativeHelper). Here it is a plain stand-in: no
/// other apps are installed, the store is opened as a URL (which the engine logs) and the rest is
/// logged.
/// </summary>
public class OGNativeHelper
{
    private const string DeviceIdKey = "OGNativeHelper_UniqueDeviceID";

    public void ExcludeFilePathFromICloudBackup(string path)
    {
        Debug.Log("[OGNativeHelper] ExcludeFilePathFromICloudBackup " + path);
    }

    public void OpenDeviceAppStore(string iOSAppId, string androidPackage)
    {
        if (OGPlatform.IsIOS)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + iOSAppId);
        }
        else
        {
            Application.OpenURL("market://details?id=" + androidPackage);
        }
    }

    public bool DetectApp(string iOSDeepLink, string androidPackage)
    {
        Debug.Log("[OGNativeHelper] DetectApp " + iOSDeepLink + " / " + androidPackage + " : not installed");
        return false;
    }

    /// <summary>A generated ID, kept in PlayerPrefs so it stays the same on later launches.</summary>
    public string GetUniqueDeviceID()
    {
        if (!PlayerPrefs.HasKey(DeviceIdKey))
        {
            PlayerPrefs.SetString(DeviceIdKey, Guid.NewGuid().ToString("N"));
        }
        return PlayerPrefs.GetString(DeviceIdKey);
    }
}

/// <summary>
/// Rate-us support (TechMgr.RateUs): opens this app's store page.
/// </summary>
public class OGRateUs
{
    public void __OpenAppStore()
    {
        TechMgr.NativeHelper.OpenDeviceAppStore(OGKey.IOSAppID, OGKey.AndroidPackageName);
    }
}
