using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Rival mode and the tournament through the scene the host builds, played as a player plays:
/// taps on the hit panels at the ball's moment, the back key, the popups' buttons.
/// </summary>
public class RivalTests : IDisposable
{
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "rival-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }

    private static GameDb Db
    {
        get { return TechMgr.Datastore.GameDb; }
    }

    private static GameMgr Mgr
    {
        get { return Singleton<GameMgr>.Instance; }
    }

    // A launch on this test's save folder; a second call is the next launch.
    private void Boot()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        EngineHost.Reset();
        Host.BuildScene();
        Assert.True(Host.Boot());
    }

    private static void Run(string command)
    {
        Assert.Equal("", Host.Execute(command));
    }

    // Runs frames until the condition holds (at most the given simulated seconds).
    private static void WaitFor(Func<bool> condition, float seconds = 30f)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(condition(), string.Join("\n", EngineHost.Errors));
    }

    // "Let's fight" past the first-time alert and the rule alert, up to the rival's serve.
    private static RivalModeScene EnterRivalMode()
    {
        Run("call HomeScene.OnLetsFightBtnClick_CheckSurvey");
        if (Mgr.curSceneState == GameMgr.SceneEnum.HomeScene_AlertShow)
        {
            Run("key escape");
        }
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_RuleShow);
        Run("key escape");
        Assert.Equal(GameMgr.SceneEnum.RivalModeScene, Mgr.curSceneState);
        return UnityEngine.Object.FindObjectOfType<RivalModeScene>();
    }

    // One rally: with hit, each ball is returned by tapping its side inside the hit window until
    // the rival misses; without, the ball goes past. Returns whether the rival missed.
    private static bool PlayRally(RivalModeScene scene, bool hit)
    {
        Core core = scene.BTCore;
        WaitFor(() =>
        {
            if (hit && core.SequenceState == Core.SequenceStates.From && core.IsAbleToHitBack && !core.IsInSwingColddown)
            {
                Run("call PlayerControlBase." + (core.ManAHitPos == "A1" ? "OnLeftPanelDown" : "OnRightPanelDown"));
            }
            return core.SequenceState == Core.SequenceStates.ManBLose || core.SequenceState == Core.SequenceStates.Lose;
        }, 120f);
        return core.SequenceState == Core.SequenceStates.ManBLose;
    }

    [Fact]
    public void RivalMatchWonMovesToTheNextRivalAndALostOneShowsTheLadderAndRetry()
    {
        Boot();
        RivalModeScene scene = EnterRivalMode();
        Assert.True(PlayRally(scene, true));
        // The first win also offers the GIF share; the back key closes it and the ladder moves on.
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_GIFShareShow);
        Run("key escape");
        WaitFor(() => Db.OutterStageOrder == 1);
        WaitFor(() => Mgr.canBack && Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene);

        // Lost: the revive offer, "No thanks" by the back key, then the ladder with Retry.
        Assert.False(PlayRally(scene, false));
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_ReviveShow);
        Run("key escape");
        WaitFor(() => Mgr.canBack && Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_Retry);
        Assert.True(scene.TestBridge.BridgeRetryBtn.gameObject.activeInHierarchy);
        Assert.Equal(1, Db.OutterStageRetryCount[1]);
        Run("key escape");
        Assert.Equal(GameMgr.SceneEnum.RivalModeScene, Mgr.curSceneState);
        Assert.Equal(1, Db.OutterStageOrder);

        // The settings button pauses on the ladder's pause screen, the back key resumes and the
        // rival serves again; Home leaves the match.
        WaitFor(() => Mgr.canBack);
        Run("call Table_Settings.OnSettingBtnDown");
        WaitFor(() => scene.TestBridge.ResumeBtnImage.gameObject.activeInHierarchy);
        Run("key escape");
        Assert.False(Mgr.Settings.IsSettingShow);
        WaitFor(() => scene.BTCore.IsAbleToHitBack);
        Run("call Table_Settings.OnSettingBtnDown");
        Run("call Table_Settings.OnHomeBtnDown");
        Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);
        Assert.False(scene.m_view.activeSelf);
        Assert.False(scene.TestBridge.BridgeGroup.activeSelf);
        Assert.Empty(EngineHost.Errors);

        // The next start finds the rival reached.
        Boot();
        Assert.Equal(1, Db.OutterStageOrder);
    }

    [Fact]
    public void TournamentShowsItsInfoOnTheFirstVisitThenPlaysALadderMatch()
    {
        Boot();
        Run("call HomeScene.OnTournamentModeBtnUp");
        TournamentInfo info = UnityEngine.Object.FindObjectOfType<TournamentInfo>();
        Assert.NotNull(info);
        Run("call TournamentInfo.OnCloseBtnClick");
        Assert.True(Db.isTournamentModeEnter);
        Assert.Equal(GameMgr.GameMode.OGTournamentMode, Mgr.curGameMode);

        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_RuleShow);
        Run("key escape");
        RivalModeScene scene = UnityEngine.Object.FindObjectOfType<RivalModeScene>();
        Assert.True(PlayRally(scene, true));
        WaitFor(() => Db.OGTournamentStageOrder == 1);
        Assert.Equal(0, Db.OutterStageOrder);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RateUsTutorialIsShownOnceAfterTheFifthRival()
    {
        Boot();
        Db.HomeScene_FirstTimeAlertShow = true;
        Db.OutterStageOrder = 5;
        RivalModeScene scene = EnterRivalMode();
        Assert.True(PlayRally(scene, true));
        WaitFor(() => scene.RateUsTutorial.Canvas.activeInHierarchy);
        Assert.True(Db.isLevel5RatusShow);
        Assert.Equal(5, Db.OutterStageOrder);
        // The tutorial ends by opening the store; the ladder then moves on.
        WaitFor(() => Db.OutterStageOrder == 6);
        Assert.False(scene.RateUsTutorial.Canvas.activeInHierarchy);
    }

    [Fact]
    public void GifShareOfferPlaysTheGifUntilCancelled()
    {
        Boot();
        Db.HomeScene_FirstTimeAlertShow = true;
        Db.OutterStageOrder = 2;
        RivalModeScene scene = EnterRivalMode();
        Assert.True(PlayRally(scene, true));
        WaitFor(() => scene.ShareGIF.IsShowing);
        Assert.Equal(GameMgr.SceneEnum.RivalModeScene_GIFShareShow, Mgr.curSceneState);
        Assert.True(Db.RivalMode_GifShare[2]);
        GIFComponent gif = scene.ShareGIF.GIFComponent;
        Sprite first = gif.ShareImage.sprite;
        Run("wait 0.25");
        Assert.NotSame(first, gif.ShareImage.sprite);
        Assert.Contains(gif.ShareImage.sprite, gif.GIFSpriteSequence);

        Run("call ShareGIF.OnCancelBtnClick");
        Sprite stopped = gif.ShareImage.sprite;
        Run("wait 0.3");
        Assert.Same(stopped, gif.ShareImage.sprite);
        WaitFor(() => Db.OutterStageOrder == 3);
    }

    [Fact]
    public void LastRivalCompletesTheLadderAndGoesHome()
    {
        Boot();
        Db.HomeScene_FirstTimeAlertShow = true;
        Db.OutterStageOrder = Db.totalEnemyNum - 1;
        RivalModeScene scene = EnterRivalMode();
        Assert.True(PlayRally(scene, true));
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.HomeScene);
        Assert.True(Db.IsRivalModeComplete);
        Assert.Equal(Db.totalEnemyNum - 1, Db.OutterStageOrder);
        Assert.False(scene.m_view.activeSelf);
        // The home screen's way back from the ending unlocks the tournament button.
        HomeScene home = UnityEngine.Object.FindObjectOfType<HomeScene>();
        WaitFor(() => home.RentelorTournamentBtnImage.raycastTarget);
        Assert.False(Mgr.IsFirstTimeBackHomeFromRivalEnding);
    }

    [Fact]
    public void ReviveIsOfferedOncePerAttemptAndLossesCountTowardTheInterstitialRule()
    {
        Boot();
        Db.HomeScene_FirstTimeAlertShow = true;
        // From stage 3 the remote rule "1,60,3,30" applies: more than one attempt and 60 s since
        // the last full-screen ad.
        Db.OutterStageOrder = 3;
        Run("wait 60");
        RivalModeScene scene = EnterRivalMode();

        Assert.False(PlayRally(scene, false));
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_ReviveShow);
        Run("call Revive.OnReviveBtnClick");
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene);
        Assert.Equal(1, Db.ReviveCount[3]);
        Assert.Equal(0, Mgr.numOfAttempt);

        // Revived once: the next miss of this attempt goes straight to the ladder.
        Assert.False(PlayRally(scene, false));
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_Retry);
        Assert.Equal(1, Mgr.numOfAttempt);
        Assert.Equal(1, Db.StageRetryCount[3]);

        // Retry is a new attempt: the revive is offered again; its "No thanks" is the second
        // attempt, which meets the rule, so a full-screen ad is shown and the count starts over.
        int fullScreenAds = Db.NumOfInterstitialShow + Db.NumOfCrossSellShow;
        Run("key escape");
        Assert.False(PlayRally(scene, false));
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_ReviveShow);
        Run("call Revive.OnNoThanksClick");
        Assert.Equal(0, Mgr.numOfAttempt);
        Assert.Equal(fullScreenAds + 1, Db.NumOfInterstitialShow + Db.NumOfCrossSellShow);
        Assert.Equal(2, Db.OutterStageRetryCount[3]);
    }

    [Fact]
    public void TutorialLossesAreItsOwnAndSkippingThroughBothAlertsPassesIt()
    {
        Boot();
        Db.HomeScene_FirstTimeAlertShow = true;
        RivalModeScene scene = EnterRivalMode();
        WaitFor(() => scene.RivalModeTutorial.IsShowing);

        // A loss in the tutorial counts as the tutorial's.
        Assert.False(PlayRally(scene, false));
        WaitFor(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_ReviveShow);
        Run("key escape");
        WaitFor(() => Mgr.canBack && Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_Retry);
        Assert.Equal(1, Db.Tutorial_RetryCount);
        Assert.Equal(0, Db.StageRetryCount[0]);
        Run("key escape");
        WaitFor(() => scene.RivalModeTutorial.IsShowing && Mgr.canBack);

        // Alert 1's "No" (the back key) keeps the tutorial.
        Run("call RivalModeTutorial.OnSkipBtnClick");
        Assert.Equal(GameMgr.SceneEnum.Tutorial_SkipAlert1, Mgr.curSceneState);
        Run("key escape");
        Assert.Equal(GameMgr.SceneEnum.RivalModeScene, Mgr.curSceneState);
        Assert.False(Db.isTutorialPass);
        Assert.True(scene.RivalModeTutorial.IsShowing);

        // "Yes", then alert 2's "OK" (the back key) passes it; the match goes on.
        WaitFor(() => Mgr.canBack);
        Run("call RivalModeTutorial.OnSkipBtnClick");
        Run("call RivalModeTutorial.Tutorial_OnSkipAlert1_YesBtnClick");
        Assert.Equal(GameMgr.SceneEnum.Tutorial_SkipAlert2, Mgr.curSceneState);
        Run("key escape");
        Assert.True(Db.isTutorialPass);
        Assert.False(scene.RivalModeTutorial.IsShowing);
        Assert.True(PlayRally(scene, true));
    }

    [Fact]
    public void AStagePastTheLevelTablePlaysItsLastRowAndABallWithNoDirectionChangeKeepsItsSide()
    {
        Boot();
        RivalModeModel model = UnityEngine.Object.FindObjectOfType<RivalModeScene>().RivalModeModel;
        model.Init();
        // With 50 rivals, stage 249 is shifted to the table's last row, 79, and stage 250 to row 80.
        Assert.Equal(50, Db.totalEnemyNum);
        UnityEngine.Random.InitState(7);
        model.LoadLevelProb(249);
        int lastRowGoal = model.Level_Goal();
        UnityEngine.Random.InitState(7);
        model.LoadLevelProb(250);
        Assert.Equal(lastRowGoal, model.Level_Goal());

        RoundData fromRight = new RoundData { IsFromLeft = false, MovementType = MovementType.Slow };
        Assert.False(model.BallData(fromRight, FirstVariation.ChangeNothing, SecondVariation.Nothing).IsFromLeft);
        Assert.False(model.BallData(fromRight, FirstVariation.ChangeFastSlow, SecondVariation.Nothing).IsFromLeft);
        Assert.True(model.BallData(fromRight, FirstVariation.ChangeDirection, SecondVariation.Nothing).IsFromLeft);
    }
}
