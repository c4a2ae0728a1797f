/*
 * Runs a timed two-player ball rally across a table. A shared Core plays the ball and figure
 * animations and calls back into this scene when a serve starts toward the player, when the player
 * returns it, when the ball bounces on either side, and on a miss. The scene answers those
 * callbacks by choosing sprite sequences and frame intervals, and it tightens those intervals as
 * RoundCount climbs. ConcentrateTimeCount meanwhile counts elapsed time as the score. A miss first
 * offers one resurrection through a popup; otherwise it plays the loss scene, records the best
 * time and class in GameDb, saves, and shows the result page. OnViewEnable must wire the callbacks
 * and run Reset_EnterGame before play, and OnViewDisable stops coroutines and cancels tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// The Core_, PlayerControl_, ResultPage_ and PausePage_ handlers reach this class through the
/// delegates that OnViewEnable subscribes on BTCore, PlayerControl, ResultPage and PausePage.
/// </summary>
public class ConcentrateModeScene : BaseScene
{
    // The saved game and its save, as TechMgr.Datastore has them.
    private GameDb GameDb { get { return TechMgr.Datastore.GameDb; } }
    private void SaveGameDbToDiskIfOk() { TechMgr.Datastore.SaveGameDbToDiskIfOk(); }
    /// <summary>
    /// BTCore holds the ball and figure sprites, positions, swing state and frame intervals. This
    /// scene mostly writes its fields and calls its interval and sequence setters.
    /// </summary>
    public Core BTCore;
    public ConcentratePlayerControl PlayerControl;
    /// <summary>
    /// Supplies per-round data through Level_GetRoundDataAndDelete and Level_GetNextRoundData. It
    /// also supplies the middleFrameInterval that the return-shot timings are scaled from.
    /// </summary>
    public RivalModeModel RivalModeModel;
    public ResultPageBase ResultPage;
    public PausePageBase PausePage;
    
    /// <summary>
    /// Set on each return in Core_SetToBall and read again in Core_Touch_ManB_Table.
    /// </summary>
    private bool isHitSweetSpot = false;
    /// <summary>
    /// Becomes true near the end of either loss coroutine. ResultPage_Retry and
    /// ResurrectionSetValue act only while it is true and clear it first, so a second call before
    /// the next loss does nothing.
    /// </summary>
    private bool isLose = false;
    private bool isHitTooLate = false;
    private bool isRateUsDone = false;
    private int loseBGMId;

    /// <summary>
    /// Filled in Core_SetFromBall for the serve in play. Core_Touch_ManA_Table reads its
    /// MovementType to pick the bounce timing.
    /// </summary>
    public RoundData CurRoundData;
    /// <summary>
    /// Fetched in Core_SetToBall so that the rival's return swing can be chosen from the next
    /// round's movement type.
    /// </summary>
    public RoundData NextRoundData;

    /// <summary>
    /// Difficulty step. The timing lerps use RoundCount / 15f as t, and Mathf.Lerp clamps t to [0,
    /// 1]. The field starts at 1, while OnViewDisable and Reset_Retry set it to 0 and
    /// Reset_EnterGame leaves it as it is.
    /// </summary>
    public int RoundCount = 1;
    /// <summary>
    /// Frame intervals handed to BTCore. Core_SetFromBall and SetUserSpeedByBiasPercentage
    /// recompute all three from the bound pairs declared further down.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;
    /// <summary>
    /// A scene-local value. ChangeUserBiasPercentage caps and reads GameDb.BiasPercentagePivot, not
    /// this field.
    /// </summary>
    public float BiasPercentagePivot;

    /// <summary>
    /// Zeroed on enter, retry and leave. Combined with GameDb.OutterStageOrder it forms the stage
    /// index OutterStageOrder * 5 + PlayerScore, which is used for retry counts, level loading and
    /// difficulty steps.
    /// </summary>
    public int PlayerScore = 0;
    /// <summary>
    /// Elapsed play time in seconds, accumulated by ConcentrateTimeCount. It is the value compared
    /// against the best score and classed by GetScoreClass.
    /// </summary>
    public float ConcentrateTime = 0f;

    public Image BgImage;

    public string[] BgColors = { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
    public Sprite[] HitBtnSprites = new Sprite[5];

    public Text ScoreText;
    public Text ModeText;

    public EndlessResurrectionPopup EndlessResurrectionPopup;

    [Header("Touch Panel")]
    public Image TouchBlockPanel;

    /// <summary>
    /// Set by Pause. ConcentrateTimeCount stalls on it frame after frame, while the loss coroutines
    /// only wait one extra frame when they find it set.
    /// </summary>
    private bool isGamePause;

    /// <summary>
    /// Cached and reused by every per-frame yield, so the coroutines do not create a new wait
    /// object each frame.
    /// </summary>
    WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1.0f);
    /// <summary>
    /// Limits the resurrection offer to one per run. It is set when the popup is shown and cleared
    /// when a loss animation starts.
    /// </summary>
    private bool isResurrectioned;

    /// <summary>
    /// Lower and upper bounds that each side's interval is interpolated between. Core_SetFromBall
    /// and SetUserSpeedByBiasPercentage overwrite all six before reading them.
    /// </summary>
    private float EnemySide_FrameIntervalUpperBound = 0.067f;
    private float EnemySide_FrameIntervalLowerBound = 0.028f;
    private float Middle_FrameIntervalUpperBound = 0.04f;
    private float Middle_FrameIntervalLowerBound = 0.020f;
    private float PlayerSide_FrameIntervalUpperBound = 0.067f;
    private float PlayerSide_FrameIntervalLowerBound = 0.027f;
    /// <summary>
    /// Score classes as half-open [lowerbound, upperbound) ranges of ConcentrateTime in seconds.
    /// The ranges are contiguous from 0, and GetScoreClass walks them in this order. The badgeColor
    /// and talkWord values are passed to the result page.
    /// </summary>
    private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>() {
        new ScoreClassInterval(){ className = "D",lowerbound = 0.000f,upperbound = 3.000f,badgeColor = "bad83aFF",talkWord = "你需要专注些！！" },
        new ScoreClassInterval(){ className = "C",lowerbound = 3.000f,upperbound = 8.000f,badgeColor = "ffcb39FF",talkWord = "你需要专注些！！" },
        new ScoreClassInterval(){ className = "B",lowerbound = 8.000f,upperbound = 15.000f,badgeColor = "ffa750FF",talkWord = "你搞定了朋友！" },
        new ScoreClassInterval(){ className = "A",lowerbound = 15.000f,upperbound = 28.000f,badgeColor = "ff9376FF",talkWord = "你搞定了朋友！" },
        new ScoreClassInterval(){ className = "S",lowerbound = 28.000f,upperbound = 100000.000f,badgeColor = "ff6c9aFF",talkWord = "那可是前1.5%！" }
    };

    /// <summary>
    /// Each subscription is removed before it is added, so enabling the view again never leaves a
    /// handler attached twice. Removing a handler that is not attached does nothing for C#
    /// delegates.
    /// </summary>
    protected override void OnViewEnable()
    {
        // Fades the background music volume from 1 to 0.15 over 4.5 seconds, using per-update
        // callbacks on the audio object.
        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, obj => Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj), 1f, 0.15f, 4.5f);
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.ConcentrateMode;
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.ConcentrateModeScene);

        BTCore.Set_FromBall_Delegate -= Core_SetFromBall;
        BTCore.Set_ToBall_Delegate -= Core_SetToBall;
        BTCore.Lose_Delegate -= Core_Lose;
        BTCore.Touch_ManA_Table_Delegate -= Core_Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Core_Touch_ManB_Table;

        PlayerControl.OnLeftPanelDownDelegate -= PlayerControl_GoLeft;
        PlayerControl.OnRightPanelDownDelegate -= PlayerControl_GoRight;

        ResultPage.OnHomeBtnClickDelegate -= ResultPage_GoHome;
        ResultPage.OnRetryBtnClickDelegate -= ResultPage_Retry;

        PausePage.OnHomeBtnClickDelegate -= ResultPage_GoHome;
        PausePage.OnResumeBtnClickDelegate -= PausePage_Resume;

        BTCore.Init();
        BTCore.Set_FromBall_Delegate += Core_SetFromBall;
        BTCore.Set_ToBall_Delegate += Core_SetToBall;
        BTCore.Lose_Delegate += Core_Lose;
        BTCore.Touch_ManA_Table_Delegate += Core_Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Core_Touch_ManB_Table;

        PlayerControl.Init();
        PlayerControl.OnLeftPanelDownDelegate += PlayerControl_GoLeft;
        PlayerControl.OnRightPanelDownDelegate += PlayerControl_GoRight;

        ResultPage.OnHomeBtnClickDelegate += ResultPage_GoHome;
        ResultPage.OnRetryBtnClickDelegate += ResultPage_Retry;

        PausePage.OnHomeBtnClickDelegate += ResultPage_GoHome;
        PausePage.OnResumeBtnClickDelegate += PausePage_Resume;
        
        // Back navigation stays off during the intro; Reset_EnterGame turns it back on 1.9 s
        // later.
        Singleton<GameMgr>.Instance.canBack = false;
        // Hides the settings button over 0.1 s. The sprite swap is delayed by the same 0.1 s so
        // that it happens once the hide has run.
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        LeanTween.delayedCall(0.1f, () =>
        {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });
        
        Reset_EnterGame();
    }

    /// <summary>
    /// Returns the scene to its idle look and state so that the next OnViewEnable starts from known
    /// values.
    /// </summary>
    protected override void OnViewDisable()
    {
        PlayerScore = 0;

        RoundCount = 0;
        isGamePause = false;

        ScoreText.color = JalraTorUtil.HexToColor("161616FF");
        ScoreText.text = "0'00";

        ModeText.color = JalraTorUtil.HexToColor("161616FF");

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        PlayerControl.ResetOnLeaveScene();
        ResultPage.ResetOnLeaveScene();
        PausePage.ResetOnLeaveScene();

        // StopAllCoroutines ends the timer and any running loss or resurrection coroutine.
        // LeanTween.cancelAll is global, so it also drops pending delayedCall chains from
        // Reset_EnterGame or the retry paths that would otherwise start a run after leaving. It
        // also drops tweens running on other objects, such as the music fade.
        StopAllCoroutines();
        LeanTween.cancelAll();

        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    /// <summary>
    /// Handles a new serve toward the player. It fetches the round, computes the three frame
    /// intervals from RoundCount, picks where the player must hit, rolls a slow or fast delivery,
    /// and loads BTCore's matching trail and sequence.
    /// </summary>
    public void Core_SetFromBall()
    {
        // The rival now stands where the previous return sent it.
        BTCore.ManBCurPos = BTCore.ManBNextPos;
        BTCore.SequenceState = Core.SequenceStates.From;

        // The round data is fetched with RoundCount as it was before the cap and step-back below.
        CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);

        MiddleFrameInterval = RivalModeModel.middleFrameInterval;
        PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.04f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        // RoundCount is capped at 15. Then, on a 1 in 4 roll (Random.Range(0, 4) returns 0 to 3),
        // it drops by 2, floored at 0, so the difficulty can ease off for a while.
        if (RoundCount > 15)
        {
            RoundCount = 15;
        }

        int stepBackRoll = UnityEngine.Random.Range(0, 4);
        if (stepBackRoll == 0)
        {
            RoundCount -= 2;
            if (RoundCount < 0)
            {
                RoundCount = 0;
            }
        }

        // Each interval starts 9% of the way from its lower to its upper bound. That gives enemy
        // 0.024 + 0.043 × 0.09 ≈ 0.02787, middle 0.017 + 0.023 × 0.09 ≈ 0.01907, and player 0.022
        // + 0.045 × 0.09 ≈ 0.02605.
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * 0.09f;

        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * 0.09f;

        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * 0.09f;

        // Scales the intervals by round. At RoundCount 0 the middle interval becomes 0.01907 ×
        // 0.85 ≈ 0.01621 and the enemy one is unchanged. At 15 they become 0.01907 × 0.72 ≈
        // 0.01373 and 0.02787 × 0.48 ≈ 0.01338.
        MiddleFrameInterval *= UnityEngine.Mathf.Lerp(0.85f, 0.72f, RoundCount / 15f);
        PlayerSideFrameInterval *= UnityEngine.Mathf.Lerp(0.85f, 0.62f, RoundCount / 15f);
        EnemySideFrameInterval *= UnityEngine.Mathf.Lerp(1f, 0.48f, RoundCount / 15f);

        // In this mode every serve is marked as coming from the left.
        CurRoundData.IsFromLeft = true;

        // Looks up the rival's current position in the standing table and takes that row's ToLeft
        // entry as the spot the player must hit from.
        BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
        // Random.Range(0, 11) returns 0 to 10, so a slow delivery has a 1 in 11 chance. Every
        // other roll gives a fast delivery with an impulse ease-out.
        int slowRoll = UnityEngine.Random.Range(0, 11);
        if (slowRoll == 1)
        {
            CurRoundData.MovementType = MovementType.Slow;
        }
        else
        {
            CurRoundData.MovementType = MovementType.Fast;
            CurRoundData.SpeedType = SpeedType.ImpulseEaseOut;
        }

        if (CurRoundData.MovementType == MovementType.Slow)
        {
            // Sequence names are built from the two positions. For example, B1 and A2 give
            // "From-B1-A2-Slow Image" here and "From-B1-A2 Image" for a fast ball.
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");

            // For a slow ball the interval tweens from 0.4 × middle up to middle over 6 × middle
            // seconds, then on completion to 0.024 over 5 × middle seconds. With middle at 0.01621
            // that is about 0.0065 to 0.0162 in 0.097 s, then to 0.024 in 0.081 s. The tweens run
            // on this object, so they are subject to the cancelAll in OnViewDisable.
            LeanTween.value(base.gameObject, obj => BTCore.SetFromBallFrameInterval(obj), MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f).setOnComplete(() =>
            {
                LeanTween.value(base.gameObject, obj => BTCore.SetFromBallFrameInterval(obj), MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
            });
        }
        else
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
            {
                // For a fast ball the starting interval runs from 0.4 × middle at round 0 to 0.22
                // × middle at round 15. The player-side interval used at the bounce is cut to
                // between 0.7 and 0.62 of itself.
                BTCore.SetFromBallFrameInterval(UnityEngine.Mathf.Lerp(MiddleFrameInterval * 0.4f, MiddleFrameInterval * 0.22f, RoundCount / 15f));
                PlayerSideFrameInterval = UnityEngine.Mathf.Lerp(PlayerSideFrameInterval * 0.7f, PlayerSideFrameInterval * 0.62f, RoundCount / 15f);
            }
        }
    }

    /// <summary>
    /// Handles the ball going back to the rival. It advances RoundCount, fetches the next round and
    /// the rival's next spot, and picks the return speed from how early in the swing sequence the
    /// hit landed.
    /// </summary>
    public void Core_SetToBall()
    {
        RoundCount++;

        NextRoundData = RivalModeModel.Level_GetNextRoundData();
        // The rival's next spot is the ToRight entry of the standing-table row whose From matches
        // where the player hit.
        BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;

        // The rival swings softly only when the next round is slow and it is not heading to B3.
        // Every other case swings hard.
        if (NextRoundData.MovementType == MovementType.Slow && BTCore.ManBNextPos != "B3")
        {
            BTCore.IsSwingHard = false;
        }
        else
        {
            BTCore.IsSwingHard = true;
        }

        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

        // A hit whose sprite index is below hitBackStartFrame + 6 counts as the sweet spot: it
        // gets a 0.4 × middle return interval and a force sound, while later hits get 0.7 ×
        // middle. With hitBackStartFrame at 10, index 15 counts and index 16 does not.
        if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
            isHitSweetSpot = true;
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
            isHitSweetSpot = false;
        }
    }

    /// <summary>
    /// Every miss reported by BTCore goes through the resurrection check.
    /// </summary>
    public void Core_Lose()
    {
        AskForResurrection();
    }
    #region//AskForResurrection
    /// <summary>
    /// The timer is stopped by its string name, which works because every start of
    /// ConcentrateTimeCount also uses the string form. On the first miss of a run, the popup gets
    /// ShowResurrectionAnim as one callback and ShowLoseAnim as the other. A second miss goes
    /// straight to the loss.
    /// </summary>
    private void AskForResurrection()
    {
        StopCoroutine("ConcentrateTimeCount");
        if (isResurrectioned)
        {
            ShowLoseAnim();
        }
        else
        {
            isResurrectioned = true;
            EndlessResurrectionPopup.ShowModeIntroAlert(ShowResurrectionAnim, ShowLoseAnim);
        }
    }

    private void ShowResurrectionAnim()
    {
        StartCoroutine("ResurrectionAnim");
    }

    private void ShowLoseAnim()
    {
        // Clearing the flag here gives the next run a fresh resurrection offer.
        isResurrectioned = false;
        StartCoroutine("LoseAnim");
    }
    #endregion
    /// <summary>
    /// When the ball bounces on the player's side, the interval is recomputed from
    /// PlayerSideFrameInterval. Slow balls get 1.5× down to 1.1× of it and fast balls get 0.7× down
    /// to 0.5×, moving across each range as RoundCount goes from 0 to 15. For example, a fast ball
    /// at round 0 with a player interval of 0.0155 gives about 0.0109.
    /// </summary>
    public void Core_Touch_ManA_Table()
    {
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            BTCore.SetFromBallFrameInterval(UnityEngine.Mathf.Lerp(PlayerSideFrameInterval * 1.5f, PlayerSideFrameInterval * 1.1f, RoundCount / 15f));
        }
        else
        {
            BTCore.SetFromBallFrameInterval(UnityEngine.Mathf.Lerp(PlayerSideFrameInterval * 0.7f, PlayerSideFrameInterval * 0.5f, RoundCount / 15f));
        }
    }
    /// <summary>
    /// On a bounce on the rival's side, the return interval becomes 1.1 ×
    /// RivalModeModel.middleFrameInterval whether or not the hit was a sweet spot.
    /// </summary>
    public void Core_Touch_ManB_Table()
    {
        if (isHitSweetSpot)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval*1.1f);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
    }

    /// <summary>
    /// IsInSwingColddown gates input so that one press makes one swing; this method only ever sets
    /// it. A left press always ends at A1. From A1 the player swings in place; from A2 or A3 the
    /// player image first tweens to A1's spot over 0.05 s and swings when the tween completes.
    /// </summary>
    public void PlayerControl_GoLeft()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            // After a loss, swings use BTCore's black swing sequence, matching the dark sprites
            // that the loss coroutines set.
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
                    BTCore.ManASwing();
                    break;

                case "A2":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;

                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// From A1 the player tweens to the centre x of 0 and becomes A3 if the required hit spot is
    /// A3, otherwise A2. A2 and A3 share that screen spot, so moves between them only change the
    /// position label and swing immediately, with no tween.
    /// </summary>
    public void PlayerControl_GoRight()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            switch (BTCore.ManACurPos)
            {
                case "A1":

                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }
                    break;

                case "A2":
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        BTCore.ManASwing();
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        BTCore.ManASwing();
                    }
                    break;

                case "A3":
                    if (BTCore.ManAHitPos == "A2")
                    {
                        BTCore.ManACurPos = "A2";
                        BTCore.ManASwing();
                    }
                    else
                    {
                        BTCore.ManACurPos = "A3";
                        BTCore.ManASwing();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Shared by the home buttons of both the result page and the pause page, and handed on to the
    /// Settings home-button logic.
    /// </summary>
    public void ResultPage_GoHome()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

    /// <summary>
    /// Performs a full retry. Reset_Retry clears the time and round state. The run restarts after 1
    /// s, back navigation returns at 1.2 s, and at 3.35 s the timer starts, the hit buttons show
    /// and touch blocking lifts.
    /// </summary>
    public void ResultPage_Retry()
    {
        if (isLose)
        {
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;
            Reset_Retry();
            BTCore.StopRun();
            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () =>
                {
                    Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.ConcentrateModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });

                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () =>
                {
                    StartCoroutine("ConcentrateTimeCount");
                    PlayerControl.ShowHitBtn(1f);
                    TouchBlockEnable(false);
                    // The rival's first-look image hops 30 units up and back, then it is swapped
                    // for the rival's playing image.
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 15f * 2, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });
            });
        }
    }

    /// <summary>
    /// Follows the same restart timeline as ResultPage_Retry, but Resurrection_Retry keeps
    /// ConcentrateTime, PlayerScore and RoundCount, so the timer resumes from the time reached
    /// before the miss.
    /// </summary>
    public void ResurrectionSetValue()
    {
        if (isLose)
        {
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;
            Resurrection_Retry();
            BTCore.StopRun();
            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () =>
                {
                    Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.ConcentrateModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });

                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () =>
                {
                    StartCoroutine("ConcentrateTimeCount");
                    PlayerControl.ShowHitBtn(1f);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 15f * 2, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });
            });
        }
    }

    /// <summary>
    /// Closes the pause page, then defers to the Settings button handler.
    /// </summary>
    public void PausePage_Resume()
    {
        PausePage.Close();
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }

    /// <summary>
    /// Plays the loss scene, records the attempt and the best time, and saves. It then restarts the
    /// run through ResurrectionSetValue instead of showing the result page.
    /// </summary>
    private IEnumerator ResurrectionAnim()
    {
        // When paused, this waits a single end-of-frame only; it does not hold until the game
        // resumes.
        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        // Both loss coroutines raise the saved retry count and the session attempt counter.
        GameDb.ConcentrateData.RetryCount++;
        Singleton<GameMgr>.Instance.numOfAttempt_endless++;

        PlayerControl.HideHitBtnImmidiatly();
        StopCoroutine("ConcentrateTimeCount");
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        // Switches to the dark loss theme: black table and figure sprites, white trail and text,
        // and a near-black background.
        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;

        BTCore.BallTrailImageTmp.color = Color.white;
        ScoreText.color = Color.white;

        BgImage.color = JalraTorUtil.HexToColor("161616FF");
        ModeText.color = Color.white;

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

        BTCore.ManASurpriseImage.enabled = true;
        // The surprise mark scales to 3 × 2.4 with a bounce over 0.3 s and stays visible through
        // the 0.7 s wait below.
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), 0.3f).setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        TouchBlockEnable(true);
        // The win and lose images are placed under each figure's spot, with offsets scaled by
        // UIScaleFactor like the rest of the layout. A2 and A3 share x 0, and B2 and B3 share x
        // 49.3.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }

        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;

        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;

        BTCore.ManAWinLoseImage.color = new Vector4(1f, 1f, 1f, 1f);
        BTCore.ManBWinLoseImage.color = new Vector4(1f, 1f, 1f, 1f);
        // SetNativeSize has to follow the sprite assignment so that each image takes the size of
        // its new win or lose sprite.
        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        // The winner's image bounces 50 units up and back twice.
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);

        // From this point ResurrectionSetValue and ResultPage_Retry are allowed to restart the
        // run.
        isLose = true;

        // Counts a death at the current stage index. For example, OutterStageOrder 2 with
        // PlayerScore 0 increments slot 10. SetUserLevel reads slot 0.
        GameDb.StageRetryCount[GameDb.OutterStageOrder * 5 + PlayerScore]++;

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        // Once HasPlay is set, the stored best only rises. On the very first play the time is
        // stored whatever its value, and HasPlay is set. The class and badge come from
        // GetScoreClass for the new best.
        if (GameDb.ConcentrateData.HasPlay)
        {
            if (ConcentrateTime > GameDb.ConcentrateData.BestScore)
            {
                GameDb.ConcentrateData.BestScore = ConcentrateTime;
                GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
                GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
            }
        }
        else
        {
            GameDb.ConcentrateData.BestScore = ConcentrateTime;
            GameDb.ConcentrateData.HasPlay = true;
            GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
            GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
        }
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.ConcentrateModeScene_Retry);

        Singleton<GameMgr>.Instance.ShowAdInterstitial();
        LeanTween.textColor(ModeText.rectTransform, JalraTorUtil.HexToColor("161616FF"), 0.20f);

        // Saves before the restart, so the recorded best and counters are on disk before the run
        // continues.
        SaveGameDbToDiskIfOk();

        ResurrectionSetValue();
    }

    /// <summary>
    /// Plays the same loss scene as ResurrectionAnim, then runs an ad check and shows the result
    /// page with this run's time, the best time and this run's class.
    /// </summary>
    private IEnumerator LoseAnim()
    {
        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        GameDb.ConcentrateData.RetryCount++;
        Singleton<GameMgr>.Instance.numOfAttempt_endless++;

        PlayerControl.HideHitBtnImmidiatly();
        StopCoroutine("ConcentrateTimeCount");
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;

        BTCore.BallTrailImageTmp.color = Color.white;
        ScoreText.color = Color.white;

        BgImage.color = JalraTorUtil.HexToColor("161616FF");
        ModeText.color = Color.white;

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

        BTCore.ManASurpriseImage.enabled = true;
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), 0.3f).setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        TouchBlockEnable(true);
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;

            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }

        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;

        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;

        BTCore.ManAWinLoseImage.color = new Vector4(1f, 1f, 1f, 1f);
        BTCore.ManBWinLoseImage.color = new Vector4(1f, 1f, 1f, 1f);
        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);

        isLose = true;

        GameDb.StageRetryCount[GameDb.OutterStageOrder * 5 + PlayerScore]++;

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;
        // A conditional interstitial check sits between the two half-second waits.
        Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();
        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        // The result page object is activated before the best is updated. The page receives its
        // values afterwards through ShowResultPage.
        ResultPage.gameObject.SetActive(true);

        if (GameDb.ConcentrateData.HasPlay)
        {
            if (ConcentrateTime > GameDb.ConcentrateData.BestScore)
            {
                GameDb.ConcentrateData.BestScore = ConcentrateTime;
                GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
                GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
            }
        }
        else
        {
            GameDb.ConcentrateData.BestScore = ConcentrateTime;
            GameDb.ConcentrateData.HasPlay = true;
            GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
            GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
        }

        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.ConcentrateModeScene_Retry);

        Singleton<GameMgr>.Instance.ShowAdInterstitial();
        // The class shown is the one for this run's time, not for the stored best.
        ScoreClassInterval classInfo = GetScoreClass(ConcentrateTime);
        LeanTween.textColor(ModeText.rectTransform, JalraTorUtil.HexToColor("161616FF"), 0.20f);

        // Times are shown with one decimal and an apostrophe in place of the point, so 12.34 s
        // appears as "12'3".
        ResultPage.ShowResultPage(string.Format("{0:F1}", ConcentrateTime).Replace('.', '\''),
        string.Format("{0:F1}", GameDb.ConcentrateData.BestScore).Replace('.', '\''), classInfo.className, classInfo.badgeColor, classInfo.talkWord);

        SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Toggles the panel's GameObject and its Image together. Blocking is on during the intro and
    /// after a loss, and it is lifted when the hit buttons appear.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Places each interval GameDb.UserBiasPercentage of the way between its bounds, then
    /// multiplies it by a factor chosen by UserLevelType and stage band. For example, a bias of 0.3
    /// gives middle 0.017 + 0.023 × 0.3 = 0.0239. Type 1 at stage 1 with PlayerScore 0 is step 5 of
    /// 15, so the factor is Lerp(1, 0.88, 1/3) = 0.96 and the result is about 0.0229.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.04f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * GameDb.UserBiasPercentage;

        // Level types outside 1 to 4, and stages above 9 within those types, get no factor, so
        // their intervals keep the plain bias-derived values.
        switch (GameDb.UserLevelType)
        {
            case 1:
                // Stages 0 to 2 count steps from index 0 over 15. Stages 3 and 4 count from index
                // 15 over 30, and stages 5 and 6 count from index 25 over 40. Because Lerp clamps,
                // steps past the total stay at the end value. Stage 3 with PlayerScore 0 sits at
                // step 0 of its band, and stage 4 at step 5.
                if (GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1f, 0.88f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                }
                else if (GameDb.OutterStageOrder >= 3 && GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.80f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.90f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.90f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                }
                else if (GameDb.OutterStageOrder >= 5 && GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.80f, 0.71f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    PlayerSideFrameInterval *= BiasFormula(0.90f, 0.71f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    EnemySideFrameInterval *= BiasFormula(0.90f, 0.71f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                }
                else if (GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.69f;
                    PlayerSideFrameInterval *= 0.70f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.66f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }
                break;

            case 2:
                if (GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1.0f, 0.92f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                }
                else if (GameDb.OutterStageOrder >= 3 && GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                }
                else if (GameDb.OutterStageOrder >= 5 && GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.74f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.74f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.74f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                }
                else if (GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.73f;
                    PlayerSideFrameInterval *= 0.70f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.66f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }
                break;

            case 3:
                if (GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1.0f, 0.92f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                }
                else if (GameDb.OutterStageOrder >= 3 && GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                }
                else if (GameDb.OutterStageOrder >= 5 && GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.78f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                }
                else if (GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.76f;
                    PlayerSideFrameInterval *= 0.76f;
                    EnemySideFrameInterval *= 0.76f;
                }
                else if (GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.68f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.74f;
                }
                else if (GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }
                break;

            case 4:
                if (GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1.0f, 0.92f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.20f, GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
                }
                else if (GameDb.OutterStageOrder >= 3 && GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
                }
                else if (GameDb.OutterStageOrder >= 5 && GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.76f, GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
                }
                else if (GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.76f;
                    PlayerSideFrameInterval *= 0.76f;
                    EnemySideFrameInterval *= 0.76f;
                }
                else if (GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.68f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.74f;
                }
                else if (GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }
                break;
        }
    }

    /// <summary>
    /// Counts deaths as tutorial retries plus retries at stage index 0 and maps the total to a
    /// type. A total of 0 or 1 gives type 1 with bias 0.3, 2 gives type 2 with 0.45, 3 gives type 3
    /// with 0.45, and 4 or more gives type 4 with 0.7. It then saves.
    /// </summary>
    public void SetUserLevel()
    {
        int currentDieNum = GameDb.Tutorial_RetryCount + GameDb.StageRetryCount[0];
        if (currentDieNum <= 1)
        {
            GameDb.UserLevelType = 1;
            GameDb.UserBiasPercentage = 0.3f;
        }
        else if (currentDieNum > 1 && currentDieNum <= 2)
        {
            GameDb.UserLevelType = 2;
            GameDb.UserBiasPercentage = 0.45f;
        }
        else if (currentDieNum > 2 && currentDieNum <= 3)
        {
            GameDb.UserLevelType = 3;
            GameDb.UserBiasPercentage = 0.45f;
        }
        else if (currentDieNum > 3)
        {
            GameDb.UserLevelType = 4;
            GameDb.UserBiasPercentage = 0.70f;
        }
        SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Lowers the bias from a per-type base by an amount proportional to
    /// GameDb.BiasPercentagePivot, then clamps it from below. It does not save GameDb itself.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        //for anti casual player
        if (GameDb.OutterStageOrder > 2 && GameDb.UserLevelType == 0)
        {
            GameDb.UserLevelType = 2;
        }
        // Stages 7, 8 and 9 cap the pivot at 15, 13 and 11, which limits how far the bias can drop
        // on those stages.
        if (GameDb.OutterStageOrder == 7 && GameDb.BiasPercentagePivot > 15)
        {
            GameDb.BiasPercentagePivot = 15;
        }
        else if (GameDb.OutterStageOrder == 8 && GameDb.BiasPercentagePivot > 13)
        {
            GameDb.BiasPercentagePivot = 13;
        }
        else if (GameDb.OutterStageOrder == 9 && GameDb.BiasPercentagePivot > 11)
        {
            GameDb.BiasPercentagePivot = 11;
        }

        // For example, type 1 with pivot 10 subtracts 10 / 5 × 0.025 = 0.05 from
        // Fast_BiasPercentage, and type 2 with pivot 8 subtracts 8 / 4 × 0.03 = 0.06 from
        // Middle_BiasPercentage. Type 0 gets no subtraction.
        if (GameDb.UserLevelType == 1)
        {
            GameDb.UserBiasPercentage = GameDb.Fast_BiasPercentage - ((GameDb.BiasPercentagePivot / 5) * 0.025f);
        }
        else if (GameDb.UserLevelType == 2)
        {
            GameDb.UserBiasPercentage = GameDb.Middle_BiasPercentage - ((GameDb.BiasPercentagePivot / 4) * 0.03f);
        }
        else if (GameDb.UserLevelType == 3)
        {
            GameDb.UserBiasPercentage = GameDb.MiddleHigh_BiasPercentage - ((GameDb.BiasPercentagePivot / 4) * 0.03f);
        }
        else if (GameDb.UserLevelType == 4)
        {
            GameDb.UserBiasPercentage = GameDb.Slow_BiasPercentage - ((GameDb.BiasPercentagePivot / 4) * 0.027f);
        }

        // Applies the floors: 0.095 for type 4, otherwise 0.091 for stages 10 to 15 and 0.090 for
        // all other stages.
        if (GameDb.UserLevelType == 4)
        {
            if (GameDb.UserBiasPercentage < 0.095f)
            {
                GameDb.UserBiasPercentage = 0.095f;
            }
        }
        else if (GameDb.OutterStageOrder <= 9)
        {
            if (GameDb.UserBiasPercentage < 0.090f)
            {
                GameDb.UserBiasPercentage = 0.090f;
            }
        }
        else if (GameDb.OutterStageOrder > 9 && GameDb.OutterStageOrder < 16)
        {
            if (GameDb.UserBiasPercentage < 0.091f)
            {
                GameDb.UserBiasPercentage = 0.091f;
            }
        }
        else
        {
            if (GameDb.UserBiasPercentage < 0.090f)
            {
                GameDb.UserBiasPercentage = 0.090f;
            }
        }
    }

    /// <summary>
    /// Mathf.Lerp with t = curstep / totalstep, clamped to [0, 1]. For example, BiasFormula(1.6,
    /// 1.2, 5, 15) ≈ 1.467.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return UnityEngine.Mathf.Lerp(startValue, endvalue, curstep / totalstep);
    }

    /// <summary>
    /// Each loop adds the last frame's deltaTime. While paused, it yields frame after frame without
    /// adding anything. It then writes the time with two decimals and an apostrophe, matching the
    /// "0'00" reset text, so 3.456 s shows as "3'46". It must be started by its string name so that
    /// StopCoroutine("ConcentrateTimeCount") can find it.
    /// </summary>
    public IEnumerator ConcentrateTimeCount()
    {
        while (true)
        {
            ConcentrateTime += Time.deltaTime;
            while (isGamePause)
                yield return WaitForEndOfFrameDelay;
            ScoreText.text = string.Format("{0:F}", ConcentrateTime).Replace('.', '\'');
            yield return WaitForEndOfFrameDelay;
        }
    }

    #region//reset
    /// <summary>
    /// Restores the normal look, puts both figures back at their start spots (A1 and B1), and
    /// clears the run's time, score and round before the level is reloaded.
    /// </summary>
    public void Reset_Retry()
    {
        BTCore.SequenceState = Core.SequenceStates.From;

        BTCore.ManAImage.enabled = true;

        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;

        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;

        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

        // The player image slides back to A1's spot over 0.05 s, while the rival is placed at
        // once.
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.10f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.BallTrailImageTmp.color = Color.black;

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");

        BTCore.gameObject.transform.localScale = Vector3.one;

        BTCore.ManBFirstLookImage.enabled = true;

        // Hides the result page left over from the previous loss.
        ResultPage.CloseAndReset();

        PlayerScore = 0;
        RoundCount = 0;
        ConcentrateTime = 0f;

        ScoreText.text = "0'00";

        BgImage.color = JalraTorUtil.HexToColor("FFCB39");
        ScoreText.color = JalraTorUtil.HexToColor("161616FF");
        ModeText.color = JalraTorUtil.HexToColor("161616FF");

        // PlayerScore is 0 here, so the level index is OutterStageOrder × 5 + 1, for example 11
        // for stage 2.
        RivalModeModel.LoadLevelProb(GameDb.OutterStageOrder * 5 + PlayerScore + 1);
    }

    /// <summary>
    /// Performs the same visual reset as Reset_Retry but keeps BTCore's scale, the result page
    /// state, the time, the score and the round, and does not reload the level, so the run carries
    /// on.
    /// </summary>
    public void Resurrection_Retry()
    {
        BTCore.SequenceState = Core.SequenceStates.From;

        BTCore.ManAImage.enabled = true;

        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;

        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;

        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.10f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.BallTrailImageTmp.color = Color.black;

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");

        BTCore.ManBFirstLookImage.enabled = true;

        BgImage.color = JalraTorUtil.HexToColor("FFCB39");
        ScoreText.color = JalraTorUtil.HexToColor("161616FF");
        ModeText.color = JalraTorUtil.HexToColor("161616FF");
    }

    /// <summary>
    /// Blocks touch, fades in the table, the player and the rival's first-look image over 0.4 s,
    /// initialises the model and loads stage index OutterStageOrder × 5 + 1. At 1.8 s the settings
    /// button shows and the run starts, with back navigation allowed from 1.9 s. At 4.15 s the
    /// timer starts, the rival swaps to its playing image, touch unblocks and the hit buttons
    /// appear.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);

        BgImage.color = JalraTorUtil.HexToColor("FFCB39");
        BTCore.ManBImage.color = new Vector4(1f, 1f, 1f, 1f);

        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.10f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        // The player, the first-look image and the table start at zero alpha so that the
        // LeanTween.alpha calls below fade them in.
        BTCore.ManAImage.color = new Vector4(1f, 1f, 1f, 0f);

        BTCore.ManBFirstLookImage.color = new Vector4(1f, 1f, 1f, 0f);
        BTCore.TableImage.color = new Vector4(1f, 1f, 1f, 0f);

        BTCore.ManBNameTextLine1.text = string.Empty;
        BTCore.ManBNameTextLine2.text = string.Empty;

        BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("16161600");

        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;

        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;

        ModeText.color = JalraTorUtil.HexToColor("161616FF");

        PlayerScore = 0;
        ConcentrateTime = 0f;

        RivalModeModel.Init();

        RivalModeModel.LoadLevelProb(GameDb.OutterStageOrder * 5 + PlayerScore + 1);
        LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);

        LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1, 0.4f);

        // The nested delays add up to 0.8 + 1.0 = 1.8 s before the run starts.
        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.delayedCall(1.0f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Singleton<GameMgr>.Instance.canBack = true;
                });

                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () =>
                {
                    StartCoroutine("ConcentrateTimeCount");
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 15f * 2, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                    TouchBlockEnable(false);
                    PlayerControl.ShowHitBtn(1f);
                });
            });
        });
    }
    #endregion
    /// <summary>
    /// Only pausing shows the pause page; unpausing just clears the flag and passes the state to
    /// PlayerControl. The timer and loss coroutines read the flag.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;
        if (pause)
            PausePage.Show();
        PlayerControl.Pause(pause);
    }

    /// <summary>
    /// Returns the first row whose half-open range holds the score, so 8.0 gives B and 7.99 gives
    /// C. A score that no row holds, such as a negative one, falls back to the S row.
    /// </summary>
    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach (var item in scoreClassIntervalList)
        {
            if (score >= item.lowerbound && score < item.upperbound)
            {
                return item;
            }
        }
        return scoreClassIntervalList.Find(x => x.className == "S");
    }
}
