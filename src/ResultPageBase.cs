/*
 * Shows and hides a game result screen. ShowResultPage fills in the score, best score, rank, rank
 * color and dialog text, then starts ResultPageAnim. That coroutine fades and scales the parts in
 * stages, and only at the end makes the three buttons clickable and sets GameMgr.canBack. Button
 * clicks are passed on to public delegates, and the mode button also opens the endless mode list.
 * CloseAndReset fades everything out, then ResetAllObj returns each part to the position, scale
 * and color that ResultPageAnim starts from, and MainObj is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultPageBase : MonoBehaviour
{
    public Image BgImage;
    public Image RetryBtnImage;
    public Image ModeBtnImage;
    public Image HomeBtnImage;
    public Image ManImage;
    public Image ScoreClassBGImage;
    public Image DialogBarImage;
    public Image DialogImage;
    public Image HomeBtnShadowImage;
    public Image ModeBtnShadowImage;
    public Image RetryBtnShadowImage;
    public Text DialogText;
    public Text ScoreText;
    public Text BestScoreText;
    public Text UnitText;
    public Text ScoreClassText;
    public GameObject MainObj;
    /// <summary>
    /// Set on the first ShowResultPage call, so the UI scale factor is applied to MainObj only
    /// once.
    /// </summary>
    protected bool isInit;

    public delegate void OnRetryBtnClick_Event();
    public delegate void OnHomeBtnClick_Event();
    public delegate void OnModeChooseBtnClick_Event();

    /// <summary>
    /// These are public fields, so subscribers can add with += or replace every handler with =. A
    /// null field is skipped by the click methods.
    /// </summary>
    public OnRetryBtnClick_Event OnRetryBtnClickDelegate;
    public OnHomeBtnClick_Event OnHomeBtnClickDelegate;
    public OnModeChooseBtnClick_Event OnModeChooseBtnClickDelegate;

    public void OnRetryBtnClick()
    {
        if(OnRetryBtnClickDelegate!=null)
        {
            OnRetryBtnClickDelegate();
        }      
    }
    public void OnHomeBtnClick()
    {
        if(OnHomeBtnClickDelegate!=null)
        {
            OnHomeBtnClickDelegate();
        }
    }
    /// <summary>
    /// The delegate runs before the list opens. The list group is activated before
    /// ShowEndlessModeList is called on its EndlessController.
    /// </summary>
    public virtual void OnModeChooseBtnClick()
    {
        if (OnModeChooseBtnClickDelegate != null)
        {
            OnModeChooseBtnClickDelegate();
        }
        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(true);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
    }
   
    /// <summary>
    /// scoreClassBgColor is a hex string passed to JalraTorUtil.HexToColor. Only its RGB is used, and
    /// alpha starts at 0 so the rank can fade in later.
    /// </summary>
    public virtual void ShowResultPage(string curScore, string bestScore, string scoreClass, string scoreClassBgColor, string talkword)
    {
        MainObj.SetActive(true);
        if (!isInit)
        {
            MainObj.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            isInit = true;
        }

        // The buttons ignore clicks until ResultPageAnim turns raycasting back on at its end, so
        // no button acts while the page is still animating.
        RetryBtnImage.raycastTarget = false;
        ModeBtnImage.raycastTarget = false;
        HomeBtnImage.raycastTarget = false;


        ScoreText.text = curScore;
        BestScoreText.text = "你是最棒的 " + bestScore;
        ScoreClassText.text = scoreClass;
        // The rank text and its background both start invisible. ResultPageAnim fades them to
        // alpha 1 in its last stage.
        ScoreClassText.color = new Color(JalraTorUtil.HexToColor(scoreClassBgColor).r, JalraTorUtil.HexToColor(scoreClassBgColor).g, JalraTorUtil.HexToColor(scoreClassBgColor).b, 0f);
        ScoreClassBGImage.color = JalraTorUtil.HexToColor("FFFFFF00");
        UnitText.color = JalraTorUtil.HexToColor("161616FF");
        DialogText.text = talkword;
        // All texts are set before the animation starts, so they fade in already filled.
        StartCoroutine(ResultPageAnim());
    }
    public virtual void CloseAndReset()
    {
        // Raycasting is turned off first, so a button can't fire again during the 0.2-second fade.
        HomeBtnImage.raycastTarget = false;
        ModeBtnImage.raycastTarget = false;
        RetryBtnImage.raycastTarget = false;
        LeanTween.alpha(RetryBtnImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(ModeBtnImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(HomeBtnImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(ManImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(ScoreClassBGImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(DialogBarImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(DialogImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(RetryBtnShadowImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 0, 0.2f);
        LeanTween.alpha(ModeBtnShadowImage.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(UnitText.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(ScoreText.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(BestScoreText.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(ScoreClassText.rectTransform, 0, 0.2f);
        LeanTween.alpha(BgImage.rectTransform, 0, 0.2f);
        // Every fade here lasts 0.2 seconds, so this last one finishing marks the end of all of
        // them. The reset runs at that point, and MainObj hides 0.5 seconds later, about 0.7
        // seconds after the call.
        LeanTween.textAlpha(DialogText.rectTransform, 0, 0.2f).setOnComplete(() => {
            ResetAllObj();
            LeanTween.delayedCall(0.5f, () =>
            {
                //Hide result page
                MainObj.SetActive(false);
            });
        });
    }
    public virtual void ResetOnLeaveScene()
    {
        ResetAllObj();
        // Unity's null check also skips a MainObj that has been destroyed.
        if(MainObj != null)
        {
            MainObj.SetActive(false);
        }     
    }
    /// <summary>
    /// Puts each part back in the state ResultPageAnim starts from. ManImage starts at x -1050 and
    /// slides to -692, and the dialog bar starts at x -180 and moves to -116. The score, best score
    /// and unit texts grow from scale zero.
    /// </summary>
    void ResetAllObj()
    {
        // Stops every tween on the score text, including the endless pulse that ResultPageAnim
        // started, before its scale is set to zero.
        LeanTween.cancel(ScoreText.gameObject);
        ManImage.rectTransform.localPosition = new Vector3(-1050, 154, 0);
        ScoreClassText.color = new Color(1, 1, 1, 0);
        ScoreClassBGImage.color = new Color(1, 1, 1, 0);

        ScoreText.rectTransform.localScale = Vector3.zero;
        BestScoreText.rectTransform.localScale = Vector3.zero;

        RetryBtnImage.color = new Color(1, 1, 1, 0);
        ModeBtnImage.color = new Color(1, 1, 1, 0);
        HomeBtnImage.color = new Color(1, 1, 1, 0);
        DialogBarImage.color = new Color(1, 1, 1, 0);
        DialogBarImage.rectTransform.localPosition = new Vector3(-180, 575.1f, 0);
        DialogImage.color = new Color(1, 1, 1, 0);
        RetryBtnShadowImage.color = new Color(1, 1, 1, 0);
        ModeBtnShadowImage.color = new Color(1, 1, 1, 0);
        HomeBtnShadowImage.color = new Color(1, 1, 1, 0);

        DialogText.color = JalraTorUtil.HexToColor("16161600");
        ScoreText.color = JalraTorUtil.HexToColor("161616FF");
        BestScoreText.color = JalraTorUtil.HexToColor("161616FF");
        UnitText.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// The waits add up to 0.3 + 0.1 + 0.08 + 0.1 + 0.6 + 0.15 = 1.33 seconds, so the buttons
    /// become clickable about 1.33 seconds after ShowResultPage. Each stage starts while the tweens
    /// of earlier stages may still be running.
    /// </summary>
    public virtual IEnumerator ResultPageAnim()
    {
        LeanTween.alpha(BgImage.rectTransform, 1, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // The score grows to 1.1 here. The later pulse then swings it back and forth between 1.1
        // and 1.2.
        LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.1f, 0.25f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.scale(UnitText.gameObject, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutBounce);
        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(BestScoreText.gameObject, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutBounce);
        yield return new WaitForSeconds(0.08f);
        LeanTween.moveLocalX(DialogBarImage.gameObject, -116, 0.3f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(DialogBarImage.rectTransform, 1, 0.3f);
        LeanTween.alpha(DialogImage.rectTransform, 1, 0.2f);
        LeanTween.textAlpha(DialogText.rectTransform, 1, 0.3f);
        yield return new WaitForSeconds(0.1f);
        LeanTween.alpha(RetryBtnImage.rectTransform, 1, 0.3f);
        LeanTween.alpha(HomeBtnImage.rectTransform, 1, 0.3f);
        LeanTween.alpha(ModeBtnImage.rectTransform, 1, 0.3f);
        LeanTween.alpha(RetryBtnShadowImage.rectTransform, 1, 0.3f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 1, 0.3f);
        LeanTween.alpha(ModeBtnShadowImage.rectTransform, 1, 0.3f);
        yield return new WaitForSeconds(0.6f);
        LeanTween.moveLocalX(ManImage.gameObject, -692f, 0.35f).setEase(LeanTweenType.easeOutBack);
        LeanTween.alpha(ManImage.rectTransform, 1, 0.25f);
        LeanTween.alpha(ScoreClassBGImage.rectTransform, 1, 0.25f);
        LeanTween.textAlpha(ScoreClassText.rectTransform,1, 0.25f);
        // A loop count of -1 repeats the pulse until ResetAllObj cancels it.
        LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.2f, 0.7f).setLoopPingPong(-1).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.15f);
        RetryBtnImage.raycastTarget = true;
        ModeBtnImage.raycastTarget = true;
        HomeBtnImage.raycastTarget = true;
        // canBack is set only after every stage has run and the buttons accept clicks.
        Singleton<GameMgr>.Instance.canBack = true;
    }
}
