/*
 * Acts as the app's central singleton: Init upgrades the saved database, starts the audio and
 * scene systems, computes a UI scale, applies a remotely configured enemy set, shows the home
 * scene and starts a coroutine that keeps ads loaded every five seconds. It also tracks the
 * current scene state, which Update uses to route the Escape key to the matching close, resume or
 * retry handler, and which OnApplicationPause uses to open settings. Interstitial ads are gated by
 * attempt counters and elapsed-time thresholds parsed from remote config, with a daily video quota
 * kept in the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMgr : Singleton<GameMgr>
{
    // Enum
    public enum SceneEnum
    {
        RivalModeScene,
        HomeScene,
        HomeScene_AlertShow,
        HomeScene_Credit,
        HomeScene_HowToPlay,
        Tutorial_SkipAlert1,
        Tutorial_SkipAlert2,
        RivalModeScene_GIFShareShow,
        RivalModeScene_ReviveShow,
        RivalModeScene_RuleShow,
        RivalModeScene_Retry,
        EyesightModeScene,
        EyesightModeScene_ReviveShow,
        EyesightModeScene_Retry,
        ConcentrateModeScene,
        ConcentrateModeScene_ReviveShow,
        ConcentrateModeScene_Retry,
        InvertModeScene,
        InvertModeScene_Retry,
        EndlessListShow,

        TemplateModeScene,

        TestModeScene,
    }

    public enum GameMode
    {
        None = 0,
        RivalMode = 1,
        OGTournamentMode,
        EyesightMode,
        ConcentrateMode,
        InvertMode,
        TemplateMode,
        TestMode,
    }
    public bool IsTestingRevive
    {
        get
        {
            return this.isTestingRevive;
        }
    }

    // 컴포넌트
    public Audios Audios;
    public Scenes Scenes;
    public Tuner Tuner;
    public GameObject BannerGroup;
    public BannerController BannerController;
    public Table_Settings Settings;

    // Summary:
    //     Whether the back button should take effect(Called when the application lose
    //     focus).
    [HideInInspector]
    public bool canBack = true;
    /// <summary>
    /// Current screen or popup; Update maps each SceneEnum value to its Escape-key action, states
    /// with no branch there such as TemplateModeScene ignore the key, and OnApplicationPause reads
    /// it too.
    /// </summary>
    public SceneEnum curSceneState = SceneEnum.HomeScene;
    public GameMode curGameMode = GameMode.RivalMode;
    /// <summary>
    /// Computed once in Init and capped at 1.05; other components such as GIFComponent scale with
    /// it.
    /// </summary>
    public float UIScaleFactor;

    private WaitForEndOfFrame EndFrameDelay = new WaitForEndOfFrame();
    private WaitForSeconds OneSecondsDelay = new WaitForSeconds(1f);


    public bool IsBannerShow;

    public GameObject EndlessModeListGroup;
    public bool IsFirstTimeBackHomeFromRivalEnding = false;

    private GameMgr()
    {

    }

    private bool isTestingBanner;
    /// <summary>
    /// Map from an attempt-count threshold to a minimum number of seconds since the last ad, parsed
    /// in Init from remote config; one serves normal play and one endless mode.
    /// </summary>
    private Dictionary<int, int> interstitialLogicDic = new Dictionary<int, int>();
    private Dictionary<int, int> interstitialLogicDic_Endless = new Dictionary<int, int>();
    private bool isTestingRevive;
    public bool isAdsShowing = false;
    private int[] interstitialLogicArray;
    /// <summary>
    /// Shared by both interstitial paths, so an ad shown in either mode restarts the timer for
    /// both.
    /// </summary>
    private float lastInterstitialShowTime;
    private float lastShowRemoveAdsTime;

    /// <summary>
    /// Reset to 0 in Init and after each shown full-screen ad; compared against the thresholds in
    /// interstitialLogicDic.
    /// </summary>
    public int numOfAttempt;
    public int numOfAttempt_endless;

    public bool isEnableGameHack;

    /// <summary>
    /// Counts calls to ShowAdInterstitial, which decides from it whether to show an ad.
    /// </summary>
    public int yodo1AdNumOfAttempt;

    public void Init()
    {
        #region DB Patching
        // Runs first so every later step in Init reads the database in its upgraded layout.
        DBPatching();
        #endregion

        Audios.Init();
        Scenes.Init();

        // Scales relative to a 1280 by 2272 reference, i.e. width*2272/(height*1280). A 1080x1920
        // screen gives 1080/(1920/2272)/1280 ≈ 0.998; a 1536x2048 screen gives about 1.33, which
        // the cap below cuts to 1.05.
        UIScaleFactor = Screen.width / (Screen.height / 2272f) / 1280f;
        if (UIScaleFactor > 1.05f) {
            UIScaleFactor = 1.05f;
        }

        // Sets A, B, C and D fix the enemy total at 10, 20, 30 and 50 and store the set name; any
        // other value changes nothing unless this is the first app launch, which falls back to set
        // D.
        switch (TechMgr.Remote.Config.setName)
        {
            case "A":
                TechMgr.Datastore.GameDb.totalEnemyNum = 10;
                TechMgr.Datastore.GameDb.setName = "A";
                break;
            case "B":
                TechMgr.Datastore.GameDb.totalEnemyNum = 20;
                TechMgr.Datastore.GameDb.setName = "B";
                break;
            case "C":
                TechMgr.Datastore.GameDb.totalEnemyNum = 30;
                TechMgr.Datastore.GameDb.setName = "C";
                break;
            case "D":
                TechMgr.Datastore.GameDb.totalEnemyNum = 50;
                TechMgr.Datastore.GameDb.setName = "D";
                break;
            default:
                if (TechMgr.Datastore.GameDb.FirstTimeOpenApp)
                {
                    TechMgr.Datastore.GameDb.totalEnemyNum = 50;
                    TechMgr.Datastore.GameDb.setName = "D";
                }
                break;
        }

        if (!TechMgr.Datastore.GameDb.IsEnableSfx)
        {
            Settings.OnVolumeBtnDown();
        }

        Settings.Init();
        BannerController.Init();
        TechMgr.Backdoor.onBackdoorAuthorizedDelegate += OnBackdoorAuthorizedDelegate;
        TechMgr.Backdoor.EnableKnob();
        Scenes.PopupAndShowScene<HomeScene>();

    


        // A fresh database is only marked used and saved on this launch; analytics are posted on
        // every later launch.
        if (TechMgr.Datastore.GameDb.isVirginDb)
        {
            TechMgr.Datastore.GameDb.isVirginDb = false;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
        else
        {
            TechMgr.Analytics.PostDataToServerIfOk();
        }

        curGameMode = GameMode.RivalMode;
        ShowBannerWithCondition();

        // Started by name, so it can be stopped with StopCoroutine("LoadAds").
        StartCoroutine("LoadAds");

        numOfAttempt = 0;
        numOfAttempt_endless = 0;

        lastInterstitialShowTime = TechMgr.Stats.AppTimeInSeconds;
        lastShowRemoveAdsTime = TechMgr.Stats.AppTimeInSeconds;


        // Flat pairs become dictionary entries: an array [a, b, c, d] gives {a: b, c: d}. An odd
        // trailing value is dropped by the Length / 2 bound, and a repeated threshold makes
        // Dictionary.Add throw.
        interstitialLogicArray = OGTechUtil.ConvertStringtoIntArray(TechMgr.Remote.Config.AdInterstitialShowLogic);
        interstitialLogicDic.Clear();
        for (int i = 0; i < interstitialLogicArray.Length / 2; i++)
        {
            interstitialLogicDic.Add(interstitialLogicArray[i * 2], interstitialLogicArray[i * 2 + 1]);
        }

        // Same pairing for endless mode; the array field is reused as scratch space.
        interstitialLogicArray = OGTechUtil.ConvertStringtoIntArray(TechMgr.Remote.Config.AdInterstitialShowLogic_EndlessMode);
        interstitialLogicDic_Endless.Clear();
        for (int i = 0; i < interstitialLogicArray.Length / 2; i++)
        {
            interstitialLogicDic_Endless.Add(interstitialLogicArray[i * 2], interstitialLogicArray[i * 2 + 1]);
        }

     
        // Lowers the pivot by 5 on every launch, floored at 0: a pivot of 10 set by the schema
        // patch becomes 5, then 0 on the next launch.
        TechMgr.Datastore.GameDb.BiasPercentagePivot -= 5;
        if (TechMgr.Datastore.GameDb.BiasPercentagePivot <= 0)
        {
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 0;
        }
        
        if (TechMgr.Datastore.GameDb.isLevel5RatusShow && TechMgr.Datastore.GameDb.OutterStageOrder == 5)
        {
            TechMgr.Datastore.GameDb.OutterStageOrder = 6;
        }
    }

    /// <summary>
    /// Upgrades the saved database schema step by step; the checks are separate ifs, not else-ifs,
    /// so a version 1 database passes through 2 and 4 to 5 in one call, saving after each step.
    /// </summary>
    private void DBPatching()
    {
        if (TechMgr.Datastore.GameDb.gameDbSchemaVersion == 1)
        {
            // Grows the share flags from 5 to 10 entries, copying the first 5; the old array must
            // hold at least 5 or the copy throws.
            bool[] temp = TechMgr.Datastore.GameDb.RivalMode_GifShare;

            TechMgr.Datastore.GameDb.RivalMode_GifShare = new bool[10];

            for (int i = 0; i < 5; i++)
            {
                TechMgr.Datastore.GameDb.RivalMode_GifShare[i] = temp[i];
            }

            TechMgr.Datastore.GameDb.gameDbSchemaVersion = 2;
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 10f;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
        // Versions 2 and 3 share one upgrade: outer retry counts grow to 250 keeping the first 25,
        // inner counts grow to 300 keeping the first 250, and the enemy total resets to 10.
        if (TechMgr.Datastore.GameDb.gameDbSchemaVersion == 2 ||
            TechMgr.Datastore.GameDb.gameDbSchemaVersion == 3)
        {


            int[] tempOutter = TechMgr.Datastore.GameDb.OutterStageRetryCount;
            TechMgr.Datastore.GameDb.OutterStageRetryCount = new int[250];

            for (int i = 0; i < 25; i++)
            {
                TechMgr.Datastore.GameDb.OutterStageRetryCount[i] = tempOutter[i];

            }

            int[] tempInner = TechMgr.Datastore.GameDb.StageRetryCount;
            TechMgr.Datastore.GameDb.StageRetryCount = new int[300];

            for (int i = 0; i < 250; i++)
            {
                TechMgr.Datastore.GameDb.StageRetryCount[i] = tempInner[i];

            }

            TechMgr.Datastore.GameDb.totalEnemyNum = 10;
            TechMgr.Datastore.GameDb.FirstTimeOpenApp = false;
            TechMgr.Datastore.GameDb.gameDbSchemaVersion = 4;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
        if (TechMgr.Datastore.GameDb.gameDbSchemaVersion == 4)
        {

            // Revive counts grow to 250 keeping the first 10, and the set is forced to D with 50
            // enemies, overriding the remote setName too so the switch in Init keeps set D.
            int[] temp = TechMgr.Datastore.GameDb.ReviveCount;
            TechMgr.Datastore.GameDb.ReviveCount = new int[250];

            for (int i = 0; i < 10; i++)
            {
                TechMgr.Datastore.GameDb.ReviveCount[i] = temp[i];

            }

            TechMgr.Remote.Config.setName = "D";
            TechMgr.Datastore.GameDb.totalEnemyNum = 50;
            TechMgr.Datastore.GameDb.setName = "D";

            TechMgr.Datastore.GameDb.FirstTimeOpenApp = false;
            TechMgr.Datastore.GameDb.FirstTimeOpenAfterUpdate = true;
            TechMgr.Datastore.GameDb.gameDbSchemaVersion = 5;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
    }

    /// <summary>
    /// Adds backdoor entries: a full data reset and a toggle that flips isEnableGameHack each time
    /// it is pressed.
    /// </summary>
    public void OnBackdoorAuthorizedDelegate()
    {
        // Test
        TechMgr.Backdoor.AddTitle("[ GameMgr ]");
        TechMgr.Backdoor.AddButton("Reset all Data & Reload",
            TechMgr.Datastore._DeleteAllDataAndInitGameMgr);
        TechMgr.Backdoor.AddButton("Test", () =>
        {
        });
        TechMgr.Backdoor.AddTitle("[ GameHack ]");
        TechMgr.Backdoor.AddButton("Enable Game Hack", () =>
        {
            if (isEnableGameHack)
            {
                isEnableGameHack = false;
            }
            else
            {
                isEnableGameHack = true;
            }
        });
    }

    public void SetCurSceneState(SceneEnum sceneEnum)
    {
        this.curSceneState = sceneEnum;
    }

    /// <summary>
    /// After a 3 second start delay, loops every 5 seconds: refreshes the daily video quota, loads
    /// an interstitial when none is cached, and loads a video only when no ad is on screen, none is
    /// cached and the quota is not used up.
    /// </summary>
    public IEnumerator LoadAds()
    {
        yield return new WaitForSeconds(3f);
        while (true)
        {
            LoadAndRefreshVideo();
            if (!TechMgr.Ad.HasInterstitial())
            {
                TechMgr.Ad.LoadInterstitial();
            }
            if (!isAdsShowing && !TechMgr.Ad.HasVideo() &&
              TechMgr.Datastore.GameDb.RunOutOfVideoQuota == false)
            {
                TechMgr.Ad.LoadVideo();
            }
            yield return new WaitForSeconds(5);
        }
    }

    public void ShowBannerWithCondition()
    {
    }

    /// <summary>
    /// Shows only from the fifth call on, then every second call: counts 5, 7 and 9 show because
    /// (count - 5) % 2 is 0, while 6 and 8 do not.
    /// </summary>
    public void ShowAdInterstitial()
    {
        Singleton<GameMgr>.Instance.yodo1AdNumOfAttempt++;
        if (Singleton<GameMgr>.Instance.yodo1AdNumOfAttempt < 5)
        {
            return;
        }
        int sampleRate = 2;
        bool isMet = (Singleton<GameMgr>.Instance.yodo1AdNumOfAttempt - 5) % sampleRate == 0;
        if (isMet)
        {
            TechMgr.Ad.ShowInterstitial();
        }
    }

    /// <summary>
    /// Shows at most one full-screen ad per call, skipped for ad-free users and before the
    /// configured stage.
    /// </summary>
    public void ShowInterStitialWithCondition()
    {



        if (TechMgr.Datastore.GameDb.IsRemoveAds)
        {
            return;
        }
        if (TechMgr.Datastore.GameDb.OutterStageOrder < TechMgr.Remote.Config.AdInterstitialShowFromStageNum)
        {
            return;
        }


        foreach (KeyValuePair<int, int> kv in interstitialLogicDic)
        {

            // A pair qualifies when attempts exceed its key and more seconds than its value have
            // passed since the last ad; with pair (3, 60), the fourth attempt qualifies once more
            // than 60 seconds have elapsed.
            if (numOfAttempt > kv.Key && TechMgr.Stats.AppTimeInSeconds - lastInterstitialShowTime > kv.Value)
            {
                // Random.Range with int bounds excludes the maximum, so roll is 1 to 100; with a
                // probability setting of 30, rolls 1 to 30 pick the cross-sell ad and 31 to 100
                // try a regular interstitial.
                int roll = UnityEngine.Random.Range(1, 101);

                if (roll > TechMgr.Remote.Config.OGCrossSellInterstitialShowProbability)
                {
                    //뷴Show로 보낸다.
                    if (TechMgr.Ad.HasInterstitial())
                    {
                        TechMgr.Datastore.GameDb.LastInterstitialShowTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
                        TechMgr.Ad.ShowInterstitial();
                        TechMgr.Datastore.GameDb.NumOfInterstitialShow += 1;
                    }
                    else
                    {
                        // With no interstitial loaded the cross-sell ad is the fallback; if that
                        // is disabled the method returns without resetting the counter or timer,
                        // so the next call tries again.
                        if (TechMgr.Remote.Config.OGCrossSellEnable)
                        {
                            TechMgr.CrossSell.ShowFullAd();
                            TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {

                    if (TechMgr.Remote.Config.OGCrossSellEnable)
                    {
                        TechMgr.CrossSell.ShowFullAd();
                        TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
                    }
                    else
                    {
                        return;
                    }

                }
                // Reaching here means an ad was shown, so the attempt counter and shared timer
                // restart and the loop stops.
                numOfAttempt = 0;
                lastInterstitialShowTime = TechMgr.Stats.AppTimeInSeconds;
                break;
            }
        }
    }

    /// <summary>
    /// Same selection as ShowInterStitialWithCondition but with its own counter and thresholds and
    /// no minimum-stage check.
    /// </summary>
    public void ShowInterStitialWithCondition_Endless()
    {
        if (TechMgr.Datastore.GameDb.IsRemoveAds)
        {
            return;
        }
        foreach (KeyValuePair<int, int> kv in interstitialLogicDic_Endless)
        {

            if (numOfAttempt_endless > kv.Key && TechMgr.Stats.AppTimeInSeconds - lastInterstitialShowTime > kv.Value)
            {
                int roll = UnityEngine.Random.Range(1, 101);

                if (roll > TechMgr.Remote.Config.OGCrossSellInterstitialShowProbability)
                {
                    //뷴Show로 보낸다.
                    if (TechMgr.Ad.HasInterstitial())
                    {

                        TechMgr.Datastore.GameDb.LastInterstitialShowTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
                        TechMgr.Ad.ShowInterstitial();
                        TechMgr.Datastore.GameDb.NumOfInterstitialShow += 1;
                    }
                    else
                    {
                        if (TechMgr.Remote.Config.OGCrossSellEnable)
                        {
                            TechMgr.CrossSell.ShowFullAd();
                            TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (TechMgr.Remote.Config.OGCrossSellEnable)
                    {
                        TechMgr.CrossSell.ShowFullAd();
                        TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
                    }
                    else
                    {
                        return;
                    }
                }
                numOfAttempt_endless = 0;
                lastInterstitialShowTime = TechMgr.Stats.AppTimeInSeconds;
                break;
            }
        }
    }

    /// <summary>
    /// Clears the quota once a new UTC day starts and sets it when today's watch count reaches the
    /// remote daily limit, recording today's key so the flag holds until the key grows.
    /// </summary>
    public void LoadAndRefreshVideo()
    {

        // The date key is Year*372 + Month*31 + Day; a later day always gives a larger key, which
        // clears the quota.
        if (TechMgr.Datastore.GameDb.RunOutOfVideoQuotaDate < System.DateTime.UtcNow.Year * 372 + System.DateTime.UtcNow.Month * 31 + System.DateTime.UtcNow.Day)
        {
            //정말 바꿔야할 때만 바꾼다 Entry 줄이는 전략
            TechMgr.Datastore.GameDb.RunOutOfVideoQuota = false;
            TechMgr.Datastore.GameDb.NumOfTodayVideoWatch = 0;
        }
        // While the flag is set this returns early, so the count is not checked again until a
        // later day clears it.
        if (TechMgr.Datastore.GameDb.RunOutOfVideoQuota)
        {
            return;
        }
        if (TechMgr.Datastore.GameDb.NumOfTodayVideoWatch >= TechMgr.Remote.Config.AdVideoWatchLimitPerDay)
        {
            TechMgr.Datastore.GameDb.RunOutOfVideoQuota = true;
            // Month 1 day 31 gives Month*31+Day = 62 while month 2 day 1 gives 63, so month
            // changes also compare correctly.
            TechMgr.Datastore.GameDb.RunOutOfVideoQuotaDate = System.DateTime.UtcNow.Year * 372 + System.DateTime.UtcNow.Month * 31 + System.DateTime.UtcNow.Day;

        }
    }

    /// <summary>
    /// Routes the Escape key, which is also the Android back button, by curSceneState, and only
    /// while canBack is true.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (canBack)
            {
                //Escape Key(Back Button)
                if (curSceneState == SceneEnum.HomeScene)
                {
                    // On the home screen the back key closes an open settings panel first and
                    // quits the app only when none is shown.
                    if (Settings.IsSettingShow)
                    {
                        Settings.OnSettingBtnDown();
                    }
                    else
                    {
                        Application.Quit();

                    }
                }
                else if (curSceneState == SceneEnum.RivalModeScene)
                {
                    if (Settings.IsSettingShow)
                    {
                        Settings.OnSettingBtnDown();
                    }
                    else
                    {
                        GameObject.FindObjectOfType<RivalModeScene>().OnResumeBtnClick();
                    }
                }

                else if (curSceneState == SceneEnum.HomeScene_AlertShow)
                {
                    GameObject.FindObjectOfType<HomeScene>().OnCustomAlertClick();
                }
                else if (curSceneState == SceneEnum.RivalModeScene_GIFShareShow)
                {
                    GameObject.FindObjectOfType<ShareGIF>().OnCancelBtnClick();
                }
                else if (curSceneState == SceneEnum.RivalModeScene_ReviveShow)
                {
                    GameObject.FindObjectOfType<Revive>().OnNoThanksClick();
                }
                else if (curSceneState == SceneEnum.RivalModeScene_RuleShow)
                {
                    GameObject.FindObjectOfType<RivalModeScene>().RuleAlertOKBtnClick();
                }
                else if (curSceneState == SceneEnum.HomeScene_Credit)
                {
                    Settings.OnCreditCloseBtnDown();
                }
                else if (curSceneState == SceneEnum.RivalModeScene_Retry)
                {
                    GameObject.FindObjectOfType<RivalModeScene>().OnRetryBtnCLick();
                }
                else if (curSceneState == SceneEnum.Tutorial_SkipAlert1)
                {
                    GameObject.FindObjectOfType<RivalModeTutorial>().Tutorail_OnSkipAlert1_NoBtnClick();
                }
                else if (curSceneState == SceneEnum.Tutorial_SkipAlert2)
                {
                    GameObject.FindObjectOfType<RivalModeTutorial>().Tutorial_OnSkipAlert2_OKBtnClick();
                }
                else if (curSceneState == SceneEnum.HomeScene_HowToPlay)
                {
                    Settings.OnHowToPlayCloseBtnDown();
                }
                else if (curSceneState == SceneEnum.EyesightModeScene)
                {

                    // Unlike the home and rival branches, these game modes open settings when they
                    // are closed and trigger the pause page's resume when settings already show.
                    if (!Settings.IsSettingShow)
                    {
                        Settings.OnSettingBtnDown();
                    }
                    else
                    {

                        GameObject.FindObjectOfType<EyesightModeScene>().PausePage.OnResumeBtnClick();
                    }
                }
                else if (curSceneState == SceneEnum.EyesightModeScene_Retry)
                {
                    GameObject.FindObjectOfType<EyesightModeScene>().ResultPage.OnRetryBtnClick();
                }
                else if (curSceneState == SceneEnum.ConcentrateModeScene)
                {

                    if (!Settings.IsSettingShow)
                    {
                        Settings.OnSettingBtnDown();
                    }
                    else
                    {
                        GameObject.FindObjectOfType<ConcentrateModeScene>().PausePage.OnResumeBtnClick();
                    }
                }
                else if (curSceneState == SceneEnum.ConcentrateModeScene_Retry)
                {
                    GameObject.FindObjectOfType<ConcentrateModeScene>().ResultPage.OnRetryBtnClick();
                }
                else if (curSceneState == SceneEnum.InvertModeScene)
                {
                    Debug.Log("Setting:"+Settings.IsSettingShow);
                    if (!Settings.IsSettingShow)
                    {
                        Settings.OnSettingBtnDown();
                    }
                    else
                    {
                        GameObject.FindObjectOfType<InvertModeScene>().PausePage.OnResumeBtnClick();
                    }
                }
                else if (curSceneState == SceneEnum.InvertModeScene_Retry)
                {
                    GameObject.FindObjectOfType<InvertModeScene>().ResultPage.OnRetryBtnClick();
                }
                else if (curSceneState == SceneEnum.EndlessListShow)
                {
                    EndlessModeListGroup.GetComponent<EndlessController>().BackBtnDown();
                }

            }
        }
    }

    /// <summary>
    /// When the app is sent to the background during rival-mode play, the settings panel is opened;
    /// this is skipped if settings already show or isAdsShowing is set.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {

        if (pauseStatus && canBack)
        {
            if (curSceneState == SceneEnum.RivalModeScene)
            {
                if (Settings.IsSettingShow == false)
                {
                    if (Singleton<GameMgr>.Instance.isAdsShowing == false)
                    {
                        Settings.OnSettingBtnDown();
                    }
                }
            }
        }
    }
}
