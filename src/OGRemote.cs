/*
 * Holds a remote configuration object that is restored from an XML file in the persistent data
 * folder and refreshed from a server. Init reads the SKU and server path from OGKey, loads the
 * saved file or a default RemoteConfig, and sets the refresh interval from that config (zero in
 * dev mode). It then calls DownloadLiveConfigIfNeeded, which downloads only when the file's last
 * write time is older than that interval. DownloadAndLoadConfig posts the request, parses the
 * reply, replaces m_config, saves it, and tells onRemoteConfigRefreshedDelegate whether the
 * version or source changed. Backdoor buttons registered in _RegisterBackdoor call the underscore
 * methods, and resuming the app rechecks the file's age.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// For remote configs similar to firebase.
/// </summary>
public class OGRemote : BasePlugin, IOGRemote {

    /// <summary>
    /// Compared with RemoteConfig.ConfigSource, and the staging and live values are also sent as
    /// the request's environment field.
    /// </summary>
    public const string ConfigSourceLocal                       = "local";
    public const string ConfigSourceStaging                     = "staging";
    public const string ConfigSourceLive                        = "live";

    /// <summary>
    /// isNewVersion is true when the previous config came from local, or when the downloaded
    /// config's version or source differs from the previous one.
    /// </summary>
    public delegate void OnRemoteConfigRefreshedDelegate(bool isNewVersion);


    // Settings
    private string RemoteConfigKeyPrefix                        = "cc_";
    /// <summary>
    /// This is only a default, because Init replaces it with 0 in dev mode or with the loaded
    /// config's refresh rate. With 0, IsConfigTooOld returns true unless the file's write time is
    /// in the future.
    /// </summary>
    private int m_downloadConfigOnlyAfterXHours                      = 4;

    // Private vars
    private RemoteConfig m_config                               = null;
    /// <summary>
    /// The SKU is sent with RemoteConfigKeyPrefix in front, so a SKU X is requested as cc_X.
    /// </summary>
    private string m_key                                        = null;
    private string m_serverApiPath                              = null;

    /// <summary>
    /// m_initCompleted gates the download paths. m_isDownloading makes a second
    /// DownloadAndLoadConfig exit at once while a request is in flight.
    /// </summary>
    private bool m_initCompleted                                = false;
    private bool m_isDownloading                                = false;    

    ////////////////////////////
    // GETTERS
    ////////////////////////////
    private string PersistentPath {
        get {
            // All saved data lives in this folder, which _ClearData deletes as a whole.
            return Application.persistentDataPath + "/OGRemote";
        }
    }

    private string ConfigFilePath {
        get {
            return PersistentPath + "/RemoteConfig.xml";
        }
    }    

    ////////////////////////////
    // Public Vars
    ////////////////////////////
    public RemoteConfig Config {
        // Null before Init, and afterwards always a real object, because loading falls back to a
        // new RemoteConfig and a download only assigns a successfully parsed one.
        get {
            return m_config;
        }
    }

    ////////////////////////////
    // Initialization
    ////////////////////////////
    public override void Init()
    {
        m_key = OGKey.OGRemoteSku;
        m_serverApiPath = OGKey.OGRemoteServerPath;

        // The flag is cleared while the file is read. If reading throws, Init exits with the flag
        // false and both download paths refuse to run.
        m_initCompleted = false;
        m_config = LoadConfigFromDiskOrCreateNew();
        // With dev mode on, every age check asks for a download. Otherwise the interval comes from
        // the saved or default config.
        m_downloadConfigOnlyAfterXHours = (OGKey.IsDevMode ? 0 : m_config.OGRemoteConfigRefreshRateInHours);
        m_initCompleted = true;

        // Lastly start up to download remote config in background.
        DownloadLiveConfigIfNeeded();

    }

    //=====================================
    // DownloadLiveConfigIfNeeded
    //=====================================
    public bool DownloadLiveConfigIfNeeded()
    {
        // Returns true when a download coroutine was started, even if that coroutine exits at once
        // because another is running. Returns false when tech is disabled, Init has not run, the
        // file is still fresh, or the age check throws.
        if (!OGKey.EnableAllTech) {
            return false;
        }
        //-------

        if (!m_initCompleted) {
            Debug.LogWarning("[OGRemote] :: Please call TechMgr.Remote.init() first before using.");
            return false;
        }

        //------
        try {
            // If config TooOld, download new config
            if (IsConfigTooOld()) {
                StartCoroutine(DownloadAndLoadConfig(isLive: true));
                return true;
            }
        }
        catch (Exception e) {
            Debug.LogError("[OGRemote] :: Exception caught: " + e.ToString());
        }

        //---------
        return false;
    }

    //---------
    // CALLBACK FUNCTIONS
    //---------
    public OGRemote.OnRemoteConfigRefreshedDelegate onRemoteConfigRefreshedDelegate {
        // Invoked only after a successful download, never for failures.
        get; set;
    }

    ////////////////////////////
    // Initialization
    ////////////////////////////
    private RemoteConfig LoadConfigFromDiskOrCreateNew()
    {
        // A missing file and a file that fails to parse both lead to a fresh RemoteConfig. The log
        // then shows that default's source and version.
        RemoteConfig config = null;
        string xmlStr = null;
        if (System.IO.File.Exists(ConfigFilePath))
        {
            xmlStr = System.IO.File.ReadAllText(ConfigFilePath);
            config = DeserializeXmlToConfig(xmlStr);
        }

        if (config == null)
        {
            config = new RemoteConfig();

            if (LogEnabled)
            {
                Debug.LogFormat(
                    "[OGRemote] :: Config not downloaded yet.\n" +
                    "SKU: [ {0} ], VERSION: [ {1}-v{2} ], InReview=[ " + config.InReview + " ]\n" +
                    "\n", m_key,
                    config.ConfigSource, config.ConfigVersion
                );
            }             
        }
        else
        { // Has previous config
        }

        
        return config;
    }

    /// <summary>
    /// Returns null for null input or for any parse error, after logging the whole XML. Callers
    /// treat null as no usable config.
    /// </summary>
    private RemoteConfig DeserializeXmlToConfig(string xmlStr)
    {
        RemoteConfig config = null;
        if (xmlStr != null)
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(RemoteConfig));
                XmlReader reader = XmlReader.Create(new System.IO.StringReader(xmlStr));
                config = (RemoteConfig)ser.Deserialize(reader);
            }
            catch (Exception e)
            {
                Debug.LogError("[OGRemote] :: DeserializeXmlToObject() - exception: " + e.StackTrace + "\n" +
                              "\n" +
                              "Failed to serialize this xml:\n" +
                              "==========\n" +
                              xmlStr + "\n" +
                              "==========\n");
            }
        }

        return config;
    }

    /// <summary>
    /// m_isDownloading is cleared once the response arrives, and again after the using block, so it
    /// ends false on every path that reaches that point.
    /// </summary>
    private IEnumerator DownloadAndLoadConfig(bool isLive) {
        if (m_isDownloading) yield break;
        //---------

        m_isDownloading = true;

        if (m_serverApiPath == null) {
            if (LogEnabled) {
                Debug.Log("[OGRemote] :: Downloading Config ... FAILED. ServerHost is null.");
            }
        }

        // With isLive false the staging environment is requested, and its reply replaces m_config
        // and the saved file exactly as a live one would.
        string environment = ConfigSourceLive;
        if (!isLive) {
            environment = ConfigSourceStaging;
        }

        string url = m_serverApiPath + "/config";
        bool isSuccess = true;
        WWWForm form = new WWWForm();
        form.AddField("key", RemoteConfigKeyPrefix + m_key);
        form.AddField("environment", environment);

        // The api_key header is added to a copy of the form's own headers, so the headers the form
        // supplies are still sent.
        Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
        headers.Add ("api_key", OGKey.OGServerApiKey);

        // Yielding the WWW object suspends the coroutine until the request completes, and the
        // object is disposed when the block ends.
        using(WWW www = new WWW(url, form.data, headers)) {
            yield return www;
            m_isDownloading = false;

            try {
                //------
                // Verify download success
                if (!string.IsNullOrEmpty(www.error)) {
                    isSuccess = false;

                    if (LogEnabled) {
                        Debug.LogWarning("[OGRemote] :: DownloadAndLoadConfig - HTTP www.error = " + www.error);
                    }
                }

                if (isSuccess && www.text != null && www.text.StartsWith("Error:")) {
                    isSuccess = false;
                    Debug.LogWarningFormat(
                        "[OGRemote] :: DownloadAndLoadConfig() :: Download Failed :: Remote Config with Key [ {0} ] not found in OGServer. Error message=[ {1} ]\n" +
                        "\n", m_key, www.text
                    );
                }

                // Then - Download OK, load the XML file in
                bool isNewVersion = false;
                if (isSuccess)
                {
                    RemoteConfig downloadedConfig = DeserializeXmlToConfig(www.text);
                    if (downloadedConfig == null)
                    {
                        Debug.LogWarning("[OGRemote] :: DownloadAndLoadConfig() :: Download Failed :: Unable to deserialize remote config: \n\n" + www.text);
                        
                        isSuccess = false;
                    }
                    else
                    {
                        // Determine if is new version
                        if (m_config != null)
                        {
                            // If source is from local, then isNewVersion = true, as it's new config
                            if (m_config.ConfigSource == ConfigSourceLocal)
                            {
                                isNewVersion = true;
                            }
                            // Check if there's a version diff
                            else if (m_config.ConfigVersion != downloadedConfig.ConfigVersion)
                            {
                                isNewVersion = true;
                            }
                            // Check if there's a source match - diff source means different server, no care version	
                            else if (m_config.ConfigSource != downloadedConfig.ConfigSource)
                            {
                                isNewVersion = true;
                            }
                        }

                        // isSuccess = true
                        // apply the new config
                        m_config = downloadedConfig;

                        // Save this new config to file, for later use
                        if (!System.IO.Directory.Exists(PersistentPath))
                        {
                            System.IO.Directory.CreateDirectory(PersistentPath);
                        }

                        // The raw response is written without changes. This exact text is read
                        // back by LoadConfigFromDiskOrCreateNew on the next launch.
                        // Write the xml into file
                        System.IO.File.WriteAllText(ConfigFilePath, www.text);
                    }
                }

                if (isSuccess && onRemoteConfigRefreshedDelegate != null)
                {
                    // Callback debug info
                    if (isNewVersion)
                    {
                        if (TechMgr.Remote.LogEnabled)
                        {
                            Debug.LogFormat("<<<<< [CALLBACK OGRemote] OnRemoteConfigRefreshed :: New Version Available:\n" +
                                "TechMgr.Remote.configSource=[ {0}-v{1} ], inReview=[ {2} ]\n" +
                                "\n", TechMgr.Remote.Config.ConfigSource, TechMgr.Remote.Config.ConfigVersion, TechMgr.Remote.Config.InReview
                            );

                        }
                    }
                    else
                    {
                        if (TechMgr.Remote.LogEnabled)
                        {
                            Debug.LogFormat("<<<<< [CALLBACK OGRemote] OnRemoteConfigRefreshed :: No new config version.\n");
                        }
                    }

                    // Also called with false, so listeners hear about every successful refresh,
                    // not only about changes.
                    onRemoteConfigRefreshedDelegate(isNewVersion);                    
                }
            }
            catch (Exception e) {
                Debug.LogError("[OGRemote] :: Exception caught: " + e.ToString());
            }
        }

        m_isDownloading = false;
        yield return null;
    }

    /// <summary>
    /// With no file, lastModified is DateTime.MinValue, so the config counts as too old. With a
    /// 4-hour interval, a file written 3 hours ago is kept and one written 4 or more hours ago is
    /// replaced.
    /// </summary>
    private bool IsConfigTooOld() {
        DateTime lastModified = DateTime.MinValue;
        if (System.IO.File.Exists(ConfigFilePath)) {
            lastModified = System.IO.File.GetLastWriteTime(ConfigFilePath);
        }

        if (DateTime.Now >= lastModified.AddHours(m_downloadConfigOnlyAfterXHours)) {
            return true;
        }

        return false;
    }
     
    /// <summary>
    /// To be used in Inspector Backdoor
    /// </summary>
    public void _LoadLocalConfig()
    {
        try
        {
            // Replaces the current config with a default RemoteConfig in memory only. The saved
            // file and its timestamp stay as they were.
            m_config = new RemoteConfig();

            if (LogEnabled)
            {
                Debug.LogFormat(
                    "[OGRemote] :: Local Remote Config read from disk: " +
                    "Version: [ {0}-v{1} ], InReview=[ " + m_config.InReview + " ]\n",
                    m_config.ConfigSource, m_config.ConfigVersion);
            }
            TechMgr.Backdoor.SetStatus("Config loaded from disk.");
        }
        catch (Exception e)
        {
            Debug.LogError("[OGRemote] :: Exception caught: " + e.ToString());
        }
    }

    public void _ClearData()
    {
        // Clear all downloaded data stored on disk
        if (System.IO.Directory.Exists(PersistentPath))
        {
            // Deleting recursively removes the saved XML, so the next age check treats the config
            // as too old.
            System.IO.Directory.Delete(PersistentPath, true);
        }
        
        _LoadLocalConfig();

        if (LogEnabled)
        {
            Debug.Log("[OGRemote] :: ClearData() :: Completed!");
        }
        TechMgr.Backdoor.SetStatus("OGRemote Data Reset!");
    }

    /// <summary>
    /// To be used in Inspector Backdoor
    /// </summary>
    public void _DownloadLiveConfig()
    {
        try
        {
            // Unlike DownloadLiveConfigIfNeeded, this ignores file age and EnableAllTech and only
            // requires Init to have completed.
            _DownloadConfig(isLive: true);            
        }
        catch (Exception e)
        {
            Debug.LogError("[OGRemote] :: Exception caught: " + e.ToString());
        }
    }

    /// <summary>
    /// To be used in Inspector Backdoor
    /// </summary>
    public void _DownloadStagingConfig()
    {
        try
        {
            _DownloadConfig(isLive: false);
        }
        catch (Exception e)
        {
            Debug.LogError("[OGRemote] :: Exception caught: " + e.ToString());
        }
    }

    /// <summary>
    /// To be used in Inspector Backdoor
    /// </summary>
    public void _PrintConfig()
    {
        try
        {
            string xmlStr = OGTechUtil.ConvertObjectToXmlString<RemoteConfig>(m_config, stripHeader: false);
            // Index {1} is used twice, so the source appears both in the version field and in the
            // CONFIG FROM label.
            Debug.LogFormat("[OGRemote] :: Current Config: server=[ {0} ], version=[ {1}-{2} ], inReview=[ {3} ]\n" +
                "CONFIG FROM [ {1} ]:{4}",
                m_serverApiPath, Config.ConfigSource, Config.ConfigVersion, Config.InReview, xmlStr
            );

            TechMgr.Backdoor.SetStatus("See log for remote config.");
        }
        catch (Exception e)
        {
            Debug.LogError("[OGRemote] :: Exception caught: " + e.ToString());
        }
    }

    /// <summary>
    /// To be used in Inspector Backdoor
    /// 
    /// *** Only use for creating config to upload ***
    /// </summary>
    public void _PrintDiskConfig()
    {
        try
        {
            // Serializes a fresh RemoteConfig rather than m_config, so the text shows the built-in
            // defaults and none of the downloaded values.
            RemoteConfig localConfig = new RemoteConfig();
            string xmlStr = OGTechUtil.ConvertObjectToXmlString<RemoteConfig>(localConfig, stripHeader: false);
            Debug.LogFormat(	"[OGRemote] Copy and Paste following Remote Config XML to OGServer AddConfig:\n" +
                                "==================================\n" +
                                "{0}\n" +
                                "\n" +
                                "==================================\n" +
                                "\n", xmlStr
                             );

            TechMgr.Backdoor.SetStatus("Copy and Paste to OGServer.");
        }
        catch (Exception e)
        {
            Debug.LogError("[OGRemote] :: Exception caught: " + e.ToString());
        }
    }    

    /// <summary>
    /// The download is wrapped in a second coroutine so the backdoor status is set only after
    /// DownloadAndLoadConfig has finished.
    /// </summary>
    private void _DownloadConfig(bool isLive) {
        if (!m_initCompleted) {
            Debug.LogWarning("[OGRemote] :: Please call TechMgr.Remote.init() first before using.");
            return;
        }

        //--------
        StartCoroutine(_DownloadConfigCoroutine(isLive));
    }

    private IEnumerator _DownloadConfigCoroutine(bool isLive) {
        yield return StartCoroutine(DownloadAndLoadConfig(isLive));
        // The status is set even when the download failed or exited because another download was
        // running.
        TechMgr.Backdoor.SetStatus("[OGRemote] :: Config downloaded.");
    }

    ////////////////////////////
    // OGPlugin Lifecycle
    ////////////////////////////
    public override void _OnApplicationPause(bool pauseStatus)
    {
        // The resume check is skipped in the editor. On devices, returning from the background
        // (pauseStatus false) rechecks the file's age.
        if (Application.isEditor)
        {
            return;
        }

        if (pauseStatus)
        {
        }
        else
        {
            // UnMinimized
            DownloadLiveConfigIfNeeded();
        }
    }

    public override void _RegisterBackdoor()
    {
        // Buttons appear in the order they are added, separated by AddSpacing, and each one calls
        // the plugin through TechMgr.Remote.
        TechMgr.Backdoor.AddTitle("[ OGRemoteConfig ]");
        TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate ()
        {
            // LogEnabled gates most informational logs of this plugin, while errors and several
            // warnings are logged regardless of it.
            TechMgr.Remote.LogEnabled = !TechMgr.Remote.LogEnabled;
            TechMgr.Backdoor.SetStatus("Remote Log Enabled = " + TechMgr.Remote.LogEnabled);
        });
        TechMgr.Backdoor.AddButton("Load Local", TechMgr.Remote._LoadLocalConfig);
        TechMgr.Backdoor.AddButton("Download Staging", TechMgr.Remote._DownloadStagingConfig);
        TechMgr.Backdoor.AddButton("Download Live", TechMgr.Remote._DownloadLiveConfig);
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Copy Remote Config for Upload", TechMgr.Remote._PrintDiskConfig);
        TechMgr.Backdoor.AddButton("Print Current Remote Config", TechMgr.Remote._PrintConfig);
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Reset Data", TechMgr.Remote._ClearData);
        TechMgr.Backdoor.AddSpacing();
    }    

}
