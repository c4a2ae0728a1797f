/*
 * Runs the two on-screen hit buttons and the two touch panels behind them. A press on a panel
 * calls that side's delegate and sinks its button, and the release puts the button back. Init
 * sizes the panels and buttons from the screen size once, through ResolutionHandler. The show,
 * hide, pause and reset calls change each button image, its shadow and its label together, mostly
 * through LeanTween fades. Each side's down and up animations share a stored tween id, so a
 * release cancels the move that the matching press started.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControlBase : MonoBehaviour
{
    [Header("Button")]
    public Image HitLeftBtnImage;
    public Image HitRightBtnImage;
    public Image HitLeftBtnShadowImage;
    public Image HitRightBtnShadowImage;
    public Text HitLeftBtnText;
    public Text HitRightBtnText;

    [Header("Touch Panel")]
    public Image GoLeftPanel;
    public Image GoRightPanel;

    public delegate void OnLeftPanelClick_Event();
    public delegate void OnRightPanelClick_Event();

    /// <summary>
    /// These are public fields, so a subscriber can add a handler with += or replace all handlers
    /// with =. A null field means no handler.
    /// </summary>
    public OnLeftPanelClick_Event OnLeftPanelDownDelegate;
    public OnRightPanelClick_Event OnRightPanelDownDelegate;

    /// <summary>
    /// Makes Init run ResolutionHandler at most once per instance, however many times Init is
    /// called.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Holds the id of the tween started by LeftBtnDownAnim, so that LeftBtnUpAnim can cancel
    /// exactly that tween. The right-side field works the same way.
    /// </summary>
    protected int leantweenLeftBtnClickID;
    protected int leantweenRightBtnClickID;


    public void Init()
    {
        if(!isInit)
        {
            ResolutionHandler();
            isInit = true;
        }
    }
    /// <summary>
    /// Turns the button images and shadows back on, since Pause may have turned them off. It also
    /// gives the images, shadows and labels the start colors that ShowHitBtn later fades up from.
    /// </summary>
    public virtual void ResetOnLeaveScene()
    {
        HitLeftBtnImage.color = JalraTorUtil.HexToColor("FFFFFF00");
        HitLeftBtnImage.gameObject.SetActive(true);
        HitRightBtnImage.color = JalraTorUtil.HexToColor("FFFFFF00");
        HitRightBtnImage.gameObject.SetActive(true);
        HitLeftBtnShadowImage.gameObject.SetActive(true);
        HitLeftBtnShadowImage.color = JalraTorUtil.HexToColor("FFFFFF00");
        HitRightBtnShadowImage.gameObject.SetActive(true);
        HitRightBtnShadowImage.color = JalraTorUtil.HexToColor("FFFFFF00");
        HitLeftBtnText.color = JalraTorUtil.HexToColor("16161600");
        HitRightBtnText.color = JalraTorUtil.HexToColor("16161600");
    }
    public virtual void OnLeftPanelDown()
    {
        // Because of the null check, a panel can be pressed when nobody has subscribed. The
        // callback runs before the button sinks.
        if (OnLeftPanelDownDelegate != null)
        {
            OnLeftPanelDownDelegate();
        }
        LeftBtnDownAnim();
    }
    public virtual void OnRightPanelDown()
    {
        if (OnRightPanelDownDelegate != null)
        {
            OnRightPanelDownDelegate();
        }
        RightBtnDownAnim();
    }
   
    public virtual void ResolutionHandler()
    {
        // The 1280 factors cancel, so the panel width is half the screen width in a space 2272
        // units high. For a 1080x1920 screen, 1080 / (1920 / 2272) = 1278, so each panel is 639
        // wide and 2272 high. The float divisor keeps the ratio from being truncated.
        GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280f / 2f, 2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280f / 2f, 2272);
        // At a scale factor of 1 or less, the buttons are scaled down evenly. Above 1, they keep
        // their scale and are widened instead. The shadows are only resized in the widening
        // branch.
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1f)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else
        {
            // The button width is the panel width minus 57, so in the 1080x1920 example it is 639
            // - 57 = 582. The current height is kept.
            HitLeftBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitLeftBtnImage.rectTransform.sizeDelta.y);
            HitRightBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitRightBtnImage.rectTransform.sizeDelta.y);
            HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
            HitRightBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitRightBtnShadowImage.rectTransform.sizeDelta.y);          
        }
    }
    public virtual void OnLeftPanelUp()
    {
        LeftBtnUpAnim();
    }
    public virtual void OnRightPanelUp()
    {
        RightBtnUpAnim();
    }
    /// <summary>
    /// Only the button and shadow objects are toggled; the labels and touch panels are left as they
    /// are.
    /// </summary>
    public virtual void Pause(bool pause)
    {
        HitLeftBtnImage.gameObject.SetActive(!pause);
        HitRightBtnImage.gameObject.SetActive(!pause);
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        HitRightBtnShadowImage.gameObject.SetActive(!pause);

    }
    /// <summary>
    /// Enables the images, the labels and both touch panels, then fades them to alpha over 0.5
    /// seconds. Shadows fade to a fifth of that, so alpha 1 gives a shadow alpha of 0.2. Whether a
    /// shadow is enabled is left to the press animations.
    /// </summary>
    public virtual void ShowHitBtn(float alpha)
    {
        HitRightBtnImage.enabled = true;
        HitRightBtnText.enabled = true;
        HitLeftBtnImage.enabled = true;
        HitLeftBtnText.enabled = true;

        GoLeftPanel.enabled = true;
        GoRightPanel.enabled = true;
        LeanTween.alpha(HitRightBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }
    /// <summary>
    /// Fades every part to 0 over 0.5 seconds but leaves the images, labels and panels enabled, so
    /// the panels still receive touches.
    /// </summary>
    public virtual void HideHitBtnManually()
    {
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
    }
    /// <summary>
    /// Turns the images and labels off at once. The zero-length tweens set every alpha to 0, so a
    /// later ShowHitBtn fades up from transparent. The shadows and panels stay enabled.
    /// </summary>
    public virtual void HideHitBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
    }
    /// <summary>
    /// Moves the button 30 units below its current position over 0.05 seconds and hides its shadow.
    /// The tween id is kept so the release can cancel it.
    /// </summary>
    public virtual void LeftBtnDownAnim()
    {
        leantweenLeftBtnClickID =LeanTween.moveLocalY(HitLeftBtnImage.gameObject, (HitLeftBtnImage.transform.localPosition.y - 30), 0.05f).id;
        HitLeftBtnShadowImage.enabled = false;
    }
    public virtual void RightBtnDownAnim()
    {
        leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, (HitRightBtnImage.transform.localPosition.y - 30), 0.05f).id;
        HitRightBtnShadowImage.enabled = false;
    }
    /// <summary>
    /// The press tween is cancelled first, so it can't keep moving the button after the snap. The
    /// button then goes to a fixed position rather than undoing the 30-unit offset. The right
    /// button mirrors this at x 17.5.
    /// </summary>
    public virtual void LeftBtnUpAnim()
    {
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17.5f, -742f, 0f);       
    }
    public virtual void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        HitRightBtnImage.rectTransform.localPosition = new Vector3(17.5f, -742f, 0f);
    }
}
