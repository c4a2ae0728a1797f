/*
 * Runs the invert mode's controls, where each panel press fires its own delegate but animates the
 * opposite hit button. A coroutine then plays a sequence in which two hand images grab the hit
 * buttons and carry them past each other. leftBtnPos and rightBtnPos store where each button rests
 * after that swap. The release animations snap the buttons back to those stored positions, so
 * before the swap finishes they return to the values set in the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InvertModePlayerControl : PlayerControlBase
{
    public Image LeftHandImage;
    public Image RightHandImage;
    public Sprite InvertHand01;
    public Sprite InvertHand02;
    private Vector3 rightBtnPos = Vector3.zero;
    private Vector3 leftBtnPos = Vector3.zero;
    
    /// <summary>
    /// The left panel fires the left delegate but plays the right button's press animation.
    /// OnRightPanelDown mirrors this.
    /// </summary>
    public override void OnLeftPanelDown()
    {
        if (OnLeftPanelDownDelegate != null)
            OnLeftPanelDownDelegate();
        RightBtnDownAnim();
    }

    public override void OnRightPanelDown()
    {
        if (OnRightPanelDownDelegate != null)
            OnRightPanelDownDelegate();
        LeftBtnDownAnim();
    }

    /// <summary>
    /// The left release also acts on the right button: it cancels the base class's right-click
    /// tween, shows the shadow again and snaps the button to rightBtnPos.
    /// </summary>
    public override void LeftBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        HitRightBtnImage.rectTransform.localPosition = rightBtnPos;
    }

    public override void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = leftBtnPos;
    }

    public void SwitchLeftRightBtn()
	{
        StartCoroutine("SwitchLeftRightBtnAnim");
	}

    IEnumerator SwitchLeftRightBtnAnim()
	{
        // Puts the right hand at the left hand's height so both move in line. With both reference
        // positions set to one, the hands slide to X = 1 ± half the shadow width, e.g. a shadow
        // 200 wide gives 101 and -99.
        RightHandImage.rectTransform.localPosition = new Vector3(RightHandImage.rectTransform.localPosition.x, LeftHandImage.rectTransform.localPosition.y, RightHandImage.rectTransform.localPosition.z);
        LeftHandImage.gameObject.SetActive(true);
        RightHandImage.gameObject.SetActive(true);
        RightHandImage.sprite = InvertHand01;
        LeftHandImage.sprite = InvertHand01;
        leftBtnPos = Vector3.one;
        rightBtnPos = Vector3.one;
        LeanTween.moveLocalX(RightHandImage.gameObject, rightBtnPos.x + HitRightBtnShadowImage.rectTransform.sizeDelta.x / 2f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(LeftHandImage.gameObject, leftBtnPos.x - HitLeftBtnShadowImage.rectTransform.sizeDelta.x / 2f, 0.5f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.6f);
        // Lowering the hands 50 and switching to the second sprite shows a grip. Reparenting them
        // to the buttons then makes them ride along with the buttons.
        LeanTween.moveLocalY(LeftHandImage.gameObject, LeftHandImage.rectTransform.localPosition.y - 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(RightHandImage.gameObject, RightHandImage.rectTransform.localPosition.y - 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.1f);
        RightHandImage.sprite = InvertHand02;
        LeftHandImage.sprite = InvertHand02;
        RightHandImage.rectTransform.SetParent(HitRightBtnImage.gameObject.transform);
        LeftHandImage.rectTransform.SetParent(HitLeftBtnImage.gameObject.transform);
        yield return new WaitForEndOfFrame();
        // Each button's new spot is the other button's position offset by its own width, scaled
        // when UIScaleFactor is at most 1. For example, a width of 200 at factor 0.8 gives an
        // offset of 160. Above 1, the full 200 is used.
        if (GameMgr.Instance.UIScaleFactor <= 1f)
        {
            leftBtnPos = HitRightBtnImage.rectTransform.localPosition + new Vector3(HitRightBtnImage.rectTransform.sizeDelta.x * GameMgr.Instance.UIScaleFactor, 0, 0);
            rightBtnPos = HitLeftBtnImage.gameObject.transform.localPosition - new Vector3(HitLeftBtnImage.rectTransform.sizeDelta.x * GameMgr.Instance.UIScaleFactor, 0, 0);
        }
        else
        {
            leftBtnPos = HitRightBtnImage.rectTransform.localPosition + new Vector3(HitRightBtnImage.rectTransform.sizeDelta.x, 0, 0);
            rightBtnPos = HitLeftBtnImage.gameObject.transform.localPosition - new Vector3(HitLeftBtnImage.rectTransform.sizeDelta.x, 0, 0);
        }
        LeanTween.moveLocal(HitLeftBtnImage.gameObject, leftBtnPos, 0.8f).setEase(LeanTweenType.easeOutSine);
        // The right button rises 500 and comes back within 0.8 seconds while moving along X, so it
        // arcs over the left button, which slides straight.
        LeanTween.moveLocalY(HitRightBtnImage.gameObject, rightBtnPos.y + 500, 0.4f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
        LeanTween.moveLocalX(HitRightBtnImage.gameObject, rightBtnPos.x, 0.8f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.8f);
        // The hands go back under the buttons' parent before being raised 50, which undoes the
        // earlier lowering, and are then sent off screen and deactivated.
        LeftHandImage.rectTransform.SetParent(HitLeftBtnImage.gameObject.transform.parent);
        RightHandImage.rectTransform.SetParent(HitRightBtnImage.gameObject.transform.parent);
        yield return new WaitForEndOfFrame();
        LeanTween.moveLocalY(LeftHandImage.gameObject, LeftHandImage.rectTransform.localPosition.y + 50f, 0.1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(RightHandImage.gameObject, RightHandImage.rectTransform.localPosition.y + 50f, 0.1f).setEase(LeanTweenType.easeOutSine);
        RightHandImage.sprite = InvertHand01;
        LeftHandImage.sprite = InvertHand01;
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocalX(RightHandImage.gameObject, 3000, 1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(LeftHandImage.gameObject, -3000, 1f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(1f);
        LeftHandImage.gameObject.SetActive(false);
        RightHandImage.gameObject.SetActive(false);
        yield return null;
    }
}
