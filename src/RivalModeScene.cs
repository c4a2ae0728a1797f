/*
 * Runs one match against a rival of a ladder on Core's table, wiring Core's ball events and the
 * player's left and right taps to handlers that pick hit positions, trail and sequence images, and
 * frame intervals from the RivalModeModel level data. Entering the scene rebinds the delegates,
 * initialises the bridge of the current mode, loads the stage, resets the table and plays an entry
 * sequence that ends at the rule alert, whose OK serves the first point. Core_SetFromBall and
 * Core_SetToBall alternate and share RoundCount, which is checked against the model's Level_Goal
 * on each serve and return. A loss runs LoseAnim, an optional Revive, then ShowLoseBridge and
 * Retry; a win runs WinAnim, moves the saved stage order on, reloads the stage and serves again.
 * StopRally and RestartRally work as a pair through isRallyRunning and isRallyStopped, and isLose
 * gates Retry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Let's fight" and the tournament: a match against the current rival of a ladder, played
/// through Core. RivalMode plays the rival at OutterStageOrder on TestBridge, OGTournamentMode the
/// rival at OGTournamentStageOrder on TournamentBridge. A match is won when the player has returned
/// Level_Goal balls; a won match moves the ladder on, a lost one offers a revive and then shows the
/// ladder with Retry.
/// </summary>
public class RivalModeScene : BaseScene
{
    public Core BTCore;
    public PlayerControlBase PlayerControl;
    public RivalModeModel RivalModeModel;
    public TestBridge TestBridge;
    public TournamentBridge TournamentBridge;
    public RivalModeTutorial RivalModeTutorial;
    public Revive Revive;
    public ShareGIF ShareGIF;
    public OGRateUsTutorialController RateUsTutorial;
    /// <summary>
    /// CurRoundData is the round being served; NextRoundData is read in Core_SetToBall to choose
    /// IsSwingHard for the coming serve.
    /// </summary>
    public RoundData CurRoundData;
    public RoundData NextRoundData;
    /// <summary>
    /// Counts the player's returns in the current match; Reset_Match(false) keeps it, so a revive
    /// or a restarted rally goes on from the count reached.
    /// </summary>
    public int RoundCount = 0;
    public GameObject RuleAlertGroup;
    public Image BgImage;

    [Header("Touch Panel")]
    public Image TouchBlockPanel;

    [Header("Speed Value")]
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;

    /// <summary>
    /// Set when the ladder is shown after a loss; OnRetryBtnCLick acts only while it is set.
    /// </summary>
    bool isLose = false;
    bool isGamePause = false;
    // One revive per attempt: set by a revive, cleared by Retry and by the next rival.
    bool isRevived = false;
    /// <summary>
    /// True from the moment StartRally's delayed call serves until a win, a loss or StopRally.
    /// </summary>
    bool isRallyRunning = false;
    /// <summary>
    /// Marks a rally cut short by StopRally, so RestartRally serves again only after such a stop.
    /// </summary>
    bool isRallyStopped = false;
    bool isTutorialMatch = false;
    // The row of the level table this match plays.
    int stageOrder;

    bool IsTournament
    {
        get { return Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode; }
    }

    protected override void OnViewEnable()
    {
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene);
        // Removing before adding keeps each handler attached once when the view is enabled again;
        // removing a handler that is not attached does nothing.
        this.BTCore.Set_FromBall_Delegate -= Core_SetFromBall;
        this.BTCore.Set_ToBall_Delegate -= Core_SetToBall;
        this.BTCore.Lose_Delegate -= Core_Lose;
        this.BTCore.Touch_ManA_Table_Delegate -= Core_Touch_ManA_Table;
        this.BTCore.Touch_ManB_Table_Delegate -= Core_Touch_ManB_Table;
        this.PlayerControl.OnLeftPanelDownDelegate -= PlayerControlBase_GoLeft;
        this.PlayerControl.OnRightPanelDownDelegate -= PlayerControlBase_GoRight;

        // Init runs while no handler of this scene is attached.
        this.BTCore.Init();
        this.BTCore.Set_FromBall_Delegate += Core_SetFromBall;
        this.BTCore.Set_ToBall_Delegate += Core_SetToBall;
        this.BTCore.Lose_Delegate += Core_Lose;
        this.BTCore.Touch_ManA_Table_Delegate += Core_Touch_ManA_Table;
        this.BTCore.Touch_ManB_Table_Delegate += Core_Touch_ManB_Table;
        this.PlayerControl.Init();
        this.PlayerControl.OnLeftPanelDownDelegate += PlayerControlBase_GoLeft;
        this.PlayerControl.OnRightPanelDownDelegate += PlayerControlBase_GoRight;
        if (IsTournament)
        {
            // The tournament ladder's loops run over GameDb.ExtraRivalCount: its rivals.
            TechMgr.Datastore.GameDb.ExtraRivalCount = this.TournamentBridge.totalEnemyNum;
            this.TournamentBridge.Init();
        }
        else
        {
            this.TestBridge.Init();
        }
        // The back key stays off through the entry sequence until the rule alert turns it on.
        Singleton<GameMgr>.Instance.canBack = false;

        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        // The sprite swap waits the same 0.1 s the settings button takes to hide.
        LeanTween.delayedCall(0.1f, () =>
        {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });

        HidePopups();
        // The model is initialised before LoadStage loads a level into it, and Reset_Match(false)
        // leaves the rounds as LoadStage set them.
        RivalModeModel.Init();
        LoadStage();
        Reset_Match(false);

        Reset_EnterGame();
    }

    protected override void OnViewDisable()
    {
        // Both bridges are reset whatever the mode, since either may have been shown.
        TestBridge.ResetOnLeaveScene();
        TournamentBridge.ResetOnLeaveScene();
        PlayerControl.ResetOnLeaveScene();
        HidePopups();
        isGamePause = false;
        isLose = false;
        isRallyRunning = false;
        isRallyStopped = false;
        // Stops LoseAnim and WinAnim if one is mid-way.
        StopAllCoroutines();
        // Cancels every LeanTween tween and delayed call, not only this scene's, so none of
        // StartRally's or Reset_EnterGame's delayed calls fires after leaving.
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    void HidePopups()
    {
        RivalModeTutorial.Hide();
        RuleAlertGroup.SetActive(false);
        Revive.ReviveGroup.SetActive(false);
        ShareGIF.ShareGIFGroup.SetActive(false);
        RateUsTutorial.Canvas.SetActive(false);
    }

    /// <summary>
    /// Loads the current rival's level. Tournament rival i is the model's profile 10 + i (the
    /// tournament names and menu texts of RivalModeModel sit at StageOrder 10 to 15).
    /// </summary>
    void LoadStage()
    {
        if (IsTournament)
        {
            // Example: tournament rival 2 gives stageOrder 12, which falls in the top speed band,
            // the stage-8 rule at A3 and the Galaxy table.
            stageOrder = TechMgr.Datastore.GameDb.OGTournamentStageOrder + 10;
        }
        else
        {
            stageOrder = TechMgr.Datastore.GameDb.OutterStageOrder;
        }
        // RoundCount restarts at zero for each newly loaded rival.
        RivalModeModel.LoadLevelProb(stageOrder);
        RoundCount = 0;
        isRevived = false;
        // The first rival of the ladder is the tutorial match until the tutorial is passed.
        isTutorialMatch = !IsTournament && TechMgr.Datastore.GameDb.OutterStageOrder == 0 && !TechMgr.Datastore.GameDb.isTutorialPass;
    }

    /// <summary>
    /// Stage 0 and 1 serve from the Normal standing table, later stages from the Galaxy one.
    /// </summary>
    List<Core.ManStandingInfo> StandingInfoList()
    {
        // Example: stageOrder 0 or 1 uses the Normal table, 2 and above the Galaxy one, so
        // tournament matches (10 and above) always use Galaxy.
        if (stageOrder > 1)
        {
            return BTCore.ManStandingInfoList_Galaxy;
        }
        return BTCore.ManStandingInfoList_Normal;
    }

    public void Core_SetFromBall()
    {
        // The rival serves from the spot picked on the player's last return.
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        // Once the player has returned Level_Goal balls, this serve becomes the rival's losing
        // ball and the match is won.
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            // Example: with a goal of 5, the serve after the fifth return lands here and is played
            // as the rival's losing ball.
            BTCore.SequenceState = Core.SequenceStates.ManBLose;
            BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.SetLoseBallFrameInterval(0.04f);
            isRallyRunning = false;
            // Started by name, so StopAllCoroutines in OnViewDisable can stop it.
            StartCoroutine("WinAnim");
        }
        else
        {
            BTCore.SequenceState = Core.SequenceStates.From;
            // The round for this count is taken out of the model's level data.
            CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
            MiddleFrameInterval = RivalModeModel.middleFrameInterval;
            PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

            if (CurRoundData.IsFromLeft)
            {
                // The player's hit spot is the standing entry for the rival's spot, left or right
                // as the round data says.
                BTCore.ManAHitPos = StandingInfoList().Find(x => x.From == BTCore.ManBCurPos).ToLeft;
            }
            else
            {
                BTCore.ManAHitPos = StandingInfoList().Find(x => x.From == BTCore.ManBCurPos).ToRight;
            }
            // A serve from B2 goes to A1 two times in three and to A3 otherwise.
            if (BTCore.ManBCurPos == "B2")
            {
                // Random.Range with ints never returns the upper bound, so the roll is 1, 2 or 3;
                // this overrides the table choice made above.
                int roll = Random.Range(1, 4);
                if (roll >= 2)
                {
                    BTCore.ManAHitPos = "A1";
                }
                else
                {
                    BTCore.ManAHitPos = "A3";
                }
            }

            // Serves from B2 and B3 are always fast.
            if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
            {
                // Forcing Fast and Nothing sends these serves through the last branch below, with
                // the 0.9 factor on both intervals.
                CurRoundData.MovementType = MovementType.Fast;
                CurRoundData.SpeedType = SpeedType.Nothing;
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
            }

            if (CurRoundData.MovementType == MovementType.Slow)
            {
                BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
                BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
                // The interval climbs from 0.4 to 1 times the middle interval over 6 middle
                // intervals, then to 0.024 over 5; with 0.023 that is 0.0092 to 0.023 in 0.138 s,
                // then to 0.024 in 0.115 s.
                LeanTween.value(gameObject, x => { BTCore.SetFromBallFrameInterval(x); }, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f)
                .setOnComplete(() =>
                {
                    LeanTween.value(gameObject, x => { BTCore.SetFromBallFrameInterval(x); }, MiddleFrameInterval * 1f, 0.024f, MiddleFrameInterval * 5f);
                });
            }
            else
            {
                BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
                BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
                if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
                {
                    // Impulse serves get faster by stage in bands: up to 3, 4 to 5, 6 to 7, above 7.
                    if (stageOrder <= 3)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.4f);
                        // PlayerSideFrameInterval is reloaded from the model at each serve, so
                        // these factors apply once and do not build up across serves.
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (stageOrder > 3 && stageOrder <= 5)
                    {
                        // Example: stageOrder 4 serves an impulse ball at 0.3 of the middle
                        // interval.
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.3f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (stageOrder > 5 && stageOrder <= 7)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else
                    {
                        // Only this top band, stages above 7, also cuts the player-side interval
                        // harder, to 0.64.
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
                    }
                }
                else
                {
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
                }
            }
        }
    }
    public void Core_SetToBall()
    {
        // Each return advances the round; at the goal the rival misses the next ball.
        RoundCount += 1;
        // The next round is read for the swing choice below.
        NextRoundData = RivalModeModel.Level_GetNextRoundData();

        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            // Tells Core that the rival misses the ball that follows this return.
            BTCore.IsManBLoseAtThisRound = true;
        }
        // 0 or 1, so the rival goes left or right with even odds.
        int leftRnd = Random.Range(0, 2);
        if (leftRnd == 0)
        {
            BTCore.ManBNextPos = StandingInfoList().Find(x => x.From == BTCore.ManAHitPos).ToLeft;
        }
        else
        {
            BTCore.ManBNextPos = StandingInfoList().Find(x => x.From == BTCore.ManAHitPos).ToRight;
        }

        if (NextRoundData.MovementType == MovementType.Slow && BTCore.ManBNextPos != "B3")
        {
            // A soft swing only when the next round is slow and the rival is not at B3.
            BTCore.IsSwingHard = false;
        }
        else
        {
            BTCore.IsSwingHard = true;
        }
        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

        // A return within six frames of hitBackStartFrame is a sweet-spot hit: faster, with the
        // force sound.
        if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
        {
            // Example: with hitBackStartFrame 10, a return at sprite index 15 or less counts as a
            // sweet-spot hit.
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
        }
    }
    public void Core_Lose()
    {
        // Cleared here so a StopRally during the loss does not mark the rally for a restart.
        isRallyRunning = false;
        RivalModeTutorial.Hide();
        StartCoroutine("LoseAnim");
    }
    public void Core_Touch_ManA_Table()
    {
        // A ball landing at A3 is slowed by where the rival stands, more from stage 8 on.
        if (BTCore.ManAHitPos == "A3")
        {
            // Example: before stage 8, a ball to A3 from B2 gets 1.3 times the player-side
            // interval; from stage 8 on, 1.45 times. From B1 the interval is left as it was.
            if (stageOrder < 8)
            {
                if (BTCore.ManBCurPos == "B3")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1f);
                }
                else if (BTCore.ManBCurPos == "B2")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.3f);
                }
            }
            else
            {
                if (BTCore.ManBCurPos == "B3")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.1f);
                }
                else if (BTCore.ManBCurPos == "B2")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.45f);
                }
            }
        }
        else
        {
            // Any landing spot other than A3 uses the player-side interval unchanged.
            BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
        }
    }
    public void Core_Touch_ManB_Table()
    {
        // Every ball landing on the rival's side uses 1.1 times the model's middle interval.
        BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
    }
    public void PlayerControlBase_GoLeft()
    {
        // A tap acts only while the swing cooldown is clear; Reset_Match clears it.
        if (BTCore.IsInSwingColddown == false)
        {
            BTCore.IsInSwingColddown = true;
            // In the lose state the player swings with the black sequence.
            if (BTCore.SequenceState == Core.SequenceStates.Lose)
            {
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            }
            else
            {
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            }

            switch (BTCore.ManACurPos)
            {
                case "A1":
                    BTCore.ManACurPos = "A1";
                    // Already at A1, the player swings in place; from A2 or A3 the figure moves to
                    // A1 over 0.05 s and swings when the move ends.
                    BTCore.ManASwing();
                    break;
                case "A2":
                case "A3":
                    BTCore.ManACurPos = "A1";
                    // The target is the same scaled A1 position Reset_Match uses.
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
            }
        }
    }
    public void PlayerControlBase_GoRight()
    {
        if (BTCore.IsInSwingColddown == false)
        {
            BTCore.IsInSwingColddown = true;
            switch (BTCore.ManACurPos)
            {
                case "A1":
                    // From A1 a right tap lands on A3 when the ball is aimed there, else on A2.
                    BTCore.ManACurPos = BTCore.ManAHitPos == "A3" ? "A3" : "A2";
                    // A1 to A2 or A3 moves the figure to the same centre point, scaled like the
                    // other positions.
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
                case "A2":
                    BTCore.ManACurPos = BTCore.ManAHitPos == "A3" ? "A3" : "A2";
                    BTCore.ManASwing();
                    break;
                case "A3":
                    // From A3 a right tap stays at A3 unless the ball is aimed at A2.
                    BTCore.ManACurPos = BTCore.ManAHitPos == "A2" ? "A2" : "A3";
                    BTCore.ManASwing();
                    break;
            }
        }
    }

    public void RuleAlertOKBtnClick()
    {
        if (!RuleAlertGroup.activeSelf)
        {
            // Ignores a tap when the alert is already hidden, so the rally is not started twice.
            return;
        }
        RuleAlertGroup.SetActive(false);
        StartRally(0.1f);
    }

    public void OnRetryBtnCLick()
    {
        // Retry works only once the loss has reached the ladder, so it cannot run twice.
        if (isLose == true)
        {
            isLose = false;
            isRevived = false;
            BridgeHide();
            // Core stops before the table is reset.
            BTCore.StopRun();
            // A new attempt restarts the rounds from zero and remakes the level sequence.
            Reset_Match(true);
            StartRally(0.5f);
        }
    }

    /// <summary>
    /// The ladder's resume button and the back key in a match: the settings button pauses and
    /// resumes the match through Pause.
    /// </summary>
    public void OnResumeBtnClick()
    {
        // The settings button's handler is what calls Pause.
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }

    public void Pause(bool pause)
    {
        isGamePause = pause;
        if (pause)
        {
            // The rally is stopped before the bridge and controls are paused.
            StopRally();
        }
        if (IsTournament)
        {
            TournamentBridge.gameObject.SetActive(true);
            TournamentBridge.Pause(pause);
        }
        else
        {
            TestBridge.gameObject.SetActive(true);
            TestBridge.Pause(pause);
        }
        PlayerControl.Pause(pause);
        if (!pause)
        {
            // A resumed rally is served again from a reset table rather than continuing the ball
            // in flight; it does so only if StopRally cut a running rally.
            RestartRally();
        }
    }

    /// <summary>
    /// Stops a running rally (pause, tutorial skip alerts); RestartRally serves the point again.
    /// </summary>
    public void StopRally()
    {
        if (isRallyRunning)
        {
            BTCore.StopRun();
            isRallyRunning = false;
            isRallyStopped = true;
        }
    }

    public void RestartRally()
    {
        if (isRallyStopped)
        {
            isRallyStopped = false;
            Reset_Match(false);
            StartRally(0.5f);
        }
    }

    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        // Both the object and the image are switched, so the panel blocks touches only while
        // shown.
        TouchBlockPanel.enabled = block;
    }

    void BridgeStart(string routine)
    {
        if (IsTournament)
        {
            TournamentBridge.gameObject.SetActive(true);
            // The bridge object is activated first because a coroutine cannot start on an inactive
            // object.
            TournamentBridge.StartCoroutine(routine);
        }
        else
        {
            TestBridge.gameObject.SetActive(true);
            TestBridge.StartCoroutine(routine);
        }
    }

    void BridgeHide()
    {
        if (IsTournament)
        {
            TournamentBridge.BridgeHide();
        }
        else
        {
            TestBridge.BridgeHide();
        }
    }

    bool IsLastRival()
    {
        if (IsTournament)
        {
            // Example: with 6 rivals the last one is order 5; a higher order also counts as last.
            return TechMgr.Datastore.GameDb.OGTournamentStageOrder >= TournamentBridge.totalEnemyNum - 1;
        }
        return TechMgr.Datastore.GameDb.OutterStageOrder >= TechMgr.Datastore.GameDb.totalEnemyNum - 1;
    }

    #region Coroutine
    IEnumerator LoseAnim()
    {
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
        PlayerControl.HideHitBtnImmidiatly();
        // The table, the rival and the ball trail switch to the black look of a loss.
        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);
        if (BTCore.IsInSwingColddown == false)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;
        BgImage.color = JalraTorUtil.HexToColor("161616FF");

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
        BTCore.ManASurpriseImage.enabled = true;
        // The player's surprise image pops up over 0.3 s, inside the 0.7 s wait.
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), 0.3f).setEase(LeanTweenType.easeOutBounce);
        yield return new WaitForSeconds(0.7f);

        // Touches stay blocked until StartRally's 2.35 s call unblocks them on the next serve.
        TouchBlockEnable(true);
        BTCore.ManAImage.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;
        yield return new WaitForSeconds(0.5f);

        // A rewarded video revives once per attempt; without a video the loss goes on at once.
        if (!isRevived && (TechMgr.Ad.HasVideo() || Singleton<GameMgr>.Instance.IsTestingRevive))
        {
            // ShowLoseBridge is also the "No thanks" callback, so a refused or failed video
            // reaches the same loss.
            Revive.Show(Revive_OnRevive, ShowLoseBridge);
        }
        else
        {
            ShowLoseBridge();
        }
    }

    /// <summary>
    /// The loss: counted (the tutorial's own count while it runs), the attempt counted toward the
    /// interstitial rule, then the ladder with Retry.
    /// </summary>
    void ShowLoseBridge()
    {
        if (isTutorialMatch && !TechMgr.Datastore.GameDb.isTutorialPass)
        {
            TechMgr.Datastore.GameDb.Tutorial_RetryCount += 1;
        }
        else if (!IsTournament)
        {
            // In rival mode stageOrder equals OutterStageOrder, so both counts get the same index;
            // tournament losses are not counted in these arrays.
            TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder] += 1;
            TechMgr.Datastore.GameDb.StageRetryCount[stageOrder] += 1;
        }
        // The attempt is counted and saved before the interstitial rule is checked.
        Singleton<GameMgr>.Instance.numOfAttempt += 1;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        Singleton<GameMgr>.Instance.ShowInterStitialWithCondition();
        // Set before the ladder shows, so Retry works as soon as it is up.
        isLose = true;
        // The ladder turns the back key on and sets RivalModeScene_Retry.
        BridgeStart("BridgeShowUpWhenLose");
    }

    void Revive_OnRevive()
    {
        isRevived = true;
        if (!IsTournament)
        {
            // Only rival-mode revives are counted, per stage.
            TechMgr.Datastore.GameDb.ReviveCount[stageOrder] += 1;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
        // The match goes on from the round reached.
        Reset_Match(false);
        // A revive serves after 0.5 s like Retry, but without resetting RoundCount.
        StartRally(0.5f);
    }

    IEnumerator WinAnim()
    {
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
        TouchBlockEnable(true);
        BTCore.ManBSurpriseImage.enabled = true;
        // The rival's surprise image shows for 1.1 s before the win and lose sprites replace both
        // players.
        yield return new WaitForSeconds(1.1f);

        BTCore.ManBSurpriseImage.enabled = false;
        BTCore.ManAImage.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        // The win image bounces up 50 units and back in a short ping-pong.
        LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, (BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50f), 0.07f).setLoopPingPong(2);
        PlayerControl.HideHitBtnManually();
        yield return new WaitForSeconds(0.5f);

        // Winning the tutorial match passes the tutorial.
        if (isTutorialMatch && !TechMgr.Datastore.GameDb.isTutorialPass)
        {
            RivalModeTutorial.Pass();
        }
        // The tutorial is hidden on every win, passed or not.
        RivalModeTutorial.Hide();

        BridgeStart("BridgeShowUp");
        yield return new WaitForSeconds(0.3f);
        if (IsTournament)
        {
            // The beaten rival's sprite changes 0.3 s after the ladder starts showing.
            TournamentBridge.ChangeMiddleEnemyToLoseSprite();
        }
        else
        {
            TestBridge.ChangeMiddleEnemyToLoseSprite();
        }
        yield return new WaitForSeconds(1.2f);

        // After the last rival the ladder is complete and the player goes home.
        if (IsLastRival())
        {
            // Completion is flagged only the first time, so the first-return flag for home is set
            // once.
            if (!TechMgr.Datastore.GameDb.IsRivalModeComplete)
            {
                TechMgr.Datastore.GameDb.IsRivalModeComplete = true;
                Singleton<GameMgr>.Instance.IsFirstTimeBackHomeFromRivalEnding = true;
            }
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            // The stage order is not moved on after the last rival; the scene leaves instead.
            Singleton<GameMgr>.Instance.Scenes.PopupAndShowScene<HomeScene>();
            yield break;
        }

        if (!IsTournament)
        {
            // The rate-us tutorial once, after the fifth rival (stage 0 is the tutorial match).
            // The flag is saved before the stage moves on; GameMgr.Init moves a stage left at 5
            // on.
            if (TechMgr.Datastore.GameDb.OutterStageOrder == 5 && !TechMgr.Datastore.GameDb.isLevel5RatusShow)
            {
                TechMgr.Datastore.GameDb.isLevel5RatusShow = true;
                TechMgr.Datastore.SaveGameDbToDiskIfOk();
                RateUsTutorial.ShowAnimation();
                // The coroutine waits each frame until the rate-us canvas is closed.
                while (RateUsTutorial.Canvas.activeSelf)
                {
                    yield return null;
                }
            }
            // The GIF share offer once per stage, flagged in RivalMode_GifShare.
            else if (TechMgr.Datastore.GameDb.OutterStageOrder < TechMgr.Datastore.GameDb.RivalMode_GifShare.Length && !TechMgr.Datastore.GameDb.RivalMode_GifShare[TechMgr.Datastore.GameDb.OutterStageOrder])
            {
                TechMgr.Datastore.GameDb.RivalMode_GifShare[TechMgr.Datastore.GameDb.OutterStageOrder] = true;
                TechMgr.Datastore.SaveGameDbToDiskIfOk();
                // Random.Range with ints never returns the length, so any begging word can be
                // picked.
                ShareGIF.Show(RivalModeModel.BeggingWord[Random.Range(0, RivalModeModel.BeggingWord.Length)]);
                // The stage does not move on until the share offer closes.
                while (ShareGIF.IsShowing)
                {
                    yield return null;
                }
            }
        }

        // The stage moves on before ChangeToNextChallenger reads it for the name and number.
        if (IsTournament)
        {
            TechMgr.Datastore.GameDb.OGTournamentStageOrder += 1;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            TournamentBridge.ChangeToNextChallenger();
        }
        else
        {
            TechMgr.Datastore.GameDb.OutterStageOrder += 1;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            TestBridge.ChangeToNextChallenger();
        }
        // The new challenger shows for 1.2 s before the ladder hides.
        yield return new WaitForSeconds(1.2f);
        BridgeHide();
        // LoadStage reads the moved-on order, resets RoundCount and clears isRevived for the new
        // rival.
        LoadStage();
        Reset_Match(false);
        StartRally(0.5f);
    }
    #endregion

    /// <summary>
    /// Puts the table back for a serve. A new attempt also starts the rounds again from the same
    /// level sequence.
    /// </summary>
    public void Reset_Match(bool newAttempt)
    {
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAImage.enabled = true;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManASurpriseImage.enabled = false;
        BTCore.ManBSurpriseImage.enabled = false;
        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        // Positions are scaled by UIScaleFactor; the same A1 point is the target of GoLeft's move.
        BTCore.ManAImage.rectTransform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.BallTrailImageTmp.color = Color.black;
        // Each serve starts with the player at A1 and the rival at B1.
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;
        BTCore.IsInSwingColddown = false;
        // Eight characters give an alpha channel of 00, so the miss text is fully transparent.
        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("161616" + "00");
        // Six characters give an alpha of 1.
        BgImage.color = JalraTorUtil.HexToColor("FFCB39");
        if (newAttempt)
        {
            RoundCount = 0;
            // The rounds are rebuilt only for a new attempt; Level_GetRoundDataAndDelete removes
            // rounds as they are served.
            RivalModeModel.RemakeLevelGroupSequence();
        }
    }

    /// <summary>
    /// The rival steps up on its ladder, then the rule alert comes up before the first match.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);
        RuleAlertGroup.SetActive(false);
        // The player and table start transparent and fade in once the bridge hides.
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.TableImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.ManBFirstLookImage.enabled = false;
        BTCore.ManBImage.enabled = false;
        BridgeStart("BridgeShowWhenEnterGame");

        // Timeline: the bridge shows for 1.5 s, the player and table fade in over 0.4 s, and the
        // rule alert comes up 2.0 s after the start.
        LeanTween.delayedCall(1.5f, () =>
        {
            BridgeHide();
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);
            LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.4f);
            LeanTween.delayedCall(0.5f, () =>
            {
                RuleAlertGroup.SetActive(true);
                Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene_RuleShow);
                // The back key is turned on only once the rule alert is up.
                Singleton<GameMgr>.Instance.canBack = true;
            });
        });
    }

    /// <summary>
    /// Serves after the delay with the rival's first look; the hit buttons come up 2.35 s later, as
    /// the first look ends.
    /// </summary>
    void StartRally(float delay)
    {
        // The back key stays off until 0.2 s after the settings button starts to show.
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene);
        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        LeanTween.delayedCall(delay, () =>
        {
            Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
            LeanTween.delayedCall(0.2f, () =>
            {
                Singleton<GameMgr>.Instance.canBack = true;
            });
            BTCore.StartRun(true);
            // Set inside the delayed call, so a pause during the delay finds no running rally to
            // stop.
            isRallyRunning = true;
            if (isTutorialMatch && !TechMgr.Datastore.GameDb.isTutorialPass)
            {
                RivalModeTutorial.Show();
            }
            // Example: after Retry the buttons appear 0.5 + 2.35 = 2.85 s after the tap.
            LeanTween.delayedCall(2.35f, () =>
            {
                BTCore.ManBFirstLookImage.enabled = false;
                BTCore.ManBImage.enabled = true;
                TouchBlockEnable(false);
                PlayerControl.ShowHitBtn(1f);
            });
        });
    }
}
