/*
 * Shows a popup that offers an ad video and keeps the caller's two callbacks. OK hides the popup
 * and asks the Yodo1 SDK for the video, whose result selects the callback. Cancel hides the popup
 * and calls the cancel callback directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResurrectionPopup : MonoBehaviour {

    public Image ModeIntroAlertBGImage;
    public GameObject ModeIntroGroup;

    public Action OkCallBack;
    public Action CancleCallBack;

    void Yodo1SDKAdCallBack(Yodo1AdvertState state)
    {
        Debug.Log("Dev Yodo1SDKAdCallBack" + state);
        // Only SUCCESSFUL runs OkCallBack; every other state is treated as a cancel.
        if (state == Yodo1AdvertState.SUCCESSFUL)
        {
            if (OkCallBack != null)
            {
                OkCallBack();
            }
        }
        else
        {
            if (CancleCallBack != null)
            {
                CancleCallBack();
            }
        }
    }

    public void ShowModeIntroAlert( Action okCallBack = null,  Action cancleCallBack = null)
    {
        this.gameObject.transform.SetAsLastSibling();
        ModeIntroGroup.SetActive(true);
        LeanTween.scale(ModeIntroAlertBGImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutBack);
        // Each show replaces both callbacks. Omitted callbacks become null, and the handlers skip
        // them.
        OkCallBack = okCallBack;
        CancleCallBack = cancleCallBack;
    }

    public void OnOKBtnDown()
    {
        ModeIntroGroup.SetActive(false);
        Yodo1SdkManager.Instance.ShowAdVideo(Yodo1SDKAdCallBack);
    }

    public void OnCancleBtnDown()
    {
        ModeIntroGroup.SetActive(false);
        if (CancleCallBack != null)
        {
            CancleCallBack();
        }
    }
}
