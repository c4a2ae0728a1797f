/*
 * Plays the demo result page's entry animation as a coroutine: background, score texts, dialog,
 * buttons and figure appear in timed steps over about 1.33 s. The Retry, Mode and Home buttons
 * take raycasts and back navigation is allowed only at the last step, so input can't reach them
 * mid-animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DemoResultPage : ResultPageBase {

	public override IEnumerator ResultPageAnim()
	{
		LeanTween.alpha(MainObj.GetComponent<Image>().rectTransform, 1f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		
		// Step times from the start: 0.3 s scores, 0.4 s best score, 0.48 s dialog, 0.58 s
		// buttons, 1.18 s figure and score class, 1.33 s input enabled.
		LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.1f, 0.25f).setEase(LeanTweenType.easeOutBounce);
    LeanTween.scale(UnitText.gameObject, Vector3.one , 0.25f).setEase(LeanTweenType.easeOutBounce);
    yield return new WaitForSeconds(0.1f);
    LeanTween.scale(BestScoreText.gameObject, Vector3.one , 0.25f).setEase(LeanTweenType.easeOutBounce);
    yield return new WaitForSeconds(0.08f);
    LeanTween.moveLocalX(DialogBarImage.gameObject, -116f, 0.3f).setEase(LeanTweenType.easeOutSine);
    LeanTween.alpha(DialogBarImage.rectTransform, 1f, 0.3f);
    LeanTween.alpha(DialogImage.rectTransform, 1f, 0.2f);
    LeanTween.textAlpha(DialogText.rectTransform, 1f, 0.3f);
    yield return new WaitForSeconds(0.1f);
    LeanTween.alpha(RetryBtnImage.rectTransform, 2f, 0.3f);
    LeanTween.alpha(HomeBtnImage.rectTransform, 2f, 0.3f);
    LeanTween.alpha(ModeBtnImage.rectTransform, 2f, 0.3f);
    LeanTween.alpha(RetryBtnShadowImage.rectTransform, 1f, 0.3f);
    LeanTween.alpha(HomeBtnShadowImage.rectTransform, 1f, 0.3f);
    LeanTween.alpha(ModeBtnShadowImage.rectTransform, 1f, 0.3f);
    yield return new WaitForSeconds(.6f);
    LeanTween.moveLocalX(ManImage.gameObject, -692f, 0.35f).setEase(LeanTweenType.easeOutBack);
    LeanTween.alpha(ManImage.rectTransform, 1f, 0.25f);
    LeanTween.alpha(ScoreClassBGImage.rectTransform, 1f, 0.25f);
    LeanTween.textAlpha(ScoreClassText.rectTransform, 1f, 0.25f);
    // This pulse loops forever and keeps running after the coroutine ends.
    LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.2f, 0.7f).setLoopPingPong(-1).setEase(LeanTweenType.easeOutSine);

    yield return new WaitForSeconds(.15f);

    RetryBtnImage.raycastTarget = true;
    ModeBtnImage.raycastTarget = true;
    HomeBtnImage.raycastTarget = true;

    Singleton<GameMgr>.Instance.canBack = true;
	}
}
