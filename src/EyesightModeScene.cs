/*
 * Runs a vision-test rally mode in which the player's figure returns shots from a rival, with
 * RivalModeModel supplying each rally and Core animating the ball and both figures. OnViewEnable
 * wires Core callbacks (rival shot, player return, bounces, miss) and the pause and result page
 * buttons to this scene, then Reset_EnterGame fades the table in and starts play. Each player
 * return raises RoundCount, and once it reaches the model's goal the rival misses, the score rises
 * and WinAnim reloads a harder level. A miss goes through AskForResurrection, which offers one
 * continue per point before LoseAnim saves the best score and shows the grade. PlayerScore,
 * RoundCount, isLose, isResurrectioned and isGamePause are shared by the handlers and coroutines
 * and decide which of them may act.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EyesightModeScene : BaseScene
{
  /// <summary>
  /// Holds the position strings (A1–A3 for the player, B1–B3 for the rival), the frame intervals
  /// and the sprites that this scene reads and rewrites on every shot.
  /// </summary>
  public Core BTCore;

  public PlayerControlBase PlayerControl;

  public PausePageBase PausePage;

  public ResultPageBase ResultPage;

  /// <summary>
  /// Source of round data, the level goal and the model's own middle interval; LoadLevelProb is fed
  /// 3 + 2 × PlayerScore, capped at 70.
  /// </summary>
  public RivalModeModel RivalModeModel;

  /// <summary>
  /// Replaced on every rival shot in Core_SetFromBall; its MovementType and SpeedType are
  /// overwritten there when the rival stands at B2 or B3.
  /// </summary>
  public RoundData CurRoundData;

  /// <summary>
  /// Read in Core_SetToBall only to decide whether the rival's next swing is hard.
  /// </summary>
  public RoundData NextRoundData;

  /// <summary>
  /// Player returns in the current point. Core_SetToBall raises it before comparing with
  /// Level_Goal; a won point and a full retry set it back to 0, but a resurrection keeps it.
  /// </summary>
  public int RoundCount = 0;

  /// <summary>
  /// Rewritten by SetUserSpeedByBiasPercentage on each rival shot, so these initial values only
  /// last until the first shot.
  /// </summary>
  public float MiddleFrameInterval = 0.023f;

  public float PlayerSideFrameInterval = 0.023f;

  public float EnemySideFrameInterval = 0.023f;

  public float BiasPercentagePivot;

  /// <summary>
  /// Starts at 1 and rises by one per won point; it picks the speed multipliers, the level passed
  /// to LoadLevelProb, the board shrink in WinAnim and the grade.
  /// </summary>
  public int PlayerScore = 1;

  private float eyesight = 1f;

  public GameObject ManAGroup;

  public Image BgImage;

  public Text ScoreText;

  public Text ModeText;

  [Header("Touch Panel")]
  public Image TouchBlockPanel;

  public EndlessResurrectionPopup EndlessResurrectionPopup;

  private bool isHitSweetSpot;

  /// <summary>
  /// True from the moment a lose coroutine finishes its animation until a retry or resurrection
  /// begins; both entry points return early while it is false, so each loss is acted on once.
  /// </summary>
  private bool isLose;

  private int loseBGMId;

  public string[] BgColors = new string[5] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };

  public Sprite[] HitBtnSprites = new Sprite[5];

  /// <summary>
  /// Set by Pause. At each checkpoint the coroutines wait one extra end-of-frame while this is
  /// true, then carry on.
  /// </summary>
  private bool isGamePause;

  /// <summary>
  /// Yield instructions are cached and reused so the coroutines do not allocate a new one at every
  /// checkpoint.
  /// </summary>
  private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();

  private WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1f);

  /// <summary>
  /// True once the continue popup has been offered for the current point; a won point and
  /// ShowLoseAnim clear it, so each point offers at most one continue.
  /// </summary>
  private bool isResurrectioned;

  /// <summary>
  /// SetUserSpeedByBiasPercentage assigns all six bounds before using them, so the values here are
  /// replaced on the first rival shot.
  /// </summary>
  private float EnemySide_FrameIntervalUpperBound = 0.067f;

  private float EnemySide_FrameIntervalLowerBound = 0.028f;

  private float Middle_FrameIntervalUpperBound = 0.04f;

  private float Middle_FrameIntervalLowerBound = 0.02f;

  private float PlayerSide_FrameIntervalUpperBound = 0.067f;

  private float PlayerSide_FrameIntervalLowerBound = 0.027f;

  /// <summary>
  /// Five grades whose ranges meet end to end from 1 up to 100; GetScoreClass walks them in this
  /// order and takes the first match.
  /// </summary>
  private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>
  {
    new ScoreClassInterval()
    {
      className = "D",
      lowerbound = 1f,
      upperbound = 3f,
      badgeColor = "bad83aFF",
      talkWord = "你需要去看看医生了"
    },
    new ScoreClassInterval()
    {
      className = "C",
      lowerbound = 3f,
      upperbound = 5f,
      badgeColor = "ffcb39FF",
      talkWord = "你需要去看看医生了"
    },
    new ScoreClassInterval()
    {
      className = "B",
      lowerbound = 5f,
      upperbound = 7f,
      badgeColor = "ffa750FF",
      talkWord = "完美的视力！"
    },
    new ScoreClassInterval()
    {
      className = "A",
      lowerbound = 7f,
      upperbound = 13f,
      badgeColor = "ff9376FF",
      talkWord = "完美的视力！"
    },
    new ScoreClassInterval()
    {
      className = "S",
      lowerbound = 13f,
      upperbound = 100f,
      badgeColor = "ff6c9aFF",
      talkWord = "你是万里挑一的！"
    }
  };

  protected override void OnViewEnable()
  {
    // Fades the background music from full volume to 0.15 over 4.5 seconds.
    LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, delegate(float obj)
    {
      Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
    }, 1f, 0.15f, 4.5f);
    Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.EyesightMode;
    Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EyesightModeScene);
    // Every handler is removed before it is added, so enabling the view again does not stack
    // duplicate subscriptions; removing a handler that is not subscribed does nothing.
    BTCore.Set_FromBall_Delegate -= Core_SetFromBall;
    BTCore.Set_ToBall_Delegate -= Core_SetToBall;
    BTCore.Lose_Delegate -= Core_Lose;
    BTCore.Touch_ManA_Table_Delegate -= Core_Touch_ManA_Table;
    BTCore.Touch_ManB_Table_Delegate -= Core_Touch_ManB_Table;
    PlayerControl.OnLeftPanelDownDelegate -= PlayerControl_OnLeftPanelDown;
    PlayerControl.OnRightPanelDownDelegate -= PlayerControl_OnRightPanelDown;
    ResultPage.OnHomeBtnClickDelegate -= ResultPage_OnHomeBtnClick;
    ResultPage.OnRetryBtnClickDelegate -= ResultPage_OnRetryBtnClick;
    // The pause page's home button shares the result page's handler, since both only forward to
    // Settings.OnHomeBtnDown.
    PausePage.OnHomeBtnClickDelegate -= ResultPage_OnHomeBtnClick;
    PausePage.OnResumeBtnClickDelegate -= PausePage_OnResumeBtnClick;
    // The Core is initialised before its callbacks are attached again.
    BTCore.Init();
    BTCore.Set_FromBall_Delegate += Core_SetFromBall;
    BTCore.Set_ToBall_Delegate += Core_SetToBall;
    BTCore.Lose_Delegate += Core_Lose;
    BTCore.Touch_ManA_Table_Delegate += Core_Touch_ManA_Table;
    BTCore.Touch_ManB_Table_Delegate += Core_Touch_ManB_Table;
    PlayerControl.Init();
    PlayerControl.OnLeftPanelDownDelegate += PlayerControl_OnLeftPanelDown;
    PlayerControl.OnRightPanelDownDelegate += PlayerControl_OnRightPanelDown;
    ResultPage.OnHomeBtnClickDelegate += ResultPage_OnHomeBtnClick;
    ResultPage.OnRetryBtnClickDelegate += ResultPage_OnRetryBtnClick;
    PausePage.OnHomeBtnClickDelegate += ResultPage_OnHomeBtnClick;
    PausePage.OnResumeBtnClickDelegate += PausePage_OnResumeBtnClick;
    // Back navigation stays off until Reset_EnterGame turns it on again after its start-up delays.
    Singleton<GameMgr>.Instance.canBack = false;
    Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
    // Waits out the 0.1 second hide of the settings button before its sprite is swapped to the
    // pause sprite.
    LeanTween.delayedCall(0.1f, (Action)delegate
    {
      Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
    });
    Reset_EnterGame();
  }

  protected override void OnViewDisable()
  {
    PlayerScore = 1;
    RoundCount = 0;
    isGamePause = false;
    ScoreText.text = "1";
    ScoreText.color = JalraTorUtil.HexToColor("161616FF");
    ModeText.color = JalraTorUtil.HexToColor("161616FF");
    Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
    BTCore.gameObject.transform.localScale = Vector3.one;
    PlayerControl.ResetOnLeaveScene();
    ResultPage.ResetOnLeaveScene();
    PausePage.ResetOnLeaveScene();
    // Stops the lose, resurrection and win coroutines and cancels every LeanTween tween, including
    // pending delayed calls from a retry, so none of them fire after the scene is left.
    StopAllCoroutines();
    LeanTween.cancelAll();
    Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
    BTCore.ResetOnLeaveScene();
  }

  /// <summary>
  /// Core calls this when the rival is to hit. It either ends the point because the goal is reached
  /// or picks the rival's shot, target and speeds for this rally.
  /// </summary>
  public void Core_SetFromBall()
  {
    // Commits the rival position that Core_SetToBall chose for this shot.
    BTCore.ManBCurPos = BTCore.ManBNextPos;
    // After the goal's number of returns the rival misses. For example, with a goal of 5, the
    // fifth return makes RoundCount 5 and this branch plays the lose sequence instead of a shot.
    if (RivalModeModel.Level_Goal() - RoundCount == 0)
    {
      BTCore.SequenceState = Core.SequenceStates.ManBLose;
      BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
      BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
      BTCore.SetLoseBallFrameInterval(0.04f);
      PlayerScore++;
      isResurrectioned = false;
      // The coroutine is started by name, so renaming WinAnim would stop this call from finding
      // it.
      StartCoroutine("WinAnim");
      return;
    }
    BTCore.SequenceState = Core.SequenceStates.From;
    // The round data is indexed by the number of returns made so far in this point.
    CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
    MiddleFrameInterval = RivalModeModel.middleFrameInterval;
    PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;
    // The bias is fixed first, so the intervals computed on the next line always use it.
    ChangeUserBiasPercentage();
    SetUserSpeedByBiasPercentage();
    // Stages after the first take landing spots from the Galaxy table and the first stage from the
    // Normal table; both are looked up by the rival's current spot.
    if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
    {
      if (CurRoundData.IsFromLeft)
      {
        BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find((Core.ManStandingInfo x) => x.From == BTCore.ManBCurPos).ToLeft;
      }
      else
      {
        BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find((Core.ManStandingInfo x) => x.From == BTCore.ManBCurPos).ToRight;
      }
    }
    else if (CurRoundData.IsFromLeft)
    {
      BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find((Core.ManStandingInfo x) => x.From == BTCore.ManBCurPos).ToLeft;
    }
    else
    {
      BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find((Core.ManStandingInfo x) => x.From == BTCore.ManBCurPos).ToRight;
    }
    // From B2 the table's choice is replaced: Random.Range(1, 4) gives 1, 2 or 3, so A1 comes up
    // two times in three and A3 one time in three.
    if (BTCore.ManBCurPos == "B2")
    {
      int roll = UnityEngine.Random.Range(1, 4);
      if (roll >= 2)
      {
        BTCore.ManAHitPos = "A1";
      }
      else
      {
        BTCore.ManAHitPos = "A3";
      }
    }
    // Shots from B2 or B3 are always fast with no speed effect. Because SpeedType becomes Nothing,
    // the branch near the end then sets the interval again to 0.9 times the middle interval.
    if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
    {
      CurRoundData.MovementType = MovementType.Fast;
      CurRoundData.SpeedType = SpeedType.Nothing;
      BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
    }
    // Slow shots use a "-Slow" sequence and two chained tweens: the interval rises from 0.4 × M to
    // M over 6 × M seconds, then to 0.024 over 5 × M. With M = 0.025 that is 0.01 to 0.025 over
    // 0.15 s, then on to 0.024 over 0.125 s. The early return leaves the player-side interval
    // unscaled.
    if (CurRoundData.MovementType == MovementType.Slow)
    {
      BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
      BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
      LeanTween.value(gameObject, delegate(float obj)
      {
        BTCore.SetFromBallFrameInterval(obj);
      }, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f).setOnComplete((Action)delegate
      {
        LeanTween.value(gameObject, delegate(float obj)
        {
          BTCore.SetFromBallFrameInterval(obj);
        }, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
      });
      return;
    }
    BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
    BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
    // An impulse shot starts faster on later stages: 0.4 × M up to stage 3, 0.3 × M above 3 up to
    // 5, 0.27 × M above 5 up to 7 and 0.24 × M beyond. The player-side interval, which
    // Core_Touch_ManA_Table applies after the bounce, is cut to 0.7 times, or 0.64 times beyond
    // stage 7.
    if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
    {
      if (TechMgr.Datastore.GameDb.OutterStageOrder <= 3)
      {
        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.4f);
        PlayerSideFrameInterval *= 0.7f;
      }
      else if (TechMgr.Datastore.GameDb.OutterStageOrder > 3 && TechMgr.Datastore.GameDb.OutterStageOrder <= 5)
      {
        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.3f);
        PlayerSideFrameInterval *= 0.7f;
      }
      else if (TechMgr.Datastore.GameDb.OutterStageOrder > 5 && TechMgr.Datastore.GameDb.OutterStageOrder <= 7)
      {
        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
        PlayerSideFrameInterval *= 0.7f;
      }
      else if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
      {
        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
        PlayerSideFrameInterval *= 0.64f;
      }
    }
    else
    {
      BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
      PlayerSideFrameInterval *= 0.9f;
    }
  }

  /// <summary>
  /// Core calls this when the player returns the ball. It counts the return, picks where the rival
  /// will stand next and sets the return's speed from how early the swing met the ball.
  /// </summary>
  public void Core_SetToBall()
  {
    // Counting first lets the goal check below see this return; the flag it sets matches the check
    // at the start of the next Core_SetFromBall.
    RoundCount++;
    NextRoundData = RivalModeModel.Level_GetNextRoundData();
    if (RivalModeModel.Level_Goal() - RoundCount == 0)
    {
      BTCore.IsManBLoseAtThisRound = true;
    }
    // Random.Range(0, 2) returns 0 or 1, so left and right are equally likely before the A2 rule
    // below.
    int side = UnityEngine.Random.Range(0, 2);
    if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
    {
      if (side == 0)
      {
        BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find((Core.ManStandingInfo x) => x.From == BTCore.ManAHitPos).ToLeft;
      }
      else
      {
        BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find((Core.ManStandingInfo x) => x.From == BTCore.ManAHitPos).ToRight;
      }
    }
    else if (side == 0)
    {
      BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find((Core.ManStandingInfo x) => x.From == BTCore.ManAHitPos).ToLeft;
    }
    else
    {
      BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find((Core.ManStandingInfo x) => x.From == BTCore.ManAHitPos).ToRight;
    }
    // A return from A2 always goes to B1, whatever side was drawn.
    if (BTCore.ManAHitPos == "A2")
    {
      BTCore.ManBNextPos = "B1";
    }
    // The rival swings hard unless the next round is slow, and always when it will stand at B3.
    if (NextRoundData.MovementType != MovementType.Slow || BTCore.ManBNextPos == "B3")
    {
      BTCore.IsSwingHard = true;
    }
    else
    {
      BTCore.IsSwingHard = false;
    }
    BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
    BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
    // A return counts as early while the sprite index is still below hitBackStartFrame + 6. For
    // example, with a start frame of 10, index 15 qualifies and index 16 does not. An early return
    // runs at 0.4 times the model's middle interval and plays the force sound; a late one runs at
    // 0.7 times.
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

  public void Core_Lose()
  {
    AskForResurrection();
  }

  /// <summary>
  /// Sets the shot's speed after it bounces on the player's side. For an A3 target it scales the
  /// player-side interval by the rival's spot: from B3 by 1 and from B2 by 1.3 before stage 8, or
  /// 1.1 and 1.45 from stage 8 on. From B1 the A3 case leaves the interval as it was; other targets
  /// use the player-side interval unchanged.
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
      else if (BTCore.ManBCurPos == "B3")
      {
        BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.1f);
      }
      else if (BTCore.ManBCurPos == "B2")
      {
        BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.45f);
      }
    }
    else
    {
      BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
    }
  }

  /// <summary>
  /// After the bounce on the rival's side, the return runs at 1.1 times the model's middle
  /// interval, replacing the 0.4 or 0.7 times set in Core_SetToBall.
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

  public void PlayerControl_OnLeftPanelDown()
  {
    // Presses are ignored while the swing cooldown flag is set; the flag is set here before the
    // swing starts, so rapid taps give one swing.
    if (BTCore.IsInSwingColddown)
    {
      return;
    }
    BTCore.IsInSwingColddown = true;
    // After a miss the swing uses the black sequence so it matches the darkened lose scene.
    if (BTCore.SequenceState == Core.SequenceStates.Lose)
    {
      BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
    }
    else
    {
      BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
    }
    // The left panel always ends at A1. From A1 the swing starts at once; from A2 or A3 the figure
    // first slides to the A1 spot over 0.05 s, and the swing runs when the slide ends.
    switch (BTCore.ManACurPos)
    {
      case "A1":
        BTCore.ManACurPos = "A1";
        BTCore.ManASwing();
        break;
      case "A2":
        BTCore.ManACurPos = "A1";
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((Action)delegate
        {
          BTCore.ManASwing();
        });
        break;
      case "A3":
        BTCore.ManACurPos = "A1";
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((Action)delegate
        {
          BTCore.ManASwing();
        });
        break;
    }
  }

  public void PlayerControl_OnRightPanelDown()
  {
    if (BTCore.IsInSwingColddown)
    {
      return;
    }
    BTCore.IsInSwingColddown = true;
    // The right panel puts the figure at the middle x of 0; A2 and A3 share that x, so only the
    // logical spot changes between them. It becomes A3 when the current target is A3, except from
    // A3 it switches to A2 only when the target is A2. Only a move from A1 slides the image.
    switch (BTCore.ManACurPos)
    {
      case "A1":
        if (BTCore.ManAHitPos == "A3")
        {
          BTCore.ManACurPos = "A3";
          LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((Action)delegate
          {
            BTCore.ManASwing();
          });
        }
        else
        {
          BTCore.ManACurPos = "A2";
          LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((Action)delegate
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

  public void ResultPage_OnHomeBtnClick()
  {
    Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
  }

  public void ResultPage_OnRetryBtnClick()
  {
    // Returns unless a lose animation has finished, so a retry tap during the animation or a
    // second tap does nothing.
    if (!isLose)
    {
      return;
    }
    isLose = false;
    Singleton<GameMgr>.Instance.canBack = false;
    Reset_Retry();
    BTCore.StopRun();
    // Timeline from the tap: after 1 s the settings button shows and the run restarts; 0.2 s later
    // back navigation returns; 2.35 s after the restart the hit button shows, touch unblocks and
    // the rival's first-look image hops 30 units and back before the normal rival image replaces
    // it.
    LeanTween.delayedCall(1f, (Action)delegate
    {
      Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
      LeanTween.delayedCall(0.2f, (Action)delegate
      {
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EyesightModeScene);
        Singleton<GameMgr>.Instance.canBack = true;
      });
      BTCore.StartRun(true);
      LeanTween.delayedCall(2.35f, (Action)delegate
      {
        PlayerControl.ShowHitBtn(1f);
        TouchBlockEnable(block: false);
        LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete((Action)delegate
        {
          BTCore.ManBFirstLookImage.enabled = false;
          BTCore.ManBImage.enabled = true;
        });
      });
    });
  }

  /// <summary>
  /// Continues after a resurrection with the same timing as a retry, but Resurrection_Retry keeps
  /// the score and the returns made so far in the point.
  /// </summary>
  public void ResurrectionSetValue()
  {
    if (!isLose)
    {
      return;
    }
    isLose = false;
    Singleton<GameMgr>.Instance.canBack = false;
    Resurrection_Retry();
    BTCore.StopRun();
    LeanTween.delayedCall(1f, (Action)delegate
    {
      Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
      LeanTween.delayedCall(0.2f, (Action)delegate
      {
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EyesightModeScene);
        Singleton<GameMgr>.Instance.canBack = true;
      });
      BTCore.StartRun(true);
      LeanTween.delayedCall(2.35f, (Action)delegate
      {
        PlayerControl.ShowHitBtn(1f);
        TouchBlockEnable(block: false);
        LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete((Action)delegate
        {
          BTCore.ManBFirstLookImage.enabled = false;
          BTCore.ManBImage.enabled = true;
        });
      });
    });
  }

  public void PausePage_OnResumeBtnClick()
  {
    Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
  }

  /// <summary>
  /// Swings directly, skipping the cooldown and position handling of the panel handlers.
  /// </summary>
  public void OnBtnClick()
  {
    BTCore.ManASwing();
  }

  /// <summary>
  /// The first miss in a point opens the continue popup, whose accept action resurrects and whose
  /// decline action ends the run; a second miss in the same point goes straight to the lose
  /// animation.
  /// </summary>
  private void AskForResurrection()
  {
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
    isResurrectioned = false;
    StartCoroutine("LoseAnim");
  }

  /// <summary>
  /// Plays the same loss sequence as LoseAnim and records the attempt and best score, but continues
  /// into ResurrectionSetValue instead of showing the result page.
  /// </summary>
  private IEnumerator ResurrectionAnim()
  {
    if (isGamePause)
    {
      yield return WaitForEndOfFrameDelay;
    }
    // The retry counters rise here too, so a resurrection is counted as an attempt.
    TechMgr.Datastore.GameDb.EyesightData.RetryCount++;
    Singleton<GameMgr>.Instance.numOfAttempt_endless++;
    Singleton<GameMgr>.Instance.canBack = false;
    Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
    PlayerControl.HideHitBtnImmidiatly();
    // Switches table, figures, trail and text to the dark lose look.
    BTCore.TableImage.sprite = BTCore.BlackTableSprite;
    BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
    BTCore.SetLoseBallFrameInterval(0.07f);
    // The player's sprite is replaced only when no swing is in progress, so a running swing is not
    // cut off mid-sequence.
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
    {
      yield return WaitForEndOfFrameDelay;
    }
    // Input stays blocked until the resurrection timeline unblocks it 2.35 s after the restart.
    TouchBlockEnable(block: true);
    // Places the win and lose figures at the players' spots; A2 and A3 share one place, as do B2
    // and B3.
    switch (BTCore.ManACurPos)
    {
      case "A1":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        break;
      case "A2":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        break;
      case "A3":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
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
    BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
    BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
    // Native size is applied after the sprite swap so each image takes the new sprite's own size.
    BTCore.ManBWinLoseImage.SetNativeSize();
    BTCore.ManAWinLoseImage.SetNativeSize();
    BTCore.ManAWinLoseImage.enabled = true;
    BTCore.ManBWinLoseImage.enabled = true;
    BTCore.ManASurpriseImage.enabled = false;
    if (isGamePause)
    {
      yield return WaitForEndOfFrameDelay;
    }
    // The rival's win figure hops 50 units up and back twice.
    LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);
    // Set before the final waits; ResurrectionSetValue at the end returns early unless this is
    // true.
    isLose = true;
    // Retry counts are indexed by outer stage × 5 + score. For example, stage 2 at score 3 gives
    // index 13. A score above 4 counts in the stage's last slot.
    TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + Mathf.Min(PlayerScore, 4)]++;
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
    // On the first play the score is stored whatever it is; afterwards only a higher score
    // replaces the best and its grade.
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
    Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EyesightModeScene_Retry);
    Singleton<GameMgr>.Instance.ShowAdInterstitial();
    LeanTween.textColor(ModeText.rectTransform, JalraTorUtil.HexToColor("161616FF"), 0.2f);
    // Saves retry counts, attempts and best score before play resumes.
    TechMgr.Datastore.SaveGameDbToDiskIfOk();
    ResurrectionSetValue();
  }

  /// <summary>
  /// Ends the run after a declined or second miss: plays the loss, records the attempt and best
  /// score, then opens the result page with the grade.
  /// </summary>
  private IEnumerator LoseAnim()
  {
    if (isGamePause)
    {
      yield return WaitForEndOfFrameDelay;
    }
    TechMgr.Datastore.GameDb.EyesightData.RetryCount++;
    Singleton<GameMgr>.Instance.numOfAttempt_endless++;
    Singleton<GameMgr>.Instance.canBack = false;
    Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
    PlayerControl.HideHitBtnImmidiatly();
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
    {
      yield return WaitForEndOfFrameDelay;
    }
    TouchBlockEnable(block: true);
    switch (BTCore.ManACurPos)
    {
      case "A1":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        break;
      case "A2":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        break;
      case "A3":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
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
    BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
    BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
    BTCore.ManBWinLoseImage.SetNativeSize();
    BTCore.ManAWinLoseImage.SetNativeSize();
    BTCore.ManAWinLoseImage.enabled = true;
    BTCore.ManBWinLoseImage.enabled = true;
    BTCore.ManASurpriseImage.enabled = false;
    if (isGamePause)
    {
      yield return WaitForEndOfFrameDelay;
    }
    LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);
    isLose = true;
    // With PlayerScore starting at 1, the offset within a stage's five slots runs from 1 to 4.
    TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + Mathf.Min(PlayerScore, 4)]++;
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
    // The result page is activated before it is filled, then filled after the best score is
    // updated so it shows the new best.
    ResultPage.gameObject.SetActive(true);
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
    Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EyesightModeScene_Retry);
    Singleton<GameMgr>.Instance.ShowAdInterstitial();
    ScoreClassInterval classInfo = GetScoreClass(PlayerScore);
    LeanTween.textColor(ModeText.rectTransform, JalraTorUtil.HexToColor("161616FF"), 0.2f);
    // Scores go to the page as strings; the grade's name, badge colour and phrase come from
    // GetScoreClass.
    ResultPage.ShowResultPage(PlayerScore + string.Empty, TechMgr.Datastore.GameDb.EyesightData.BestScore + string.Empty, classInfo.className, classInfo.badgeColor, classInfo.talkWord);
    TechMgr.Datastore.SaveGameDbToDiskIfOk();
  }

  /// <summary>
  /// Celebrates a point the rival missed, shrinks the board on early points, raises the level from
  /// the new score and starts the next point.
  /// </summary>
  private IEnumerator WinAnim()
  {
    if (isGamePause)
    {
      yield return WaitForEndOfFrameDelay;
    }
    BTCore.ManBSurpriseImage.enabled = true;
    switch (BTCore.ManACurPos)
    {
      case "A1":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        break;
      case "A2":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        break;
      case "A3":
        BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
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
    // Input is blocked for the whole celebration and unblocked only after the next run starts.
    TouchBlockEnable(block: true);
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
    LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);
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
    // Below score 11 the board shrinks to 0.85 of its current scale on each win. Scores 2 to 10
    // apply it nine times, leaving about 0.23; Reset_Retry restores it to full size.
    if (PlayerScore < 11)
    {
      LeanTween.scale(BTCore.gameObject, BTCore.gameObject.transform.localScale * 0.85f, 1f).setEase(LeanTweenType.easeInOutElastic);
    }
    yield return new WaitForSeconds(0.8f);
    // The score text changes 0.8 s after the shrink starts, then pulses to 1.1 times and back.
    ScoreText.text = PlayerScore + string.Empty;
    LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.1f, 0.12f).setLoopPingPong(1);
    yield return new WaitForSeconds(0.5f);
    // The level is 3 + 2 × score up to score 25 (level 53) and 70 above that. For example, score 4
    // loads level 11.
    if (PlayerScore * 2 <= 50)
    {
      RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
    }
    else
    {
      RivalModeModel.LoadLevelProb(70);
    }
    // The point restarts with no returns, and Reset_WinBall puts both figures back at A1 and B1.
    RoundCount = 0;
    Reset_WinBall();
    yield return new WaitForSeconds(0.35f);
    if (isGamePause)
    {
      yield return WaitForEndOfFrameDelay;
    }
    // Here StartRun gets false; the entry and retry paths pass true.
    BTCore.StartRun(false);
    yield return new WaitForSeconds(0.25f);
    if (isGamePause)
    {
      yield return WaitForEndOfFrameDelay;
    }
    TouchBlockEnable(block: false);
    PlayerControl.ShowHitBtn(1f);
  }

  /// <summary>
  /// Turns the blocking panel on or off as a whole, activating its object and its image together.
  /// </summary>
  public void TouchBlockEnable(bool block)
  {
    TouchBlockPanel.gameObject.SetActive(block);
    TouchBlockPanel.enabled = block;
  }

  /// <summary>
  /// Interpolates each interval between its bounds by the stored bias, then scales it by score.
  /// With bias 0.091 and score 1 the middle interval is 0.017 + 0.023 × 0.091 ≈ 0.0191, times 1.3 ≈
  /// 0.0248, and the player side is 0.022 + 0.045 × 0.091 ≈ 0.0261, times 1.2 ≈ 0.0313. From score
  /// 4 on the middle stays unscaled and both sides take 0.98.
  /// </summary>
  public void SetUserSpeedByBiasPercentage()
  {
    EnemySide_FrameIntervalUpperBound = 0.067f;
    EnemySide_FrameIntervalLowerBound = 0.024f;
    Middle_FrameIntervalUpperBound = 0.04f;
    Middle_FrameIntervalLowerBound = 0.017f;
    PlayerSide_FrameIntervalUpperBound = 0.067f;
    PlayerSide_FrameIntervalLowerBound = 0.022f;
    EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
    MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
    PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
    if (PlayerScore == 1)
    {
      MiddleFrameInterval *= 1.3f;
      PlayerSideFrameInterval *= 1.2f;
      EnemySideFrameInterval *= 1.2f;
    }
    else if (PlayerScore == 2)
    {
      MiddleFrameInterval *= 1.2f;
      PlayerSideFrameInterval *= 1.1f;
      EnemySideFrameInterval *= 1.1f;
    }
    else if (PlayerScore == 3)
    {
      MiddleFrameInterval *= 1.1f;
      PlayerSideFrameInterval *= 1f;
      EnemySideFrameInterval *= 1f;
    }
    else if (PlayerScore == 4)
    {
      MiddleFrameInterval *= 1f;
      PlayerSideFrameInterval *= 0.98f;
      EnemySideFrameInterval *= 0.98f;
    }
    else if (PlayerScore == 5)
    {
      MiddleFrameInterval *= 1f;
      PlayerSideFrameInterval *= 0.98f;
      EnemySideFrameInterval *= 0.98f;
    }
    else if (PlayerScore > 5)
    {
      MiddleFrameInterval *= 1f;
      PlayerSideFrameInterval *= 0.98f;
      EnemySideFrameInterval *= 0.98f;
    }
  }

  /// <summary>
  /// Grades the player by tutorial retries plus retry slot 0: up to 1 gives level 1 and bias 0.3, 2
  /// gives level 2 and bias 0.45, 3 gives level 3 and bias 0.45, and more gives level 4 and bias
  /// 0.7. The result is saved at once.
  /// </summary>
  public void SetUserLevel()
  {
    int retryTotal = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];
    if (retryTotal <= 1)
    {
      TechMgr.Datastore.GameDb.UserLevelType = 1;
      TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
    }
    else if (retryTotal > 1 && retryTotal <= 2)
    {
      TechMgr.Datastore.GameDb.UserLevelType = 2;
      TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
    }
    else if (retryTotal > 2 && retryTotal <= 3)
    {
      TechMgr.Datastore.GameDb.UserLevelType = 3;
      TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
    }
    else if (retryTotal > 3)
    {
      TechMgr.Datastore.GameDb.UserLevelType = 4;
      TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
    }
    TechMgr.Datastore.SaveGameDbToDiskIfOk();
  }

  /// <summary>
  /// Writes a fixed bias into the game data on every rival shot, replacing any value SetUserLevel
  /// stored; it reaches disk only when the data is next saved.
  /// </summary>
  public void ChangeUserBiasPercentage()
  {
    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
  }

  /// <summary>
  /// Mathf.Lerp clamps the fraction to 0–1, so (0, 10, 3, 4) gives 7.5 and any step past the total
  /// returns the end value.
  /// </summary>
  public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
  {
    return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
  }

  /// <summary>
  /// Readies the next point after a win: it hides the win and lose figures, restores the normal
  /// sprites and spots, and leaves score, colours and board scale alone.
  /// </summary>
  public void Reset_WinBall()
  {
    BTCore.BallTrailImageTmp.enabled = false;
    BTCore.ManAWinLoseImage.enabled = false;
    BTCore.ManBWinLoseImage.enabled = false;
    BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
    BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
    BTCore.ManAImage.enabled = true;
    BTCore.ManBImage.enabled = true;
    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
    BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
    BTCore.ManACurPos = "A1";
    BTCore.ManBCurPos = "B1";
    BTCore.ManAHitPos = "A1";
    BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");
  }

  /// <summary>
  /// Full restart after a loss: it restores the normal look, score 1, no returns, full board scale
  /// and the closed result page. With the score at 1 it loads level 5.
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
    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
    BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
    BTCore.BallTrailImageTmp.color = Color.black;
    BTCore.ManACurPos = "A1";
    BTCore.ManBCurPos = "B1";
    BTCore.ManAHitPos = "A1";
    ScoreText.text = "1";
    BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");
    BTCore.gameObject.transform.localScale = Vector3.one;
    BTCore.ManBFirstLookImage.enabled = true;
    ResultPage.CloseAndReset();
    PlayerScore = 1;
    RoundCount = 0;
    BgImage.color = JalraTorUtil.HexToColor("FFCB39");
    ScoreText.color = JalraTorUtil.HexToColor("161616FF");
    ModeText.color = JalraTorUtil.HexToColor("161616FF");
    if (PlayerScore * 2 < 50)
    {
      RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
    }
    else
    {
      RivalModeModel.LoadLevelProb(70);
    }
  }

  /// <summary>
  /// Restores the normal look for a continue but keeps PlayerScore, RoundCount, the score text, the
  /// board scale and the loaded level.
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
    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
    BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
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
  /// Sets up the opening: the table, rival first-look image, player and name texts start
  /// transparent and fade in over 0.4 s. About 1.8 s after entry the settings button shows and the
  /// run starts, back navigation returns 0.1 s later, and input unblocks 2.35 s after the run
  /// starts.
  /// </summary>
  public void Reset_EnterGame()
  {
    TouchBlockEnable(block: true);
    BgImage.color = JalraTorUtil.HexToColor("FFCB39");
    BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
    BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
    BTCore.ManAImage.color = new Color(1f, 1f, 1f, 0f);
    BTCore.ManBFirstLookImage.color = new Color(1f, 1f, 1f, 0f);
    BTCore.TableImage.color = new Color(1f, 1f, 1f, 0f);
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
    PlayerScore = 1;
    // The model is initialised before its first level is loaded; with score 1 that is level 5.
    RivalModeModel.Init();
    if (PlayerScore * 2 < 50)
    {
      RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
    }
    else
    {
      RivalModeModel.LoadLevelProb(70);
    }
    LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.4f);
    LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1f, 0.4f);
    LeanTween.alpha(BTCore.ManAImage.rectTransform, 1f, 0.4f);
    LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1f, 0.4f);
    LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1f, 0.4f);
    LeanTween.delayedCall(0.8f, (Action)delegate
    {
      LeanTween.delayedCall(1f, (Action)delegate
      {
        Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
        LeanTween.delayedCall(0.1f, (Action)delegate
        {
          Singleton<GameMgr>.Instance.canBack = true;
        });
        BTCore.StartRun(true);
        LeanTween.delayedCall(2.35f, (Action)delegate
        {
          LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete((Action)delegate
          {
            BTCore.ManBFirstLookImage.enabled = false;
            BTCore.ManBImage.enabled = true;
          });
          TouchBlockEnable(block: false);
          PlayerControl.ShowHitBtn(1f);
        });
      });
    });
  }

  /// <summary>
  /// Sets the flag the coroutines check, shows or closes the pause page, and passes the state on to
  /// the player controls.
  /// </summary>
  public void Pause(bool pause)
  {
    isGamePause = pause;
    if (pause)
    {
      PausePage.Show();
    }
    else
    {
      PausePage.Close();
    }
    PlayerControl.Pause(pause);
  }

  /// <summary>
  /// Grades use a lower-inclusive, upper-exclusive range. For example, 5 is B and 13 is S. Scores
  /// below 1 or at 100 and above match no range and fall back to S.
  /// </summary>
  public ScoreClassInterval GetScoreClass(float score)
  {
    foreach (ScoreClassInterval scoreClassInterval in scoreClassIntervalList)
    {
      if (score >= scoreClassInterval.lowerbound && score < scoreClassInterval.upperbound)
      {
        return scoreClassInterval;
      }
    }
    // The list always has an S entry, so out-of-range scores get the same entry as the top range.
    return scoreClassIntervalList.Find((ScoreClassInterval x) => x.className == "S");
  }
}
