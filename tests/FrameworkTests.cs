/*
 * Tests the framework as TechMgr starts it, each against its own temporary save folder and its own
 * in-process server whose analytics log sits in that folder. Launch points the environment
 * variables at that folder and at either the live server or an unreachable address. It then resets
 * the engine host, registers the cross-sell prefab, creates TechMgr and runs the first frame.
 * Results that arrive over HTTP are awaited with RunUntil. A second Launch on the same folder
 * stands for the next app start, reading what the first one saved. Dispose undoes the static and
 * environment state so the next test starts clean.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The maker's framework as TechMgr starts it (no GameMgr in these scenes), with the server
// stand-in running in-process on a free port of 127.0.0.1.
public class FrameworkTests : IDisposable
{
    /// <summary>
    /// Port 1 on loopback; tests that pass serverUp: false point OG_SERVER here so nothing is
    /// downloaded and cached or default data must be used.
    /// </summary>
    private const string ServerDown = "http://127.0.0.1:1";
    /// <summary>
    /// A GUID in "N" form (32 hex digits, no hyphens) gives each test instance its own folder, so
    /// saves and caches never leak between tests.
    /// </summary>
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
    private readonly OGServer.Server server;

    public FrameworkTests()
    {
        Directory.CreateDirectory(dataPath);
        // Port 0 lets the server take a free port, read back later through server.BaseUrl; the
        // analytics test reads this log file to see what was posted.
        server = OGServer.Server.Start(0, null, Path.Combine(dataPath, "analytics.log"));
    }

    public void Dispose()
    {
        // OGDatastoreSaveAsXml is static, so it is reset here or one Theory case would change how
        // later tests save; the folder is deleted last, after the server that writes its log
        // inside it is disposed.
        EngineHost.Reset();
        OGKey.OGDatastoreSaveAsXml = false;
        server.Dispose();
        Environment.SetEnvironmentVariable("OG_SERVER", null);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        Directory.Delete(dataPath, true);
    }

    // A launch: the TechMgr object of the scene and the cross-sell prefab of the Resources folder;
    // `beforeStart` runs between the plugins' creation (Awake) and their Init (Start).
    private void Launch(bool serverUp = true, Action beforeStart = null)
    {
        // The data path is set before anything starts, since PlayerPrefs.json and the caches are
        // read and written under it.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("OG_SERVER", serverUp ? server.BaseUrl : ServerDown);
        // Clears the previous launch's objects, so a second Launch in one test starts fresh while
        // the files on disk remain.
        EngineHost.Reset();
        GameObject prefab = EngineHost.NewPrefab("OGCrossSellAdPrefab");
        OGCrossSellPrefabScript script = prefab.AddComponent<OGCrossSellPrefabScript>();
        // The popup's ad image needs an Image component to show the downloaded picture on.
        script.adImage.AddComponent<Image>();
        EngineHost.AddResource("OGCrossSellAdPrefab", prefab);
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        new GameObject("TechMgr").AddComponent<TechMgr>();
        // Handlers attached here exist before Start runs Init, so they see events raised during
        // it, such as the one load failure counted in the broken-save test.
        beforeStart?.Invoke();
        EngineHost.Frame();
    }

    // Runs frames (the HTTP answers come on real time) until the condition holds.
    private static void RunUntil(Func<bool> condition)
    {
        // A wall-clock limit of 15 s, because the answers depend on real network time rather than
        // simulated frames.
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed.TotalSeconds < 15, "timed out");
            EngineHost.Frame();
            // The short sleep gives the server's answers time to arrive between frames.
            Thread.Sleep(2);
        }
    }

    /// <summary>
    /// Ready means both apps of the served config (archery and bowling in the tests below) have
    /// finished their downloads.
    /// </summary>
    private static bool CrossSellReady() =>
        TechMgr.CrossSell.crossableCsApps != null && TechMgr.CrossSell.crossableCsApps.Count == 2 &&
        TechMgr.CrossSell.crossableCsApps.All(a => a.appData.status == CsAppStatus.ReadyToServe);

    [Fact]
    public void AdsAnswerThroughTheSdkAndAWatchedVideoIsCounted()
    {
        // The server is down, so the SDK answers without any network.
        Launch(serverUp: false);
        var states = new List<Yodo1AdvertState>();
        Yodo1SdkManager.Instance.ShowAdInterstitial(states.Add);
        Assert.True(TechMgr.Ad.HasVideo());
        Yodo1SdkManager.Instance.ShowAdVideo(states.Add);
        // A tenth of a simulated second lets both SDK callbacks arrive; only the video counts
        // toward NumOfTodayVideoWatch, so two successes give 1.
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { Yodo1AdvertState.SUCCESSFUL, Yodo1AdvertState.SUCCESSFUL }, states);
        Assert.Equal(1, TechMgr.Datastore.GameDb.NumOfTodayVideoWatch);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GameDbIsSavedOnPauseAndLoadedOnTheNextLaunch(bool asXml)
    {
        // Runs once saving JSON and once saving XML.
        OGKey.OGDatastoreSaveAsXml = asXml;
        Launch(serverUp: false);
        GameDb db = TechMgr.Datastore.GameDb;
        Assert.Equal(5, db.gameDbSchemaVersion);
        Assert.Equal(300, db.StageRetryCount.Length);
        // An explicit save just before the pause, so the pause-time save below is proven not to
        // wait for the 60 s interval.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        db.OutterStageOrder = 7;
        db.EyesightData.BestScore = 12.5f;
        db.StageRetryCount[299] = 3;
        EngineHost.SetPause(true);
        // The pause puts the save in storage at once, less than 60 s after the last flush: an app
        // killed in the background keeps it.
        string stored = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.json")))["GameDb"];
        // The stored text is in the format chosen by the flag, so the check looks for an XML
        // element or a JSON property.
        Assert.Contains(asXml ? "<OutterStageOrder>7</OutterStageOrder>" : "\"OutterStageOrder\":7", stored);

        Launch(serverUp: false);
        db = TechMgr.Datastore.GameDb;
        Assert.Equal(7, db.OutterStageOrder);
        Assert.Equal(12.5f, db.EyesightData.BestScore);
        Assert.Equal(3, db.StageRetryCount[299]);
        // The loaded model still has its full array lengths: 10 here and 300 for StageRetryCount.
        Assert.Equal(10, db.RivalMode_GifShare.Length);
    }

    [Fact]
    public void ABrokenSaveGivesAFreshModelAndRaisesOnFailedToDeserializeDB()
    {
        // Set before the write so the broken save lands in this test's PlayerPrefs.json, where
        // Launch's load will find it.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        PlayerPrefs.SetString("GameDb", "{ \"OutterStageOrder\": [broken");
        int failures = 0;
        Launch(serverUp: false, beforeStart: () => TechMgr.Datastore.OnFailedToDeserializeDB = () => failures++);
        Assert.Equal(1, failures);
        Assert.NotNull(TechMgr.Datastore.GameDb);
        Assert.Equal(0, TechMgr.Datastore.GameDb.OutterStageOrder);
        Assert.Same(TechMgr.Datastore.GameDb, TechMgr.Datastore.GetModel<GameDb>());
        // The failure is reported only through the delegate; nothing reaches the error log.
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RemoteConfigIsDownloadedCachedAndLoadedFromTheCacheWhenTheServerIsDown()
    {
        var refreshes = new List<bool>();
        Launch(beforeStart: () => TechMgr.Remote.onRemoteConfigRefreshedDelegate += refreshes.Add);
        RunUntil(() => refreshes.Count == 1);
        Assert.Equal(new[] { true }, refreshes);
        // The first download is new (true), comes from the live source and has version 3; it is
        // cached as OGRemote/RemoteConfig.xml.
        Assert.Equal(OGRemote.ConfigSourceLive, TechMgr.Remote.Config.ConfigSource);
        Assert.Equal(3, TechMgr.Remote.Config.ConfigVersion);
        Assert.True(File.Exists(Path.Combine(dataPath, "OGRemote", "RemoteConfig.xml")));

        // With the server down the cached file is loaded, and it keeps the live source and version
        // it was downloaded with.
        Launch(serverUp: false);
        Assert.Equal(OGRemote.ConfigSourceLive, TechMgr.Remote.Config.ConfigSource);
        Assert.Equal(3, TechMgr.Remote.Config.ConfigVersion);
        Assert.Equal("1,60,3,30", TechMgr.Remote.Config.AdInterstitialShowLogic);
    }

    [Fact]
    public void ARefreshIsNewOnlyWhenTheVersionOrTheSourceChanges()
    {
        var refreshes = new List<bool>();
        Launch(beforeStart: () => TechMgr.Remote.onRemoteConfigRefreshedDelegate += refreshes.Add);
        RunUntil(() => refreshes.Count == 1);
        // A second live download with the same version and source is reported as not new (false);
        // staging changes the source, so it is new (true).
        TechMgr.Remote._DownloadLiveConfig();
        RunUntil(() => refreshes.Count == 2);
        TechMgr.Remote._DownloadStagingConfig();
        RunUntil(() => refreshes.Count == 3);
        Assert.Equal(new[] { true, false, true }, refreshes);
        Assert.Equal(OGRemote.ConfigSourceStaging, TechMgr.Remote.Config.ConfigSource);
        // Loading the local config needs no network, so the source changes at once without
        // waiting.
        TechMgr.Remote._LoadLocalConfig();
        Assert.Equal(OGRemote.ConfigSourceLocal, TechMgr.Remote.Config.ConfigSource);
    }

    [Fact]
    public void GeoipDetectsTheCountryAndKeepsItForTheNextLaunch()
    {
        Launch();
        RunUntil(() => TechMgr.Geoip.m_db.isDetectSuccess);
        Assert.Equal("SG", TechMgr.Geoip.m_db.country.iso_code);
        Assert.Equal("Singapore", TechMgr.Geoip.m_db.country.names.en);
        EngineHost.Run(0.1f);

        Launch(serverUp: false);
        string country = null;
        // With the server down the country comes from the first launch's stored result; "failed"
        // marks an answer with ok false.
        TechMgr.Geoip.DetectCountry((ok, iso, id, names) => country = ok ? iso : "failed");
        Assert.Equal("SG", country);
    }

    [Fact]
    public void CrossSellDownloadsConfigAndImagesShowsThePopupAndTheTickOpensTheStore()
    {
        Launch();
        RunUntil(CrossSellReady);
        Assert.True(File.Exists(Path.Combine(dataPath, "CrossSell", "archery_portrait.png")));
        OGCrossSellPrefabScript popup = TechMgr.CrossSell.prefabController;

        // After one second of frames the popup is visible; its tick button opens the app's store
        // page and closes it.
        Assert.True(TechMgr.CrossSell.ShowFullAd());
        EngineHost.Run(1f);
        Assert.True(popup.view.activeInHierarchy);
        Assert.True(EngineHost.Click("tickButton"));
        Assert.Contains("market://details?id=com.example.archery", Application.OpenedUrls);
        EngineHost.Run(1f);
        Assert.False(popup.view.activeInHierarchy);

        // The cross button only closes the popup, so the single opened URL is still the tick's.
        Assert.True(TechMgr.CrossSell.ShowFullAd());
        EngineHost.Run(1f);
        Assert.True(EngineHost.Click("crossButton"));
        EngineHost.Run(0.5f);
        Assert.False(popup.view.activeInHierarchy);
        Assert.Single(Application.OpenedUrls);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CrossSellRotatesAppsByTheirLimitsAndRaisesTheLimitsWhenAllAreUsedUp()
    {
        Launch();
        RunUntil(CrossSellReady);
        var shown = new List<string>();
        TechMgr.CrossSell.onAdPopupDelegate = shown.Add;
        // Nine shows: archery's five, bowling's three, then archery again once both limits are
        // raised; archery's limit goes from 5 to 10.
        for (int i = 0; i < 9; i++)
        {
            Assert.True(TechMgr.CrossSell.ShowFullAd());
        }
        // archery's limit is 5 and bowling's 3; after both are used up each limit grows by its step.
        Assert.Equal(Enumerable.Repeat("archery", 5).Concat(Enumerable.Repeat("bowling", 3)).Append("archery"), shown);
        CsAppData archery = TechMgr.CrossSell.crossableCsApps[0].appData;
        Assert.Equal(10, archery.currentRotationLimit);
        Assert.Equal(CsAppStatus.ReadyToServe, archery.status);

        // Once disabled, ShowFullAd refuses and returns false.
        TechMgr.CrossSell.DisableFullAd();
        Assert.False(TechMgr.CrossSell.ShowFullAd());
    }

    [Fact]
    public void AnalyticsRecordIsUpdatedAndPostedToTheServer()
    {
        Launch();
        // Waiting for geoip first puts "SG" into the record before it is posted.
        RunUntil(() => TechMgr.Geoip.m_db.isDetectSuccess);
        TechMgr.Analytics.PostDataToServerIfOk();
        AnalyticsAutoDB record = TechMgr.Datastore.GetModel<AnalyticsAutoDB>();
        // The upload counter reaches 1 only after the server has answered, so the log is complete
        // before it is read.
        RunUntil(() => record.numOfTimesDataUploaded == 1);
        string log = File.ReadAllText(Path.Combine(dataPath, "analytics.log"));
        Assert.Contains("\"sku\":\"tabletennis\"", log);
        Assert.Contains("\"country\":\"SG\"", log);
        Assert.Contains("\"userGuid\":\"" + TechMgr.Stats.db.userGuid + "\"", log);
    }

    [Fact]
    public void TheKnobOpensTheDebugPanelAndItsButtonsDoWhatTheySay()
    {
        int authorized = 0;
        Launch(beforeStart: () => TechMgr.Backdoor.onBackdoorAuthorizedDelegate += () => authorized++);
        RunUntil(() => TechMgr.Remote.Config.ConfigSource == OGRemote.ConfigSourceLive);
        // Before the knob is enabled the panel's buttons cannot be clicked.
        Assert.False(EngineHost.Click("Download Staging"));
        TechMgr.Backdoor.EnableKnob();
        Assert.True(EngineHost.Click("BackdoorKnob"));
        GameObject panel = GameObject.Find(OGBackdoor.PanelName);
        Assert.True(panel.activeSelf);
        Assert.True(TechMgr.Stats.db.hasOpenedBackdoor);

        Assert.True(EngineHost.Click("Download Staging"));
        RunUntil(() => TechMgr.Remote.Config.ConfigSource == OGRemote.ConfigSourceStaging);
        Text status = GameObject.Find(OGBackdoor.StatusName).GetComponent<Text>();
        // The status label reports the finished download after the source has switched, so it is
        // awaited separately.
        RunUntil(() => status.text == "[OGRemote] :: Config downloaded.");
        Assert.True(EngineHost.Click("Load Local"));
        Assert.Equal(OGRemote.ConfigSourceLocal, TechMgr.Remote.Config.ConfigSource);
        Assert.True(EngineHost.Click("[ OGAd ] Enable/Disable Logs"));
        Assert.True(TechMgr.Ad.LogEnabled);

        // The knob toggles the panel closed and open again; the authorized handler still fires
        // only once over the three clicks.
        Assert.True(EngineHost.Click("BackdoorKnob"));
        Assert.False(panel.activeSelf);
        Assert.True(EngineHost.Click("BackdoorKnob"));
        Assert.Equal(1, authorized);
        Assert.Empty(EngineHost.Errors);
    }
}
