/*
 * List entry for the eyesight mode. LoadData shows the saved best score and badge, or hides them
 * if the mode was never played. PlayAnimation starts a looping coroutine that bobs eight images in
 * column pairs and pulses a figure. CloseAndReset stops that loop, cancels the tweens and restores
 * the fixed layout. Choosing the mode shows the intro the first time and opens the scene after
 * that.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EyesightModeListComponent : ModeListComponentBase
{
    public Image[] EImages;
    public Image ManImage;

    public override void LoadData()
    {
        if (!TechMgr.Datastore.GameDb.EyesightData.HasPlay)
        {
            BadgeGroup.SetActive(false);
            ScoreText.enabled = false;
            UnitText.enabled = false;
        }
        else
        {
            BadgeGroup.SetActive(true);
            ScoreText.enabled = true;
            // The cast truncates the best score, so 87.9 shows as "87".
            ScoreText.text = ((int)(TechMgr.Datastore.GameDb.EyesightData.BestScore)) + string.Empty;
            ClassText.text = TechMgr.Datastore.GameDb.EyesightData.ScoreClass;
            BadgeBgImage.color = JalraTorUtil.HexToColor(TechMgr.Datastore.GameDb.EyesightData.BadgeColor);
            UnitText.enabled = true;
        }
    }
    public override void PlayAnimation()
    {
        // The coroutine is started by name because StopCoroutine(string) can stop only a coroutine
        // started that way.
        StartCoroutine("ModeAnim");
    }
    public override void CloseAndReset()
    {
        // The loop is stopped first, otherwise its next pass would start fresh tweens after they
        // are cancelled.
        StopCoroutine("ModeAnim");
        //Reset
        for (int i = 0; i < EImages.Length; i++)
        {
            LeanTween.cancel(EImages[i].gameObject);
        }
        LeanTween.cancel(ManImage.gameObject);
        // The scale pulse loops forever, so it is cancelled and the scale is reset to 1.
        ManImage.gameObject.transform.localScale = Vector3.one;
        // Cancelling can leave images up to 20 units high, so they go back to fixed spots. Indices
        // 0-3 form the top row and 4-7 the row below, so at least eight images are needed.
        EImages[0].gameObject.transform.localPosition = new Vector3(-459.6f, -25f, 0f);
        EImages[1].gameObject.transform.localPosition = new Vector3(-358.5f, -27.6f, 0f);
        EImages[2].gameObject.transform.localPosition = new Vector3(-253.7f, -27.6f, 0f);
        EImages[3].gameObject.transform.localPosition = new Vector3(-164.6f, -27.2f, 0f);
        EImages[4].gameObject.transform.localPosition = new Vector3(-459.5f, -110.6f, 0f);
        EImages[5].gameObject.transform.localPosition = new Vector3(-358.46f, -111.2f, 0f);
        EImages[6].gameObject.transform.localPosition = new Vector3(-254.66f, -110.3f, 0f);
        EImages[7].gameObject.transform.localPosition = new Vector3(-164.7f, -110.38f, 0f);
    }

    public override void OnModeChoose()
    {
        if (!TechMgr.Datastore.GameDb.EyesightData.HasModeIntroShow)
        {
            ShowModeIntroAlert();
            // The flag is set after showing the intro, so it appears only on the first choice.
            TechMgr.Datastore.GameDb.EyesightData.HasModeIntroShow = true;
        }
        else
        {
            FindObjectOfType<EndlessController>().GoToMode<EyesightModeScene>();
        }
    }

    IEnumerator ModeAnim()
    {
        // Pulses the figure's height to 1.05 and back indefinitely.
        LeanTween.scaleY(ManImage.gameObject, 1.05f, 1f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        while (true)
        {
            // Each pair in a column rises 20 units and comes back. Columns start 0.05 s apart,
            // from column 0 at 0 s to column 3 at 0.15 s, which makes a left-to-right wave.
            LeanTween.moveLocalY(EImages[0].gameObject, EImages[0].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[4].gameObject, EImages[4].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.05f);
            LeanTween.moveLocalY(EImages[1].gameObject, EImages[1].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[5].gameObject, EImages[5].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.05f);
            LeanTween.moveLocalY(EImages[2].gameObject, EImages[2].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[6].gameObject, EImages[6].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.05f);
            LeanTween.moveLocalY(EImages[3].gameObject, EImages[3].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[7].gameObject, EImages[7].gameObject.transform.localPosition.y + 20f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            // A 2.5 s pause makes each cycle about 2.65 s long.
            yield return new WaitForSeconds(2.5f);
        }
    }

}
