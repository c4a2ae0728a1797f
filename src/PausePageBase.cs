/*
 * Runs the pause overlay: Show activates MainObj and plays a staged pop-in, and Close fades
 * everything out and deactivates it. The resume and home buttons only forward to delegates that
 * the scene subscribes to. The settings button's touch panel is disabled during both animations,
 * and only the end of the hide turns it back on. The hide also starts lowering the background
 * music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PausePageBase : MonoBehaviour
{
    public GameObject MainObj;
    public Image BgImage;
    public Image HomeBtnBgImage;
    public Image HomeBtnShadowImage;
    public Image HomeImage;
    public Image ResumeBtnImage;
    public Image ResumeBtnShadowImage;
    public Text PauseText;

    /// <summary>
    /// Id of the music volume tween started by PausePageHide.
    /// </summary>
    private int loseBGMId;

    public delegate void OnResumeBtnClick_Event();

    public OnResumeBtnClick_Event OnResumeBtnClickDelegate;

    public delegate void OnHomeBtnClick_Event();

    public OnHomeBtnClick_Event OnHomeBtnClickDelegate;

    public void OnResumeBtnClick()
    {
        // With no subscriber the click does nothing.
        if (OnResumeBtnClickDelegate != null)
            OnResumeBtnClickDelegate();
    }

    public void OnHomeBtnClick()
    {
        if (OnHomeBtnClickDelegate != null)
            OnHomeBtnClickDelegate();
    }

    #region animation

    public virtual void Show()
    {
        MainObj.SetActive(true);
        StartCoroutine("PausePageShow");
    }

    public virtual void Close()
    {
        StartCoroutine("PausePageHide");
    }

    public virtual void ResetOnLeaveScene()
    {
        MainObj.SetActive(false);
    }

    public IEnumerator PausePageShow()
    {
        Debug.Log("Show");
        // Before animating, every color and scale that the last hide faded, or the last show left
        // pulsing, is set again. Showing after a hide therefore starts from opaque buttons at zero
        // scale.
        yield return new WaitForEndOfFrame();
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        BgImage.color = JalraTorUtil. HexToColor("FFCB39ED");
        HomeBtnShadowImage.color = new Color(0f, 0f, 0f, 0.25f);
        HomeBtnBgImage.color = JalraTorUtil.HexToColor("161616FF");
        HomeImage.color = Color.white;
        HomeBtnBgImage.gameObject.transform.localScale = Vector3.zero;
        // The pulse of the last show is stopped; this show starts its own.
        LeanTween.cancel(ResumeBtnImage.gameObject);
        ResumeBtnImage.rectTransform.localScale = Vector3.zero;
        PauseText.color = JalraTorUtil.HexToColor("16161600");
        HomeBtnBgImage.color = JalraTorUtil.HexToColor("161616FF");
        HomeImage.color = Color.white;
        ResumeBtnImage.color = new Color(1f, 1f, 1f, 1f);
        PauseText.enabled = true;
        yield return new WaitForEndOfFrame();
        // Staggered start: the text fades in over 0.35 s, the home button pops 0.08 s later and
        // the resume button 0.05 s after that. Once its pop completes, the resume button pulses
        // between its size and 1.05 times that size, without end.
        LeanTween.textAlpha(PauseText.rectTransform, 1f, 0.35f);
        yield return new WaitForSeconds(0.08f);
        LeanTween.scale(this.HomeBtnBgImage.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.05f);
        LeanTween.scale(this.ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=>
        {
            LeanTween.scale(this.ResumeBtnImage.gameObject, Vector3.one*1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1).setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
        });
        yield return new WaitForSeconds(0.5f);
        // The buttons take raycasts only after the 0.5 s pops, so taps during the animation are
        // ignored.
        this.HomeBtnBgImage.raycastTarget = true;
        this.ResumeBtnImage.raycastTarget = true;
    }

    public IEnumerator PausePageHide()
    {
        Debug.Log("!Show");
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        // Raycasts are turned off first, so the buttons cannot be pressed while they fade.
        HomeBtnBgImage.raycastTarget = false;
        ResumeBtnImage.raycastTarget = false;

        LeanTween.alpha(BgImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(HomeBtnBgImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(HomeImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(ResumeBtnImage.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(PauseText.rectTransform, 0f, 0.25f);

        // Music volume glides from its current value to 0.15 over 2.5 s. The tween lives on the
        // audio object, so it keeps running after MainObj is deactivated.
        loseBGMId = LeanTween
            .value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
            {
                Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
            }, Singleton<GameMgr>.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;

        // The 0.3 s wait outlasts the 0.25 s fades, so MainObj is deactivated only after they have
        // finished.
        yield return new WaitForSeconds(0.3f);
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;
        MainObj.SetActive(false);
    }

    #endregion
}
