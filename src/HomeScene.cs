/*
 * Runs the home screen. Each time it is enabled it works out which mode buttons to show from saved
 * progress and remote config, lays them out, plays the title and bouncing-ball intro and fades the
 * home music in. Button handlers then do one of two things. Some open an overlay: the first-run
 * alert, tournament info, endless intro, endless mode list or new-rivals alert. The others run one
 * shared exit sequence: the ball is launched, the titles pop and shrink, the buttons fade, the
 * table shrinks and the target mode scene is turned on while this view fades out. Coroutines are
 * started by name and stopped by name or by StopAllCoroutines in OnViewDisable. OnViewDisable also
 * puts every image, colour, scale and the ball back to the start state that the next OnViewEnable
 * builds on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeScene : BaseScene
{

    //Scene_Root
    public GameObject HomeGroup;
    public GameObject GameAlertGroup;
    public GameObject AlertPanel;
    public GameObject TournamentInfoPrefab;
    public GameObject EndlessModeIntroGroup;
    public GameObject EndlessModeIntroAlertGroup;
    public GameObject NewRivalsGroup;
    public GameObject NewRivalsAlertGroup;

    /// <summary>
    /// Instance of TournamentInfoPrefab while the tournament info panel is up, null otherwise.
    /// OnTournamentModeBtnUp creates at most one, and OnTournamentInfoClose destroys it.
    /// </summary>
    private GameObject TournamentInfoGroup;
    //UI Elements
    public Image Home_PlayBtnImage;
    public Image Home_PlayBtnShadowImage;
    public Image TableImage;
    public Image Home_BgImage;
    public Image Home_BallImage;
    public Image Home_BallShadowImage;
    public Image Title1Image;
    public Image Title2Image;
    public Image Title3Image;
    public Image PlayBtnImage;
    public Image PlayBtnShadowImage;
    public Image PlayBtnNewImage;
    /// <summary>
    /// Enabled when a transition or the first-run check starts. It is disabled while the first-run
    /// alert is up and again in OnViewDisable.
    /// </summary>
    public Image TouchBlockPanelImage;
    public Image RentelorTournamentBtnShadowImage;
    public Image RentelorTournamentBtnImage;
    public Image RentelorTournamentNewImage;
    public Image EndlessModeBtnShadowImage;
    public Image EndlessModeBtnImage;
    public Image EndlessModeNewImage;
    public Text EndlessModeBtnText;
    public Text TournamentBtnText;
    public Rigidbody2D Home_BallRig2d;
    public GameObject moreGameButton;
    /// <summary>
    /// Stays true for 0.3 s after a bounce sound, so the frames the ball spends below the floor
    /// play the sound only once.
    /// </summary>
    bool isHomeBallBounceSfxPlayed;
    /// <summary>
    /// Makes ResoltionAdjust run on the first enable only; nothing in this class clears it.
    /// </summary>
    bool isInit;
    bool isBallShadowAdjusted;
    bool isTournamentInfoClose;

    private void Awake()
    {
        // moreGameButton may be left unassigned. When it is set, it is shown only if the channel
        // flag read here is true.
        if (moreGameButton != null)
        {
            moreGameButton.SetActive(Yodo1Channelnterface.IS_OPPO_CAOXIUXIAN);
        }
    }
    /// <summary>
    /// Runs each time the home view is shown. The order of steps matters: isEndlessModeShow is
    /// updated before the three layout branches read it, and NumOfHomeSceneShow is tested for the
    /// cross-sell before it is incremented near the end.
    /// </summary>
    protected override void OnViewEnable()
    {


        //Init GameMode to RivalMode
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.RivalMode;

        //Show Setting Button
        Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToMenuSprite();

        //Save Current State
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.HomeScene);

        //Show Setting Button Animation
        Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);

        if (!isInit)
        {
            isInit = true;
            ResoltionAdjust();
        }

        Debug.LogFormat("MoMo HomeScene numOfDaysInstalled:{0}, isTutorialPass:{1}, OutterStageOrder:{2}", TechMgr.Stats.db.numOfDaysInstalled, TechMgr.Datastore.GameDb.isTutorialPass, TechMgr.Datastore.GameDb.OutterStageOrder);
        //Judge EndlessMode Show Condition
        if (TechMgr.Stats.db.numOfDaysInstalled >= TechMgr.Remote.Config.EndlessModeShowFromDay && TechMgr.Datastore.GameDb.isTutorialPass && TechMgr.Datastore.GameDb.OutterStageOrder >= TechMgr.Remote.Config.EndlessModeShowFromStage)
        {
            // All three conditions must hold: days installed and outer stage reached at least the
            // remote-config values, and the tutorial passed. The flag is kept in GameDb and
            // nothing here sets it back to false, so the endless button stays once unlocked.
            TechMgr.Datastore.GameDb.isEndlessModeShow = true;
            Debug.Log("MoMo HomeScene EndlessModeBtnShadowImage Debug 005");
        }

        if (TechMgr.Datastore.GameDb.FirstTimeOpenAfterUpdate)
        {
            // FirstTimeOpenAfterUpdate stays true until OnLetsFightBtnUp clears it. Until a rival
            // game is started, the new-rivals alert and the play button badge come back on every
            // home visit.
            NewRivalsGroup.SetActive(true);
            LeanTween.scale(NewRivalsAlertGroup, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);

            PlayBtnNewImage.rectTransform.localScale = Vector3.one;
            Debug.Log("MoMo HomeScene EndlessModeBtnShadowImage Debug 004");
        }

        //and isEndlessModeShow = false
        if (TechMgr.Datastore.GameDb.IsRivalModeComplete && !Singleton<GameMgr>.Instance.IsFirstTimeBackHomeFromRivalEnding && !TechMgr.Datastore.GameDb.isEndlessModeShow)
        {
            // Tournament button only. OnViewDisable left its shadow at zero scale, so scale one
            // makes it appear, and the play button moves left to x -140. None of the branches run
            // on the first return from the rival ending; HomeTitleShowAnim_ComeBackFromRivalEnding
            // animates the buttons in instead.
            RentelorTournamentBtnImage.raycastTarget = true;
            RentelorTournamentBtnShadowImage.rectTransform.localScale = Vector3.one;
            Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(-140, -753, 0);

            // The pulse between 1 and 1.02 every 0.6 s loops without end (-1) until OnViewDisable
            // cancels tweens on this object. The button label fades out after 6 s.
            LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.delayedCall(6, () =>
            {
                LeanTween.textAlpha(TournamentBtnText.rectTransform, 0, 0.5f);
            });
            Debug.Log("MoMo HomeScene EndlessModeBtnShadowImage Debug 003");
        }
        // and isEndlessModeShow = true
        else if (TechMgr.Datastore.GameDb.IsRivalModeComplete && !Singleton<GameMgr>.Instance.IsFirstTimeBackHomeFromRivalEnding && TechMgr.Datastore.GameDb.isEndlessModeShow)
        {
            // Both buttons are shown: tournament on the right at x 353.4, endless on the left at x
            // -358, and the play button centred at x 0.
            RentelorTournamentBtnImage.raycastTarget = true;
            RentelorTournamentBtnShadowImage.rectTransform.localScale = Vector3.one;
            RentelorTournamentBtnShadowImage.rectTransform.localPosition = new Vector3(353.4f, -724.6f, 0);

            EndlessModeBtnImage.raycastTarget = true;
            EndlessModeBtnShadowImage.rectTransform.localScale = Vector3.one;
            EndlessModeBtnShadowImage.rectTransform.localPosition = new Vector3(-358f, -726.8f, 0);
            Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(0, -753, 0);

            LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.scale(EndlessModeBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.delayedCall(6, () =>
            {
                LeanTween.textAlpha(TournamentBtnText.rectTransform, 0, 0.5f);
                LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0, 0.5f);
            });

            Debug.Log("MoMo HomeScene EndlessModeBtnShadowImage Debug 001");
        }

        else if (!TechMgr.Datastore.GameDb.IsRivalModeComplete && TechMgr.Datastore.GameDb.isEndlessModeShow)
        {
            // Endless only: endless button at x -205, play button at x 134, label fading after 7
            // s. When rival mode is not complete and endless is not shown, no branch runs and only
            // the play button shows, at the x 0 OnViewDisable set.
            EndlessModeBtnImage.raycastTarget = true;
            EndlessModeBtnShadowImage.rectTransform.localScale = Vector3.one;
            EndlessModeBtnShadowImage.rectTransform.localPosition = new Vector3(-205, -726.8f, 0);
            Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(134, -753, 0);

            LeanTween.scale(EndlessModeBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.delayedCall(7, () =>
            {
                LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0, 0.5f);
            });

            Debug.Log("MoMo HomeScene EndlessModeBtnShadowImage Debug 002");
        }
        // The cross-sell shows when the visit counter, read before the increment below, leaves
        // remainder 1 against the remote interval. With interval 3, counts 1, 4 and 7 show it;
        // with interval 1 the remainder is always 0, so it never shows. It is also skipped when
        // ads are removed, when cross-sell is disabled and on the first return from the rival
        // ending.
        if (TechMgr.Datastore.GameDb.NumOfHomeSceneShow % TechMgr.Remote.Config.OGCrossSellHomeShowInterval == 1 && !TechMgr.Datastore.GameDb.IsRemoveAds && !Singleton<GameMgr>.Instance.IsFirstTimeBackHomeFromRivalEnding && TechMgr.Remote.Config.OGCrossSellEnable)
        {
            // GameDb is written to disk before the full-screen ad is shown.
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            TechMgr.CrossSell.ShowFullAd();

        }
        //Show Animation
        if (Singleton<GameMgr>.Instance.IsFirstTimeBackHomeFromRivalEnding)
        {
            // Coroutines are started by name because Unity's StopCoroutine(string), used by the
            // exit handlers, stops only coroutines started with a string.
            StartCoroutine("HomeTitleShowAnim_ComeBackFromRivalEnding");
        }
        else
        {
            StartCoroutine("HomeTitleShowAnim");
        }
        StartCoroutine("HomeBallAnimation");
        // Each "new" badge stays until its mode has been entered once. The endless flag is set in
        // OnEndlessModeBtnDown and OnEndlessIntroOkBtnDown.
        RentelorTournamentNewImage.enabled = !TechMgr.Datastore.GameDb.isTournamentModeEnter;
        EndlessModeNewImage.enabled = !TechMgr.Datastore.GameDb.isEndlessModeEnter;
        // Incremented after the cross-sell test, so that test sees the count from before this
        // visit.
        TechMgr.Datastore.GameDb.NumOfHomeSceneShow++;
        // Music restarts at volume 0 and is tweened to 1 over 3 s. The tween is attached to the
        // Audios object, not to this scene.
        Singleton<GameMgr>.Instance.Audios.SetBGMVolume(0);
        Singleton<GameMgr>.Instance.Audios.PlayBgm(Singleton<GameMgr>.Instance.Audios.HomeSceneBGM, true);
        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 0, 1, 3);
    }




    /// <summary>
    /// Undoes what the exit sequences change: faded images, shrunken titles and table, and the
    /// launched ball. This leaves the start state that OnViewEnable and the intro coroutines
    /// expect.
    /// </summary>
    protected override void OnViewDisable()
    {
        TouchBlockPanelImage.enabled = false;
        PlayBtnImage.raycastTarget = true;
        // Background, button images and labels go back to full alpha because the exit sequences
        // fade them to 0.
        Home_BgImage.color = JalraTorUtil.HexToColor("FFCB39FF");
        // Titles start at zero scale so that HomeTitleShowAnim grows them from nothing.
        Title1Image.rectTransform.localScale = new Vector3(0, 0, 0);
        Title2Image.rectTransform.localScale = new Vector3(0, 0, 0);
        Title3Image.rectTransform.localScale = new Vector3(0, 0, 0);
        Home_PlayBtnImage.color = Color.white;
        Home_PlayBtnShadowImage.color = Color.white;
        TournamentBtnText.color = JalraTorUtil.HexToColor("161616FF");
        EndlessModeBtnText.color = JalraTorUtil.HexToColor("161616FF");
        RentelorTournamentBtnImage.color = Color.white;
        RentelorTournamentBtnShadowImage.color = Color.white;

        // Undoes the exit sequence's move to y 105 and shrink to 483 x 554. The table is
        // re-enabled because the exit sequence disables it at the end.
        TableImage.rectTransform.sizeDelta = new Vector2(773, 888);
        TableImage.rectTransform.localPosition = new Vector3(0, -59f, 0);
        TableImage.color = Color.white;
        TableImage.enabled = true;


        // Ball physics is turned off and the ball goes back under Title2Image at a fixed spot.
        // HomeBallAnimation turns physics on again after its 1.3 s wait.
        Home_BallRig2d.simulated = false;
        Home_BallRig2d.gravityScale = 0;
        Home_BallRig2d.velocity = Vector2.zero;
        Home_BallImage.transform.SetParent(Title2Image.transform);
        Home_BallImage.rectTransform.localPosition = new Vector3(135.6f, 23.3f, 0);

        // Badges are hidden here; OnViewEnable shows them again according to the entered flags.
        RentelorTournamentNewImage.enabled = false;
        RentelorTournamentNewImage.color = Color.white;

        EndlessModeNewImage.enabled = false;
        EndlessModeNewImage.color = Color.white;

        // Mode buttons go back to zero scale. OnViewEnable scales up only the ones the player's
        // progress allows, and starts their pulse again.
        LeanTween.cancel(RentelorTournamentBtnShadowImage.gameObject);
        LeanTween.cancel(EndlessModeBtnShadowImage.gameObject);
        // The pulse tweens are cancelled first, otherwise they would keep rescaling the shadows
        // after the reset to zero.
        RentelorTournamentBtnShadowImage.gameObject.transform.localScale = Vector3.zero;
        EndlessModeBtnShadowImage.gameObject.transform.localScale = Vector3.zero;
        EndlessModeBtnShadowImage.color = new Color(1, 1, 1, 1);
        EndlessModeBtnImage.color = new Color(1, 1, 1, 1);

        // The play button goes back to centre; the layout branches in OnViewEnable move it from
        // here.
        Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(0, -753, 0);

        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        // Ends HomeBallAnimation's endless loop and any intro coroutine that is still waiting.
        // LeanTween tweens and delayed calls already queued are not stopped by this.
        this.StopAllCoroutines();
    }



    /// <summary>
    /// Drops the ball after a pause, then keeps it bouncing on a fixed floor every frame until the
    /// coroutine is stopped.
    /// </summary>
    public IEnumerator HomeBallAnimation()
    {

        yield return new WaitForEndOfFrame();
        // The ball is not simulated during this wait, which is why every exit handler turns
        // simulation on itself.
        yield return new WaitForSeconds(1.3f);

        Home_BallRig2d.simulated = true;
        Home_BallRig2d.gravityScale = 3.3f;
        // The ball shrinks to 0.8 over 0.3 s, and its shadow appears just as the shrink ends.
        LeanTween.scale(Home_BallRig2d.gameObject, Vector3.one * 0.8f, 0.3f);
        LeanTween.delayedCall(0.3f, () =>
        {
            Home_BallShadowImage.enabled = true;
        });

        // Floor height in the ball's local space: -745, lowered by what 888 units (the table
        // height set in OnViewDisable) lose when scaled by UIScaleFactor. With factor 0.9 it is
        // -745 - 88.8 = -833.8; with factor 1 it stays -745.
        float lowestY = -745f - 888f * (1f - Singleton<GameMgr>.Instance.UIScaleFactor);
        // The shadow is moved down by the same amount as the floor, so it stays under the bounce
        // point at any UI scale. It is moved on the first visit only, as nothing moves it back.
        if (!isBallShadowAdjusted)
        {
            isBallShadowAdjusted = true;
            Home_BallShadowImage.rectTransform.localPosition = new Vector3(
                Home_BallShadowImage.rectTransform.localPosition.x,
                Home_BallShadowImage.rectTransform.localPosition.y
                - 888f * (1f - Singleton<GameMgr>.Instance.UIScaleFactor),
                0);
        }

        while (true)
        {
            // Below the floor, velocity is set to 12 upward instead of being reflected, so every
            // bounce rises the same amount. Gravity drops to 2.2 for the rise.
            if (Home_BallImage.transform.localPosition.y < lowestY)
            {
                Home_BallRig2d.velocity = new Vector2(0, 12);
                Home_BallRig2d.gravityScale = 2.2f;
                // The ball can stay under the floor for more than one frame. The flag, cleared 0.3
                // s later, keeps the sound to one play per bounce.
                if (!isHomeBallBounceSfxPlayed)
                {
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                    isHomeBallBounceSfxPlayed = true;
                    LeanTween.delayedCall(0.3f, () =>
                    {
                        isHomeBallBounceSfxPlayed = false;
                    });
                }
            }
            // Gravity returns to 3.3 once the ball starts falling, so the fall is quicker than the
            // rise.
            if (Home_BallRig2d.velocity.y < 0)
            {
                Home_BallRig2d.gravityScale = 3.3f;
            }
            // Shadow width follows vertical speed, with t = |vy| / 18 clamped to 0..1 by
            // Vector2.Lerp. At the top (vy 0) the width is 19.52. Just after a bounce (vy 12), t
            // is about 0.67 and the width about 40.1. At 18 or more it is 50.4.
            Home_BallShadowImage.rectTransform.sizeDelta = Vector2.Lerp(new Vector2(19.52f, 16f), new Vector2(50.4f, 16f), Mathf.Abs(Home_BallImage.GetComponent<Rigidbody2D>().velocity.y) / 18);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Each title grows to 1.3 times UIScaleFactor over 0.5 s, then settles to UIScaleFactor over
    /// 0.2 s. The three start 0.2 s apart.
    /// </summary>
    public IEnumerator HomeTitleShowAnim()
    {

        yield return new WaitForEndOfFrame();

        LeanTween.scale(Title1Image.gameObject, Vector3.one * 1.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f);
        });

        Home_BallImage.gameObject.SetActive(true);
        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector3.one * 1.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f);
            });
        });


        LeanTween.delayedCall(0.4f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector3.one * 1.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f);
            });
        });


        // The coroutine ends here. The tweens and delayed calls it queued keep running, so
        // stopping it by name later does not cancel them.
        yield return null;


    }

    /// <summary>
    /// Used instead of HomeTitleShowAnim on the first home visit after the rival ending, when
    /// OnViewEnable skipped its layout branches.
    /// </summary>
    public IEnumerator HomeTitleShowAnim_ComeBackFromRivalEnding()
    {
        // The flag is cleared first so the next enable takes the normal path. The play button
        // ignores taps until the end of either branch below turns it back on.
        Singleton<GameMgr>.Instance.IsFirstTimeBackHomeFromRivalEnding = false;
        Home_PlayBtnImage.raycastTarget = false;
        yield return new WaitForEndOfFrame();

        LeanTween.scale(Title1Image.gameObject, Vector3.one * 1.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f);
        });

        Home_BallImage.gameObject.SetActive(true);
        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector3.one * 1.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f);
            });
        });


        LeanTween.delayedCall(0.4f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector3.one * 1.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f);
            });
        });


        if (TechMgr.Datastore.GameDb.IsRivalModeComplete)
        {

            if (!TechMgr.Datastore.GameDb.isEndlessModeShow)
            {
                // The play button slides to x -140 over 0.3 s, the same spot the tournament-only
                // branch of OnViewEnable uses.
                LeanTween.moveLocalX(Home_PlayBtnShadowImage.gameObject, -140, 0.3f).setEase(LeanTweenType.easeOutSine);

                yield return new WaitForSeconds(0.5f);

                // Starting from the zero scale OnViewDisable left, the button grows to 1.1 in 0.35
                // s, returns to 1, and then pulses toward 1.05. The 0.5, 0.5 and 0.35 s waits let
                // each step finish before the next starts.
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.1f, 0.35f).setEase(LeanTweenType.easeOutSine);
                yield return new WaitForSeconds(0.5f);

                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutSine);

                yield return new WaitForSeconds(0.35f);

                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.05f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

                // Taps are turned back on only after the sequence, about 1.35 s after it began.
                EndlessModeBtnImage.raycastTarget = false;
                RentelorTournamentBtnImage.raycastTarget = true;
                Home_PlayBtnImage.raycastTarget = true;
            }
            else
            {
                // With endless shown, both buttons take the spots used in OnViewEnable's
                // two-button branch. The endless button appears at full size at once, only the
                // tournament button is animated, and the play button stays at x 0.
                RentelorTournamentBtnShadowImage.rectTransform.localPosition = new Vector3(353.4f, -724.6f, 0);
                EndlessModeBtnShadowImage.gameObject.transform.localPosition = new Vector3(-358f, -726.8f, 0);
                EndlessModeBtnShadowImage.gameObject.transform.localScale = Vector3.one;

                yield return new WaitForSeconds(0.5f);

                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.1f, 0.35f).setEase(LeanTweenType.easeOutSine);
                yield return new WaitForSeconds(0.5f);
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutSine);

                yield return new WaitForSeconds(0.35f);

                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.05f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

                EndlessModeBtnImage.raycastTarget = true;
                RentelorTournamentBtnImage.raycastTarget = true;
                Home_PlayBtnImage.raycastTarget = true;
            }

        }

        yield return null;


    }

    /// <summary>
    /// The reverse of the show animation. Each title pops to 1.45 times UIScaleFactor over 0.2 s,
    /// then shrinks to zero over 0.5 s. They start 0.15 s apart, so the last reaches zero about 1 s
    /// after the call.
    /// </summary>
    public IEnumerator HomeTitleHideAnim()
    {
        LeanTween.scale(Title1Image.gameObject, Vector2.one * 1.45f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {

            LeanTween.scale(Title1Image.gameObject, Vector2.zero, 0.5f);
        });
        LeanTween.delayedCall(0.15f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector2.one * 1.45f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {

                LeanTween.scale(Title2Image.gameObject, Vector2.zero, 0.5f);
            });
        });

        LeanTween.delayedCall(0.3f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector2.one * 1.45f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector2.zero, 0.5f);
            });
        });

        yield return null;
    }

    /// <summary>
    /// Rocks the tournament badge to 10 degrees and back. One ping-pong loop of 0.3 s each way
    /// takes 0.6 s, which matches the wait, so each swing starts as the last one ends.
    /// </summary>
    public IEnumerator NewImageAnim()
    {
        while (true)
        {
            LeanTween.rotateZ(RentelorTournamentNewImage.gameObject, 10, 0.3f).setEase(LeanTweenType.easeInSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.6f);
        }
    }

    /// <summary>
    /// Play button release path. It moves the button from the pressed y 18 back to y 32 and enables
    /// the touch block. The first time, the custom alert is shown instead; OnCustomAlertClick then
    /// records the alert, saves and calls this again, which now takes the first branch.
    /// </summary>
    public void OnLetsFightBtnClick_CheckSurvey()
    {
        PlayBtnImage.rectTransform.localPosition = new Vector3(0, 32, 0);
        TouchBlockPanelImage.enabled = true;
        if (TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow)
        {
            OnLetsFightBtnUp();
            // Saving after OnLetsFightBtnUp also writes the FirstTimeOpenAfterUpdate flag it just
            // cleared.
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
        else
        {
            ShowCustomAlert();
        }
    }
    public void ShowCustomAlert()
    {
        GameAlertGroup.SetActive(true);
        // Scene state is HomeScene_AlertShow while the alert is up. The panel grows to
        // UIScaleFactor with an overshoot ease.
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.HomeScene_AlertShow);
        LeanTween.scale(AlertPanel, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutBack);

        // Turns off the touch block panel that OnLetsFightBtnClick_CheckSurvey enabled, while the
        // alert is up.
        TouchBlockPanelImage.enabled = false;
    }

    /// <summary>
    /// Sets tournament mode, destroys the info panel, then runs the same exit sequence as the
    /// second branch of OnTournamentModeBtnUp.
    /// </summary>
    public void OnTournamentInfoClose()
    {
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.OGTournamentMode;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (TournamentInfoGroup != null)
        {
            Destroy(TournamentInfoGroup);
            TournamentInfoGroup = null;
        }
        // Simulation can still be off if the tap came during HomeBallAnimation's 1.3 s wait. In
        // that case it is turned on here with the falling gravity.
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        // Velocity is zeroed before the force, so the launch is the same wherever the bounce was.
        // Reparenting to HomeGroup takes the ball out of Title2Image, which HomeTitleHideAnim
        // shrinks to zero.
        Home_BallRig2d.velocity = new Vector2(0, 0);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600, 600));
        StartCoroutine("HomeTitleHideAnim");
        // The shadow shrinks from its current size to zero over 0.1 s, so it vanishes as the ball
        // leaves.
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

        // After 1 s, when the titles have about finished hiding, every button, badge and label
        // fades to alpha 0 over 0.3 s. OnViewDisable restores them.
        LeanTween.delayedCall(1f, () =>
        {

            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);

            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);

            // The table jumps to y 105 in 0.1 s and shrinks to 483 x 554 over 0.7 s. Only when
            // that ends do the background and table fade over 0.5 s, and then this view is turned
            // off.
            LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
            LeanTween.value(TableImage.gameObject, (obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            // The next scene is turned on at the 1 s mark, before the home view has faded, so both
            // are active for a while.
            FindObjectOfType<RivalModeScene>().SetViewActive(true);
        });


    }

    /// <summary>
    /// Starts rival mode from the play button. The intro and ball coroutines are stopped first;
    /// otherwise the ball loop would keep resetting the launched ball's velocity at the floor.
    /// </summary>
    public void OnLetsFightBtnUp()
    {
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");

        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.RivalMode;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }

        if (TechMgr.Datastore.GameDb.FirstTimeOpenAfterUpdate)
        {
            // Clearing this ends the new-rivals alert and play badge for later visits. The caller
            // saves GameDb right after.
            TechMgr.Datastore.GameDb.FirstTimeOpenAfterUpdate = false;
        }

        Home_BallRig2d.velocity = new Vector2(0, 0);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600, 600));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

        // Music fades from 1 to 0.15 over 4.5 s, running well past the 1 s point where the next
        // scene is turned on.
        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f).setOnComplete(() =>
        {
        });
        LeanTween.delayedCall(1f, () =>
        {

            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);

            // Only this exit shrinks the play button badge; the other exits leave it as it is.
            LeanTween.scale(PlayBtnNewImage.rectTransform, Vector3.zero, 0.3f);


            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);
            LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
            LeanTween.value(TableImage.gameObject, (obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            FindObjectOfType<RivalModeScene>().SetViewActive(true);
        });
    }
    public void OnLetsFightBtnDown()
    {
        // Pressed look: the button drops to y 18, and OnLetsFightBtnClick_CheckSurvey puts it back
        // at y 32.
        PlayBtnImage.rectTransform.localPosition = new Vector3(0, 18, 0);

    }


    /// <summary>
    /// On first entry this shows the tournament info panel instead of leaving, and
    /// OnTournamentInfoClose performs the exit later. The coroutine stops and the music fade above
    /// run in both cases.
    /// </summary>
    public void OnTournamentModeBtnUp()
    {
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");

        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);

        if (!TechMgr.Datastore.GameDb.isTournamentModeEnter)
        {
            // The null check keeps repeated taps from creating a second panel. The panel is
            // parented to the BaseScene canvas and moved to last sibling, so it draws over the
            // home view.
            if (TournamentInfoGroup == null)
            {
                TournamentInfoGroup = Instantiate(TournamentInfoPrefab, m_canvas.transform);
                TournamentInfoGroup.transform.SetAsLastSibling();
                TournamentInfoGroup.GetComponent<TournamentInfo>().Show();
            }
        }
        else
        {
            // Once tournament mode has been entered before, this leaves at once with the shared
            // exit sequence.
            Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.OGTournamentMode;
            Home_PlayBtnImage.raycastTarget = false;
            RentelorTournamentBtnImage.raycastTarget = false;
            if (!Home_BallRig2d.simulated)
            {
                Home_BallRig2d.simulated = true;
                Home_BallRig2d.gravityScale = 3.3f;
            }
            Home_BallRig2d.velocity = new Vector2(0, 0);
            Home_BallImage.transform.SetParent(HomeGroup.transform);
            Home_BallRig2d.AddForce(new Vector2(600, 600));
            StartCoroutine("HomeTitleHideAnim");
            LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
            {
                Home_BallShadowImage.rectTransform.sizeDelta = obj;
            }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

            LeanTween.delayedCall(1f, () =>
            {

                LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);

                LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);

                LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);

                LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
                LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);

                LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
                LeanTween.value(TableImage.gameObject, (obj) =>
                {
                    TableImage.rectTransform.sizeDelta = obj;
                }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
                {
                    LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                    {
                        TableImage.enabled = false;
                        FindObjectOfType<HomeScene>().SetViewActive(false);
                    });
                    LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
                });
                FindObjectOfType<RivalModeScene>().SetViewActive(true);
            });
        }
    }

    public void OnCustomAlertClick()
    {
        // Acknowledges the first-run alert. It blocks touches, hides the alert, records and saves
        // that the alert was shown, then re-runs the play check, which now goes straight to
        // OnLetsFightBtnUp.
        TouchBlockPanelImage.enabled = true;
        GameAlertGroup.SetActive(false);
        TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        OnLetsFightBtnClick_CheckSurvey();
    }


    public void OnEndlessModeBtnDown()
    {
        // The intro shows only before endless mode is first entered, and only when the remote flag
        // allows it. Otherwise the mode list opens at once and the entered flag is set, which also
        // hides the endless badge on the next visit.
        if (!TechMgr.Datastore.GameDb.isEndlessModeEnter && TechMgr.Remote.Config.EnableImpossibleTestIntro)
        {
            EndlessModeIntroGroup.SetActive(true);
            LeanTween.scale(EndlessModeIntroAlertGroup, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
        }
        else
        {
            TechMgr.Datastore.GameDb.isEndlessModeEnter = true;
            Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(true);
            Singleton<GameMgr>.Instance.Settings.SettingBtnHide();
            Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
        }
    }

    public void OnEndlessModeListCloseBtnDown()
    {
        // FindObjectsOfType returns only active objects, so each open list is closed and reset
        // before the group that holds them is hidden.
        ModeListComponentBase[] lists = FindObjectsOfType<ModeListComponentBase>();
        foreach(var list in lists)
        {
            list.CloseAndReset();
        }
        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(false);

    }

    /// <summary>
    /// Leaves home for an endless game mode. It uses the same exit as OnLetsFightBtnUp, but first
    /// blocks touches, hides the mode list and sets isEndlessEndterAnyMode.
    /// </summary>
    public void OnEyesightModeBtnDown()
    {
        TouchBlockPanelImage.enabled = true;

        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(false);
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");

        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.EyesightMode;
        TechMgr.Datastore.GameDb.isEndlessEndterAnyMode = true;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0, 0);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600, 600));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);

        LeanTween.delayedCall(1f, () =>
        {

            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);

            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);

            LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
            LeanTween.value(TableImage.gameObject, (obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            FindObjectOfType<EyesightModeScene>().SetViewActive(true);
        });
    }

    /// <summary>
    /// Same exit as OnEyesightModeBtnDown, with ConcentrateMode and ConcentrateModeScene as the
    /// target.
    /// </summary>
    public void OnConcentrationModeBtnDown()
    {
        TouchBlockPanelImage.enabled = true;

        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(false);
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");

        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.ConcentrateMode;
        TechMgr.Datastore.GameDb.isEndlessEndterAnyMode = true;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0, 0);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600, 600));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);

        LeanTween.delayedCall(1f, () =>
        {

            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);

            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);

            LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
            LeanTween.value(TableImage.gameObject, (obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            FindObjectOfType<ConcentrateModeScene>().SetViewActive(true);
        });

    }
    /// <summary>
    /// Same exit as OnEyesightModeBtnDown, with InvertMode and InvertModeScene as the target.
    /// </summary>
    public void OnInvertModeBtnDown()
    {
        TouchBlockPanelImage.enabled = true;

        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(false);
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");

        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.InvertMode;
        TechMgr.Datastore.GameDb.isEndlessEndterAnyMode = true;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0, 0);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600, 600));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {

            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);

        LeanTween.delayedCall(1f, () =>
        {

            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);

            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);

            LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
            LeanTween.value(TableImage.gameObject, (obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            FindObjectOfType<InvertModeScene>().SetViewActive(true);
        });

    }

    /// <summary>
    /// Closes the endless intro and opens the mode list. Setting isEndlessModeEnter keeps the intro
    /// from showing again in OnEndlessModeBtnDown.
    /// </summary>
    public void OnEndlessIntroOkBtnDown()
    {
        EndlessModeIntroGroup.SetActive(false);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.gameObject.SetActive(true);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide();
        TechMgr.Datastore.GameDb.isEndlessModeEnter = true;
    }
    /// <summary>
    /// Only hides the alert. FirstTimeOpenAfterUpdate stays set, so the alert returns on the next
    /// visit until a rival game is started.
    /// </summary>
    public void OnNewRivalsAlertBtnDown()
    {
        NewRivalsGroup.SetActive(false);
    }
    /// <summary>
    /// Scales the table by UIScaleFactor. HomeBallAnimation lowers its floor and the ball shadow by
    /// the matching 888 * (1 - factor).
    /// </summary>
    public void ResoltionAdjust()
    {
        TableImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
    }

    /// <summary>
    /// Handler for the more-game button; it passes the call to the utility's ShowMoreGame and logs
    /// it.
    /// </summary>
    public void ShowMoreGame()
    {
        Yodo1U3dUtils.ShowMoreGame();
        Debug.Log("MoMo Yodo1U3dUtils.ShowMoreGame");
    }
}
