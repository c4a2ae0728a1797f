/*
 * Base for one entry in a mode list: the four virtual methods are empty hooks for subclasses to
 * fill. The intro alert brings this entry to the front, shows its group with a pop-up scale, and
 * on OK hides the group and calls OnModeChoose.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeListComponentBase : MonoBehaviour {
    public Text TitleText;
    public Text ClassText;
    public Text ScoreText;
    public Image BadgeBgImage;
    public Text UnitText;
    public string ModeName;
    public GameObject BadgeGroup;

    [Header("ModeAlert")]
    public GameObject ModeIntroGroup;
    public Image BgImage;
    public Image ModeIntroAlertBGImage;
    public Image ModeIntroAlertBarImage;
    public Image ModeIntroAlertOKBtnImage;
    public Text Title;
    public Text Content;

    public virtual void LoadData()
    {

    }

    public virtual void PlayAnimation()
    {

    }

    public virtual void CloseAndReset()
    {

    }

    public virtual void OnModeChoose()
    {

    }

    public void ShowModeIntroAlert()
    {
        this.gameObject.transform.SetAsLastSibling();
        ModeIntroGroup.SetActive(true);
        // The background pops to UIScaleFactor rather than to one, so it lands at the scaled UI
        // size.
        LeanTween.scale(ModeIntroAlertBGImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutBack);
    }

    public void OnOKBtnDown()
    {
        ModeIntroGroup.SetActive(false);
        OnModeChoose();
    }
}
