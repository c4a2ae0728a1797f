/*
 * Shows a popup offering an ad video and reports the outcome through two callbacks that
 * ShowModeIntroAlert stores. The OK button hides the group and requests the ad. The OK callback
 * runs only when the ad reports SUCCESSFUL, and the cancel callback runs for any other result or
 * when the cancel button is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EndlessResurrectionPopup : MonoBehaviour
{
    public Image ModeIntroAlertBGImage;
    public GameObject ModeIntroGroup;

    public Action OkCallBack;
    public Action CancleCallBack;
    public void ShowModeIntroAlert(Action okCallBack = null,Action cancleCallBack = null)
    {
        // Moving it to the last sibling draws the popup above its sibling UI elements.
        this.gameObject.transform.SetAsLastSibling();
        ModeIntroGroup.SetActive(true);
        // The background grows to the global UI scale over 0.2 s, and easeOutBack gives a slight
        // overshoot.
        LeanTween.scale(ModeIntroAlertBGImage.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, .2f).setEase(LeanTweenType.easeOutBack);
        OkCallBack = okCallBack;
        CancleCallBack = cancleCallBack;
    }
    public void OnOKBtnDown()
    {     
        ModeIntroGroup.SetActive(false);
        Yodo1SdkManager.Instance.ShowAdVideo(Yodo1SDKAdCallBack);
    }
    private void Yodo1SDKAdCallBack(Yodo1AdvertState state)
    {
        Debug.LogWarning("Nemo Yodo1SDKAdCallBack" + state);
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

    public void OnCancleBtnDown()
    {      
        ModeIntroGroup.SetActive(false);
        if (CancleCallBack != null)
        {
            CancleCallBack();
        }
    }
}
