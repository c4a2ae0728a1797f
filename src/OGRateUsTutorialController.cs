/*
 * Plays a scripted tutorial on a mocked phone screen in which a finger taps through a review, then
 * offers a replay or opens the store. ShowAndroidAnimation or ShowIOSAnimation first reset
 * everything through Init and pick the platform sprites. Each then starts a coroutine that tweens
 * the background and phone into view, moves the finger between fixed points and reveals review
 * images in order. Both coroutines end by starting ShowActionPanel by name, which is what lets the
 * button handlers stop it with the string overload before replaying or running ShowRedirectText.
 * Both finishing paths call TechMgr.RateUs.__OpenAppStore and hide Canvas.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OGRateUsTutorialController : MonoBehaviour {
    /// <summary>
    /// Activated at the end of each Show method and deactivated right after the store is opened.
    /// </summary>
    public GameObject Canvas;
    public GameObject BgImage;
    public GameObject PhoneGroup;
    public GameObject PhoneShadow;
    /// <summary>
    /// Phone and PhoneShadow each need an Image component whose sprite is swapped for the chosen
    /// platform.
    /// </summary>
    public GameObject Phone;

    /// <summary>
    /// FingerGroup is moved between tap points with moveLocal, while Finger itself only moves on Y
    /// between 0 and -68 to draw each tap.
    /// </summary>
    public GameObject FingerGroup;
    public GameObject Finger;

    /// <summary>
    /// ActionPanel and ActionPanelText are hidden by each Show method and come back only in
    /// ShowActionPanel or ShowRedirectText.
    /// </summary>
    public GameObject ActionPanel;
    public GameObject ActionPanelText;
    public GameObject ActionReplayBtn;
    public GameObject ActionGoAppStoreBtn;

    /// <summary>
    /// AndroidReviewImage1 slides up as the review screen, and images 2 to 6 start hidden and are
    /// switched on in order as the finger taps.
    /// </summary>
    [Header("Android")]
    public Sprite AndroidPhoneSprite;
    public Sprite AndroidPhoneShadowSprite;
    public GameObject AndroidReviewGroup;
    public GameObject AndroidReviewImage1;
    public GameObject AndroidReviewImage2;
    public GameObject AndroidReviewImage3;
    public GameObject AndroidReviewImage4;
    public GameObject AndroidReviewImage5;
    public GameObject AndroidReviewImage6;

    /// <summary>
    /// IOSReviewImage2 is one object whose sprite changes from IOSReviewSprite2 to IOSReviewSprite3
    /// on the first tap, instead of separate objects being revealed.
    /// </summary>
    [Header("IOS")]
    public Sprite IOSPhoneSprite;
    public Sprite IOSPhoneShadowSprite;
    public Sprite IOSReviewSprite2;
    public Sprite IOSReviewSprite3;
    public GameObject IOSReviewGroup;
    public GameObject IOSReviewImage1;
    public GameObject IOSReviewImage2;

    /// <summary>
    /// Running the reset here means the offset positions and hidden images are already in place
    /// before any Show method is called.
    /// </summary>
    private void Awake()
    {
        Init();
    }
    
    /// <summary>
    /// Moves the background 3000 units down and the phone group 3000 units up, so the coroutines
    /// can tween both back to y 0, and parks the finger group at (1100, -475). Image 1 of each
    /// platform stays active; only its position is set later by the Show methods.
    /// </summary>
    private void Init()
    {
        BgImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3000);
        PhoneGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 3000);
        FingerGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(1100, -475);
        
        IOSReviewGroup.SetActive(false);
        IOSReviewImage2.SetActive(false);

        AndroidReviewGroup.SetActive(false);
        AndroidReviewImage2.SetActive(false);
        AndroidReviewImage3.SetActive(false);
        AndroidReviewImage4.SetActive(false);
        AndroidReviewImage5.SetActive(false);
        AndroidReviewImage6.SetActive(false);
    }

    /// <summary>
    /// Also called by OnReplayBtnClicked, and runs the Android sequence.
    /// </summary>
    public void ShowAnimation()
    {
        ShowAndroidAnimation();
        Canvas.SetActive(true);
    }

    public void ShowAndroidAnimation()
    {
        Init();
        ActionPanel.SetActive(false);
        ActionPanelText.SetActive(false);
        // Children tagged "Hide" are switched off in addition to the images that Init names, so
        // tagged extras in the group are reset as well.
        foreach (Transform child in AndroidReviewGroup.transform) {
            if (child.tag == "Hide") {
                child.gameObject.SetActive(false);
            }
        }

        Phone.GetComponent<Image>().sprite = AndroidPhoneSprite;
        PhoneShadow.GetComponent<Image>().sprite = AndroidPhoneShadowSprite;

        // Starting at y -628.5 means the tween to 628.5 in AnimateAndroidTutorial slides the image
        // up by 1257 units.
        AndroidReviewImage1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -628.5f);

        AndroidReviewGroup.SetActive(true);
        StartCoroutine(AnimateAndroidTutorial());
        Canvas.SetActive(true);
    }

    public void ShowIOSAnimation() {
        Init();
        ActionPanel.SetActive(false);
        ActionPanelText.SetActive(false);
        foreach (Transform child in IOSReviewGroup.transform) {
            if (child.tag == "Hide") {
                child.gameObject.SetActive(false);
            }
        }

        Phone.GetComponent<Image>().sprite = IOSPhoneSprite;
        PhoneShadow.GetComponent<Image>().sprite = IOSPhoneShadowSprite;

        // Image 2 is placed below image 1 and given the first iOS sprite again, because a previous
        // run leaves it showing IOSReviewSprite3.
        IOSReviewImage1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -827);
        IOSReviewImage2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200);
        IOSReviewImage2.GetComponent<Image>().sprite = IOSReviewSprite2;

        IOSReviewGroup.SetActive(true);
        IOSReviewImage2.SetActive(true);
        StartCoroutine(AnimateiOSTutorial());
        Canvas.SetActive(true);
    }

    /// <summary>
    /// The waits follow the tween lengths, except on the first tap, where image 2 appears 0.2 s
    /// into the 0.35 s press and the release tween starts right away.
    /// </summary>
    IEnumerator AnimateAndroidTutorial()
    {
        float time = 0.5f;
        LeanTween.moveLocalY(BgImage, 0, time).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocalY(PhoneGroup, 0, time).setEase(LeanTweenType.easeInOutSine).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(1.5f);

        time = 0.8f;
        LeanTween.moveLocalY(AndroidReviewImage1, 628.5f, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time + 0.3f);

        // The duration scales with distance at 900 units per second. From Init's (1100, -475) to
        // (532, -464) is about 568.1 units, so the move takes about 0.63 s.
        time = (new Vector2(532, -464) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 900;
        LeanTween.moveLocal(FingerGroup, new Vector2(532, -464), time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        time = 0.35f;
        LeanTween.moveLocalY(Finger, 0, time).setEase(LeanTweenType.easeInOutSine);

        yield return new WaitForSeconds(0.2f);
        AndroidReviewImage2.SetActive(true);
        LeanTween.moveLocalY(Finger, -68, time).setEase(LeanTweenType.easeInOutSine);

        yield return new WaitForSeconds(time);

        // At 600 units per second, going from (532, -464) to (707, -628) covers about 239.8 units,
        // which takes about 0.40 s.
        time = (new Vector2(707, -628) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 600;
        LeanTween.moveLocal(FingerGroup, new Vector2(707, -628), time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        time = 0.35f;
        LeanTween.moveLocalY(Finger, 0, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        // Images 3 and 4, and later 5 and 6, appear in pairs 0.2 s apart around the taps on this
        // same spot.
        AndroidReviewImage3.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        AndroidReviewImage4.SetActive(true);
        LeanTween.moveLocalY(Finger, -68, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time * 2);

        LeanTween.moveLocalY(Finger, 0, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        AndroidReviewImage5.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        AndroidReviewImage6.SetActive(true);

        LeanTween.moveLocalY(Finger, -68, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        // The exit tween to (1100, -450) lasts 0.35 s because time still holds 0.35 here; the 0.4
        // assigned next only sets the wait.
        LeanTween.moveLocal(FingerGroup, new Vector2(1100, -450), time).setEase(LeanTweenType.easeInOutSine);
        time = 0.4f;
        yield return new WaitForSeconds(time);
        // Started by name so that both button handlers can stop it with
        // StopCoroutine("ShowActionPanel").
        StartCoroutine("ShowActionPanel");
    }

    IEnumerator AnimateiOSTutorial()
    {
        float time = 0.5f;
        LeanTween.moveLocalY(BgImage, 0, time).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocalY(PhoneGroup, 0, time).setEase(LeanTweenType.easeInOutSine).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(1.2f);

        time = 0.4f;
        LeanTween.moveLocalY(IOSReviewImage2, 30, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time + 0.3f);

        // At 900 units per second, going from Init's (1100, -475) to (530, 255) covers about 926.2
        // units, which takes about 1.03 s.
        time = (new Vector2(530, 255) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 900;
        LeanTween.moveLocal(FingerGroup, new Vector2(530, 255), time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        time = 0.35f;
        LeanTween.moveLocalY(Finger, 0, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        // On iOS a tap is shown by changing image 2's sprite rather than by revealing another
        // object.
        IOSReviewImage2.GetComponent<Image>().sprite = IOSReviewSprite3;
        LeanTween.moveLocalY(Finger, -68, time).setEase(LeanTweenType.easeInOutSine);

        yield return new WaitForSeconds(time + 0.5f);

        // At 500 units per second, going from (530, 255) to (720, 340) covers about 208.1 units,
        // which takes about 0.42 s.
        time = (new Vector2(720, 340) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 500;
        LeanTween.moveLocal(FingerGroup, new Vector2(720, 340), time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        time = 0.35f;
        LeanTween.moveLocalY(Finger, 0, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        LeanTween.moveLocalY(Finger, -68, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time + 0.2f);

        // The exit tween to (720, 0) again uses the 0.35 s still held in time.
        LeanTween.moveLocal(FingerGroup, new Vector2(720, 0), time).setEase(LeanTweenType.easeInOutSine);
        time = 0.4f;
        yield return new WaitForSeconds(time);
        StartCoroutine("ShowActionPanel");
    }

    /// <summary>
    /// Shows the panel, then the replay button, then the store button, 0.3 s apart. The store label
    /// then counts (3), (2), (1) once a second and cycles dots in 0.2 s steps. If no button stops
    /// this coroutine, it opens the store itself about 5.6 s after the panel appears.
    /// </summary>
    IEnumerator ShowActionPanel()
    {
        ActionGoAppStoreBtn.SetActive(false);
        ActionReplayBtn.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        ActionPanel.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        ActionReplayBtn.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        ActionGoAppStoreBtn.SetActive(true);
        // The label text is found with GetComponentInChildren, so the button must contain a Text
        // component.
        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store";
        yield return new WaitForSeconds(1f);

        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "去商店(3)";
        yield return new WaitForSeconds(1f);

        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "去商店(2)";
        yield return new WaitForSeconds(1f);

        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "去商店(1)";
        yield return new WaitForSeconds(1f);

        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "现在去商店.";
        float timing = 0.2f;
        yield return new WaitForSeconds(timing);
        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "现在去商店..";
        yield return new WaitForSeconds(timing);
        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "现在去商店...";
        yield return new WaitForSeconds(timing);
        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "现在去商店.";
        yield return new WaitForSeconds(timing);
        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "现在去商店..";
        yield return new WaitForSeconds(timing);
        ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "现在去商店...";

        // Reached only when neither button handler has stopped the coroutine, so the store opens
        // without a click.
        TechMgr.RateUs.__OpenAppStore();
        Canvas.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// The string form of StopCoroutine works here only because ShowActionPanel was started by
    /// name. The redirect text then replaces the countdown.
    /// </summary>
    public void OnGoAppStoreBtnClicked()
    {
        this.StopCoroutine("ShowActionPanel");
        StartCoroutine(ShowRedirectText());
    }

    /// <summary>
    /// The countdown is stopped so it cannot open the store in the middle of the replay.
    /// ShowAnimation then resets through Init.
    /// </summary>
    public void OnReplayBtnClicked()
    {
        this.StopCoroutine("ShowActionPanel");
        ShowAnimation();
    }

    /// <summary>
    /// Hides both buttons and steps the panel text through its dot animation in 0.2 s steps, then
    /// opens the store and hides Canvas, the same ending as ShowActionPanel.
    /// </summary>
    IEnumerator ShowRedirectText()
    {
        ActionGoAppStoreBtn.SetActive(false);
        ActionReplayBtn.SetActive(false);

        float timing = 0.2f;
        yield return new WaitForSeconds(timing);
        
        string storeName = "Google Play";

        ActionPanelText.GetComponent<Text>().text = string.Empty;
        ActionPanelText.SetActive(true);
        timing = 0.2f;
        ActionPanelText.GetComponent<Text>().text = string.Format("现在打开{0}.", storeName);
        yield return new WaitForSeconds(timing);
        ActionPanelText.GetComponent<Text>().text = string.Format("现在打开{0}..", storeName);
        yield return new WaitForSeconds(timing);
        ActionPanelText.GetComponent<Text>().text = string.Format("现在打开{0}...", storeName);
        yield return new WaitForSeconds(timing);
        ActionPanelText.GetComponent<Text>().text = string.Format("现在打开{0}.", storeName);
        yield return new WaitForSeconds(timing);
        ActionPanelText.GetComponent<Text>().text = string.Format("现在打开{0}..", storeName);
        yield return new WaitForSeconds(timing);
        ActionPanelText.GetComponent<Text>().text = string.Format("现在打开{0}...", storeName);
        TechMgr.RateUs.__OpenAppStore();

        Canvas.SetActive(false);
    }


    /// <summary>
    /// One tap as a reusable step. It moves the finger group at 400 units per second, so a 200-unit
    /// move takes 0.5 s, then moves Finger to y 0 over 0.5 s.
    /// </summary>
    IEnumerator FingerClickAnimation(Vector2 clickPosition)
    {
        float time = (clickPosition - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 400;
        LeanTween.moveLocal(FingerGroup, clickPosition, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);

        time = 0.5f;
        LeanTween.moveLocalY(Finger, 0, time).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);
    }
}
