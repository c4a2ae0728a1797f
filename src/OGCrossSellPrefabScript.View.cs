using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// This class is attach to OGCrossSellPrefab.prefab
/// This only facilitate user to open AppStore when users click the Ok button
/// </summary>
public partial class OGCrossSellPrefabScript : MonoBehaviour 
{
    private const float adImagefinalScale = 0.9f;
    public Canvas canvas;
    public GameObject view;
    public GameObject darkenPanel;
    public GameObject adImage;
    public Button closeBtn;
    public Button openBtn;

    private bool isOpenClicked;



    void Start()
    {
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();
        RectTransform adImageRectTransform = adImage.GetComponent<RectTransform>();
        // Reference resolution, match mode and image size are swapped together, so the ad fills
        // the screen along its long side in either orientation.
        if (OGKey.IsPortrait)
        {
            canvasScaler.referenceResolution = new Vector2(640, 1136);
            // A value of 1 scales by height in portrait, and 0 scales by width in landscape.
            canvasScaler.matchWidthOrHeight = 1;
            adImageRectTransform.sizeDelta = new Vector2(640, 1136);
        }
        else
        {
            canvasScaler.referenceResolution = new Vector2(1136, 640);
            canvasScaler.matchWidthOrHeight = 0;
            adImageRectTransform.sizeDelta = new Vector2(1136, 640);
        }
    }

    public void SetAdImageSprite(Sprite sprite)
    {
        adImage.GetComponent<Image>().sprite = sprite;
    }


    private void Yodo1SDKAdCallBack(Yodo1AdvertState state)
    {
        Debug.LogWarning("Pim Yodo1SDKAdCallBack" + state);
    }
    /// <summary>
    /// All Animation after CrossSell canvas is open
    /// </summary>
    /// <returns></returns>
    IEnumerator AnimateOpenAdImage()
    {
        //Set initial scale to small and show the view game object
        adImage.transform.localScale = new Vector3(0, 0, 1);
        view.SetActive(true);
        darkenPanel.SetActive(true);

        //Animate the image pop up
        yield return new WaitForSeconds(0.3f);
        // The pop-up starts 0.3 s after the view is shown and the bounce then takes 0.5 s, so the
        // ad is fully open about 0.8 s after the coroutine starts.
        float timing = 0.5f;
        LeanTween.scale(adImage, new Vector3(adImagefinalScale, adImagefinalScale, 1), timing).setEase(LeanTweenType.easeOutBounce);
    }

    public void OpenButtonClicked()
    {
        // The flag blocks repeated taps from reporting the click more than once. It is cleared
        // only at the end of AnimateCloseAdImage.
        if (isOpenClicked == false)
        {
            isOpenClicked = true;
            TechMgr.CrossSell.TickButtonClicked();
            // The 0.5 s wait comes before the 0.2 s close animation, so the ad closes about 0.7 s
            // after the tap.
            StartCoroutine(WaitAndCloseCanvas(0.5f));
        }
        
    }
    IEnumerator WaitAndCloseCanvas(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        StartCoroutine(AnimateCloseAdImage());
    }
    public void CloseButtonClicked()
    {
        TechMgr.CrossSell.CrossButtonClicked();
        StartCoroutine(AnimateCloseAdImage());
    }


    /// <summary>
    /// All Animation after CrossSell canvas is closed
    /// </summary>
    /// <returns></returns>
    IEnumerator AnimateCloseAdImage()
    {
        // The darkening is removed at once, while the image shrinks over the following 0.2 s.
        darkenPanel.SetActive(false);

        float timing = 0.2f;
        LeanTween.scale(adImage, new Vector3(0, 0, 1), timing).setEase(LeanTweenType.easeInSine);
        // The view is hidden only after the scale tween has run its full length, so the shrink can
        // be seen.
        yield return new WaitForSeconds(timing);

        isOpenClicked = false;
        view.SetActive(false);
    }
}
