/*
 * Runs a full-screen cross-promotion ad for other apps. It keeps a stored per-app record
 * (impressions, rotation limit, status, cached image) in the datastore model and merges it with an
 * XML config read from disk or fetched from the server. The result is a priority-ordered list of
 * apps this app may advertise. On init, on resume and on a new remote-config version, a locked
 * coroutine re-downloads the config when the file is older than the set hours (or the environment
 * is staging), re-merges, marks apps found installed, and fetches ad images whose hash changed.
 * ShowFullAd serves the first ReadyToServe app with an image, and the prefab's buttons report back
 * through TickButtonClicked and CrossButtonClicked. Init must run first, since it loads the db,
 * the config and the prefab.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using UnityEngine;

/// <summary>
/// The ad prefab's pointer handler calls the tick and cross handlers of TechMgr.CrossSell, and
/// every public entry point first checks the same three enable switches.
/// </summary>
public class OGCrossSell : BasePlugin, IOGCrossSell
{
    /// <summary>
    /// Sent as the "environment" form field of the config request. Staging also makes every resume
    /// check download the config, whatever the file's age.
    /// </summary>
    public const string EnvironmentStaging = "staging";
    public const string EnvironmentLive = "live";

	public const string OGCrossSellShowTimingIdentifier = "OGCrossSellShowTimingId";

    #region "Variables"
    /// <summary>
    /// Sent as the "key" form field when posting for the config.
    /// </summary>
    private string CrossSellConfigKey = "cross_sell";
    /// <summary>
    /// Wildcard crossPriorities key, used when no entry matches priorityKey.
    /// </summary>
    private string DefaultPriorityKeyword = "*";
    /// <summary>
    /// This app's own sku; it is dropped from the priority list so the app never advertises itself.
    /// </summary>
    private string ourSku;
    /// <summary>
    /// Entry name looked up in crossPriorities. It comes from OGKey.OGCrossSellPriorityKey, not
    /// from ourSku, so the two can differ.
    /// </summary>
    private string priorityKey;
    private OGCrossSellConfig config;
    private OGCrossSellDb db;

    private string environment = EnvironmentLive;
    /// <summary>
    /// Minimum age of the cached config file before a resume check downloads it again. Init sets it
    /// to 0 in dev mode, which makes the file always count as too old.
    /// </summary>
    private int downloadConfigOnlyAfterXHours = 4;

    /// <summary>
    /// Apps in priority order, each pairing its stored data with its config. It stays null until
    /// both config and db are present and a priority list is found. Serving and image downloads
    /// walk it in this order.
    /// </summary>
    public List<CsApp> crossableCsApps;
    /// <summary>
    /// App whose ad was last served; the tick handler uses it, and the cross handler clears it.
    /// </summary>
    private CsApp selectedCsApp;
    private bool initCompleted;

    private Sprite cachedSprite;
    /// <summary>
    /// Key of the image held in cachedSprite, built as sku + fullAdHash (sku "aaa" with hash "h1"
    /// gives "aaah1"). A match lets the texture be reused instead of read from disk again.
    /// </summary>
    private string cachedSpriteHash;

    private string serverApiPath;

    private GameObject prefab;
    public OGCrossSellPrefabScript prefabController;

    /// <summary>
    /// Rebuilt on each install check so it holds only the apps found installed during that check.
    /// </summary>
    private List<CsApp> newInstallCsApps;

    /// <summary>
    /// Set while a resume coroutine runs so that resumes, failed shows and config refreshes
    /// arriving meanwhile start no second download pass.
    /// </summary>
    private bool AppResumeCoroutineLock;

    #region Callbacks
    /// <summary>
    /// Each callback receives the sku of the app concerned, and each is invoked only when it is
    /// assigned.
    /// </summary>
    public delegate void OnAdPopupDelegate(string sku);
    public OnAdPopupDelegate onAdPopupDelegate { get; set; }

    public delegate void OnCrossButtonClickedDelegate(string sku);
    public OnCrossButtonClickedDelegate onCrossButtonClickedDelegate { get; set; }

    public delegate void OnTickButtonClickedDelegate(string sku);
    public OnTickButtonClickedDelegate onTickButtonClickedDelegate { get; set; }

    /// <summary>
    /// Receives only the apps that changed to Installed in the current check, never those already
    /// marked before.
    /// </summary>
    public delegate void OnAppInstalledDelegate(List<CsApp> newInstalledCsApps);
    public OnAppInstalledDelegate onAppInstalledDelegate { get; set; }
    #endregion
    #endregion

    #region "Core Functions"
    /// <summary>
    /// Folder under persistentDataPath holding the cached config XML and the downloaded ad images.
    /// </summary>
    string CrossSellFolderPath { get { return (Application.persistentDataPath + "/CrossSell"); } }
    string ConfigFilePath { get { return CrossSellFolderPath + "/OGCrossSellConfig.xml"; } }

    /// <summary>
    /// Drops everything derived from disk or server so that Init rebuilds it. The prefab, the
    /// environment and the coroutine lock are left as they are.
    /// </summary>
    private void Reset()
    {
        config = null;
        db = null;
        crossableCsApps = null;
        selectedCsApp = null;
        cachedSprite = null;
        cachedSpriteHash = null;

        initCompleted = false;
    }

    /// <summary>
    /// The order matters: the keys are read before the priority lookup needs them, and the db and
    /// config are both loaded before the merge, which needs both. initCompleted must be true before
    /// the first resume coroutine, which does nothing otherwise.
    /// </summary>
    public override void Init()
    {
        Reset();

        ourSku = OGKey.Sku;
        priorityKey = OGKey.OGCrossSellPriorityKey;
        serverApiPath = OGKey.OGServerApiPath;
        environment = EnvironmentLive;

        // Dev mode uses 0 hours, so the file always counts as too old and each resume check
        // downloads it.
        downloadConfigOnlyAfterXHours = OGKey.IsDevMode? 0 : TechMgr.Remote.Config.OGCrossSellDownloadConfigOnlyAfterXHours;

        initCompleted = false;

        // Take necessary objects from the resource folder. A re-initialise replaces the earlier copy.
        if (prefab != null)
            Destroy(prefab);
        // Resources.Load finds the prefab by name. SetParent with worldPositionStays false keeps
        // the prefab's local layout under this object.
        prefab = (GameObject) Instantiate(Resources.Load("OGCrossSellAdPrefab"));
        prefab.transform.SetParent(transform, false);
        prefab.SetActive(true);
        // GetComponentInChildren also checks the root object, so the controller may sit on the
        // root or on any child.
        prefabController = prefab.gameObject.GetComponentInChildren<OGCrossSellPrefabScript>();

        // ================================================

        if (!Directory.Exists(CrossSellFolderPath))
        {
            Directory.CreateDirectory(CrossSellFolderPath);
            // The folder is excluded from iCloud backup only at the moment it is created.
            TechMgr.NativeHelper.ExcludeFilePathFromICloudBackup(CrossSellFolderPath);
        }

        LoadDb();
        LoadConfig();
        MergeDbAndConfig();

        // ================================================
        initCompleted = true;
        if (LogEnabled)
            Debug.Log("[OGCrossSell] Init Successful!." +
                      "\nisPortrait = " + OGKey.IsPortrait);

        // The first resume pass runs immediately, fetching the config when the file is missing or
        // stale and then the images.
        StartCoroutine(OnAppResumeCoroutine());

        if(OGKey.IsDevMode)
        {
            _TestThisAppCrossSellDetection();

        }

        // Removing before adding keeps a re-Init (for example from _ClearData) from subscribing
        // the handler twice.
        TechMgr.Remote.onRemoteConfigRefreshedDelegate -= OGCrossSell_OnRemoteConfigRefreshed;
        TechMgr.Remote.onRemoteConfigRefreshedDelegate += OGCrossSell_OnRemoteConfigRefreshed;
    }

    /// <summary>
    /// Returns false when a switch is off, Init has not finished, full ads are disabled, or nothing
    /// is servable. When nothing is servable, it starts a resume pass so that an ad may be ready
    /// next time. On success it counts an impression, shows the prefab and fires the popup
    /// callback.
    /// </summary>
    public bool ShowFullAd()
    {
        if(!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell || !TechMgr.Remote.Config.OGCrossSellEnable)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell or OGCrossSellEnable in RemoteConfig false");
            return false;
        }

        bool isAbleToDisplay = true;
        try
        {
            if (!initCompleted)
            {
                if (LogEnabled)
                    Debug.Log("[OGCrossSell] :: FullAdShow() :: FAILED :: Please call InitializeCrossSell() with your SKU first.");
                return false;
            }

            if (db.isDisableFullAd)
            {
                if (LogEnabled)
                    Debug.Log("[OGCrossSell] :: FullAdShow() :: FAILED :: Aleardy buy remove ad.");
                return false;
            }

            // Besides choosing the app, this call replaces cachedSprite with that app's image, or
            // reuses it when the key matches.
            selectedCsApp = LoadCachedImageFromDisk();

            // All failed checks add to this text, so the dev log lists every reason at once.
            string failReason = string.Empty;
            if (config == null)
            {
                failReason += "Cross Sell Config not loaded, probably not downloaded yet.";
                isAbleToDisplay = false;
            }
            if (crossableCsApps == null)
            {
                failReason += "No available ad to display. Priority list is empty for [ " + priorityKey + " ].";
                isAbleToDisplay = false;
            }
            if (selectedCsApp == null)
            {
                failReason += "No available ad to display. Check Priority List in log.";
                isAbleToDisplay = false;
            }

            if (!isAbleToDisplay)
            {
                if (OGKey.IsDevMode && LogEnabled)
                    Debug.Log("[OGCrossSell] :: FullAdShow() :: Failed to display ads, reasons:\n" +
                    failReason + "\n" + "[ Priority List ]=\n" +
                    GetAppStatusSummary());
                
                // A failed show triggers a refresh; the lock makes this a no-op while another pass
                // runs.
                StartCoroutine(OnAppResumeCoroutine());
            }
            else
            {
                if (cachedSprite == null)
                {
                    if (LogEnabled)
                        Debug.LogError("[OGCrossSell] :: FullAdShow() :: FAILED :: Error = this.cachedSprite is null, probably a bug, check code.");
                    return false;
                }

                // Adjust Impresion Count before showing
                selectedCsApp.appData.impressionCount++;
                if (selectedCsApp.appData.impressionCount >= selectedCsApp.appData.currentRotationLimit)
                   selectedCsApp.appData.status = CsAppStatus.LimitReached;

                // Perform Ad Rotation check after this ad display, so if needed, other ads repickup-able, if applicable.
                PerformAdRotationCheck();

                prefabController.SetAdImageSprite(cachedSprite);
                prefabController.ShowAd();

                if (onAdPopupDelegate != null)
                {
                    if (LogEnabled)
                        Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellAdPopup() :: This is the CallBack when ad is open.");
                    onAdPopupDelegate(selectedCsApp.appData.sku);
                }

                if (LogEnabled)
                    Debug.Log("[OGCrossSell] :: FullAdShow() :: Ad Available. Displaying App [ " + selectedCsApp.appConfig.sku + " ]");

            }
        }
        catch (System.Exception e)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
        // Returns the flag as set before any exception, so a failure in the display steps is
        // logged but still reported as shown.
        return isAbleToDisplay;

    }

    /// <summary>
    /// Sets the stored flag that makes every later ShowFullAd return false. In the code here, only
    /// _ClearData deleting the model brings ads back.
    /// </summary>
    public void DisableFullAd()
    {
        if(!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell || !TechMgr.Remote.Config.OGCrossSellEnable)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell or OGCrossSellEnable in RemoteConfig false");
            return;
        }
        db.isDisableFullAd = true;

        TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
    }

    /// <summary>
    /// Only reports the dismissed sku and forgets the selection; no counts or statuses change.
    /// </summary>
    public void CrossButtonClicked()
    {
        if(!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell || !TechMgr.Remote.Config.OGCrossSellEnable)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell or OGCrossSellEnable in RemoteConfig false");
            return;
        }

        try
        {
            if (onCrossButtonClickedDelegate != null)
            {
                if (LogEnabled)
                    Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellCrossButtonClicked() :: This is the CallBack when user clicked the cross button.");
                onCrossButtonClickedDelegate(selectedCsApp.appData.sku);
            }
            selectedCsApp = null;
        }
        catch (System.Exception e)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
    }

    /// <summary>
    /// Counts the click and opens the store page using the app's iTunes id and Android package. It
    /// then fires the tick callback and stores the sku in the comma-separated clicked list. It does
    /// nothing when no ad was served.
    /// </summary>
    public void TickButtonClicked()
    {
        if(!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell || !TechMgr.Remote.Config.OGCrossSellEnable)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell or OGCrossSellEnable in RemoteConfig false");
            return;
        }

        try
        {
            if (selectedCsApp != null )
            {
                selectedCsApp.appData.clickCount++;

                // We can add more platform handler here
                TechMgr.NativeHelper.OpenDeviceAppStore(
                    selectedCsApp.appConfig.itunesAppId,
                    selectedCsApp.appConfig.androidPackage);

                if (onTickButtonClickedDelegate != null)
                {
                    if (LogEnabled)
                        Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellTickButtonClicked() :: This is the CallBack when ad is clicked.\n");
                    onTickButtonClickedDelegate(selectedCsApp.appData.sku);
                }

               SaveIsClickedYes(selectedCsApp.appData.sku);

                
            }
        }
        catch (System.Exception e)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
    }

    /// <summary>
    /// Exact, case-sensitive match against the comma-separated list. For example, "aaa,bbb"
    /// contains "bbb" but not "BBB".
    /// </summary>
    bool IsClickedYes(string sku)
    {
        string[] skus = db.clickedYesStrings.Split(',');
        foreach (string clickedSku in skus)
        {
            if (clickedSku == sku)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends without duplicates, so saving "bbb" onto "aaa" gives "aaa,bbb" and saving "aaa"
    /// again changes nothing. It writes the model only when the list changed.
    /// </summary>
    void SaveIsClickedYes(string sku)
    {
        if (IsClickedYes(sku))
            return;

        if (string.IsNullOrEmpty(db.clickedYesStrings))
        {
            db.clickedYesStrings = sku;
        }
        else
        {
            db.clickedYesStrings = string.Format("{0},{1}", db.clickedYesStrings, sku);
        }

        TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
    }

    /// <summary>
    /// Only a new remote-config version triggers a pass. This handler checks EnableAllTech but not
    /// the cross-sell switches.
    /// </summary>
    private void OGCrossSell_OnRemoteConfigRefreshed(bool isNewVersion)
    {
        if(!OGKey.EnableAllTech)
            return;

        if (isNewVersion)
        {
            StartCoroutine(OnAppResumeCoroutine());
        }
    }

    /// <summary>
    /// Steps the stored data version up one at a time to the app's version, saving after each step.
    /// For example, stored 1 with app 3 runs step 1 (nothing), saves as 2, then runs step 2, which
    /// copies the old PlayerPrefs clicked list into the db, and saves as 3.
    /// </summary>
    void LoadDb()
    {
        db = TechMgr.Datastore.GetModel<OGCrossSellDb>();

        while (db.dbCrossSellDsVersion < db.AppCrossSellDsVersion)
        {
            switch (db.dbCrossSellDsVersion)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    db.clickedYesStrings = PlayerPrefs.GetString("OGCrossSell_isClickedYes", string.Empty);
                    break;

                default:
                    // We should never reach this
                    db.dbCrossSellDsVersion = db.AppCrossSellDsVersion;
                    break;
            }

            db.dbCrossSellDsVersion++;
            TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
        }
    }

    /// <summary>
    /// Leaves config untouched when the file is missing or unreadable. Init has already nulled it,
    /// so it stays null until a download succeeds.
    /// </summary>
    void LoadConfig()
    {
        string xmlStr = null;
        if (File.Exists(ConfigFilePath))
        {
            try
            {
                xmlStr = File.ReadAllText(ConfigFilePath);
                config = DeserializeXmlToConfig(xmlStr);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[OGCrossSell] LoadConfig() :: Unable to serialize model [ " + ConfigFilePath + " ], error=" + e.Message);
            }
        }

        if (config != null)
        {
            if (LogEnabled)
                Debug.LogFormat("[OGCrossSell] Config, Version: [ {0}-v{1} ] " +
                "read from disk successfully!\n\n",
                    config.configSource, config.configVersion);
        }
        else
        {
            if (LogEnabled)
                Debug.Log("[OGCrossSell] LoadConfig :: Config file not downloaded yet. Waiting for downloading to complete before re-loading.");
        }
    }

    /// <summary>
    /// Rebuilds crossableCsApps in priority order. It drops this app's own sku and any sku without
    /// an app config, and creates stored data for skus seen for the first time. It leaves the list
    /// null when no priority list is found, and it does nothing while either config or db is
    /// missing.
    /// </summary>
    void MergeDbAndConfig()
    {
        if (config != null && db != null)
        {
            crossableCsApps = null;
            List<string> priorityList = DetermineSkuPriorityFromConfig();

            if (priorityList != null)
            {
                crossableCsApps = new List<CsApp>();

                foreach (string sku in priorityList)
                {
                    // skip our own sku
                    if (sku == ourSku)
                        continue;

                    CsAppConfig appConfig = GetAppConfigFromConfig(sku);

                    // There might be a case where priority list included new skus
                    // that was not yet defined in AppConfig, so just skip this.
                    if (appConfig == null)
                    {
                        if (LogEnabled)
                            Debug.LogWarning("[OGCrossSell] There's a sku [ " + sku + " ] in our priority list but without an AppConfig defined in xml, let's skip this sku.");
                        continue;
                    }

                    // Find in database if this sku's AppData exist.
                    CsAppData appData = GetAppDataFromDb(sku);

                    // If new sku, create new AppData and save to DB.
                    if (appData == null)
                    {
                        appData = new CsAppData();
                        appData.sku = sku;
                        appData.currentRotationLimit = appConfig.rotationLimit;
                        db.appData.Add(appData);
                    }
                    // If exists but rotation limit changed, update db.
                    else
                    {
                        // A stored limit is only ever raised to match the config, never lowered.
                        // Stored 10 with config 5 stays 10, while config 15 makes it 15.
                        if (appData.currentRotationLimit < appConfig.rotationLimit)
                        {
                            appData.currentRotationLimit = appConfig.rotationLimit;
                        }
                    }

                    CsApp csApp = new CsApp(appData, appConfig);
                    crossableCsApps.Add(csApp);
                }

                // Runs the rotation check after the rebuild, so that a list made only of exhausted
                // apps is re-opened before the save.
                PerformAdRotationCheck();
                TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
            }

            if (crossableCsApps != null && crossableCsApps.Count > 0)
            {
                if (LogEnabled)
                    Debug.Log("[OGCrossSell] Config Loaded. \n[ " + crossableCsApps.Count + " ] crossable apps available!\n\n");
            }
            else
            {
                if (LogEnabled)
                    Debug.Log("[OGCrossSell] Config Loaded. \nNo available apps for crossing under [ " + ourSku + " ].\n");
            }
        }
    }

    /// <summary>
    /// Asks the native helper about each app not yet marked Installed, using either its deep link
    /// scheme or its iOS9 index scheme. A hit marks the app Installed, deletes its image, clears
    /// its image fields and records whether the user had tapped its ad. No code in this file moves
    /// an app out of Installed again.
    /// </summary>
    private void CheckDeviceInstalledApps()
    {
        try
        {
            newInstallCsApps = null;
            if (crossableCsApps != null)
            {
                foreach (CsApp csApp in crossableCsApps)
                {
                    if ((csApp.appData.status != CsAppStatus.Installed) &&
                        (IsAppInstalled(csApp.appConfig.deepLinkScheme, csApp.appConfig.androidPackage) ||
                        IsAppInstalledIndex(csApp.appConfig.deepLinkSchemeIOS9Index, csApp.appConfig.androidPackage)))
                    {
                        // Update current status to Installed
                        csApp.appData.status = CsAppStatus.Installed;

                        // Delete images 
                        if (csApp.appData.fullAdFilename != null)
                        {
                            string imagePath = Path.Combine(CrossSellFolderPath, csApp.appData.fullAdFilename);
                            if (File.Exists(imagePath))
                                File.Delete(imagePath);
                        }

                        csApp.appData.fullAdFilename = null;
                        csApp.appData.fullAdHash = null;

                        // Lets the install callback tell installs that followed a tap on this
                        // app's ad from other installs.
                        csApp.IsClickedYes = IsClickedYes(csApp.appConfig.sku);

                        if (newInstallCsApps == null)
                            newInstallCsApps = new List<CsApp>();
                        newInstallCsApps.Add(csApp);
                    }
                }

                // Installed apps no longer add to the remaining-impression total, so an install
                // can trigger a rotation.
                PerformAdRotationCheck();
            }

            // Send notification on newly installed apps
            if (newInstallCsApps != null && newInstallCsApps.Count > 0)
            {
                if (onAppInstalledDelegate != null)
                {
                    if (LogEnabled)
                        Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellAppInstalled() :: Number of Apps Installed = " + newInstallCsApps.Count);
                    onAppInstalledDelegate(newInstallCsApps);
                }

                foreach (CsApp a in newInstallCsApps)
                {
                    if (LogEnabled)
                        Debug.LogFormat("CrossSell App installed: [ {0} ({1}) ]\n",
                        a.appConfig.appTitle, a.appConfig.sku);
                }
            }
        }
        catch (System.Exception e)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
    }

    // Load Ad image from disk and then cached it in Sprite, then will be picked an displayed
    // in ShowPopup() function.
    // Returns the CsApp that has displayable image and ready to serve the ad (show popup).
    private CsApp LoadCachedImageFromDisk()
    {
        try
        {
            if (crossableCsApps != null)
            {
                foreach (CsApp csApp in crossableCsApps)
                {
                    if (csApp.appData.status == CsAppStatus.ReadyToServe)
                    {
                        // Matching key and sprite present means this image is already in memory,
                        // so the disk read is skipped.
                        if (cachedSpriteHash != null &&
                            cachedSpriteHash.Equals(csApp.appData.sku + csApp.appData.fullAdHash) &&
                            cachedSprite != null)
                        {
                            if (LogEnabled)
                                Debug.Log("[OGCrossSell] LoadAdImageFromDisk :: Image [ " + csApp.appData.fullAdFilename + " ] texture loaded previously. Returning previous texture.");
                            return csApp;
                        }

                        // Find image from disk
                        string path = null;
                        if (csApp.appData.fullAdFilename != null)
                            path = Path.Combine(CrossSellFolderPath, csApp.appData.fullAdFilename);

                        // Check if the file exist
                        if (path == null || !File.Exists(path))
                        {
                            if (LogEnabled)
                                Debug.LogWarningFormat("[OGCrossSell] PrepareFullAd :: [ {0} ] App Status = readyToServe but cannot find file in [ {1} ]. Resetting status to PreparingAd.",
                                    csApp.appData.sku, path);

                            // Invalidate 
                            csApp.appData.status = CsAppStatus.PreparingAd;
                            csApp.appData.fullAdHash = null;
                            csApp.appData.fullAdFilename = null;
                        }
                        // Load image and create sprite from texture
                        else
                        {
                            try
                            {
                                // Load bytes from disk and create texture, then sprite!
                                // ref: http://answers.unity3d.com/questions/990098/create-sprite-from-texture2d-png.html
                                byte[] imageBytes = File.ReadAllBytes(path);
                                // The 2x2 size is only a placeholder; LoadImage resizes the
                                // texture to the decoded image.
                                Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
                                tex.LoadImage(imageBytes);
                                // The previous app's texture and sprite are released before this
                                // one takes their place.
                                if (cachedSprite != null)
                                {
                                    // Texture and sprite are destroyed explicitly, because
                                    // unreferenced Unity objects are not released by the garbage
                                    // collector.
                                    Destroy(cachedSprite.texture);
                                    Destroy(cachedSprite);
                                }

                                cachedSprite = Sprite.Create(tex,
                                    new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                                // Records which sku and hash the new sprite came from, for the
                                // reuse check above.
                                cachedSpriteHash = csApp.appData.sku + csApp.appData.fullAdHash;

                                if (LogEnabled)
                                    Debug.Log("[OGCrossSell] ProcessCsAppForFullPageAd :: Image [ " + csApp.appData.fullAdFilename + " ] texture loaded successfully!");

                                return csApp;
                            }
                            catch (System.Exception ex)
                            {
                                if (LogEnabled)
                                    Debug.LogError("[OGCrossSell] Error during loading of texture [ " + csApp.appData.fullAdFilename + " ] : " + ex);
                                // If error, proceed to next.
                            }

                        }
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
        return null;
    }

    /// <summary>
    /// Each pass runs only after Init, and at most one at a time. The lock is released only after
    /// the chosen inner coroutine has finished, because yield return StartCoroutine waits for it.
    /// </summary>
    IEnumerator OnAppResumeCoroutine()
    {
        if (initCompleted && !AppResumeCoroutineLock)
        {
            AppResumeCoroutineLock = true;

            // If Too old or Staging
            if (IsConfigTooOld() || environment == EnvironmentStaging)
            {
                yield return StartCoroutine(DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages());
            }
            else
            {
                yield return StartCoroutine(CheckInstall_DownloadImages());
            }

            AppResumeCoroutineLock = false;
        }

        yield return null;
    }

    /// <summary>
    /// The environment chosen here stays for later resume passes, so staging keeps forcing
    /// downloads until live is chosen or Init runs.
    /// </summary>
    void _DownloadLiveConfig()
    {
        environment = EnvironmentLive;
        StartCoroutine(_DownloadConfigCoroutine());
    }

    void _DownloadStagingConfig()
    {
        environment = EnvironmentStaging;
        StartCoroutine(_DownloadConfigCoroutine());
    }

    IEnumerator _DownloadConfigCoroutine()
    {
        yield return StartCoroutine(DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages());

        TechMgr.Backdoor.SetStatus("Cross Sell Config Downloaded");
    }

    /// <summary>
    /// The order is required. The merge needs the new config, the install check walks the merged
    /// list, and the image pass skips Installed apps. A failed download still merges against the
    /// config already held.
    /// </summary>
    IEnumerator DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages()
    {
        yield return StartCoroutine(DownloadAndLoadConfig());
        MergeDbAndConfig();
        CheckDeviceInstalledApps();
        yield return StartCoroutine(DownloadAdImagesIfNeeded());

        yield return null;
    }

    /// <summary>
    /// Posts key and environment with an api_key header. A network error or an unparsable reply
    /// keeps both the current config and the file. Success replaces both, and the rewrite also
    /// resets the file time that IsConfigTooOld reads.
    /// </summary>
    IEnumerator DownloadAndLoadConfig()
    {
        if (LogEnabled)
            Debug.Log("[OGCrossSell] :: DownloadAndLoadConfig () :: Downloading Config ... [ START ]");

        if (serverApiPath == null)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] :: DownloadAndLoadConfig () :: Downloading Config ... FAILED. ServerHost is null.");
            yield break;
        }

        string url = serverApiPath + "/config";

        // Build post form
        WWWForm form = new WWWForm();
        form.AddField("key", CrossSellConfigKey);
        form.AddField("environment", environment);

        // Starts from the form's own headers, such as its content type, before adding the key.
        Dictionary<string, string> postHeader = new Dictionary<string, string>(form.headers);
        postHeader.Add("api_key", OGKey.OGServerApiKey);

        if (LogEnabled)
            Debug.Log("[OGCrossSell] Downloading config.\nURL=[ " + url + " ]\n\n");

        using (WWW www = new WWW(url, form.data, postHeader))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                if (LogEnabled)
                    Debug.LogWarning("[OGCrossSell] :: DownloadAndLoadConfig - www.error = " + www.error);
                yield break;
            }

            OGCrossSellConfig newModel = DeserializeXmlToConfig(www.text);

            if (newModel == null)
            {
                if (LogEnabled)
                    Debug.LogWarning("[OGCrossSell] :: DownloadAndLoadConfig() - Unable to deserialize cross sell config: \n\n" + www.text);
                yield break;
            }

            config = newModel;

            // Skip verifying local vs downloaded config, just write to disk.
            File.WriteAllText(ConfigFilePath, www.text);
        }

        if (config != null && LogEnabled)
            Debug.Log("[OGCrossSell] :: Download Config from OGServer successful.\n");

        yield return null;
    }

    IEnumerator CheckInstall_DownloadImages()
    {
        CheckDeviceInstalledApps();
        yield return StartCoroutine(DownloadAdImagesIfNeeded());

        yield return null;
    }

    /// <summary>
    /// Picks the portrait or landscape URL and hash by OGKey.IsPortrait and skips apps missing
    /// either. It downloads only when the stored hash differs from the config hash and the app is
    /// not Installed. Images are fetched one after another, each under its URL's file name.
    /// </summary>
    IEnumerator DownloadAdImagesIfNeeded()
    {
        if (crossableCsApps == null || crossableCsApps.Count == 0)
        {
            if (LogEnabled)
                Debug.Log("[OGCrossSell] No priority found in config or Config is not downloaded yet.\nSkip Download Image routine.");
            yield break;
        }

        // Create CrossSell folder if not exist
        if (!Directory.Exists(CrossSellFolderPath))
        {
            Directory.CreateDirectory(CrossSellFolderPath);
        }

        int downloadCount = 0;
        foreach (CsApp app in crossableCsApps)
        {

            string imageUrl = OGKey.IsPortrait ? app.appConfig.fullAdPortraitUrl : app.appConfig.fullAdLandscapeUrl;
            string imageHash = OGKey.IsPortrait ? app.appConfig.fullAdPortraitHash : app.appConfig.fullAdLandscapeHash;

            if (imageUrl == null || imageUrl.Length == 0)
            {
                if (LogEnabled)
                    Debug.LogWarningFormat("[OGCrossSell] :: DownloadAdImagesIfNeeded() - imageUrl of [ {0} ] is empty in config.\nVerify OGServer cross sell config.", app.appConfig.sku);

                continue;
            }

            if (imageHash == null || imageHash.Length == 0)
            {
                if (LogEnabled)
                    Debug.LogWarningFormat("[OGCrossSell] :: DownloadAdImagesIfNeeded() - imageHash of [ {0} ] is empty in config.\nVerify OGServer cross sell config.", app.appConfig.sku);

                continue;
            }

            // Download image if different hash
            if (app.appData.fullAdHash == null || !app.appData.fullAdHash.Equals(imageHash))
            {
                if (app.appData.status != CsAppStatus.Installed)
                {
                    if (LogEnabled)
                        Debug.Log("[OGCrossSell] :: DownloadAdImagesIfNeeded () :: Downloading [ " + imageUrl + " ]...");

                    using (WWW www = new WWW(imageUrl))
                    {
                        yield return www;
                        try
                        {
                            if (!string.IsNullOrEmpty(www.error))
                            {
                                if (LogEnabled)
                                    Debug.LogWarning("[OGCrossSell] :: DownloadAdImagesIfNeeded() - www.error = " + www.error);
                                // Inside the foreach, this continue goes on to the next app's
                                // image.
                                continue;
                            }

                            // Get filename from the imageUrl, and combine w/ our path
                            string filename = Path.GetFileName(imageUrl);
                            string path = Path.Combine(CrossSellFolderPath, filename);
                            File.WriteAllBytes(path, www.bytes);
                            // ============================================
                            app.appData.fullAdHash = imageHash;
                            app.appData.fullAdFilename = filename;
                            // Any successful download makes the app ReadyToServe, even one that
                            // was LimitReached, because a new config hash always counts as a
                            // change.
                            app.appData.status = CsAppStatus.ReadyToServe;

                            downloadCount++;

                            if (LogEnabled)
                                Debug.Log("[OGCrossSell] Image [ " + imageUrl + " ] downloaded successfully. File size = " +
                                    Mathf.RoundToInt(www.bytesDownloaded / 1024f) + " kb");
                        }
                        catch (System.Exception e)
                        {
                            if (LogEnabled)
                                Debug.LogError("[OGCrossSell] Exception caught: " + e);
                        }
                    }
                }

            }
        }

        if (LogEnabled)
            Debug.Log("[OGCrossSell] :: Download Images rountine completed! Downloaded [ " + downloadCount + " ] images.\n");

        yield return null;
    }

    #endregion

    #region "Livetime Dependency Functions"

    /// <summary>
    /// Debug check of whether this app can detect itself through its own deep link scheme and
    /// Android package, with the result shown in the Backdoor status. It does nothing in the
    /// editor.
    /// </summary>
    private void _TestThisAppCrossSellDetection()
    {
        if (Application.isEditor)
            return;

        bool isFound = TechMgr.NativeHelper.DetectApp(OGKey.DeepLinkScheme, OGKey.AndroidPackageName);

        if (isFound)
        {
            if (LogEnabled)
                Debug.Log("========= > PackageName Found [ " + OGKey.AndroidPackageName + " ].\n");

            TechMgr.Backdoor.SetStatus("Android PackageName FOUND: " + OGKey.AndroidPackageName);
        }
        else
        {
            Debug.LogError("========= > Deeplink Install Test :: Deeplink setup [ "
                + OGKey.DeepLinkScheme + " ] FAILED. Please verify settings.");

            TechMgr.Backdoor.SetStatus("Deeplink FAILED. Scheme " + OGKey.DeepLinkScheme + " not found in app.");
        }
    }
    
    /// <summary>
    /// Same self-check, but using the iOS9 index scheme.
    /// </summary>
    private void _TestThisAppCrossSellDetectionIndex()
    {
        if (Application.isEditor)
            return;


        bool isFound = TechMgr.NativeHelper.DetectApp(OGKey.DeepLinkSchemeIOS9Index, OGKey.AndroidPackageName);

        if (isFound)
        {
            if (LogEnabled)
                Debug.Log("========= > PackageName Found [ " + OGKey.AndroidPackageName + " ].\n");

            TechMgr.Backdoor.SetStatus("Android PackageName FOUND: " + OGKey.AndroidPackageName);
        }
        else
        {
            Debug.LogError("========= > Deeplink Install Test :: Deeplink setup [ "
                + OGKey.DeepLinkSchemeIOS9Index + " ] FAILED. Please verify settings.");

            TechMgr.Backdoor.SetStatus("Deeplink FAILED. Scheme " + OGKey.DeepLinkSchemeIOS9Index + " not found in app.");
        }

    }

    /// <summary>
    /// Opens a test web page with this app's deep link scheme passed as the deeplink query
    /// parameter.
    /// </summary>
    private void _OpenThisAppDeepLink()
    {
        Application.OpenURL("http://www.game-studio.example/testdeeplink.html?deeplink=" + OGKey.DeepLinkScheme);
    }

    /// <summary>
    /// Lists the priority entries that have both stored data and a config, numbered from 1 and
    /// skipping this app's own sku. Each line looks like "[1]: aaa \t[ReadyToServe,
    /// impression=2/5]", with the current ad marked. The header counts the ReadyToServe entries
    /// against all listed ones.
    /// </summary>
    private string GetAppStatusSummary()
    {
        if (config == null)
        {
            return string.Format("[OGCrossSell] 0 available app, config not found!");
        }
        else
        {
            List<string> priorityList = DetermineSkuPriorityFromConfig();
            if (priorityList == null)
            {
                return string.Format("[OGCrossSell] 0 available app, Priority not found or not available for this sku {0}!", ourSku);
            }
            else
            {
                int appCount = 0;
                int availableAppCount = 0;
                string message = string.Empty;

                // Priority List Summary
                foreach (string sku in priorityList)
                {
                    if (sku == ourSku)
                        continue;

                    CsAppData appData = GetAppDataFromDb(sku);
                    CsAppConfig appConfig = GetAppConfigFromConfig(sku);

                    if (appData != null && appConfig != null)
                    {
                        message += string.Format("[{0}]: {1} \t[{2}, impression={3}/{4}]",
                            ++appCount, sku,
                            appData.status,
                            appData.impressionCount,
                            appData.currentRotationLimit);

                        if (appData.status == CsAppStatus.ReadyToServe)
                            availableAppCount++;

                        if (selectedCsApp != null && appData.sku == selectedCsApp.appConfig.sku)
                        {
                            message += " <- CURRENTLY SHOWING THIS AD";
                        }
                        message += "\n";
                    }
                }

                message = string.Format("[OGCrossSell] Ads Summary: {0} of {1} available apps. Priority:\n{2}\n\n",
                    availableAppCount, appCount, message);

                return message;
            }
        }
    }

    /// <summary>
    /// Returns null for null input and for any parse error; the error and the full XML go to the
    /// error log.
    /// </summary>
    OGCrossSellConfig DeserializeXmlToConfig(string xmlStr)
    {
        OGCrossSellConfig deserializedNewConfig = null;

        if (xmlStr != null)
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(OGCrossSellConfig));
                XmlReader xmlReader = XmlReader.Create(new StringReader(xmlStr));
                deserializedNewConfig = (OGCrossSellConfig)deserializer.Deserialize(xmlReader);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[OGCrossSell] :: DeserializeXmlToObject() - exception: " + e.StackTrace + "\n\nFailed to serialize this xml:\n" + xmlStr);
            }
        }

        return deserializedNewConfig;
    }

    /// <summary>
    /// A missing file leaves DateTime.MinValue, so the config always counts as too old. With a
    /// 4-hour setting and a file written at 10:00, it is fresh at 13:59 and too old from 14:00.
    /// Both times are local.
    /// </summary>
    bool IsConfigTooOld()
    {
        DateTime fileLastTouched = DateTime.MinValue;

        if (File.Exists(ConfigFilePath))
        {
            fileLastTouched = File.GetLastWriteTime(ConfigFilePath);
        }

        if (DateTime.Now >= fileLastTouched.AddHours(downloadConfigOnlyAfterXHours))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Case-insensitive match on sku; the first match wins.
    /// </summary>
    CsAppData GetAppDataFromDb(string sku)
    {
        if (db == null || db.appData == null) return null;

        foreach (CsAppData ad in db.appData)
        {
            if (string.Equals(sku, ad.sku, StringComparison.OrdinalIgnoreCase))
            {
                return ad;
            }
        }
        return null;
    }

    /// <summary>
    /// Case-insensitive match on sku; the first match wins.
    /// </summary>
    CsAppConfig GetAppConfigFromConfig(string sku)
    {
        if (config == null || config.appConfigs == null) return null;

        foreach (CsAppConfig ac in config.appConfigs)
        {
            if (string.Equals(sku, ac.sku, StringComparison.OrdinalIgnoreCase))
            {
                return ac;
            }
        }
        return null;
    }

    // PRIORITY EXAMPLE :
    // <crossPriorities>{ *:sss,bbb,ccc, zoo: ttt,sss, ccc, aaa}</crossPriorities>

    // Returns a string list according to priority configuration from OGServer.
    // It will takes a priority from configuration based on OUR_SKU value.
    // e.g. OUR_SKU = "ZOO"
    // 		=> crossPriorities
    // 		=> { *:ccc,ddd, ZOO : ddd,aaa,ccc } 
    // 		=> ddd,aaa,ccc
    List<string> DetermineSkuPriorityFromConfig()
    {

        List<string> list = null;
        try
        {
            if (config == null || config.crossPriorities == null)
            {
                return null;
            }
            string defaultPriorityListString = null;
            string detectedPriorityListString = null;

            foreach (string crossPriority in config.crossPriorities)
            {
                // All spaces are removed first, so "ZOO : ddd, aaa" reads as key "ZOO" with the
                // value "ddd,aaa".
                string trimmed = crossPriority.Replace(" ", string.Empty);
                string[] splitted = trimmed.Split(':');
                if (splitted != null && splitted.Length == 2)
                {
                    string key = splitted[0].Trim();
                    string value = splitted[1].Trim();
                    if (String.Equals(key, DefaultPriorityKeyword, StringComparison.OrdinalIgnoreCase))
                    {
                        defaultPriorityListString = value;
                    }
                    else if (String.Equals(key, priorityKey, StringComparison.OrdinalIgnoreCase))
                    {
                        detectedPriorityListString = value;
                    }
                }
            }

            string crossableApps = defaultPriorityListString;
            if (detectedPriorityListString != null)
            {
                crossableApps = detectedPriorityListString;
            }

            // error checking
            if (crossableApps == null)
            {
                if (LogEnabled)
                    Debug.LogError("[OGCrossSell] :: GetPriorityList() :: ERROR - Config file doesn't contain any priority list including wildcard *. Kindly check config file.");
                return null;
            }

            // Generate List
            list = new List<string>();
            string[] crossableAppsSplitted = crossableApps.Split(',');
            foreach (string appId in crossableAppsSplitted)
            {
                list.Add(appId.Trim());
            }
        }
        catch (System.Exception e)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }

        return list;
    }

    /// <summary>
    /// Both install checks make the same native call and differ only in which scheme the caller
    /// passes.
    /// </summary>
    public bool IsAppInstalled(string iOSDeepLink, string androidPackage)
    {
        return TechMgr.NativeHelper.DetectApp(iOSDeepLink, androidPackage);
    }

    public bool IsAppInstalledIndex(string iOSDeepLinkDetect, string androidPackage)
    {
        return TechMgr.NativeHelper.DetectApp(iOSDeepLinkDetect, androidPackage);
    }

    // Performs an app rotation check (un-limit display limit, if applicable).
    //
    // 1: If not-installed apps are yet to hit their rotation limit, do nothing.
    // 2: Otherwise, raise the rotation limit of every not-installed app by its configured
    //    rotation limit and make limit-reached ones servable again.
    void PerformAdRotationCheck()
    {
        try
        {
            if (crossableCsApps != null)
            {
                // Count currenly available apps (yet to hit rotation limit)
                int availableAppInRotation = 0;

                foreach (CsApp app in crossableCsApps)
                {
                    if (app.appData.status != CsAppStatus.Installed)
                    {
                        int count = app.appData.currentRotationLimit - app.appData.impressionCount;
                        if (count < 0) count = 0;

                        availableAppInRotation += count;
                    }
                }

                // ============================================
                if (availableAppInRotation <= 0)
                {


                    // un-limit all limit-out apps to supress high priority app
                    foreach (CsApp csApp in crossableCsApps)
                    {
                        if (csApp.appData.status == CsAppStatus.PreparingAd ||
                            csApp.appData.status == CsAppStatus.ReadyToServe ||
                            csApp.appData.status == CsAppStatus.LimitReached)
                        {
                            csApp.appData.currentRotationLimit += csApp.appConfig.rotationLimit;
                            if (csApp.appData.status == CsAppStatus.LimitReached)
                                csApp.appData.status = CsAppStatus.ReadyToServe;
                        }
                    }
                }

            }
        }
        catch (System.Exception e)
        {
            if (LogEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
    }

    #endregion

    #region "Testing Scripts"
    /// <summary>
    /// Backdoor wrapper that shows an ad and reports in the status line.
    /// </summary>
    private void _ShowFullAd()
    {
        ShowFullAd();
        TechMgr.Backdoor.SetStatus("[OGCrossSell] Ad Popped up");
    }

    /// <summary>
    /// Logs an XML block with this app's identifiers, ready to paste into the server config. It
    /// sets impressionLimit 10000 and rotationLimit 5 and leaves the image URL and hash empty.
    /// </summary>
    private void _PrintMyCsConfig()
    {
        Debug.LogFormat(
            "[OGCrossSell] Copy and Paste the following to OGServer Cross Sell Config" +
            "\n===================================================\n\n" +
        "  <csAppConfig>\n" +
        "    <sku>" + OGKey.Sku + "</sku>\n" +
        "    <appTitle>" + OGKey.AppStoreTitle + "</appTitle>\n" +
        "    <shortAppTitle>" + OGKey.AppShortNameOnDevice + "</shortAppTitle>\n" +
        "    <itunesAppId>" + OGKey.IOSAppID + "</itunesAppId>\n" +
        "    <androidPackage>" + OGKey.AndroidPackageName + "</androidPackage>\n" +
        "    <deepLinkScheme>" + OGKey.DeepLinkScheme + "</deepLinkScheme>\n" +
        "    <deepLinkSchemeIOS9Index>" + OGKey.DeepLinkSchemeIOS9Index + "</deepLinkSchemeIOS9Index>\n" +

        "    <impressionLimit>10000</impressionLimit>\n" +
        "    <rotationLimit>5</rotationLimit>\n" +
        "    <fullAdPortraitUrl></fullAdPortraitUrl>\n" +
        "    <fullAdPortraitHash></fullAdPortraitHash>\n" +
        "  </csAppConfig>\n\n");
    }

    private void _PrintPriority()
    {
        Debug.LogFormat(
            "[ OGCrossSell Priority List ]\n{0}\n",
            GetAppStatusSummary());
    }

    /// <summary>
    /// Dumps crossableCsApps as XML, in priority order.
    /// </summary>
    private void _PrintPriorityConfig()
    {
        Debug.LogFormat(
            "[ OGCrossSell Priority Config ]\n{0}\n",
            OGTechUtil.ConvertObjectToXmlString<List<CsApp>>(crossableCsApps, "List of Crossable Apps (Prioritized)", false));
    }

    private void _PrintCrossSellConfig()
    {

        Debug.LogFormat(
            "[ OGCrossSell ] Current Config: serverApiPath={0}\n=============" +
            "{1}\n",
            serverApiPath,
            OGTechUtil.ConvertObjectToXmlString<OGCrossSellConfig>(config, "CrossSell Config", false));
    }

    /// <summary>
    /// Deletes the folder with its config and images, plus the stored model, and then re-runs Init.
    /// That recreates the folder, the db, the prefab and the first resume pass.
    /// </summary>
    private void _ClearData()
    {
        if (Directory.Exists(CrossSellFolderPath))
        {
            Directory.Delete(CrossSellFolderPath, true);
        }
        TechMgr.Datastore.__DeleteModelFromDisk<OGCrossSellDb>();
        Reset();
        TechMgr.Backdoor.SetStatus("[OGCrossSell] Data Reset.");

        Init();
    }
    #endregion

    #region Backdoor
    /// <summary>
    /// Adds the Backdoor menu entries only when all three enable switches are on at registration
    /// time.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if(!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell || !TechMgr.Remote.Config.OGCrossSellEnable)
        {
            return;
        }

        TechMgr.Backdoor.AddTitle("[ OGCrossSell ]");

        TechMgr.Backdoor.AddButton("Enable/Disable Logs",
            delegate
            {
                LogEnabled = !LogEnabled;
                TechMgr.Backdoor.SetStatus("CrossSell Log Enabled = " + LogEnabled);

            });

        TechMgr.Backdoor.AddButton("Show CrossSell Ad", _ShowFullAd);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Download Staging Config", _DownloadStagingConfig);
        TechMgr.Backdoor.AddButton("Download Live Config", _DownloadLiveConfig);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Copy CrossSell Config for Upload", _PrintMyCsConfig);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Print Priority Summary", _PrintPriority);
        TechMgr.Backdoor.AddButton("Print Priority Config", _PrintPriorityConfig);
        TechMgr.Backdoor.AddButton("Print Current CrossSell Config", _PrintCrossSellConfig);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Test CrossSell App Installed Detection", _TestThisAppCrossSellDetection);
        TechMgr.Backdoor.AddButton("Test URL Schemes Dectect Index in ios", _TestThisAppCrossSellDetectionIndex);
        TechMgr.Backdoor.AddButton("Open Deeplink in Browser", _OpenThisAppDeepLink);

        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Re-Initialize Data", _ClearData);
    }
    #endregion

    #region context management
    /// <summary>
    /// A pauseStatus of false means the app returned to the foreground. That triggers a resume pass
    /// outside the editor, once Init has completed.
    /// </summary>
    public override void _OnApplicationPause(bool pauseStatus)
    {
        // Check if we's on app resume.
        if (Application.isEditor)
            return;

        if(!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell || !TechMgr.Remote.Config.OGCrossSellEnable)
        {
            return;
        }

        if (!initCompleted)
            return;

        if (!pauseStatus)
        {
            StartCoroutine(OnAppResumeCoroutine());
        }
    }
    #endregion
}
