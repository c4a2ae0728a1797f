/*
 * Drives the mode-list entry for the invert mode: it fills the score badge from the saved invert
 * data, runs a looping two-character animation, and routes a tap either to a one-time intro or
 * into the mode. PlayAnimation starts the loop by coroutine name, and CloseAndReset stops it by
 * the same name. CloseAndReset also cancels every tween on the four images and restores the pose
 * the loop begins from. ModeAnim and CloseAndReset share the two X positions -309.1 and -153, so
 * changing one means changing the other to keep the reset pose matching the loop's first move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InvertModeListComponent : ModeListComponentBase
{
    public Image LeftManImage;
    public Image RightManImage;
    public Image LeftSurpriseImage;
    public Image RightSurpriseImage;
    /// <summary>
    /// With no recorded play, the badge, score and unit are hidden. Otherwise the best score is
    /// cast to int and concatenated into text, and the class label and badge colour come from the
    /// same saved record.
    /// </summary>
    public override void LoadData()
    {
        if (!TechMgr.Datastore.GameDb.InvertData.HasPlay)
        {
            BadgeGroup.SetActive(false);
            ScoreText.enabled = false;
            UnitText.enabled = false;
        }
        else
        {
            BadgeGroup.SetActive(true);
            ScoreText.enabled = true;
            ScoreText.text = (int)TechMgr.Datastore.GameDb.InvertData.BestScore + string.Empty;
            ClassText.text = TechMgr.Datastore.GameDb.InvertData.ScoreClass;
            BadgeBgImage.color = JalraTorUtil.HexToColor(TechMgr.Datastore.GameDb.InvertData.BadgeColor);
            UnitText.enabled = true;
        }
    }
    public override void PlayAnimation()
    {
        StartCoroutine("ModeAnim");
    }
    /// <summary>
    /// StopCoroutine with a string only stops coroutines started through the string overload, which
    /// is why PlayAnimation uses the name "ModeAnim". The right man keeps a scale of (-1,1,1) so it
    /// stays mirrored, facing the left one.
    /// </summary>
    public override void CloseAndReset()
    {
        StopCoroutine("ModeAnim");
        LeanTween.cancel(LeftManImage.gameObject);
        LeanTween.cancel(RightManImage.gameObject);
        LeanTween.cancel(LeftSurpriseImage.gameObject);
        LeanTween.cancel(RightSurpriseImage.gameObject);
        LeftSurpriseImage.enabled = false;
        RightSurpriseImage.enabled = false;
        LeftSurpriseImage.rectTransform.localScale = Vector3.one;
        RightSurpriseImage.rectTransform.localScale = Vector3.one;
        LeftManImage.gameObject.transform.localScale = Vector3.one;
        LeftManImage.gameObject.transform.localPosition = new Vector3(-309.1f, -184.2f, 0);
        RightManImage.gameObject.transform.localScale = new Vector3(-1, 1, 1);
        RightManImage.gameObject.transform.localPosition = new Vector3(-153f, -184.2f, 0);
    }

    /// <summary>
    /// The first choice only shows the intro and sets the flag, without entering the mode. Any
    /// later choice finds the EndlessController in the scene and switches to InvertModeScene.
    /// </summary>
    public override void OnModeChoose()
    {
        if (TechMgr.Datastore.GameDb.InvertData.HasModeIntroShow == false)
        {
            ShowModeIntroAlert();
            TechMgr.Datastore.GameDb.InvertData.HasModeIntroShow = true;
        }
        else
            FindObjectOfType<EndlessController>().GoToMode<InvertModeScene>();
    }

    /// <summary>
    /// Runs forever until CloseAndReset stops it. One cycle waits 0.6+0.5+0.8+0.38+0.6+1+0.38 =
    /// 4.26 seconds: bounce, settle at the start positions, pulse the surprise images, bounce
    /// twice, swap places, then bounce again.
    /// </summary>
    IEnumerator ModeAnim()
    {
        while (true)
        {
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            // The right man's target scale is multiplied from (-1,1,1) so the bounce keeps him
            // mirrored. setLoopPingPong(1) grows and shrinks back once.
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1,1,1) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.6f);
            LeanTween.moveLocalX(LeftManImage.gameObject, -309.1f, 0.3f).setEase(LeanTweenType.easeOutSine);
            LeanTween.moveLocalX(RightManImage.gameObject, -153f, 0.3f).setEase(LeanTweenType.easeOutSine);
            yield return new WaitForSeconds(0.5f);

            LeftSurpriseImage.enabled = true;
            RightSurpriseImage.enabled = true;
            LeanTween.scale(LeftSurpriseImage.rectTransform, Vector3.one * 1.1f, 0.1f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(2);
            LeanTween.scale(RightSurpriseImage.rectTransform, Vector3.one * 1.1f, 0.1f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(2);
            yield return new WaitForSeconds(0.8f);
            LeftSurpriseImage.enabled = false;
            RightSurpriseImage.enabled = false;
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1, 1, 1) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.38f);
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1, 1, 1) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.6f);
            // The two men trade X positions, left to -153 and right to -309.1. The move at the top
            // of the next cycle swaps them back.
            LeanTween.moveLocalX(LeftManImage.gameObject, -153f, 0.3f).setEase(LeanTweenType.easeOutSine);
            LeanTween.moveLocalX(RightManImage.gameObject, -309.1f, 0.3f).setEase(LeanTweenType.easeOutSine);
            yield return new WaitForSeconds(1f);
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1, 1, 1) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.38f);
        }
    }
}
