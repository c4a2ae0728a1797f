/*
 * Runs a demo match screen: on enable it wires handlers to the Core's ball, lose and table events
 * and to the pause, result and player-control pages, then plays a timed intro through
 * Reset_EnterGame before starting the core. Player taps move ManA between the A1–A3 spots and
 * trigger a swing, with Core's IsInSwingColddown flag gating taps. Core callbacks pick the next
 * hit spot from ManStandingInfoList_Galaxy and swap trail and sequence images by name. Retry and
 * leave reset the Core's images and positions; leaving also cancels every tween and coroutine so
 * queued intro steps can't fire later.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DemoMode : BaseScene {

	public Core BTCore;
  public PausePageBase PausePage;
  public DemoResultPage ResultPage;
  public PlayerControlBase PlayerControl;
  public Image BgImage;

  [Header("Touch Panel")]
  public Image TouchBlockPanel;

  [Header("Speed Value")]
  public float MiddleFrameInterval = 0.023f;
  public float PlayerSideFrameInterval = 0.023f;
  public float EnemySideFrameInterval = 0.023f;

  private bool isGamePause = false;

#region INIT
    protected override void OnViewEnable()
    {
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.TemplateMode;
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.TemplateModeScene);
        // Each handler is removed before being added so that enabling the view again does not
        // register it twice; Init runs between the two passes.
        BTCore.Set_FromBall_Delegate -= Core_SetFromBall;
        BTCore.Set_ToBall_Delegate -= Core_SetToBall;
        BTCore.Lose_Delegate -= Core_Lose;
        BTCore.Touch_ManA_Table_Delegate -= Core_Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Core_Touch_ManB_Table;
        PausePage.OnResumeBtnClickDelegate -= PausePageBase_OnResumeBtnClick;
        PausePage.OnHomeBtnClickDelegate -= PausePageBase_OnGoHomeBtnClick;
        ResultPage.OnRetryBtnClickDelegate -= ResultPageBase_OnRetryBtnCLick;
        ResultPage.OnHomeBtnClickDelegate -= PausePageBase_OnGoHomeBtnClick;
        BTCore.Init();
        BTCore.Set_FromBall_Delegate += Core_SetFromBall;
        BTCore.Set_ToBall_Delegate += Core_SetToBall;
        BTCore.Lose_Delegate += Core_Lose;
        BTCore.Touch_ManA_Table_Delegate += Core_Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Core_Touch_ManB_Table;
        PausePage.OnResumeBtnClickDelegate += PausePageBase_OnResumeBtnClick;
        PausePage.OnHomeBtnClickDelegate += PausePageBase_OnGoHomeBtnClick;
        ResultPage.OnRetryBtnClickDelegate += ResultPageBase_OnRetryBtnCLick;
        ResultPage.OnHomeBtnClickDelegate += PausePageBase_OnGoHomeBtnClick;
        PlayerControl.Init();
        PlayerControl.OnLeftPanelDownDelegate += PlayerControlBase_GoLeft;
        PlayerControl.OnRightPanelDownDelegate += PlayerControlBase_GoRight;
        Singleton<GameMgr>.Instance.canBack = false;

        // The settings button is hidden over 0.1 s, and its sprite is swapped to the pause sprite
        // once that fade has run.
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        LeanTween.delayedCall(0.1f, () => {
        Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });
        Reset_EnterGame();
    }

    protected override void OnViewDisable()
    {
        PausePage.ResetOnLeaveScene();
        ResultPage.ResetOnLeaveScene();
        PlayerControl.ResetOnLeaveScene();
        isGamePause = false;
        // Cancelling all tweens also drops the delayed calls queued by Reset_EnterGame and the
        // retry handler, so they cannot start the core after the view is gone.
        StopAllCoroutines();
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }
#endregion

#region CORE_EVENTS

    public void Core_SetFromBall()
    {
        // Finds the entry whose From is ManB's current spot and takes its ToLeft as the spot ManA
        // must hit, then loads the trail image and sequence named after that pair, e.g. ManB at B1
        // and ToLeft A2 give From-B1-A2 Image.
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
        BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
        BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
    }

    public void Core_SetToBall()
    {
        // Mirror of Core_SetFromBall for the return ball: the entry keyed by ManA's hit spot gives
        // ManB's next spot through ToRight, e.g. A2 and B3 load To-A2-B3 Image. ManBCurPos itself
        // is not changed here.
        BTCore.SequenceState = Core.SequenceStates.To;
        BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
    }

    public void Core_Lose()
    {
        ResultPage.ShowResultPage("FUCK YOU BITCH", "YOUR MOM IS BITCH", "BITCH", "161616FF", "BITCHES");
    }

    public void Core_Touch_ManA_Table()
    {
        // One ping-pong loop grows the table to 1.2 times its size over 0.1 s and back, giving a
        // single pulse.
        LeanTween.scale(BTCore.TableImage.gameObject, Vector3.one * 1.2f, 0.1f).setLoopPingPong(1);
    }

    public void Core_Touch_ManB_Table()
    {
    }

#endregion

#region PLAYER_CONTROL


    public void PlayerControlBase_GoLeft()
    {
        // The cooldown flag is raised before any move or swing, so further taps are ignored while
        // it stays true.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;

            // A Lose state swaps in the black swing frames for ManA; any other state uses the
            // normal ones.
            if (BTCore.SequenceState == Core.SequenceStates.Lose)
            {
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            }
            else
            {
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            }

            // Going left always ends at A1. From A1 the swing is immediate; from A2 or A3
            // ManACurPos changes at once, the image slides to the A1 spot in 0.05 s and the swing
            // starts on completion. At a UI factor of 0.9 that spot is (-348.84, -216).
            switch (BTCore.ManACurPos)
            {
                case "A1":
                BTCore.ManACurPos = "A1";
                BTCore.ManASwing();
                break;
                case "A2":
                BTCore.ManACurPos = "A1";
                LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240 * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    BTCore.ManASwing();
                });
                break;
                case "A3":
                BTCore.ManACurPos = "A1";
                LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240 * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    BTCore.ManASwing();
                });
                break;
            }
        }
    }

    public void PlayerControlBase_GoRight()
    {
        // Unlike going left, the swing frames are not chosen again here, so whatever
        // ManASwingSequenceTmp already holds is used.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            // Going right lands on A3 when ManAHitPos asks for it and otherwise on A2 from A1, or
            // stays put from A2 or A3. Only the move from A1 tweens the image, and both targets
            // there have x 0; switching between A2 and A3 changes ManACurPos without moving the
            // image.
            switch (BTCore.ManACurPos)
            {
                case "A1":
                if (BTCore.ManAHitPos == "A3")
                {
                    BTCore.ManACurPos = "A3";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -240 * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                }
                else
                {
                    BTCore.ManACurPos = "A2";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240 * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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
#endregion

#region RESULT_PAGE_EVENTS

    public void ResultPageBase_OnRetryBtnCLick()
    {
        // Timeline from the tap: state is reset and the core stopped at once; at 1 s the settings
        // button fades in over 0.2 s and the core restarts; the scene state is set at 1.2 s and
        // touch is unblocked at 3.35 s.
        Reset_Retry();
        ResultPage.CloseAndReset();
        BTCore.StopRun();
        LeanTween.delayedCall(1f, () => {
            Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
            LeanTween.delayedCall(0.2f, () => {
                Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.TemplateModeScene);
            });
            BTCore.StartRun(true);
            LeanTween.delayedCall(2.35f, () => {
                TouchBlockEnable(false);
            });
        });
    }

#endregion

#region PAUSE_PAGE_EVENTS
    public void PausePageBase_OnResumeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }

    public void PausePageBase_OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

#endregion

#region BLOCK_TOUCH

    public void TouchBlockEnable(bool block)
    {
        // Both the object and the image component follow the flag, so the panel only catches
        // touches while blocking.
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

#endregion

    /// <summary>
    /// Puts both players back on the first normal swing frame at full opacity, hides the win/lose
    /// overlays and returns positions to A1 and B1 with A1 as the hit spot.
    /// </summary>
    public void Reset_WinGame()
    {
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;

        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1f,1f,1f,1f);
        BTCore.ManBImage.color = new Color(1f,1f,1f,1f);
        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240 * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        // ManB is also placed directly on the next line, so it already sits at its start spot
        // while this tween runs.
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");
    }

    public void Reset_Retry()
    {
        // Unlike Reset_WinGame, this also restores the table sprite, the trail color and ManA's
        // swing frames, and puts the sequence back to From; ManB is placed instantly while ManA
        // slides back over 0.05 s.
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAImage.enabled = true;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240 * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");

        // The name lines get the FF-suffixed form of the color that Reset_EnterGame starts them at
        // before fading them in.
        BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("161616FF");
        BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("161616FF");
    }

    public void Reset_EnterGame()
    {
        // Intro timeline: touch is blocked and the table fades in over 0.5 s; at 0.8 s ManA,
        // ManB's first-look image and the name lines fade in over 0.4 s; at 1.8 s the settings
        // button shows and the core starts, with canBack at 1.9 s; at 4.15 s touch is unblocked
        // and the hit button shown.
        TouchBlockEnable(true);
        BTCore.ManBImage.color = new Color(1f,1f,1f,1f);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManAImage.color = new Color(1f,1f,1f,0f);
        BTCore.ManBFirstLookImage.color = new Color(1f,1f,1f,0f);
        BTCore.TableImage.color = new Color(1f,1f,1f,0f);

        BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("16161600");

        BTCore.ManBFirstLookImage.enabled = true;
        // The real ManB image stays off while the first-look image stands in for it, and both
        // hit-back flags start false.
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;
        LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.5f);
        LeanTween.delayedCall(0.8f, () => {
            LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1f, 0.4f);
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 1f, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1f, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1f, 0.4f);
            LeanTween.delayedCall(1f, () => {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () => {
                Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () => {
                    // The first-look image hops up 30 units and back once; only after that is it
                    // swapped for the real ManB image.
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30 , 0.05f).setLoopPingPong(1)
                        .setOnComplete(() =>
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

    public void Pause(bool pause)
    {
        // Only records the flag; nothing else in this class acts on it.
        isGamePause = pause;
    }
}
