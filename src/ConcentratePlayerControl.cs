/*
 * Drives the single left hit button of a player control, fading the button, its shadow and its
 * label with LeanTween, sizing them for the screen, and showing or hiding them for pause and scene
 * exit. HideHitBtnManually only fades everything to zero, while HideHitBtnImmidiatly also disables
 * the image and label, which ShowHitBtn enables again along with GoLeftPanel before fading in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConcentratePlayerControl : PlayerControlBase {

  public override void ResetOnLeaveScene()
  {
    // Leaves the button, shadow and label at the 00-suffixed colors and reactivates the objects in
    // case Pause(true) switched them off.
    HitLeftBtnImage.color = JalraTorUtil.HexToColor("FFFFFF00");
    HitLeftBtnImage.gameObject.SetActive(true);
    HitLeftBtnShadowImage.gameObject.SetActive(true);
    HitLeftBtnShadowImage.color = JalraTorUtil.HexToColor("FFFFFF00");
    HitLeftBtnText.color = JalraTorUtil.HexToColor("16161600");

  }

  public override void ResolutionHandler()
  {
    // At a factor of 1 or less only the button image is scaled; above 1 the button and shadow
    // widths follow the screen while their heights stay, e.g. a 1440x2272 screen gives 1440 / 2 /
    // 1 - 57 = 663.
    if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1)
    {
      HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
    }
    else
    {
      HitLeftBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitLeftBtnImage.rectTransform.sizeDelta.y);
      HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
    }
  }

  public override void ShowHitBtn(float alpha)
  {
    HitLeftBtnImage.enabled = true;
    HitLeftBtnText.enabled = true;
    GoLeftPanel.enabled = true;
    LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    // The shadow ends at a fifth of the button's alpha, e.g. 0.2 when alpha is 1.
    LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
    LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
  }

  public override void HideHitBtnManually()
  {
    LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
    LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
    LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
  }

  public override void HideHitBtnImmidiatly()
  {
    HitLeftBtnImage.enabled = false;
    HitLeftBtnText.enabled = false;
    LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
    LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
    LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
  }

	public override void LeftBtnUpAnim()
  {
    // The click tween is stopped first so it can't move the image again after it snaps back to its
    // rest position.
    LeanTween.cancel(leantweenLeftBtnClickID);
    HitLeftBtnShadowImage.enabled = true;
    HitLeftBtnImage.rectTransform.localPosition = new Vector3(0f, -742f, 0f);

	}

  public override void Pause(bool pause)
  {
    // Only the image and shadow objects are toggled; the label is left as it is.
    HitLeftBtnImage.gameObject.SetActive(!pause);
    HitLeftBtnShadowImage.gameObject.SetActive(!pause);
  }

}
