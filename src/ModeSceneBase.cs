/*
 * Runs the play scene for one mode. On enable it records the mode and scene state in GameMgr,
 * wires its handlers to the Core and to the pause and result pages, initializes Core and plays the
 * entry sequence that ends in Core.StartRun. Player input arrives through PlayerControlBase_GoLeft
 * and PlayerControlBase_GoRight, which move player A between positions A1, A2 and A3 and then
 * swing, gated by Core's swing cooldown flag. The Reset methods put Core's images, colors and
 * position labels back for a win, a retry or the first entry, and OnViewDisable tears the scene
 * down.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeSceneBase : BaseScene {
    public Core BTCore;
    public PausePageBase PausePage;
    public ResultPageBase ResultPage;
    public PlayerControlBase PlayerControl;

    public Image BgImage;

    [Header("Touch Panel")]
    public Image TouchBlockPanel;

    /// <summary>
    /// Set through Pause and cleared in OnViewDisable.
    /// </summary>
    private bool isGamePause;

    [Header("Speed Value")]
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;

    protected override void OnViewEnable()
    {
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.TemplateMode;
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.TemplateModeScene);
        
        // Each handler is removed before it is added, so enabling the view again never attaches it
        // twice; removing a handler that is not attached leaves the delegate unchanged.
        BTCore.Set_FromBall_Delegate -= Core_SetFromBall;
        BTCore.Set_ToBall_Delegate   -= Core_SetToBall;
        BTCore.Lose_Delegate         -= Core_Lose;
        BTCore.Touch_ManA_Table_Delegate        -= Core_Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate        -= Core_Touch_ManB_Table;
        
        PausePage.OnResumeBtnClickDelegate    -= PausePageBase_OnResumeBtnClick;
        PausePage.OnHomeBtnClickDelegate      -= PausePageBase_OnGoHomeBtnClick;
        ResultPage.OnRetryBtnClickDelegate    -= ResultPageBase_OnRetryBtnCLick;
        ResultPage.OnHomeBtnClickDelegate     -= PausePageBase_OnGoHomeBtnClick;

        BTCore.Init();
        
        BTCore.Set_FromBall_Delegate += Core_SetFromBall;
        BTCore.Set_ToBall_Delegate += Core_SetToBall;
        BTCore.Lose_Delegate += Core_Lose;
        BTCore.Touch_ManA_Table_Delegate += Core_Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Core_Touch_ManB_Table;
        
        PausePage.OnResumeBtnClickDelegate    += PausePageBase_OnResumeBtnClick;
        // The home buttons of the pause page and the result page both route to
        // PausePageBase_OnGoHomeBtnClick.
        PausePage.OnHomeBtnClickDelegate      += PausePageBase_OnGoHomeBtnClick;
        ResultPage.OnRetryBtnClickDelegate    += ResultPageBase_OnRetryBtnCLick;
        ResultPage.OnHomeBtnClickDelegate     += PausePageBase_OnGoHomeBtnClick;
        
        // Back navigation stays off until the entry sequence in Reset_EnterGame turns it on again,
        // about 1.9 s later.
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        // The sprite swap waits 0.1 s, the same value passed to SettingBtnHide just above.
        LeanTween.delayedCall(0.1f, () =>
        {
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
        // StopAllCoroutines ends LoseAnim if it is running. LeanTween.cancelAll cancels every
        // tween and delayed call, including the pending steps of Reset_EnterGame, so none of them
        // fires after the scene is left.
        StopAllCoroutines();
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    public void Core_SetFromBall()
    {
    }
    public void Core_SetToBall()
    {
    }
    public void Core_Lose()
    {
        // The lose animation runs as a coroutine on this component, so StopAllCoroutines in
        // OnViewDisable ends it when the scene is left.
        StartCoroutine("LoseAnim");
    }
    public void Core_Touch_ManA_Table()
    {
    }
    public void Core_Touch_ManB_Table()
    {
    }

    /// <summary>
    /// Moves player A to A1 and swings. From A1 it swings at once. From A2 or A3 it first tweens
    /// the image in 0.05 s to the A1 spot, (-387.6, -240) times UIScaleFactor, and swings when the
    /// tween completes; with a scale factor of 2 the target is (-775.2, -480).
    /// </summary>
    public void PlayerControlBase_GoLeft() 
    {
        // The cooldown flag is set before anything else, so taps that arrive while it stays set,
        // including during the 0.05 s move, are ignored.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            // In the Lose state the swing uses the black sequence, as in GoRight.
            if (BTCore.SequenceState == Core.SequenceStates.Lose)
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            else
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;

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
    /// Moves player A rightward and swings, choosing between A2 and A3 by ManAHitPos. Both labels
    /// use the same image spot, (0, -240) times UIScaleFactor, so the choice changes only the
    /// recorded position and not where the image goes.
    /// </summary>
    public void PlayerControlBase_GoRight()
    {
        if(!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            if (BTCore.SequenceState == Core.SequenceStates.Lose)
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            else
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            switch(BTCore.ManACurPos)
            {
                case "A1":
                    // Example: at A1 with ManAHitPos A3, the label becomes A3, the image tweens to
                    // x 0 in 0.05 s and the swing starts on completion. With any other hit
                    // position the label becomes A2 instead.
                    if(BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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
                    // From A2 the image is already at the right-hand spot, so at most the label
                    // changes before the swing.
                    if(BTCore.ManAHitPos == "A3")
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
                    // From A3 the label moves to A2 only when the hit position is A2; otherwise it
                    // stays at A3.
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

    public void ResultPageBase_OnRetryBtnCLick()
    {
    }

    public void PausePageBase_OnResumeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }
    
    public void PausePageBase_OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }
    
    /// <summary>
    /// Both the GameObject and the Image are switched, so true makes the panel an active raycast
    /// target and false removes it entirely.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    #region Game Reset
    /// <summary>
    /// Prepares the table after a won rally. Both players return to the first normal swing frame,
    /// full opacity and their start spots: A1 for player A and (543.93, 489.1) times UIScaleFactor
    /// for player B. The labels go back to A1 and B1, with hit position A1. Unlike Reset_Retry, it
    /// leaves SequenceState, the table sprite and the swing sequence as they are.
    /// </summary>
    public void Reset_WinGame()
    {
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f*Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
        // Player B is also placed directly, so it sits on its spot at once, apart from the 0.05 s
        // tween.
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");

    }
    
    /// <summary>
    /// Fuller reset for a retry. SequenceState returns to From, the swing sequence and table sprite
    /// are set to their normal versions and the ball trail to black, undoing the black sequence
    /// chosen in the Lose state.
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
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f*Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("161616FF");
        BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("161616FF");
    }
    
    /// <summary>
    /// Entry sequence, timed from the call. At 0 s touch is blocked, player A, the table and player
    /// B's first-look image start at alpha 0, and player B's main image is hidden. At 0.8 s the
    /// first-look image, player A and the name lines fade in over 0.4 s. At 1.8 s the settings
    /// button is shown and Core.StartRun(true) is called, and at 1.9 s back navigation is allowed.
    /// At 4.15 s touch is unblocked and the hit button appears.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.ManAImage.color = new Color(1, 1, 1, 0);
        BTCore.ManBFirstLookImage.color = new Color(1, 1, 1, 0);
        BTCore.TableImage.color = new Color(1, 1, 1, 0);
        BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("16161600");
        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;
        // Both hit-back flags start false for the new run.
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;

        LeanTween.delayedCall(0.8f, () =>
       {
            LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1f, 0.4f);
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 1f, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1f, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1f, 0.4f);

            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Singleton<GameMgr>.Instance.canBack = true;
                });

                BTCore.StartRun(true);
                 // 动画播放时间
                LeanTween.delayedCall(2.35f, () =>
                {
                    // The first-look image moves up 30 units in 0.05 s and back once, and only
                    // when that completes does it give way to player B's main image. Touch and the
                    // hit button are enabled without waiting for the bounce.
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y+30, 0.05f).setLoopPingPong(1).setOnComplete(()=>
                    {
                        BTCore.ManBImage.enabled = true;
                        BTCore.ManBFirstLookImage.enabled = false;
                    });
                    TouchBlockEnable(false);
                    PlayerControl.ShowHitBtn(1f);
                });
                
                
            });
            
        });
    }
    #endregion

    public void Pause(bool pause)
    {
        isGamePause = pause;
    }

}
