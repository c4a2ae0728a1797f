/*
 * Runs one table-tennis scene in which the player's figure (the "A" side) returns balls fed by a
 * scripted rival (the "B" side). The scene's Core raises delegates at fixed points of each rally,
 * and the handlers here respond: they pick the next round data and positions from RivalModeModel,
 * choose trail and sequence names, and set frame intervals. A win or loss starts a coroutine that
 * plays the outcome. A win raises PlayerScore, loads a harder level and restarts the rally. A loss
 * records statistics, saves them and shows the result page, from which Retry resets the board. The
 * isGamePause flag, set through Pause, is checked at points along these coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestModeScene : BaseScene
{
    /// <summary>
    /// Rally engine shared by every handler below. Its position strings (A1–A3, B1–B3), hit
    /// positions and sequence state are read and written from here, so they must stay in step with
    /// the names built into the trail and sequence strings.
    /// </summary>
    public Core BTCore;
    public PausePageBase PausePage;
    public ResultPageBase ResultPage;
    public PlayerControlBase PlayerControl;
    public RivalModeModel RivalModeModel;
    public TestBridge TestBridge;
    public TestEnemyDetail TestEnemyDetail;
    /// <summary>
    /// Round data taken from the model at the start of each from-ball. Its MovementType and
    /// SpeedType may be overwritten for B2/B3 before they are used.
    /// </summary>
    public RoundData CurRoundData;
    public RoundData NextRoundData;
    /// <summary>
    /// Incremented once per to-ball and compared with RivalModeModel.Level_Goal(). It is set back
    /// to 0 on disable, after each win and on retry, so only the first entry starts from 1.
    /// </summary>
    public int RoundCount = 1;
    public GameObject BridgeGroup;
    public Image BgImage;
    public Text ScoreText;
    public Text ModeText;

    /// <summary>
    /// Full-screen image whose GameObject and Image are switched on together by TouchBlockEnable to
    /// keep input off the controls during intros and outcome animations.
    /// </summary>
    [Header("Touch Panel")]
    public Image TouchBlockPanel;

    /// <summary>
    /// Starting values only. Core_SetFromBall copies the middle and player-side values from
    /// RivalModeModel on every normal from-ball and then scales the player-side value, so each
    /// round's scaling starts fresh rather than compounding. EnemySideFrameInterval is not read in
    /// this class.
    /// </summary>
    [Header("Speed Value")]
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;

    /// <summary>
    /// Count of rounds won in this run. It picks the next level difficulty, the retry-statistics
    /// slot and the score class shown on the result page.
    /// </summary>
    public int PlayerScore = 0;
    /// <summary>
    /// Set only at the end of LoseAnim, so the Retry handler ignores clicks until the loss
    /// animation has reached that point, and it is cleared on the first accepted retry, which also
    /// blocks repeated clicks.
    /// </summary>
    bool isLose = false;
    /// <summary>
    /// Records whether the last return was fast. The only reader, Core_Touch_ManB_Table, applies
    /// the same interval either way.
    /// </summary>
    bool isHitSweetSpot = false;
    /// <summary>
    /// Written only by Pause. Each check in the coroutines yields a single end-of-frame when it is
    /// true, which delays that step by one frame rather than holding it until the game resumes.
    /// </summary>
    bool isGamePause = false;
    /// <summary>
    /// One shared WaitForEndOfFrame instance, reused by every yield, so no new yield object is
    /// allocated each time.
    /// </summary>
    private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    /// <summary>
    /// Score bands, each with an inclusive lower and an exclusive upper bound, listed in ascending
    /// order with no gaps from 0 to 100. GetScoreClass returns the first band that contains the
    /// score. For example, a score of 3 falls in the third band, since 1 ≤ 3 fails its upper bound
    /// check of 3 in the second.
    /// </summary>
    private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>()
    {
        new ScoreClassInterval()
        {
            className = "D",
            lowerbound = 0,
            upperbound = 1,
            badgeColor = "bad83aFF",
            talkWord = "乌拉！!"
        },
        new ScoreClassInterval()
        {
            className = "C",
            lowerbound = 1,
            upperbound = 3,
            badgeColor = "ffcb39FF",
            talkWord = "哇呀！"
        },
        new ScoreClassInterval()
        {
            className = "B",
            lowerbound = 3,
            upperbound = 5,
            badgeColor = "ffa750FF",
            talkWord = "太棒了我的哥！"
        },
        new ScoreClassInterval()
        {
            className = "A",
            lowerbound = 5,
            upperbound = 7,
            badgeColor = "ff9376FF",
            talkWord = "放手去做吧！"
        },new ScoreClassInterval()
        {
            className = "S",
            lowerbound = 7,
            upperbound = 100,
            badgeColor = "ff6c9aFF",
            talkWord = "你是万里挑一的！"
        }
    };

    /// <summary>
    /// Unity calls this when the scene view turns on. It tags the game mode and scene state, wires
    /// the Core and page delegates, and then starts the entry intro through Reset_EnterGame.
    /// </summary>
    protected override void OnViewEnable()
    {
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.TestMode;
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.TestModeScene);
        // Every handler is removed before it is added again, so enabling the view again does not
        // register the same handler twice and fire it twice per event.
        this.BTCore.Set_FromBall_Delegate -= Core_SetFromBall;
        this.BTCore.Set_ToBall_Delegate -= Core_SetToBall;
        this.BTCore.Lose_Delegate -= Core_Lose;
        this.BTCore.Touch_ManA_Table_Delegate -= Core_Touch_ManA_Table;
        this.BTCore.Touch_ManB_Table_Delegate -= Core_Touch_ManB_Table;
        this.PausePage.OnResumeBtnClickDelegate -= PausePageBase_OnResumeBtnClick;
        this.PausePage.OnHomeBtnClickDelegate -= PausePageBase_OnGoHomeBtnClick;
        this.ResultPage.OnRetryBtnClickDelegate -= ResultPageBase_OnRetryBtnCLick;
        this.ResultPage.OnHomeBtnClickDelegate -= PausePageBase_OnGoHomeBtnClick;

        // Core is initialised after the old handlers are removed and before the new ones are
        // attached.
        this.BTCore.Init();
        this.BTCore.Set_FromBall_Delegate += Core_SetFromBall;
        this.BTCore.Set_ToBall_Delegate += Core_SetToBall;
        this.BTCore.Lose_Delegate += Core_Lose;
        this.BTCore.Touch_ManA_Table_Delegate += Core_Touch_ManA_Table;
        this.BTCore.Touch_ManB_Table_Delegate += Core_Touch_ManB_Table;
        this.PlayerControl.Init();
        this.PlayerControl.OnLeftPanelDownDelegate += PlayerControlBase_GoLeft;
        this.PlayerControl.OnRightPanelDownDelegate += PlayerControlBase_GoRight;
        this.PausePage.OnResumeBtnClickDelegate += PausePageBase_OnResumeBtnClick;
        this.PausePage.OnHomeBtnClickDelegate += PausePageBase_OnGoHomeBtnClick;
        this.ResultPage.OnRetryBtnClickDelegate += ResultPageBase_OnRetryBtnCLick;
        this.ResultPage.OnHomeBtnClickDelegate += PausePageBase_OnGoHomeBtnClick;
        this.TestBridge.Init();
        // Back navigation stays off until Reset_EnterGame turns it on again near the end of the
        // intro.
        Singleton<GameMgr>.Instance.canBack = false;

        // The settings button is hidden over 0.1 s, and its sprite is swapped to the pause sprite
        // only after that same 0.1 s, once it is out of view.
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        LeanTween.delayedCall(0.1f, () =>
        {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });

        RivalModeModel.Init();
        // Difficulty level formula, shared with WinAnim: 3 + 2 × score. At score 0 this loads
        // level 3.
        RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);

        Reset_EnterGame();
    }
    protected override void OnViewDisable()
    {
        PausePage.ResetOnLeaveScene();
        ResultPage.ResetOnLeaveScene();
        PlayerControl.ResetOnLeaveScene();
        RoundCount = 0;
        isGamePause = false;
        StopAllCoroutines();
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    /// <summary>
    /// Core calls this when the rival is about to serve or return. The rival first moves to the
    /// position chosen in the previous to-ball. If the round goal has been reached, the rival loses
    /// and the win sequence starts. Otherwise, the next round's data decides where the player must
    /// hit and how fast each leg of the ball runs.
    /// </summary>
    public void Core_SetFromBall()
    {
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        // Core_SetToBall increments RoundCount before this runs, so the goal check here sees the
        // same count that made the to-ball mark this round as the rival's losing one.
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.SequenceState = Core.SequenceStates.ManBLose;
            // Trail and sequence names are built as Lose-<player hit position>-<rival position>
            // Image. The chosen spots must have a matching asset name in Core.
            BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.SetLoseBallFrameInterval(0.04f);
            // The score is raised here, before WinAnim starts, so WinAnim already shows and uses
            // the new score.
            PlayerScore += 1;
            StartCoroutine("WinAnim");
        }
        else
        {
            BTCore.SequenceState = Core.SequenceStates.From;
            // Takes the data for this round number out of the model. The model's interval values
            // are copied next, which resets any scaling applied in the previous round.
            CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
            MiddleFrameInterval = RivalModeModel.middleFrameInterval;
            PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

            // The landing spot on the player's side is looked up from the rival's current position
            // in the standing table, using its left or right target.
            if (CurRoundData.IsFromLeft)
            {
                BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
            }
            else
            {
                BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
            }
            // From B2 the table result is replaced by a roll. Random.Range(1, 4) with ints yields
            // 1, 2 or 3, so A1 comes up two times in three and A3 one time in three.
            if (BTCore.ManBCurPos == "B2")
            {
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

            // Balls from B2 and B3 are always treated as fast with no speed effect, so they skip
            // the slow branch and the impulse tiers below and take the plain 0.9 × scaling.
            if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
            {
                CurRoundData.MovementType = MovementType.Fast;
                CurRoundData.SpeedType = SpeedType.Nothing;
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
            }

            // Slow balls use the -Slow trail and ease their interval in two tweens. With a middle
            // value of 0.023, it rises from 0.0092 to 0.023 over 0.138 s, and then from 0.023 to
            // 0.024 over 0.115 s.
            if (CurRoundData.MovementType == MovementType.Slow)
            {
                BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
                BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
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
                // An impulse ball starts with a short interval that gets shorter as the stage
                // order rises: 0.4 up to stage 3, 0.3 for stages 4–5, 0.27 for 6–7 and 0.24 above
                // 7. The player-side leg is scaled by 0.7, or by 0.64 above stage 7. For example,
                // at stage 2 with a model player-side value of 0.023, the result is 0.0161.
                if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
                {
                    if (TechMgr.Datastore.GameDb.OutterStageOrder <= 3)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.4f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 3 && TechMgr.Datastore.GameDb.OutterStageOrder <= 5)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.3f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 5 && TechMgr.Datastore.GameDb.OutterStageOrder <= 7)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
                    }
                }
                else
                {
                    // Other fast balls take a mild 0.9 scaling on both legs.
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
                }
            }
        }
    }
    /// <summary>
    /// Core calls this when the player returns the ball. It advances the round count, picks where
    /// the rival will stand next, chooses the rival's swing style and sets the return speed from
    /// how early the hit was.
    /// </summary>
    public void Core_SetToBall()
    {
        RoundCount += 1;
        NextRoundData = RivalModeModel.Level_GetNextRoundData();

        // When this return reaches the goal, Core is flagged so the rival misses it;
        // Core_SetFromBall then sees the same count and plays the win.
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.IsManBLoseAtThisRound = true;
        }
        // Left or right is a fair coin flip between 0 and 1. Both stage branches below look up the
        // rival's next spot from the player's hit position in the same way.
        int leftRnd = Random.Range(0, 2);
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            if (leftRnd == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }
        else
        {
            if (leftRnd == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }

        // The rival swings gently only when the coming round is slow and it will stand anywhere
        // but B3; every other case uses the hard swing.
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

        // A hit counts as a sweet spot when the current sprite index is less than six frames past
        // the hit-back start. For example, with a start of 10, index 15 gets the 0.4 × middle
        // interval and the force sound, while index 16 gets 0.7 ×.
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
    /// Core calls this when the player misses.
    /// </summary>
    public void Core_Lose()
    {
        this.BridgeGroup.SetActive(true);
        // The coroutine is started by its name as a string, so renaming LoseAnim breaks this call
        // without a compile error. StopAllCoroutines in OnViewDisable still stops it.
        StartCoroutine("LoseAnim");
    }
    /// <summary>
    /// Core calls this when the ball lands on the player's side. The from-ball interval for the
    /// rest of the flight becomes the player-side value from Core_SetFromBall, stretched for A3
    /// landings. Those landings take ×1 from B3 or ×1.3 from B2 below stage 8, and ×1.1 or ×1.45
    /// from stage 8 on. An A3 landing from any other rival spot leaves the interval unchanged.
    /// </summary>
    public void Core_Touch_ManA_Table()
    {
        if (BTCore.ManAHitPos == "A3")
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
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
            BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
        }

    }
    /// <summary>
    /// Core calls this when the return lands on the rival's side. It sets the rest of the to-ball
    /// flight to 1.1 × the model's middle interval.
    /// </summary>
    public void Core_Touch_ManB_Table()
    {
        if (isHitSweetSpot)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
    }
    /// <summary>
    /// Left input: ignored while Core's swing cooldown is set. Otherwise it sets the cooldown and
    /// always leaves the player at A1. From A2 or A3 it first tweens the figure over 0.05 s to A1's
    /// spot, which is scaled by UIScaleFactor, and swings when the tween ends.
    /// </summary>
    public void PlayerControlBase_GoLeft()
    {
        if (BTCore.IsInSwingColddown == false)
        {
            BTCore.IsInSwingColddown = true;
            // After a loss the player's swing uses the black sprite sequence, matching the
            // darkened scene set up in LoseAnim.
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
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
            }
        }
    }
    /// <summary>
    /// Right input: also guarded by the swing cooldown. A2 and A3 share the same screen spot (x =
    /// 0), so the logical position is chosen from where the ball will land. From A1 the figure
    /// tweens to x = 0 and becomes A3 if the hit position is A3, or A2 otherwise. From A3 it
    /// becomes A2 only if the ball lands at A2. Unlike GoLeft, this does not change the swing
    /// sequence.
    /// </summary>
    public void PlayerControlBase_GoRight()
    {
        if (BTCore.IsInSwingColddown == false)
        {
            BTCore.IsInSwingColddown = true;
            switch (BTCore.ManACurPos)
            {
                case "A1":
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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
    /// Retry from the result page. Reset_Retry restores the board and the run, and Core is stopped,
    /// and then the rally restarts on a delay. Settings show at 0.5 s, back navigation and scene
    /// state follow 0.2 s later, and Core runs again at 0.5 s. Input opens 2.35 s after that, when
    /// the rival's first-look image bobs once and is replaced by the normal rival image.
    /// </summary>
    public void ResultPageBase_OnRetryBtnCLick()
    {
        if (isLose == true)
        {
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;
            Reset_Retry();
            BTCore.StopRun();
            BTCore.ManBFirstLookImage.enabled = true;
            LeanTween.delayedCall(0.5f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () =>
                {
                    Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.TestModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () =>
                {
                    PlayerControl.ShowHitBtn(1f);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, (BTCore.ManBFirstLookImage.transform.localPosition.y + 30f), 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });

            });
        }
    }
    /// <summary>
    /// Both pause-page buttons pass the action on to the shared Settings object. The result page's
    /// home button is wired to the same home handler in OnViewEnable.
    /// </summary>
    public void PausePageBase_OnResumeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }
    public void PausePageBase_OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }
    /// <summary>
    /// The GameObject and Image are both switched so the blocking state is the same whichever of
    /// the two other code last changed.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }
    #region Coroutine
    /// <summary>
    /// Loss sequence: it darkens the scene and the players and marks the player's figure with a
    /// surprise image. After 0.7 s it swaps both figures for win/lose images at their current
    /// spots. It then records retry and best-score statistics, shows an interstitial, opens the
    /// result page and saves the data store. The total waiting time is about 1.7 s plus any paused
    /// frames.
    /// </summary>
    IEnumerator LoseAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        // Counters are raised before any visual change, so a loss is counted even if the view is
        // left partway through the animation.
        TechMgr.Datastore.GameDb.EyesightData.RetryCount += 1;
        Singleton<GameMgr>.Instance.numOfAttempt_endless += 1;
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
        PlayerControl.HideHitBtnImmidiatly();
        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);
        if (BTCore.IsInSwingColddown == false)
        {
            // The player's idle sprite is blackened only when no swing is playing, which leaves
            // any swing in progress on its current frame; later swings use the black sequence set
            // next.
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
        {
            yield return WaitForEndOfFrameDelay;
        }
        TouchBlockEnable(true);

        // The player's win/lose image goes to A1's spot, or to the shared x = 0 spot for A2 and
        // A3. The rival's image goes to B1's spot, or to the shared spot for B2 and B3. All
        // coordinates are scaled by UIScaleFactor.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }
        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

        }
        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
        BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        // SetNativeSize is applied after the sprites are assigned, so each image takes the size of
        // its new sprite.
        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, (BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f), 0.07f).setLoopPingPong(2);
        // Retry becomes possible from this point on, before the result page itself appears.
        isLose = true;
        // The retry slot is found as stage order times five plus score. For example, stage 2 with
        // score 3 uses index 13. A score above 4 counts in the stage's last slot.
        TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + Mathf.Min(PlayerScore, 4)] += 1;
        yield return new WaitForSeconds(0.5f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();
        yield return new WaitForSeconds(0.5f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        ResultPage.gameObject.SetActive(true);

        // On the first recorded game the score is stored whatever its value. After that, the best
        // score, class and badge change only on a strictly higher score.
        if (TechMgr.Datastore.GameDb.EyesightData.HasPlay)
        {
            if (PlayerScore > TechMgr.Datastore.GameDb.EyesightData.BestScore)
            {
                TechMgr.Datastore.GameDb.EyesightData.BestScore = PlayerScore;
                TechMgr.Datastore.GameDb.EyesightData.ScoreClass = GetScoreClass(PlayerScore).className;
                TechMgr.Datastore.GameDb.EyesightData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
            }
        }
        else
        {
            TechMgr.Datastore.GameDb.EyesightData.BestScore = PlayerScore;
            TechMgr.Datastore.GameDb.EyesightData.HasPlay = true;
            TechMgr.Datastore.GameDb.EyesightData.ScoreClass = GetScoreClass(PlayerScore).className;
            TechMgr.Datastore.GameDb.EyesightData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
        }
        // The scene state is switched to the retry state before the result page is filled in. The
        // Retry handler sets it back to TestModeScene.
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EyesightModeScene_Retry);
        Singleton<GameMgr>.Instance.ShowAdInterstitial();
        // The result page shows the class of this run's score, while the best score comes from the
        // stored statistics, which may belong to an earlier run.
        ScoreClassInterval classInfo = GetScoreClass(PlayerScore);

        LeanTween.textColor(ModeText.rectTransform, JalraTorUtil.HexToColor("161616FF"), 0.2f);

        ResultPage.ShowResultPage(PlayerScore + "", TechMgr.Datastore.GameDb.EyesightData.BestScore + "", classInfo.className, classInfo.badgeColor, classInfo.talkWord);
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        // PauseAnim runs on the TestBridge component, so its lifetime follows that object rather
        // than this one.
        TestBridge.StartCoroutine("PauseAnim");
    }
    /// <summary>
    /// Win sequence, started after Core_SetFromBall has raised the score. It shows the rival's
    /// surprise, then the win/lose images, and tilts the table. It then updates the score text,
    /// loads the next level, resets the positions and restarts Core without the intro, opening
    /// input again after about 3.5 s in all.
    /// </summary>
    IEnumerator WinAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        BTCore.ManBSurpriseImage.enabled = true;

        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }
        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }
        TouchBlockEnable(true);
        yield return new WaitForSeconds(1.1f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        BTCore.ManBSurpriseImage.enabled = false;
        BTCore.ManAImage.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;
        LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, (BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50f), 0.07f).setLoopPingPong(2);
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManBWinLoseImage.SetNativeSize();

        yield return new WaitForSeconds(0.15f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        yield return new WaitForSeconds(0.35f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        if (PlayerScore < 11)
        {
            // Each win below score 11 adds 30° to Core's current Z rotation, and Reset_WinGame
            // does not undo it, so the tilt builds up. For example, after three wins it is 90°.
            // Only Reset_Retry sets it back to zero.
            LeanTween.rotateZ(BTCore.gameObject, BTCore.gameObject.transform.eulerAngles.z + 30f, 1f).setEase(LeanTweenType.easeInOutElastic);
        }

        yield return new WaitForSeconds(0.8f);
        ScoreText.text = PlayerScore + "";
        LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.1f, 0.12f).setLoopPingPong(1);
        yield return new WaitForSeconds(0.5f);
        // Level = 3 + 2 × score up to score 25 (level 53). From score 26 on, the level is fixed at
        // 70.
        if (PlayerScore * 2 <= 50)
        {
            RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
        }
        else
        {
            RivalModeModel.LoadLevelProb(70);
        }
        // RoundCount restarts at 0 for the new level, because the next to-ball adds one before it
        // is compared with the level goal.
        RoundCount = 0;
        Reset_WinGame();
        yield return new WaitForSeconds(0.35f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        BTCore.StartRun(false);
        yield return new WaitForSeconds(0.25f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        TouchBlockEnable(false);
        PlayerControl.ShowHitBtn(1f);
    }
    /// <summary>
    /// Restores both figures and their base positions between won rounds. The score, rotation and
    /// table colours are left as they are.
    /// </summary>
    public void Reset_WinGame()
    {
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAImage.enabled = true;
        BTCore.ManBImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        // The rival image is tweened and also placed at the same spot straight away, so it is
        // already at B1's spot when Core restarts, even while the tween is still running.
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        // The positions go back to A1/B1 with the hit position at A1, which is where the next
        // from-ball's standing-table lookup starts.
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("161616" + "00");
    }
    /// <summary>
    /// Full run reset used by Retry. It undoes every visual change LoseAnim made, clears the score,
    /// round count and tilt, closes the result page and has the model rebuild its level group
    /// order.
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
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("161616" + "00");
        BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("161616FF");
        BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("161616FF");
        BTCore.gameObject.transform.eulerAngles = Vector3.zero;
        BTCore.ManBImage.gameObject.transform.eulerAngles = Vector3.zero;
        PlayerScore = 0;
        ScoreText.color = JalraTorUtil.HexToColor("161616FF");
        ResultPage.CloseAndReset();
        RoundCount = 0;
        BgImage.color = JalraTorUtil.HexToColor("FFCB39");
        // The level loaded by the last win or by OnViewEnable is not reloaded here. Only the group
        // order is rebuilt.
        RivalModeModel.RemakeLevelGroupSequence();
    }
    /// <summary>
    /// Entry intro. Touch stays blocked while the player figure, the table, the rival's first-look
    /// image and its two name lines fade in from alpha 0 over 0.4 s, starting 0.8 s after entry.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);
        BgImage.color = JalraTorUtil.HexToColor("FFCB39");
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.ManBFirstLookImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.TableImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("161616" + "00");
        BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("161616" + "00");
        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;

        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1, 0.4f);
            LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.4f);
            // One second after the fade starts, settings show, back navigation opens 0.1 s later
            // and Core starts with its intro. Input opens 2.35 s after that, so about 4.15 s after
            // entry. LeanTween.cancelAll in OnViewDisable drops any of these calls that are still
            // pending.
            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () =>
                {
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, (BTCore.ManBFirstLookImage.transform.localPosition.y + 30f), 0.05f).setLoopPingPong(1).setOnComplete(() =>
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
    /// Only stores the flag. The coroutines read it at each of their checkpoints, and nothing here
    /// stops Core or the tweens.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;
    }
    /// <summary>
    /// Returns the first band whose range holds the score. A score outside every band, such as 100
    /// or above or a negative score, falls back to the S band.
    /// </summary>
    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach(ScoreClassInterval interval in scoreClassIntervalList)
        {
            if(score >= interval.lowerbound && score < interval.upperbound)
            {
                return interval;
            }
        }
        return scoreClassIntervalList.Find(x => x.className == "S");
    }
}
