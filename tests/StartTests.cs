/*
 * Drives the game's startup and its home-screen flows through the Host command interface, with one
 * temporary save folder per test instance. Start points the persistent data path at that folder,
 * resets the engine host, builds the scene and boots it. Calling Start again inside a test is a
 * relaunch over the same folder, so whatever the previous launch saved is read back. Run sends
 * typed commands ("call", "key", "wait", "pause", "click") in order. Dispose checks that the
 * engine host recorded no errors, resets it and removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game as the host starts it: the scene of example/Program.cs, driven by its typed commands.
public class StartTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, and every
    /// launch within one test shares it.
    /// </summary>
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));

    // Every test ends with no exception thrown in the game's messages or coroutines.
    public void Dispose()
    {
        // This runs before the reset, so the errors collected during the test are still there to
        // be checked.
        Assert.Empty(EngineHost.Errors);
        EngineHost.Reset();
        Directory.Delete(dataPath, true);
    }

    /// <summary>
    /// This is read on every access rather than kept in a field, so after a relaunch it gives
    /// whatever instance the singleton holds at that moment.
    /// </summary>
    private static GameMgr Game => Singleton<GameMgr>.Instance;

    // A launch with the save folder of this test; a second call is the next launch.
    private void Start()
    {
        // The variable is process-wide and is set again on every launch, so the host boots against
        // this test's save folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        EngineHost.Reset();
        Host.BuildScene();
        // Boot must report success, or the test stops here before any command runs.
        Assert.True(Host.Boot());
    }

    private static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Each command finishes before the next one starts, so a "wait" lets the game time
            // that follows it pass before the later calls. The text that Execute returns is
            // dropped here; tests that need it call Host.Execute themselves.
            Host.Execute(command);
        }
    }

    /// <summary>
    /// FindObjectOfType returns the first active object of type T, and the check is on that
    /// object's view. If no such object exists, the member access throws.
    /// </summary>
    private static bool Shown<T>() where T : BaseScene => UnityEngine.Object.FindObjectOfType<T>().m_view.activeSelf;

    [Fact]
    public void StartShowsHomeSavesTheGameDbAndTheNextStartLoadsIt()
    {
        Start();
        // The "screen" reply begins with the current state and the current mode.
        Assert.StartsWith("state: HomeScene, mode: RivalMode", Host.Execute("screen"));
        Assert.True(Shown<HomeScene>());
        Assert.False(Shown<RivalModeScene>());
        Assert.False(TechMgr.Datastore.GameDb.isVirginDb);
        // A fresh save gives a pivot of 5 after the first boot, and 0 after the next launch.
        Assert.Equal(5f, TechMgr.Datastore.GameDb.BiasPercentagePivot);

        // Leaving the app saves; the next launch reads that save and lowers the pivot again.
        Run("pause");
        Start();
        Assert.False(TechMgr.Datastore.GameDb.isVirginDb);
        Assert.Equal(0f, TechMgr.Datastore.GameDb.BiasPercentagePivot);
        Assert.True(Shown<HomeScene>());
    }

    [Fact]
    public void TheStartPlaysTheSplashWhoseClipLoadsTheGameSceneInItsPlace()
    {
        // Unlike Start, this path goes through Host.Start, which plays the splash instead of
        // building the game scene directly.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        EngineHost.Reset();
        Assert.True(Host.Start());
        Assert.Equal(60, Application.targetFrameRate);
        // The splash scene is gone afterwards: "Game" is the only loaded scene, and the OGSplash
        // object no longer exists.
        Assert.Equal(new[] { "Game" }, SceneManager.Loaded);
        Assert.Null(GameObject.Find("OGSplash"));
        Assert.StartsWith("state: HomeScene, mode: RivalMode", Host.Execute("screen"));
    }

    [Fact]
    public void FirstFightShowsTheAlertOnceAndEscapeGoesOnToTheMatch()
    {
        Start();
        HomeScene home = UnityEngine.Object.FindObjectOfType<HomeScene>();
        // With a fresh save, the first fight moves the state to the alert instead of going
        // straight to the match.
        Run("call HomeScene.OnLetsFightBtnClick_CheckSurvey");
        Assert.Equal(GameMgr.SceneEnum.HomeScene_AlertShow, Game.curSceneState);
        Assert.True(home.GameAlertGroup.activeInHierarchy);

        // The three seconds of waiting let the move to the rival match complete after the alert
        // closes.
        Run("key escape", "wait 3");
        Assert.False(home.GameAlertGroup.activeInHierarchy);
        Assert.True(TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow);
        Assert.True(Shown<RivalModeScene>());
        Assert.False(Shown<HomeScene>());

        Start();
        Run("call HomeScene.OnLetsFightBtnClick_CheckSurvey");
        // The first-alert flag survives the relaunch, so the same call no longer stops at the
        // alert.
        Assert.NotEqual(GameMgr.SceneEnum.HomeScene_AlertShow, Game.curSceneState);
    }

    [Fact]
    public void SettingsOpenAndCloseAndMuteLastsAcrossARestart()
    {
        Start();
        Run("call Table_Settings.OnSettingBtnDown");
        Assert.True(Game.Settings.IsSettingShow);
        Assert.True(Game.Settings.SettingGroup.activeInHierarchy);
        Run("key escape");
        Assert.False(Game.Settings.SettingGroup.activeInHierarchy);
        // Here escape only closes the settings group; it does not request a quit.
        Assert.False(Application.QuitRequested);

        // One volume press turns off both SFX and BGM. The setting is saved as IsEnableSfx, and it
        // is still in force after the relaunch.
        Run("call Table_Settings.OnVolumeBtnDown");
        Assert.False(Game.Audios.isSfxEnabled());
        Start();
        Assert.False(Game.Audios.isBgmEnabled());
        Assert.False(Game.Audios.AudioSources[0].isPlaying);
        Assert.False(TechMgr.Datastore.GameDb.IsEnableSfx);

        // A second press switches sound back on, and the BGM source starts playing again.
        Run("call Table_Settings.OnVolumeBtnDown");
        Assert.True(Game.Audios.AudioSources[0].isPlaying);
        Assert.True(TechMgr.Datastore.GameDb.IsEnableSfx);
    }

    [Fact]
    public void BackKeyClosesWhatIsOpenQuitsFromTheBareHomeScreenAndPausesAMatch()
    {
        Start();
        // Escape closes one layer per press, in this order: credits, then how-to-play, then
        // settings. Only a press on the bare home screen asks to quit.
        Run("call Table_Settings.OnSettingBtnDown", "call Table_Settings.OnCreditBtnDown");
        Assert.Equal(GameMgr.SceneEnum.HomeScene_Credit, Game.curSceneState);
        Run("key escape");
        Assert.False(Game.Settings.CreditGroup.activeInHierarchy);
        Run("call Table_Settings.OnHowToPlayBtnDown", "key escape");
        Assert.False(Game.Settings.HowToPlayGroup.activeInHierarchy);
        Assert.Equal(GameMgr.SceneEnum.HomeScene, Game.curSceneState);
        Run("key escape");
        Assert.False(Game.Settings.IsSettingShow);
        Assert.False(Application.QuitRequested);
        Run("key escape");
        Assert.True(Application.QuitRequested);

        // In an endless mode the back key pauses through the settings button, and resumes.
        Run("call HomeScene.OnEyesightModeBtnDown", "wait 3.3");
        Assert.Equal(GameMgr.SceneEnum.EyesightModeScene, Game.curSceneState);
        EyesightModeScene eyesight = UnityEngine.Object.FindObjectOfType<EyesightModeScene>();
        // A half-second wait after each press lets the pause page open or close.
        Run("key escape", "wait 0.5");
        Assert.True(Game.Settings.IsSettingShow);
        Assert.True(eyesight.PausePage.MainObj.activeInHierarchy);
        Run("key escape", "wait 0.5");
        Assert.False(Game.Settings.IsSettingShow);
        Assert.False(eyesight.PausePage.MainObj.activeInHierarchy);

        // Shown again, the pause page pops its resume button in from nothing; then its home button
        // leaves the match.
        Run("call Table_Settings.OnSettingBtnDown", "wait 0.1");
        Assert.Equal(Vector3.zero, eyesight.PausePage.ResumeBtnImage.transform.localScale);
        // The home button leaves the match, returns the state to HomeScene and closes the
        // settings.
        Run("call PausePageBase.OnHomeBtnClick");
        Assert.True(Shown<HomeScene>());
        Assert.False(Shown<EyesightModeScene>());
        Assert.Equal(GameMgr.SceneEnum.HomeScene, Game.curSceneState);
        Assert.False(Game.Settings.IsSettingShow);
    }

    [Fact]
    public void EndlessListShowsItsIntroOnceChoosesAModeAndEscapeCloses()
    {
        Start();
        HomeScene home = UnityEngine.Object.FindObjectOfType<HomeScene>();
        EndlessController list = Game.EndlessModeListGroup.GetComponent<EndlessController>();
        // On the first visit the endless button opens the intro, and only its OK button opens the
        // list.
        Run("call HomeScene.OnEndlessModeBtnDown");
        Assert.True(home.EndlessModeIntroGroup.activeInHierarchy);
        Run("call HomeScene.OnEndlessIntroOkBtnDown");
        Assert.True(list.MainObj.activeInHierarchy);
        Assert.Equal(GameMgr.SceneEnum.EndlessListShow, Game.curSceneState);
        // Escape closes the list and returns the state to HomeScene.
        Run("key escape");
        Assert.False(list.MainObj.activeInHierarchy);
        Assert.Equal(GameMgr.SceneEnum.HomeScene, Game.curSceneState);

        // A second press skips the intro and opens the list directly.
        Run("call HomeScene.OnEndlessModeBtnDown");
        Assert.True(list.MainObj.activeInHierarchy);
        // The test uses the first list entry found under the list.
        EyesightModeListComponent entry = list.GetComponentInChildren<EyesightModeListComponent>();
        Run("call EyesightModeListComponent.OnModeChoose");
        Assert.True(entry.ModeIntroGroup.activeInHierarchy);
        // After one second the eyesight scene is showing, and the list has closed.
        Run("call EyesightModeListComponent.OnOKBtnDown", "wait 1");
        Assert.True(Shown<EyesightModeScene>());
        Assert.False(Shown<HomeScene>());
        Assert.False(list.MainObj.activeInHierarchy);
    }

    [Fact]
    public void HomeMusicFadesInTheBallBouncesAudiblyAndMuteSilencesBoth()
    {
        Start();
        Audios audios = Game.Audios;
        // Source 0 carries the BGM, and the home clip starts almost silent.
        Assert.Same(audios.HomeSceneBGM, audios.AudioSources[0].clip);
        Assert.True(audios.AudioSources[0].isPlaying);
        Assert.True(audios.BGMVolume() < 0.1f);
        Run("wait 3.2");
        // After 3.2 seconds the volume has reached 1, compared to two decimal places.
        Assert.Equal(1f, audios.BGMVolume(), 2);
        Run("wait 6");
        // Six seconds later the ping-pong clip is on one of the other sources, not on the BGM
        // source.
        Assert.Contains(audios.AudioSources.Skip(1), s => s.clip == audios.PingPongPlayer);

        // Back home from a match, the ball's shadow lies where it lay on the first visit.
        Image shadow = UnityEngine.Object.FindObjectOfType<HomeScene>().Home_BallShadowImage;
        float shadowY = shadow.rectTransform.localPosition.y;
        Run("call HomeScene.OnEyesightModeBtnDown", "wait 3.3", "call Table_Settings.OnSettingBtnDown", "call PausePageBase.OnHomeBtnClick", "wait 2");
        // The shadow's y position is the same before and after a trip into a match and back.
        Assert.Equal(shadowY, shadow.rectTransform.localPosition.y);

        Run("call Table_Settings.OnVolumeBtnDown");
        Assert.False(audios.AudioSources[0].isPlaying);
        Assert.DoesNotContain(audios.AudioSources, s => s.isPlaying);
        // While muted, playing a sound effect starts no source.
        audios.PlaySfx(audios.Lose);
        Assert.DoesNotContain(audios.AudioSources, s => s.isPlaying);
        audios.PauseAll();
        Run("wait 1");
        // Pausing and then resuming everything does not restart any source while muted.
        audios.ResumeAll(null);
        Assert.DoesNotContain(audios.AudioSources, s => s.isPlaying);
    }

    [Fact]
    public void AnOldSaveIsMigratedStepByStepAndItsFirstStartShowsTheNewRivals()
    {
        Start();
        GameDb db = TechMgr.Datastore.GameDb;
        // This builds a schema-1 save whose arrays are shorter than the current ones, then writes
        // it to disk.
        db.gameDbSchemaVersion = 1;
        db.RivalMode_GifShare = new[] { true, false, true, false, true };
        db.OutterStageRetryCount = Enumerable.Range(1, 25).ToArray();
        db.StageRetryCount = Enumerable.Range(1, 250).ToArray();
        db.ReviveCount = Enumerable.Range(1, 10).ToArray();
        db.totalEnemyNum = 10;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();

        Start();
        db = TechMgr.Datastore.GameDb;
        // On the next launch the save is migrated to schema 5. Each array keeps its old values and
        // is padded with defaults: 5 flags become 10, 25 retry counts become 250, 250 become 300,
        // and 10 revive counts become 250.
        Assert.Equal(5, db.gameDbSchemaVersion);
        Assert.Equal(new[] { true, false, true, false, true, false, false, false, false, false }, db.RivalMode_GifShare);
        Assert.Equal(Enumerable.Range(1, 25).Concat(new int[225]), db.OutterStageRetryCount);
        Assert.Equal(Enumerable.Range(1, 250).Concat(new int[50]), db.StageRetryCount);
        Assert.Equal(Enumerable.Range(1, 10).Concat(new int[240]), db.ReviveCount);
        // The enemy total is raised from 10 to 50, and the pivot is 5.
        Assert.Equal(50, db.totalEnemyNum);
        Assert.Equal(5f, db.BiasPercentagePivot);
        Assert.False(db.FirstTimeOpenApp);
        Assert.True(UnityEngine.Object.FindObjectOfType<HomeScene>().NewRivalsGroup.activeInHierarchy);
    }

    [Fact]
    public void DebugPanelResetStartsTheGameAgainOnAFreshSave()
    {
        Start();
        // Setting the first-alert flag gives the reset something visible to clear.
        Run("call HomeScene.OnLetsFightBtnClick_CheckSurvey", "key escape", "wait 3");
        Assert.True(TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow);

        // Both clicks must return empty text. The first opens the debug panel, and the second
        // resets the data and reloads the game.
        Assert.Equal("", Host.Execute("click BackdoorKnob") + Host.Execute("click Reset all Data & Reload"));
        Assert.False(TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow);
        Assert.True(Shown<HomeScene>());
        Assert.Equal(GameMgr.SceneEnum.HomeScene, Game.curSceneState);
    }

    [Fact]
    public void EndlessModeUnlocksOnTheHomeScreenOnlyFromTheRemoteStageWithTheTutorialPassed()
    {
        Start();
        HomeScene home = UnityEngine.Object.FindObjectOfType<HomeScene>();
        // While locked, both button shadows have zero scale, and neither button image receives
        // raycasts.
        Assert.Equal(Vector3.zero, home.EndlessModeBtnShadowImage.transform.localScale);
        Assert.Equal(Vector3.zero, home.RentelorTournamentBtnShadowImage.transform.localScale);
        Assert.False(home.EndlessModeBtnImage.raycastTarget || home.RentelorTournamentBtnImage.raycastTarget);
        Assert.False(TechMgr.Datastore.GameDb.isEndlessModeShow);
        TechMgr.Datastore.GameDb.isTutorialPass = true;
        // The stage order is set to one below the remote threshold. If the threshold were 10,
        // stage 9 would stay locked after the relaunch, and only stage 10 would unlock.
        TechMgr.Datastore.GameDb.OutterStageOrder = TechMgr.Remote.Config.EndlessModeShowFromStage - 1;
        Run("pause");

        Start();
        Assert.False(TechMgr.Datastore.GameDb.isEndlessModeShow);
        // Raising the order by one reaches the threshold, and the launch after this unlocks
        // endless mode.
        TechMgr.Datastore.GameDb.OutterStageOrder++;
        Run("pause");

        Start();
        // HomeScene is looked up again, so the check reads the object built by the latest launch.
        home = UnityEngine.Object.FindObjectOfType<HomeScene>();
        Assert.True(TechMgr.Datastore.GameDb.isEndlessModeShow);
        Assert.Equal(new Vector3(-205, -726.8f, 0), home.EndlessModeBtnShadowImage.rectTransform.localPosition);
    }
}
