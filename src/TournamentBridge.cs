/*
 * Drives the tournament bridge screen, a row of stage portraits built from
 * TechMgr.Datastore.GameDb.OGTournamentStageOrder and shown in three ways: a three-portrait intro
 * before a match, a scrollable bridge after a loss, and the same scrollable bridge as a pause
 * menu. Init prepares the images once and hides the object. The show methods then activate
 * BridgeGroup, fill sprites and texts from Enemydetail at an index one above the stage order, and
 * fade parts in on LeanTween timelines. While the scroll view is open, ScrollingEffect scales the
 * portrait nearest the centre each frame and writes its texts, OnDragEnd snaps to the nearest
 * portrait, and MoveToCurRival scrolls back to the current stage. BridgeHide fades everything out
 * and resets it, ResetOnLeaveScene does the same at once, and looping tweens are tracked by stored
 * ids.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

public class TournamentBridge : MonoBehaviour
{
    #region Declare
    public RivalModeModel RivalModeModel;

    public RectTransform TestScrollContent;
    public GameObject TestBridgeScrollRectGroup;
    public GameObject BridgeGroup, HomeBtnGroup, BridgeMovingGroup;
    public Sprite[] TournamentBridgeSprites, BridgeUnknowSprites;
    public Sprite BridgeEnemyWinSprite, BridgeEnemyLoseSprite, BridgeAllStaffsLoseSprite;

    public Sprite FingerUpSprite, FingerDownSprite;
    public List<Image> TestBridgeImageList = new List<Image>();
    public Image[] TournamentBridgeImage;
    public Image BgImage, HomeBtnBgImage, HomeBtnShadowImage, HomeImage, BridgeRetryBtn, BridgeRetryBtnShadow;
    public Image ResumeBtnImage, RightEnemyImage, RightRightEnemyImage, LeftEnemyImage, MiddleEnemyImage;
    public Image MiddleEnemyDialogImage, MiddleEnemyDialogTailImage;
    public Image FingerImage;
    public Text TestNameText, TestNumberText;
    public Text MiddleEnemyDialogText, PauseText;
    public Image[] DefeatedImages;
    /// <summary>
    /// Background colours picked by (10 + stage order) % 5. For example, stage 3 gives index 3 and
    /// stage 5 wraps to index 0; the added 10 keeps the index non-negative for stage orders down to
    /// -10 without changing it for positive ones.
    /// </summary>
    public string[] BgColors = new string[] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
    /// <summary>
    /// Per-stage lookup tables read with index stage order + 1 (or loop index + 1). This class
    /// therefore never reads their element 0, and each must hold one entry more than the highest
    /// stage used.
    /// </summary>
    public TestEnemyDetail Enemydetail = new TestEnemyDetail();
    public int totalEnemyNum = 6;
    Vector2 ImageVec = new Vector3(0.4f, 0.4f, 0.4f);
    /// <summary>
    /// Index of the bridge portrait nearest the scroll centre after the last drag; Init starts it
    /// at the stage order.
    /// </summary>
    public int CurIndex = 0;
    /// <summary>
    /// Portrait index treated as centred. It is set to the stage order whenever the scroll view
    /// opens and to the snapped portrait after a drag, and it is compared with the stage order to
    /// decide how far MoveToCurRival must scroll.
    /// </summary>
    int centerIndex = 0;
    /// <summary>
    /// Becomes true at the end of the first Init, so ResolutionAdjust runs at most once.
    /// </summary>
    bool isInit;

    /// <summary>
    /// LeanTween ids kept so a running tween can be cancelled before it is replaced.
    /// middleEnemyImageBreathAnimId is reused for several different loops, so it only ever refers
    /// to the latest one.
    /// </summary>
    int ScrolAnimId;
    int middleEnemyImageBreathAnimId;
    int middleDialogBreathAnimId;
    int loseBGMId;
    #endregion

    #region UnityScriptFunc
    /// <summary>
    /// Number of portrait slots between the current stage and the centred portrait; for stage 4
    /// with portrait 1 centred this is 3.
    /// </summary>
    public float ScrollCenterDiff { get { return Mathf.Abs(TechMgr.Datastore.GameDb.OGTournamentStageOrder - centerIndex); } }

    /// <summary>
    /// Reparents the dialog tail under the middle enemy image and sets every bridge portrait to its
    /// stage sprite, with its defeated mark hidden 570 units above the table position. It then
    /// deactivates the scroll group and this object, so each show method must reactivate what it
    /// needs. DefeatedImages must be at least as long as TournamentBridgeImage, and
    /// TournamentBridgeSprites one longer.
    /// </summary>
    public void Init()
    {
        MiddleEnemyDialogTailImage.transform.SetParent(MiddleEnemyImage.transform);
        MiddleEnemyDialogTailImage.transform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor;
        CurIndex = TechMgr.Datastore.GameDb.OGTournamentStageOrder;

        for (int i = 0; i < TournamentBridgeImage.Length; i++)
        {
            TournamentBridgeImage[i].sprite = TournamentBridgeSprites[i + 1];
            DefeatedImages[i].rectTransform.localPosition = Enemydetail.OGTournamentEnemyDefeatedTextPos[i + 1] + new Vector3(0, 570, 0);
            DefeatedImages[i].enabled = false;
        }
        // A fixed size that holds until ScrollingEffect or SetUpBridge writes the per-stage font
        // size from the table.
        TestNumberText.fontSize = 300;
        //scale
        if (GameMgr.Instance.UIScaleFactor < 1 && !isInit)
            ResolutionAdjust();
        TestBridgeScrollRectGroup.SetActive(false);
        gameObject.SetActive(false);
        isInit = true;
    }

    /// <summary>
    /// Snaps the scroll content so the portrait closest to the centre lands on it. A portrait's x
    /// plus the content's x is where it sits after scrolling, so its absolute value is the distance
    /// from zero; the loop keeps the smallest, and the strict comparison keeps the lower index on a
    /// tie. Example: portraits at 0, 600 and 1200 with the content at -700 give 700, 100 and 500,
    /// so index 1 wins and the content tweens to -600 in 0.2 s.
    /// </summary>
    public void OnDragEnd()
    {
        // Stops a snap still running from an earlier drag, so two tweens do not fight over the
        // content position.
        LeanTween.cancel(ScrolAnimId);

        CurIndex = 0;
        float dis = Mathf.Abs(TournamentBridgeImage[0].transform.localPosition.x + TestScrollContent.transform.localPosition.x);

        for (int i = 0; i < TournamentBridgeImage.Length; i++)
        {
            if (dis > Mathf.Abs(TournamentBridgeImage[i].transform.localPosition.x + TestScrollContent.transform.localPosition.x))
            {
                CurIndex = i;
                dis = Mathf.Abs(TournamentBridgeImage[i].transform.localPosition.x + TestScrollContent.transform.localPosition.x);
            }
            // Assigned on every pass, so after the loop it equals the final CurIndex.
            centerIndex = CurIndex;
        }
        ScrolAnimId = LeanTween.moveLocalX(TestScrollContent.gameObject, -TournamentBridgeImage[CurIndex].transform.localPosition.x, 0.2f).setEase(LeanTweenType.easeOutBack).id;
    }

    /// <summary>
    /// Runs at the end of every frame until stopped by name. Portraits under 600 away scale from 1
    /// toward 0.4 times UIScaleFactor and move from y -214 toward -161, both interpolated over a
    /// distance of 650. Those farther away are set straight to 0.4 and -161. At the 600 cut-off the
    /// interpolation has reached about 0.92, so the scale is about 0.45 just before that switch.
    /// </summary>
    public IEnumerator ScrollingEffect()
    {
        float distTemp = 0;
        while (true)
        {
            for (int i = 0; i < TournamentBridgeImage.Length; i++)
            {
                distTemp = Mathf.Abs(TournamentBridgeImage[i].transform.localPosition.x + TestScrollContent.transform.localPosition.x);
                if (distTemp < 600)
                {
                    TournamentBridgeImage[i].transform.localScale = Mathf.Lerp(1 * GameMgr.Instance.UIScaleFactor, 0.4f * GameMgr.Instance.UIScaleFactor, distTemp / 650) * Vector3.one;
                    TournamentBridgeImage[i].transform.localPosition = new Vector3(TournamentBridgeImage[i].transform.localPosition.x, Mathf.Lerp(-214, -161, distTemp / 650), 0);
                    // The texts fade over the first 250 units, and Lerp clamps beyond that; at
                    // distance 125 the name sits at half alpha and the number at 0.325.
                    TestNameText.color = new Color(0.086f, 0.086f, 0.086f, Mathf.Lerp(1, 0, (distTemp / 250)));
                    TestNumberText.color = new Color(1, 1, 1, Mathf.Lerp(0.65f, 0f, (distTemp / 250)));
                    // Every portrait within 600 rewrites the same two texts, so when two are in
                    // range, the higher index (written last) decides the text and alpha for that
                    // frame.
                    TestNumberText.fontSize = Enemydetail.OGTournamentTextFontSize[i + 1];
                    TestNumberText.transform.localPosition = Enemydetail.OGTournamentEnemyNumberPos[i + 1] * GameMgr.Instance.UIScaleFactor;
                    TestNumberText.text = Enemydetail.OGTournamentEnemyBackText[i + 1];
                    // Portraits past the current stage show a placeholder name instead of the
                    // enemy's name.
                    if (i > TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                        TestNameText.text = "???";
                    else
                        TestNameText.text = Enemydetail.OGTournamentEnemyName[i + 1];
                }
                else
                {
                    TournamentBridgeImage[i].transform.localScale = 0.4f * GameMgr.Instance.UIScaleFactor * Vector3.one;
                    TournamentBridgeImage[i].transform.localPosition = new Vector3(TournamentBridgeImage[i].transform.localPosition.x, -161, 0);
                }
            }
            yield return new WaitForEndOfFrame();
        }

    }

    //此为失败后桥梁出现
    public IEnumerator BridgeShowUpWhenLose()
    {
        // Loss screen. It centres the scroll on the current stage, fades the music up, and slides
        // the bridge in from the right. A timed dialog then shows the enemy gloating: first at 0.8
        // s, swapped at 1.7 s, and shown again at 2.2 s. Because centerIndex starts at the stage
        // order, MoveToCurRival does nothing until the user drags.
        centerIndex = TechMgr.Datastore.GameDb.OGTournamentStageOrder;
        //开启桥梁界面
        BridgeGroup.SetActive(true);
        //显示敌人选择列表
        TestBridgeScrollRectGroup.SetActive(true);
        ResumeBtnImage.gameObject.SetActive(false);
        MiddleEnemyDialogImage.enabled = false;
        MiddleEnemyDialogTailImage.enabled = false;
        MiddleEnemyDialogText.enabled = false;
        yield return new WaitForEndOfFrame();

        // Raises background music volume from its current value to 1 over 3 seconds; the id lets
        // BridgeHide cancel this before starting its own fade down.
        loseBGMId = LeanTween.value(GameMgr.Instance.Audios.gameObject, (obj) => { GameMgr.Instance.Audios.SetBGMVolume(obj); }, GameMgr.Instance.Audios.BGMVolume(), 1.0f, 3.0f).id;



        // Offsets the content by minus the current portrait's x so that portrait sits at zero, the
        // point that ScrollingEffect and OnDragEnd treat as the centre.
        TestScrollContent.transform.localPosition = new Vector3(-TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.x, TestScrollContent.transform.localPosition.y, 0);

        for (int i = 0; i < TournamentBridgeImage.Length; i++)
        {
            // Stages up to and including the current one get their real sprite and defeated mark
            // here, and later ones get the unknown sprite. The slide-in callback below turns the
            // current stage's mark off again if that stage falls within ExtraRivalCount.
            if (i <= TechMgr.Datastore.GameDb.OGTournamentStageOrder)
            {
                DefeatedImages[i].enabled = true;
                TournamentBridgeImage[i].sprite = TournamentBridgeSprites[i + 1];
            }
            else if (i > TechMgr.Datastore.GameDb.OGTournamentStageOrder)
            {
                TournamentBridgeImage[i].sprite = BridgeUnknowSprites[i + 1];
            }
            TournamentBridgeImage[i].color = new Color(1, 1, 1, 1);
            // The last portrait is sized from its sprite, then reduced to 85 percent.
            if (i == 5)
            {
                TournamentBridgeImage[5].SetNativeSize();
                TournamentBridgeImage[5].rectTransform.sizeDelta = TournamentBridgeImage[5].rectTransform.sizeDelta * 0.85f;
            }
        }
        yield return new WaitForEndOfFrame();
        //显示名称
        LeanTween.textAlpha(TestNameText.rectTransform, 1f, 0.35f).setOnComplete(() =>
        {
            // Started by name so the name-based Stop calls in BridgeHide and Pause can end it; it
            // begins only once the name has faded in after 0.35 s.
            StartCoroutine("ScrollingEffect");
        });

        //显示start 按钮
        BridgeRetryBtn.gameObject.SetActive(true);
        //显示home 按钮
        HomeBtnGroup.SetActive(true);
        // Home button colours are restored here because BridgeHide fades them to zero alpha.
        HomeImage.color = Color.white;
        HomeBtnBgImage.color = JalraTorUtil.HexToColor("161616FF");
        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        LeanTween.scale(HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        //改变桥梁背景颜色
        BgImage.color = JalraTorUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
        //非敌人选择图片初始化
        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);
        MiddleEnemyImage.transform.localScale = new Vector3(1f, 1f, 1f);
        // The group starts 1700 to the right and slides in to 0 over 0.3 s below.
        BridgeGroup.transform.localPosition = new Vector3(1700, 0, 0);
        //显示被打败图片



        LeanTween.alpha(BgImage.rectTransform, 1f, 0.4f);
        LeanTween.alpha(BridgeRetryBtn.rectTransform, 1f, 0.4f);
        LeanTween.alpha(BridgeRetryBtnShadow.rectTransform, 1f, 0.4f);
        // On arrival, marks are set for the first ExtraRivalCount portraits and enabled only below
        // the current stage, so the stage just lost shows no mark.
        LeanTween.moveLocalX(BridgeGroup, 0.0f, 0.3f).setOnComplete(() =>
        {
            for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
            {
                TournamentBridgeImage[i].enabled = true;
                if (i < TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                {
                    DefeatedImages[i].enabled = true;
                    DefeatedImages[i].gameObject.SetActive(true);
                    DefeatedImages[i].color = new Color(1, 1, 1, 1);
                }
                else
                {
                    DefeatedImages[i].enabled = false;
                }
            }
        });



        // Moves the dialog tail under the current stage's portrait so its positions below are
        // relative to that portrait; BridgeShowUp moves it back under the middle enemy image.
        MiddleEnemyDialogTailImage.transform.SetParent(TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform);
        MiddleEnemyDialogTailImage.rectTransform.localScale = Vector3.one;

        // At 0.8 s the dialog appears above the portrait. The tail is placed at the table offset
        // plus half the portrait's height, and the portrait switches to the winning sprite at
        // native size and hops 100 up and back.
        LeanTween.delayedCall(0.8f, () =>
        {

            MiddleEnemyDialogImage.enabled = true;
            MiddleEnemyDialogTailImage.enabled = true;
            MiddleEnemyDialogText.color = JalraTorUtil.HexToColor("161616FF");
            MiddleEnemyDialogText.enabled = true;
            MiddleEnemyDialogTailImage.transform.localPosition = Enemydetail.RivalModeEnemyDialogPos[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1] + new Vector3(0, TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.sizeDelta.y * 0.5f, 0);
            MiddleEnemyDialogText.text = "你输了";
            TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].sprite = BridgeEnemyWinSprite;
            TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].SetNativeSize();

            LeanTween.alpha(MiddleEnemyDialogImage.rectTransform, 1f, 0.15f);
            LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform, 1f, 0.15f);
            LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform, 1f, 0.15f);

            // The last stage skips the breathing loop here and gets its own loop after the sprite
            // swap at 1.7 s.
            if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
            {
                LeanTween.moveLocalY(TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].gameObject, TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.y + 100, 0.05f).setLoopPingPong(2);
            }
            else
            {
                LeanTween.moveLocalY(TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].gameObject, TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.y + 100, 0.05f).setLoopPingPong(2).setOnComplete(() =>
                {
                    // Breathes the portrait's height between 1206 and 1266 every 0.5 s until
                    // cancelled. The tween belongs to MiddleEnemyImage's object, so cancelling
                    // that object in BridgeHide stops it, as does cancelling the stored id.
                    middleEnemyImageBreathAnimId = LeanTween.value(MiddleEnemyImage.gameObject, (obj) =>
                    {
                        TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.sizeDelta = obj;
                    }, new Vector2(901, 1206), new Vector2(901, 1266), 0.5f).setLoopPingPong(-1).id;

                });
            }
        });

        //延时后变脸
        LeanTween.delayedCall(1.7f, () =>
        {
            // At 1.7 s the dialog fades out over 0.1 s. Only once the text is gone does the
            // portrait return to its stage sprite and the line get replaced, so the swap happens
            // while nothing is visible.
            LeanTween.alpha(MiddleEnemyDialogImage.rectTransform, 0f, 0.1f);
            LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform, 0f, 0.1f);

            LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform, 0f, 0.1f).setOnComplete(() =>
            {

                TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].sprite = TournamentBridgeSprites[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];

                if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
                {
                    // The last stage's portrait is set to 918 by 838.1 and breathes down to 788.8,
                    // the same range PauseAnim uses.
                    TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.sizeDelta = new Vector2(918, 838.1f);
                    middleEnemyImageBreathAnimId = LeanTween.value(MiddleEnemyImage.gameObject, (obj) =>
                     {
                         TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.sizeDelta = obj;
                     }, new Vector2(918, 838.1f), new Vector2(918, 788.8f), 0.5f).setLoopPingPong(-1).id;
                }

                MiddleEnemyDialogTailImage.transform.localPosition = new Vector3(96, 937);
                // Random.Range with integer bounds excludes the upper bound, so any index of
                // RivalWinWord can be picked and none past its end. The array must not be empty.
                MiddleEnemyDialogText.text = Enemydetail.RivalWinWord[UnityEngine.Random.Range(0, Enemydetail.RivalWinWord.Length)];

            });
        });

        // At 2.2 s the new line fades back in, after the fade-out and swap begun at 1.7 s have
        // finished.
        LeanTween.delayedCall(2.2f, () =>
        {
            LeanTween.alpha(MiddleEnemyDialogImage.rectTransform, 1f, 0.1f);
            LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform, 1f, 0.1f);
            LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform, 1f, 0.1f);
        });
        //延时显示按钮切换事件


        LeanTween.delayedCall(0.2f, () =>
        {
            // The retry button and back navigation become available at 0.2 s, well before the
            // dialog sequence ends.
            LeanTween.alpha(BridgeRetryBtn.rectTransform, 1f, 0.2f);
            LeanTween.alpha(BridgeRetryBtnShadow.rectTransform, 1f, 0.2f);
            GameMgr.Instance.canBack = true;
            GameMgr.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene_Retry);
        });

        // A caller that yields on this coroutine resumes after 2.2 s, when the last scheduled
        // fade-in begins.
        yield return new WaitForSeconds(2.2f);
    }

    /// <summary>
    /// Intro shown on entering a match. SetUpBridge fills the slots, the left, middle and right
    /// images are shifted 500 to the right, and after 0.2 s they slide back to the positions saved
    /// here while the middle enemy grows to UIScaleFactor. The positions are saved before the
    /// shift, so the tweens end where the images started. RightRightEnemyImage is not shifted and
    /// only fades in.
    /// </summary>
    public IEnumerator BridgeShowWhenEnterGame()
    {
        BridgeGroup.SetActive(true);
        BridgeRetryBtn.gameObject.SetActive(false);

        SetUpBridge();

        Vector3 LeftTemp = LeftEnemyImage.transform.localPosition;
        Vector3 MidTemp = MiddleEnemyImage.transform.localPosition;
        Vector3 RightTemp = RightEnemyImage.transform.localPosition;
        LeftEnemyImage.transform.localPosition = LeftTemp + new Vector3(500, 0, 0);
        MiddleEnemyImage.transform.localPosition = MidTemp + new Vector3(500, 0, 0);
        RightEnemyImage.transform.localPosition = RightTemp + new Vector3(500, 0, 0);

        // Replaces the scale SetUpBridge set; the delayed tween brings it to UIScaleFactor in 0.1
        // s.
        MiddleEnemyImage.transform.localScale = Vector3.one * 0.65f;

        BgImage.color = JalraTorUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);
        TestNumberText.transform.localPosition = Enemydetail.OGTournamentEnemyNumberPos[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1] ;

        LeanTween.alpha(BgImage.rectTransform, 1f, 0.1f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1f, 0.1f);
        LeanTween.textAlpha(TestNameText.rectTransform, 1f, 0.1f);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 1f, 0.1f);
        LeanTween.alpha(RightEnemyImage.rectTransform, 1f, 0.1f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1f, 0.1f);
        LeanTween.alpha(LeftEnemyImage.rectTransform, 1f, 0.1f);

        LeanTween.delayedCall(0.2f, () =>
        {
            // The number fades only to 0.65 alpha, the same peak value ScrollingEffect uses.
            LeanTween.textAlpha(TestNumberText.rectTransform, 0.65f, 0.28f);
            LeanTween.moveLocalX(LeftEnemyImage.gameObject, LeftTemp.x, 0.35f);
            LeanTween.moveLocalX(MiddleEnemyImage.gameObject, MidTemp.x, 0.35f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(RightEnemyImage.gameObject, RightTemp.x, 0.35f);
            LeanTween.scale(MiddleEnemyImage.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.1f);
        });
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Intro without movement. It returns the dialog tail under the middle enemy image, fills the
    /// slots with SetUpBridge and fades the main parts in over 0.2 s. The dialog parts are enabled
    /// but left at zero alpha, so none of the dialog shows until ChangeMiddleEnemyToLoseSprite
    /// fades it in.
    /// </summary>
    public IEnumerator BridgeShowUp()
    {
        float fadeInTime = 0.2f;
        //Reset
        BridgeGroup.SetActive(true);
        BridgeRetryBtn.gameObject.SetActive(false);
        TestBridgeScrollRectGroup.SetActive(false);
        MiddleEnemyDialogTailImage.transform.SetParent(MiddleEnemyImage.transform);
        MiddleEnemyDialogImage.enabled = false;
        MiddleEnemyDialogTailImage.enabled = false;
        MiddleEnemyDialogText.enabled = false;
        yield return new WaitForEndOfFrame();

        //背景切换
        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);
        // The dialog parts start fully transparent, so enabling them below shows nothing yet.
        MiddleEnemyDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogText.color = JalraTorUtil.HexToColor("16161600");

        SetUpBridge();

        BgImage.color = JalraTorUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
        TestNumberText.transform.localPosition = Enemydetail.OGTournamentEnemyNumberPos[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        BridgeMovingGroup.transform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor;
        MiddleEnemyDialogTailImage.transform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor;
        MiddleEnemyDialogImage.enabled = true;
        MiddleEnemyDialogTailImage.enabled = true;
        MiddleEnemyDialogText.enabled = true;

        LeanTween.alpha(BgImage.rectTransform, 1f, fadeInTime);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1f, fadeInTime);
        LeanTween.textAlpha(TestNameText.rectTransform, 1f, fadeInTime);
        LeanTween.textAlpha(TestNumberText.rectTransform, 0.65f, fadeInTime);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 1f, fadeInTime);
        LeanTween.alpha(RightEnemyImage.rectTransform, 1f, fadeInTime);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1f, fadeInTime);
        LeanTween.alpha(LeftEnemyImage.rectTransform, 1f, fadeInTime);
    }

    /// <summary>
    /// Fills the intro row from the stage order. Left shows the previous stage, middle the current
    /// one, right the next, and far right the unknown sprite two stages ahead, each sprite index
    /// shifted up by one; for stage 2 that is sprites 2, 3, 4 and unknown sprite 5. Side slots
    /// scale to 0.4 and the middle to 1, both times UIScaleFactor, and SetNativeSize then resizes
    /// only the rect, not the scale.
    /// </summary>
    public void SetUpBridge()
    {
        // Stage 0 has no previous enemy, so the left slot is hidden.
        if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 0)
        {
            LeftEnemyImage.enabled = false;
        }
        else
        {
            LeftEnemyImage.enabled = true;
            LeftEnemyImage.sprite = TournamentBridgeSprites[TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1 + 1];
            LeftEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * GameMgr.Instance.UIScaleFactor;
            LeftEnemyImage.SetNativeSize();
        }

        // Stage 5 has no next enemy, so the right slot is hidden.
        if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
        {
            RightEnemyImage.enabled = false;
        }
        else
        {
            RightEnemyImage.enabled = true;
            RightEnemyImage.sprite = TournamentBridgeSprites[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1 + 1];
            RightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * GameMgr.Instance.UIScaleFactor;
            RightEnemyImage.SetNativeSize();
        }

        // A stage two ahead exists only up to stage 3; stages 4 and 5 hide the far-right slot.
        if (TechMgr.Datastore.GameDb.OGTournamentStageOrder > 3)
        {
            RightRightEnemyImage.enabled = false;
        }
        else
        {
            RightRightEnemyImage.enabled = true;
            RightRightEnemyImage.sprite = BridgeUnknowSprites[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 2 + 1];
            RightRightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * GameMgr.Instance.UIScaleFactor;
            RightRightEnemyImage.SetNativeSize();
        }

        MiddleEnemyImage.sprite = TournamentBridgeSprites[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        MiddleEnemyImage.rectTransform.localScale = Vector3.one * 1.0f * GameMgr.Instance.UIScaleFactor;
        MiddleEnemyImage.SetNativeSize();

        // The number and name texts come from the same tables the scroll view reads, so both views
        // agree for the current stage.
        TestNumberText.text = Enemydetail.OGTournamentEnemyBackText[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        TestNumberText.fontSize = Enemydetail.OGTournamentTextFontSize[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        TestNumberText.rectTransform.localPosition = Enemydetail.OGTournamentEnemyNumberPos[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        TestNameText.text = Enemydetail.OGTournamentEnemyName[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
    }

    /// <summary>
    /// Shows the middle enemy beaten. The last stage uses its own sprite reset to native size,
    /// while other stages keep their current size; the image dips 30 down and back at 0.07 s each
    /// way. The tail goes to (96, 584), the line comes from the lose table, and the dialog fades in
    /// after 0.3 s, which relies on BridgeShowUp having enabled it.
    /// </summary>
    public void ChangeMiddleEnemyToLoseSprite()
    {
        if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
        {
            MiddleEnemyImage.sprite = BridgeAllStaffsLoseSprite;
            MiddleEnemyImage.SetNativeSize();
        }
        else
        {
            MiddleEnemyImage.sprite = BridgeEnemyLoseSprite;
        }

        LeanTween.moveLocalY(MiddleEnemyImage.gameObject, MiddleEnemyImage.transform.localPosition.y - 30, 0.07f).setLoopPingPong(1);

        MiddleEnemyDialogText.text = Enemydetail.OGTournamentEnemyWordsWhenLose[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];

        MiddleEnemyDialogTailImage.transform.localPosition = new Vector3(96, -19, 0) + new Vector3(0, 603, 0);
        LeanTween.delayedCall(0.3f, () =>
        {
            LeanTween.alpha(MiddleEnemyDialogImage.rectTransform, 1f, 0.1f);
            LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform, 1f, 0.1f);
            LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform, 1f, 0.1f);
        });
    }

    /// <summary>
    /// Slides the row one slot left to present the next enemy. The texts fade out over 0.08 s and
    /// are only then rewritten from the stage order, so the stage order must already hold the next
    /// stage when that fade ends. The middle image shrinks to 0.4 and the right one grows to 1, not
    /// multiplied by UIScaleFactor, while BridgeMovingGroup moves to -587.
    /// </summary>
    public void ChangeToNextChallenger()
    {
        //初始化
        MiddleEnemyDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogText.color = new Color(0, 0, 0, 0);

        //显示名字
        LeanTween.textAlpha(TestNumberText.rectTransform, 0.0f, 0.08f);
        LeanTween.textAlpha(TestNameText.rectTransform, 0.0f, 0.08f).setOnComplete(() =>
        {
            TestNameText.text = Enemydetail.OGTournamentEnemyName[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
            TestNumberText.transform.localPosition = Enemydetail.OGTournamentEnemyNumberPos[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
            TestNumberText.text = Enemydetail.OGTournamentEnemyBackText[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
            TestNumberText.fontSize = Enemydetail.OGTournamentTextFontSize[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        });

        //动画
        LeanTween.cancel(middleEnemyImageBreathAnimId);
        LeanTween.cancel(middleDialogBreathAnimId);
        LeanTween.moveLocalX(BridgeMovingGroup.gameObject, -587, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
        {
            // The right image, now in the centre, breathes on its y scale until cancelled.
            middleEnemyImageBreathAnimId = LeanTween.scaleY(RightEnemyImage.gameObject, 1.05f, 0.5f).setLoopPingPong(-1).id;
        });
        LeanTween.scale(MiddleEnemyImage.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 0.16f);
        LeanTween.scale(RightEnemyImage.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.16f);

        //延时变名称
        LeanTween.delayedCall(0.2f, () =>
        {
            // Fades the texts back in at 0.2 s, after the 0.08 s fade-out and rewrite have
            // finished.
            LeanTween.textAlpha(TestNameText.rectTransform, 1f, 0.08f);
            LeanTween.textAlpha(TestNumberText.rectTransform, 0.65f, 0.08f);
        });
    }

    //Moves to the RivalModeEnemy(TournamentStageOrder) that the rival is in
    public void MoveToCurRival()
    {
        // The duration is 0.15 s per slot, so returning from portrait 1 to stage 4 takes 0.45 s.
        // When the current stage is already centred, no tween starts.
        float diff = Mathf.Abs(TechMgr.Datastore.GameDb.OGTournamentStageOrder - centerIndex);
        if (centerIndex != TechMgr.Datastore.GameDb.OGTournamentStageOrder)
        {
            LeanTween.moveLocalX(TestScrollContent.gameObject, -TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.localPosition.x, diff * 0.15f).setEase(LeanTweenType.easeInOutSine);
        }
    }

    /// <summary>
    /// Fades the bridge parts to zero in 0.25 s. When the left image's fade completes, it stops the
    /// scroll coroutines, cancels the breathing loops, resets positions and scales, disables the
    /// dialog and deactivates the groups. The settings touch panel is disabled for that window and
    /// re-enabled in the same callback.
    /// </summary>
    public void BridgeHide()
    {
        GameMgr.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        // Cancels every tween on these objects, including the breathing loop owned by
        // MiddleEnemyImage, so no loop keeps writing over the fades.
        LeanTween.cancel(MiddleEnemyImage.gameObject);
        LeanTween.cancel(MiddleEnemyDialogImage.gameObject);
        LeanTween.cancel(MiddleEnemyDialogTailImage.gameObject);
        LeanTween.cancel(MiddleEnemyDialogText.gameObject);
        // Stops any volume rise started by the loss screen; the id is then reused for a fade down
        // to 0.15 over 2.5 s.
        LeanTween.cancel(loseBGMId);
        for (int i = 0; i < TestBridgeImageList.Count; i++)
        {
            LeanTween.alpha(TournamentBridgeImage[i].rectTransform, 0f, 0.25f);
            LeanTween.alpha(DefeatedImages[i].rectTransform, 0f, 0.25f);
        }

        loseBGMId = LeanTween.value(GameMgr.Instance.Audios.gameObject, (obj) => { GameMgr.Instance.Audios.SetBGMVolume(obj); }, GameMgr.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;

        LeanTween.alpha(ResumeBtnImage.rectTransform, 0f, 0.25f);

        LeanTween.alpha(BgImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(HomeBtnBgImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(HomeImage.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(TestNameText.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(TestNameText.rectTransform, 0f, 0.25f);

        LeanTween.alpha(RightEnemyImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 0f, 0.25f);

        LeanTween.alpha(BridgeRetryBtn.rectTransform, 0f, 0.25f);
        LeanTween.alpha(BridgeRetryBtnShadow.rectTransform, 0f, 0.25f);

        LeanTween.rotateZ(MiddleEnemyDialogImage.gameObject, 0f, 0.25f);
        LeanTween.alpha(MiddleEnemyDialogImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform, 0f, 0.25f);

        LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(TestNumberText.rectTransform, 0f, 0.25f);
        // Only this tween carries the reset callback; all the fades share 0.25 s, so they end
        // together.
        LeanTween.alpha(LeftEnemyImage.rectTransform, 0f, 0.25f).setOnComplete(() =>
        {
            // Stopped by name, which matches how they were started.
            StopCoroutine("MiddleEnemyAnim");
            StopCoroutine("ScrollingEffect");
            //Reset
            MiddleEnemyImage.transform.localPosition = new Vector3(MiddleEnemyImage.transform.localPosition.x, -152, 0);
            BridgeGroup.transform.localPosition = new Vector3(0, 0, 0);
            MiddleEnemyImage.transform.localScale = Vector3.one;
            LeanTween.cancel(middleEnemyImageBreathAnimId);
            LeanTween.cancel(middleDialogBreathAnimId);
            MiddleEnemyDialogImage.color = new Color(1, 1, 1, 0);
            MiddleEnemyDialogText.color = new Color(1, 1, 1, 0);
            MiddleEnemyDialogTailImage.color = new Color(1, 1, 1, 0);
            MiddleEnemyDialogImage.enabled = false;
            MiddleEnemyDialogText.enabled = false;
            MiddleEnemyDialogTailImage.enabled = false;

            GameMgr.Instance.Settings.SettingBtnTouchPanel.enabled = true;

            HomeBtnGroup.SetActive(false);
            ResumeBtnImage.gameObject.SetActive(false);
            BridgeGroup.SetActive(false);
        });
    }

    /// <summary>
    /// Puts the bridge back to its hidden state at once. Coroutines stop, shown parts are set to
    /// zero alpha, and the groups are deactivated, so the next show method fades in from nothing.
    /// The home button colours are restored because BridgeHide fades them out.
    /// </summary>
    public void ResetOnLeaveScene()
    {
        StopAllCoroutines();
        TestNameText.color = JalraTorUtil.HexToColor("16161600");
        RightEnemyImage.color = new Color(1, 1, 1, 0);
        RightRightEnemyImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyImage.color = new Color(1, 1, 1, 0);
        BridgeRetryBtn.color = new Color(1, 1, 1, 0);
        BridgeRetryBtnShadow.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogText.color = new Color(1, 1, 1, 0);
        TestNumberText.color = new Color(1, 1, 1, 0);

        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        HomeBtnBgImage.color = JalraTorUtil.HexToColor("161616FF");
        HomeImage.color = new Color(1, 1, 1, 1);
        // The resume button is collapsed and ignores touches until PauseAnim grows it and
        // re-enables raycasts.
        ResumeBtnImage.rectTransform.localScale = Vector3.zero;
        ResumeBtnImage.raycastTarget = false;

        MiddleEnemyImage.transform.localPosition = new Vector3(MiddleEnemyImage.transform.localPosition.x, -152, 0);
        BridgeGroup.transform.localPosition = new Vector3(0, 0, 0);
        MiddleEnemyImage.transform.localScale = Vector3.one;
        MiddleEnemyDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogText.color = new Color(1, 1, 1, 0);
        MiddleEnemyDialogTailImage.color = new Color(1, 1, 1, 0);


        HomeBtnGroup.SetActive(false);
        BridgeGroup.SetActive(false);
    }

    /// <summary>
    /// Passing true opens the bridge as a pause menu through PauseAnim. Passing false stops both
    /// coroutines, hides the pause label and fades the bridge out through BridgeHide.
    /// ScrollingEffect is stopped first in both cases, since PauseAnim starts another copy.
    /// </summary>
    public void Pause(bool pause)
    {
        if (pause)
        {
            StopCoroutine("ScrollingEffect");
            StartCoroutine("PauseAnim");
        }
        else
        {
            StopCoroutine("ScrollingEffect");
            StopCoroutine("PauseAnim");
            PauseText.enabled = false;
            BridgeHide();
        }
    }

    IEnumerator PauseAnim()
    {
        // Cancels tweens left on the resume button before it is reset, including the endless pulse
        // from the previous pause.
        LeanTween.cancel(ResumeBtnImage.gameObject);
        yield return new WaitForEndOfFrame();

        // Touches on the settings button stay off until BridgeHide finishes.
        GameMgr.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        centerIndex = TechMgr.Datastore.GameDb.OGTournamentStageOrder;
        //开启桥梁界面
        BridgeGroup.SetActive(true);
        //显示敌人选择列表
        TestBridgeScrollRectGroup.SetActive(true);
        ResumeBtnImage.gameObject.SetActive(true);
        BridgeRetryBtn.gameObject.SetActive(false);
        HomeBtnGroup.gameObject.SetActive(true);
        // Keeps the stage background colour and only sets its alpha to 0.95.
        BgImage.color = new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0.95f);
        FingerImage.enabled = false;
        MiddleEnemyDialogImage.enabled = false;
        MiddleEnemyDialogTailImage.enabled = false;
        MiddleEnemyDialogText.enabled = false;
        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        HomeBtnBgImage.color = JalraTorUtil.HexToColor("161616FF");
        HomeImage.color = Color.white;
        // The home and resume buttons start at zero scale and grow in later.
        HomeBtnGroup.transform.localScale = Vector3.zero;
        ResumeBtnImage.rectTransform.localScale = Vector3.zero;

        TestNameText.color = JalraTorUtil.HexToColor("16161600");
        PauseText.color = JalraTorUtil.HexToColor("16161600");
        TestNumberText.text = Enemydetail.OGTournamentEnemyBackText[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        // Scaled by UIScaleFactor, as ScrollingEffect does, so the number does not jump when that
        // coroutine takes over.
        TestNumberText.rectTransform.localPosition = Enemydetail.OGTournamentEnemyNumberPos[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1] * GameMgr.Instance.UIScaleFactor;
        TestNameText.text = Enemydetail.OGTournamentEnemyName[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        TestNumberText.fontSize = Enemydetail.OGTournamentTextFontSize[TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1];
        TestNumberText.color = JalraTorUtil.HexToColor("FFFFFF00");
        ResumeBtnImage.color = new Color(1, 1, 1, 1);
        PauseText.enabled = true;



        // The same centring as on the loss screen: the current stage's portrait is placed at zero.
        TestScrollContent.transform.localPosition = new Vector3(-TournamentBridgeImage[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.x, TestScrollContent.transform.localPosition.y, 0);
        for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
        {
            // Portraits start transparent and fade in after the pause label.
            TournamentBridgeImage[i].color = new Color(1, 1, 1, 0);
            if (i > TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                TournamentBridgeImage[i].sprite = BridgeUnknowSprites[i + 1];
            else
                TournamentBridgeImage[i].sprite = TournamentBridgeSprites[i + 1];
        }
        TournamentBridgeImage[5].SetNativeSize();
        // 1080 by 986 times 0.85 gives 918 by 838.1, the same size the last stage's breathing loop
        // starts from.
        TournamentBridgeImage[5].rectTransform.sizeDelta = new Vector2(1080, 986) * 0.85f;
        if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
        {

            // This loop is not tracked by id. LeanTween.cancel on that image's object is the way
            // to stop it, as it does here for the loop of an earlier pause.
            LeanTween.cancel(TournamentBridgeImage[5].gameObject);
            LeanTween.value(TournamentBridgeImage[5].gameObject, (obj) =>
             {
                 TournamentBridgeImage[5].rectTransform.sizeDelta = obj;
             }, new Vector2(918, 838.1f), new Vector2(918, 788.8f), 0.7f).setLoopPingPong(-1);
        }
        yield return new WaitForEndOfFrame();
        // The label fades in one frame later, and the portraits follow 0.08 s after that.
        LeanTween.textAlpha(PauseText.rectTransform, 1.0f, 0.35f);

        yield return new WaitForSeconds(0.08f);
        LeanTween.textAlpha(TestNumberText.rectTransform, 0.65f, 0.35f);
        for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
        {
            if (i != TechMgr.Datastore.GameDb.OGTournamentStageOrder)
            {
                // The current stage sits at full size and y -214, the others at 0.4 and -161.
                // These match ScrollingEffect's values at zero and at far distance, so its first
                // frame causes no jump.
                TournamentBridgeImage[i].transform.localScale = Vector3.one * 0.4f * GameMgr.Instance.UIScaleFactor;
                TournamentBridgeImage[i].transform.localPosition = new Vector3(TournamentBridgeImage[i].transform.localPosition.x, -161, 0);
            }
            else
            {
                TournamentBridgeImage[i].transform.localScale = Vector3.one * 1.0f * GameMgr.Instance.UIScaleFactor;
                TournamentBridgeImage[i].transform.localPosition = new Vector3(TournamentBridgeImage[i].transform.localPosition.x, -214, 0);
            }
            TournamentBridgeImage[i].enabled = true;
            LeanTween.alpha(TournamentBridgeImage[i].rectTransform, 1.0f, 0.35f);

            // Marks are shown only for stages already passed, not the current one.
            if (i < TechMgr.Datastore.GameDb.OGTournamentStageOrder)
            {
                DefeatedImages[i].color = new Color(1, 1, 1, 1);
                DefeatedImages[i].enabled = true;
            }
            else
            {
                DefeatedImages[i].enabled = false;
            }
        }
        yield return new WaitForSeconds(0.08f);
        // Starts once positions are set, by name so Pause and BridgeHide can stop it.
        StartCoroutine("ScrollingEffect");

        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.05f);
        // After growing in 0.5 s, the resume button pulses between 1 and 1.05 times UIScaleFactor
        // every second until cancelled, which the next PauseAnim does at its start.
        LeanTween.scale(ResumeBtnImage.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
        {
            LeanTween.scale(ResumeBtnImage.gameObject, Vector3.one * 1.05f * GameMgr.Instance.UIScaleFactor, 1f).setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
        });
        yield return new WaitForSeconds(0.5f);
        // Touches on resume are accepted only after the grow has had its 0.5 s, about 0.8 s after
        // the coroutine began.
        ResumeBtnImage.raycastTarget = true;
        BridgeRetryBtn.enabled = true;
        BridgeRetryBtn.color = new Color(1, 1, 1, 1);
    }


    /// <summary>
    /// Called when the scroll rect moves; it stops the finger hint and hides it.
    /// </summary>
    public void OnScrollRectValueChange()
    {
        StopCoroutine("ScrollFingerAnim");
        FingerImage.gameObject.SetActive(false);
    }


    IEnumerator ScrollFingerAnim()
    {
        if (TechMgr.Datastore.GameDb.IsBridgeScrolledByUser)
        {
            StopCoroutine("ScrollFingerAnim");
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        // Each cycle shows the finger at (400, -235), switches to the pressed sprite, slides it to
        // x 131 over 0.6 s and fades it out, taking 2.7 s in all, until OnScrollRectValueChange
        // stops it by name.
        FingerImage.gameObject.SetActive(true);
        while (true)
        {
            FingerImage.sprite = FingerUpSprite;
            FingerImage.rectTransform.localPosition = new Vector3(400, -235, 0);
            LeanTween.alpha(FingerImage.rectTransform, 1, 0.2f);
            yield return new WaitForSeconds(0.5f);
            FingerImage.sprite = FingerDownSprite;
            yield return new WaitForSeconds(0.2f);
            LeanTween.moveLocalX(FingerImage.gameObject, 131, 0.6f);
            yield return new WaitForSeconds(1f);
            LeanTween.alpha(FingerImage.rectTransform, 0, 0.3f);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Sets the number text's scale directly, so repeated calls do not compound; a factor of 0.8
    /// gives 1.016.
    /// </summary>
    public void ResolutionAdjust()
    {
        TestNumberText.rectTransform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor * 1.27f;
    }
    #endregion
}
