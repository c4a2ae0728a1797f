/*
 * Plays the endless modes end to end through the host's built scene. Each test boots a launch
 * against its own save folder, drives it with typed host commands and engine frames, and asserts
 * on scene objects, the datastore and the captured console. Start must run first in a test; a
 * later Start is a fresh launch that reads what the earlier one saved. Dispose restores the
 * console, resets the engine and deletes the folder. Choose enters a mode from home, Return and
 * Miss step a rally through the core's sequence states, and the ad SDK answers on a later frame,
 * so checks on what an ad caused come after a wait.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The endless modes (jobs 6-10) played through the host's scene and its typed commands.
public class EndlessTests : IDisposable
{
    /// <summary>
    /// A new folder for each test instance, so tests do not share saves; Start points the game at
    /// it through PERSISTENT_DATA_PATH.
    /// </summary>
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "endless-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The real console, kept so Dispose can undo the redirect that Start makes.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    /// <summary>
    /// Collects console output from after the first boot; tests search it for the Yodo1 log lines,
    /// for example to count reward video shows.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit calls this after each test, failing or not, so the next test starts with the console
    /// back, the engine reset and no leftover save folder.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(console);
        EngineHost.Reset();
        Directory.Delete(dataPath, true);
    }

    private static GameMgr Game => Singleton<GameMgr>.Instance;
    private static GameDb Db => TechMgr.Datastore.GameDb;

    // A launch with this test's save folder; a second call is the next launch.
    private void Start()
    {
        // Set before Boot so the game keeps its saves under this test's folder; a second Start
        // reuses the same path, which is how saved best scores are checked across launches.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        EngineHost.Reset();
        // A fixed seed, so random choices made by the game repeat from run to run.
        UnityEngine.Random.InitState(7);
        Host.BuildScene();
        Assert.True(Host.Boot());
        // Redirected only after Boot, so the first launch's boot output is not in log; a second
        // Start's boot output is, since the console already writes to log then.
        Console.SetOut(log);
    }

    /// <summary>
    /// Executes the commands in the order given and joins their outputs; most callers ignore the
    /// result and look at the game's state instead.
    /// </summary>
    private static string Run(params string[] commands) => string.Concat(commands.Select(Host.Execute));

    private static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Tests the view object's own active flag, regardless of its parents.
    /// </summary>
    private static bool Shown(BaseScene scene) => scene.m_view.activeSelf;

    /// <summary>
    /// Steps one engine frame at a time, adding FrameTime to t, until done holds or the engine time
    /// reaches seconds, then returns done's final value rather than asserting.
    /// </summary>
    private static bool Until(Func<bool> done, float seconds = 15f)
    {
        for (float t = 0f; t < seconds && !done(); t += EngineHost.FrameTime)
        {
            EngineHost.Frame();
        }
        return done();
    }

    /// <summary>
    /// Counts non-overlapping occurrences: "a x b x".Split("x") gives three pieces, so 2.
    /// </summary>
    private static int Count(string text, string part) => text.Split(part).Length - 1;

    // Opens the endless list from home (its intro on the first opening) and chooses an entry: the
    // entry's intro alert on the first choice, then its OK button enters the mode.
    private static void Choose(string entry)
    {
        Run("call HomeScene.OnEndlessModeBtnDown");
        // The endless intro is pressed through only when its group is active, so Choose also works
        // on later openings of the list.
        if (Live<HomeScene>().EndlessModeIntroGroup.activeInHierarchy)
        {
            Run("call HomeScene.OnEndlessIntroOkBtnDown");
        }
        Assert.Equal(GameMgr.SceneEnum.EndlessListShow, Game.curSceneState);
        Run("call " + entry + ".OnModeChoose");
        // Resolves the entry's type from its name in GameMgr's assembly and requires that entry's
        // intro alert to be open before its OK is pressed.
        Assert.True(((ModeListComponentBase)Object.FindObjectOfType(typeof(GameMgr).Assembly.GetType(entry))).ModeIntroGroup.activeInHierarchy);
        Run("call " + entry + ".OnOKBtnDown");
    }

    // Waits for the hit window of the coming ball and presses the panel that takes the player to
    // the ball's spot (the left panel goes to A1, the right one to A2/A3; inverted in Invert mode).
    private static void Return(Core core, bool inverted = false)
    {
        // All three must hold before the press: the ball coming to the player, the hit window open
        // and no swing cooldown.
        Assert.True(Until(() => core.SequenceState == Core.SequenceStates.From && core.IsAbleToHitBack && !core.IsInSwingColddown));
        // Compares with inverted: spot A1 gives the left panel, or the right one when inverted; A2
        // or A3 give the opposite.
        bool left = (core.ManAHitPos == "A1") != inverted;
        Run("call PlayerControlBase." + (left ? "OnLeftPanelDown" : "OnRightPanelDown"));
        // A return moves the core out of From within 0.2 s of engine time, and the new state must
        // be To; Lose here would mean the press did not return the ball.
        Assert.True(Until(() => core.SequenceState != Core.SequenceStates.From, 0.2f));
        Assert.Equal(Core.SequenceStates.To, core.SequenceState);
    }

    private static void Miss(Core core)
    {
        // No press is made, so the rally ends by itself; waits up to 15 s for the Lose state.
        Assert.True(Until(() => core.SequenceState == Core.SequenceStates.Lose));
    }

    [Fact]
    public void EyesightLevelsShrinkTheTableAReviveKeepsTheScoreAndTheBestScoreIsKept()
    {
        Start();
        Choose("EyesightModeListComponent");
        EyesightModeScene scene = Live<EyesightModeScene>();
        Assert.True(Shown(scene));
        Assert.True(Db.isEndlessEndterAnyMode);
        Core core = scene.BTCore;
        // Each pass returns one ball, until the score reaches 3.
        while (scene.PlayerScore < 3)
        {
            Return(core);
        }
        // Two shrinks of 0.85 by score 3: 0.85 × 0.85 = 0.7225, compared to 3 decimals.
        Assert.Equal(0.85f * 0.85f, core.transform.localScale.x, 3);

        Miss(core);
        // The revive popup shows after the loss; OK plays a reward video, and 3.5 s leave room for
        // the delayed ad events and the return to play.
        Run("wait 1");
        Assert.True(scene.EndlessResurrectionPopup.ModeIntroGroup.activeInHierarchy);
        Run("call EndlessResurrectionPopup.OnOKBtnDown", "wait 3.5");
        Assert.Contains("[Yodo1 stand-in] reward video shown, watched to the end", log.ToString());
        Assert.Equal(1, Db.NumOfTodayVideoWatch);
        Assert.Equal(GameMgr.SceneEnum.EyesightModeScene, Game.curSceneState);
        Assert.Equal(3, scene.PlayerScore);
        Assert.False(scene.ResultPage.MainObj.activeInHierarchy);

        // The second loss of this run offers no revive: 4 s later the game is in the retry state
        // with the result page filled.
        Return(core);
        Miss(core);
        Run("wait 4");
        Assert.Equal(GameMgr.SceneEnum.EyesightModeScene_Retry, Game.curSceneState);
        Assert.Equal("3", scene.ResultPage.ScoreText.text);
        Assert.Equal("C", scene.ResultPage.ScoreClassText.text);
        Assert.Equal(3f, Db.EyesightData.BestScore);
        // One interstitial request a loss, however many grade lookups the best score takes.
        Assert.Equal(2, Game.yodo1AdNumOfAttempt);

        // Escape on the result page starts a new run, with the table back at full scale.
        Run("key escape", "wait 4.5");
        Assert.Equal(GameMgr.SceneEnum.EyesightModeScene, Game.curSceneState);
        Assert.Equal(1, scene.PlayerScore);
        Assert.Equal(1f, core.transform.localScale.x);
        Run("call Table_Settings.OnSettingBtnDown", "wait 1");
        Assert.True(scene.PausePage.MainObj.activeInHierarchy);
        Run("key escape", "wait 1");
        Assert.False(scene.PausePage.MainObj.activeInHierarchy);
        Miss(core);
        // Cancel on the revive popup goes to the results: score 1 gets D, while the best score 3
        // and its grade C stay as saved.
        Run("wait 1", "call EndlessResurrectionPopup.OnCancleBtnDown", "wait 4");
        Assert.Equal("1", scene.ResultPage.ScoreText.text);
        Assert.Equal("你是最棒的 3", scene.ResultPage.BestScoreText.text);
        Assert.Equal("D", scene.ResultPage.ScoreClassText.text);
        Assert.Equal(3f, Db.EyesightData.BestScore);
        Assert.Equal("C", Db.EyesightData.ScoreClass);

        Run("call ResultPageBase.OnHomeBtnClick");
        Assert.True(Shown(Live<HomeScene>()));
        // A second launch from the same folder; the list entry shows the best score and grade read
        // back from the save.
        Start();
        Run("call HomeScene.OnEndlessModeBtnDown");
        EyesightModeListComponent entry = Live<EyesightModeListComponent>();
        Assert.Equal("3", entry.ScoreText.text);
        Assert.Equal("C", entry.ClassText.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ConcentrateScoresTheTimeSurvivedAndPausesWithTheSettingsButton()
    {
        Start();
        // Concentration is entered by its own button after the endless intro, not through Choose.
        Run("call HomeScene.OnEndlessModeBtnDown", "call HomeScene.OnEndlessIntroOkBtnDown",
            "call HomeScene.OnConcentrationModeBtnDown", "wait 1.1");
        ConcentrateModeScene scene = Live<ConcentrateModeScene>();
        Assert.True(Shown(scene));
        Core core = scene.BTCore;
        for (int i = 0; i < 4; i++)
        {
            Return(core);
        }

        Run("call Table_Settings.OnSettingBtnDown", "wait 1");
        Assert.True(scene.PausePage.MainObj.activeInHierarchy);
        // While paused, neither the survival time nor the ball moves: the time is unchanged after
        // 2 s (to 2 decimals) and the core stays in To.
        float paused = scene.ConcentrateTime;
        Run("wait 2");
        Assert.Equal(paused, scene.ConcentrateTime, 2);
        Assert.Equal(Core.SequenceStates.To, core.SequenceState);
        Run("call PausePageBase.OnResumeBtnClick", "wait 1");
        Assert.False(scene.PausePage.MainObj.activeInHierarchy);
        Assert.False(Live<Table_Settings>().IsSettingShow);

        Miss(core);
        float time = scene.ConcentrateTime;
        Assert.True(time > 2f);
        Run("wait 1", "call EndlessResurrectionPopup.OnCancleBtnDown", "wait 4");
        Assert.Equal(GameMgr.SceneEnum.ConcentrateModeScene_Retry, Game.curSceneState);
        // The score shows one decimal with an apostrophe, e.g. 5.43 s gives "5.4", then "5'4"; the
        // best score keeps the unrounded time.
        Assert.Equal(string.Format("{0:F1}", time).Replace('.', '\''), scene.ResultPage.ScoreText.text);
        Assert.Equal(time, Db.ConcentrateData.BestScore);
        Assert.Equal(time < 3f ? "D" : "C", scene.ResultPage.ScoreClassText.text);
        Assert.Equal(1, Game.yodo1AdNumOfAttempt);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void InvertSwapsTheButtonsAndFlipsTheScorePad()
    {
        Start();
        Choose("InvertModeListComponent");
        InvertModeScene scene = Live<InvertModeScene>();
        Run("wait 3.5");
        // In Invert the left hit button sits to the right of the right one.
        Assert.True(scene.PlayerControl.HitLeftBtnImage.transform.localPosition.x > scene.PlayerControl.HitRightBtnImage.transform.localPosition.x);
        Run("call Table_Settings.OnSettingBtnDown", "wait 1");
        Assert.True(scene.PausePage.MainObj.activeInHierarchy);
        Run("call PausePageBase.OnResumeBtnClick", "wait 1");
        Assert.False(scene.PausePage.MainObj.activeInHierarchy);
        Core core = scene.BTCore;
        for (int i = 0; i < 11; i++)
        {
            Return(core, inverted: true);
        }
        Run("wait 0.5");
        // 11 is split over two pads: the ones pad and the tens pad each show 1.
        Assert.Equal(11, scene.PlayerScore);
        Assert.Equal("1", scene.ScorePad_one.PlayerScoreTotalText.text);
        Assert.Equal("1", scene.ScorePad_ten.PlayerScoreTotalText.text);

        Miss(core);
        // The revive keeps the 11 points; one more return makes 12, which the result page grades
        // B.
        Run("wait 1", "call EndlessResurrectionPopup.OnOKBtnDown", "wait 3.5");
        Assert.Equal(11, scene.PlayerScore);
        Return(core, inverted: true);
        Miss(core);
        Run("wait 4");
        Assert.Equal(GameMgr.SceneEnum.InvertModeScene_Retry, Game.curSceneState);
        Assert.Equal("12", scene.ResultPage.ScoreText.text);
        Assert.Equal("B", scene.ResultPage.ScoreClassText.text);
        Assert.Equal(12f, Db.InvertData.BestScore);
        Assert.Equal(2, Game.yodo1AdNumOfAttempt);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ImpossibleTestWinsALevelThenLosesToTheResultPage()
    {
        Start();
        Choose("TestModeListComponent");
        TestModeScene scene = Live<TestModeScene>();
        Assert.True(Shown(scene));
        while (scene.PlayerScore < 1)
        {
            Return(scene.BTCore);
        }
        Run("wait 1.5");
        // After the first point the table is turned 30° about z, compared to 1 decimal.
        Assert.Equal(30f, scene.BTCore.transform.eulerAngles.z, 1);

        Miss(scene.BTCore);
        Run("wait 4");
        Assert.Equal("1", scene.ResultPage.ScoreText.text);
        Assert.Equal("C", scene.ResultPage.ScoreClassText.text);
        // Retry starts the stage over at score 0.
        Run("call ResultPageBase.OnRetryBtnClick", "wait 2");
        Assert.Equal(GameMgr.SceneEnum.TestModeScene, Game.curSceneState);
        Assert.Equal(0, scene.PlayerScore);
        Return(scene.BTCore);

        // A loss past four points counts in the stage's last retry slot.
        scene.PlayerScore = 7;
        Miss(scene.BTCore);
        Run("wait 4");
        Assert.Equal("7", scene.ResultPage.ScoreText.text);
        // The loss at 1 point and the loss at 7 points leave one count each, in slots 1 and 4.
        Assert.Equal(new[] { 0, 1, 0, 0, 1, 0, 0, 0 }, Db.StageRetryCount.Take(8));
        Assert.Equal(2, Game.yodo1AdNumOfAttempt);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DemoPlaysLosesToItsResultPageAndGoesHome()
    {
        Start();
        Choose("DemoModeListComponent");
        DemoMode scene = Live<DemoMode>();
        Assert.True(Shown(scene));
        Return(scene.BTCore);
        Return(scene.BTCore);
        Miss(scene.BTCore);
        Run("wait 2");
        Assert.True(scene.ResultPage.MainObj.activeInHierarchy);
        Assert.Equal("BITCH", scene.ResultPage.ScoreClassText.text);
        // The demo's result page allows going back.
        Assert.True(Game.canBack);
        Run("call ResultPageBase.OnRetryBtnClick", "wait 1");
        Assert.False(scene.ResultPage.MainObj.activeInHierarchy);
        Return(scene.BTCore);
        Miss(scene.BTCore);
        Run("wait 2");
        Run("call ResultPageBase.OnHomeBtnClick");
        Assert.True(Shown(Live<HomeScene>()));
        // Going home shows the home scene and hides the demo's view.
        Assert.False(Shown(scene));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void GradeBandsIncludeTheirLowerBoundAndScoresOutsideEveryBandGetS()
    {
        Start();
        // The mode scenes are found right after boot, without entering any mode, so the grades
        // come straight from each scene's own table.
        Func<float, string> eyesight = x => Live<EyesightModeScene>().GetScoreClass(x).className;
        Func<float, string> concentrate = x => Live<ConcentrateModeScene>().GetScoreClass(x).className;
        Func<float, string> invert = x => Live<InvertModeScene>().GetScoreClass(x).className;
        Func<float, string> test = x => Live<TestModeScene>().GetScoreClass(x).className;
        // 3 gives C, 5 gives B and 13 gives S, so each band includes its lower bound; 0.5 below
        // every band, like -1 and 100 in the other modes, also gets S.
        Assert.Equal(new[] { "D", "C", "B", "A", "S", "S" }, new[] { 1f, 3f, 5f, 12.9f, 13f, 0.5f }.Select(eyesight));
        Assert.Equal(new[] { "D", "C", "B", "A", "S" }, new[] { 0f, 7.99f, 8f, 27.9f, 28f }.Select(concentrate));
        Assert.Equal(new[] { "D", "C", "B", "A", "S", "S" }, new[] { 4.9f, 5f, 12f, 13f, 20f, -1f }.Select(invert));
        Assert.Equal(new[] { "D", "C", "B", "A", "S", "S" }, new[] { 0f, 1f, 3f, 5f, 7f, 100f }.Select(test));
    }

    [Fact]
    public void BestScoreIsReplacedOnlyByAHigherScoreWithItsGrade()
    {
        Start();
        // A saved best of 12 with a marker grade and a badge colour, so the test can see whether a
        // later loss replaces them.
        Db.InvertData.HasPlay = true;
        Db.InvertData.BestScore = 12f;
        Db.InvertData.ScoreClass = "kept";
        Db.InvertData.BadgeColor = "ffa750FF";
        Choose("InvertModeListComponent");
        InvertModeScene scene = Live<InvertModeScene>();
        foreach (int score in new[] { 12, 13 })
        {
            // After waiting for the hit window, the score is set directly, so the loss that
            // follows records that score.
            Assert.True(Until(() => scene.BTCore.SequenceState == Core.SequenceStates.From && scene.BTCore.IsAbleToHitBack));
            scene.PlayerScore = score;
            Miss(scene.BTCore);
            Run("wait 1", "call EndlessResurrectionPopup.OnCancleBtnDown", "wait 4");
            Assert.Equal(score + "", scene.ResultPage.ScoreText.text);
            Assert.Equal((float)score, Db.InvertData.BestScore);
            // A tie at 12 leaves the grade "kept"; 13 replaces it with A.
            Assert.Equal(score == 12 ? "kept" : "A", Db.InvertData.ScoreClass);
            Run("key escape", "wait 1");
        }
        // The badge colour changed along with the grade that 13 brought.
        Assert.Equal("ff9376FF", Db.InvertData.BadgeColor);
        Start();
        Assert.Equal(13f, Db.InvertData.BestScore);
    }

    [Fact]
    public void AWatchedVideoCountsOnceAndOnceTheDailyQuotaIsUsedTheReviveGoesToTheResultPage()
    {
        Start();
        Run("call HomeScene.OnEndlessModeBtnDown", "call HomeScene.OnEndlessIntroOkBtnDown",
            "call HomeScene.OnConcentrationModeBtnDown", "wait 1.1");
        ConcentrateModeScene scene = Live<ConcentrateModeScene>();
        // One video short of the daily limit and dated today, so the next watch uses up the quota.
        Db.NumOfTodayVideoWatch = TechMgr.Remote.Config.AdVideoWatchLimitPerDay - 1;
        // Today as year × 372 + month × 31 + day; month × 31 + day runs from 32 to 403, less than
        // 372 apart, so no two days share a number.
        Db.RunOutOfVideoQuotaDate = DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day;
        Miss(scene.BTCore);
        Run("wait 1", "call EndlessResurrectionPopup.OnOKBtnDown", "wait 6");
        Assert.Equal(TechMgr.Remote.Config.AdVideoWatchLimitPerDay, Db.NumOfTodayVideoWatch);
        Assert.True(Db.RunOutOfVideoQuota);
        Assert.Equal(GameMgr.SceneEnum.ConcentrateModeScene, Game.curSceneState);

        // The second loss of the run offers no revive; the retried run offers one, but no video is left.
        Miss(scene.BTCore);
        Run("wait 3");
        Assert.Equal(GameMgr.SceneEnum.ConcentrateModeScene_Retry, Game.curSceneState);
        Run("key escape", "wait 1");
        Miss(scene.BTCore);
        // The retried run shows the popup again, but with no quota left OK plays no video and
        // leads to the result page.
        Run("wait 1", "call EndlessResurrectionPopup.OnOKBtnDown", "wait 3");
        Assert.Equal(GameMgr.SceneEnum.ConcentrateModeScene_Retry, Game.curSceneState);
        Assert.True(scene.ResultPage.MainObj.activeInHierarchy);
        // Across both OK presses the log holds a single reward video show.
        Assert.Equal(1, Count(log.ToString(), "reward video shown"));
        Assert.Equal(TechMgr.Remote.Config.AdVideoWatchLimitPerDay, Db.NumOfTodayVideoWatch);
    }

    [Fact]
    public void InterstitialsShowOnTheFifthCallThenEverySecondAndInEndlessModeByTheRemoteRules()
    {
        Start();
        // Counting from zero, the nine calls show an interstitial at the 5th, 7th and 9th.
        Game.yodo1AdNumOfAttempt = 0;
        string shown = "[Yodo1 stand-in] interstitial ad shown";
        var counts = Enumerable.Range(1, 9).Select(i => { Game.ShowAdInterstitial(); return Count(log.ToString(), shown); }).ToArray();
        Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 2, 2, 3 }, counts);

        // The endless rules "1,90,3,45": more than 1 attempt after 90 s, or more than 3 after 45 s.
        Assert.Equal("1,90,3,45", TechMgr.Remote.Config.AdInterstitialShowLogic_EndlessMode);
        TechMgr.Remote.Config.OGCrossSellInterstitialShowProbability = 0;
        // 50 s of engine time: past 45 s but short of 90, so only the "more than 3 attempts" rule
        // can apply.
        Run("wait 50");
        Game.numOfAttempt_endless = 3;
        // 3 attempts is not more than 3, so nothing is shown and the count stays at 3.
        Game.ShowInterStitialWithCondition_Endless();
        Assert.Equal(3, Count(log.ToString(), shown));
        Game.numOfAttempt_endless = 4;
        // 4 attempts after 50 s: one is shown and the attempt count is reset to 0.
        Game.ShowInterStitialWithCondition_Endless();
        Assert.Equal(4, Count(log.ToString(), shown));
        Assert.Equal(0, Game.numOfAttempt_endless);
        Game.numOfAttempt_endless = 4;
        // Straight after that show, another 4 attempts bring no interstitial: the count of shows
        // stays at 4.
        Game.ShowInterStitialWithCondition_Endless();
        Assert.Equal(4, Count(log.ToString(), shown));
    }
}
