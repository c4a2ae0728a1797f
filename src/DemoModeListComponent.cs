/*
 * Animates the demo entry in the mode list and opens the demo mode, showing the mode intro alert
 * instead on the very first choice.
 */
using UnityEngine;
using LitJson;
public class DemoModeListComponent : ModeListComponentBase {

	public UnityEngine.UI.Image ManImage;
	public UnityEngine.UI.Image EffectImage;

	public override void PlayAnimation()
	{
		LeanTween.scaleY(ManImage.gameObject, 1.1f, 0.7f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
		// The effect starts 0.1 s after the figure so their endless pulses stay offset.
		LeanTween.delayedCall(0.1f, () =>{
			LeanTween.scaleY(EffectImage.gameObject, 1.1f, 0.7f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
		});
	}

	public override void OnModeChoose()
    {
        if (TechMgr.Datastore.GameDb.isDemoModeEnter == false)
        {
	        ShowModeIntroAlert();
	        TechMgr.Datastore.GameDb.isDemoModeEnter = true;
        }
        else
        {
            FindObjectOfType<EndlessController>().GoToMode<DemoMode>();
        }
    }
}
