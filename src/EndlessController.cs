/*
 * Shows and hides the endless mode list and switches to a chosen mode. Showing it reloads and
 * animates every ModeListComponentBase found, with a pulsing recommendation badge until the player
 * has entered any mode; GoToMode sets that flag, turns every BaseScene view off and turns the
 * requested one on. Backing out resets the list items and sets the scene state from GameMgr's
 * current mode.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using LitJson;

public class EndlessController : MonoBehaviour {

	private enum ModeType
	{
		None,
		ConcentrateMode,
		InvertMode,
		EyesightMode
	}

	[Header("Mode Intro Alert Group")]
	public GameObject MainObj;
  public GameObject ModeIntroGroup;

	public GameObject ComponentGroup;
	public UnityEngine.UI.Image ModeIntroAlertBGImage;
	public UnityEngine.UI.Image ModeIntroAlertOKBtnImage;
	public UnityEngine.UI.Image ModeIntroAlertBarImage;

	public UnityEngine.UI.Text EyesightModeIntroTitleText;
	public UnityEngine.UI.Text EyesightModeIntroContentText;

	public UnityEngine.UI.Text ConcentrateModeIntroTitleText;
	public UnityEngine.UI.Text ConcentrateModeIntroContentText;

	public UnityEngine.UI.Text ReverseModeIntroTitleText;
	public UnityEngine.UI.Text ReverseModeIntroContentText;

  public UnityEngine.UI.Image RecommandImage;
  public UnityEngine.UI.Text RecommandText;

	private bool isInit = false;
	private ModeType curChooseMode;

	public void ShowEndlessModeList()
	{
		MainObj.SetActive(true);
		// Scaling is applied on the first show only; isInit is never cleared in this class.
		if (!isInit)
		{
			ResolutionAdjust();
			isInit = true;
		}

		Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EndlessListShow);
		Singleton<GameMgr>.Instance.canBack = true;

		ModeListComponentBase[] list = FindObjectsOfType<ModeListComponentBase>();
		foreach (var item in list)
		{
			item.LoadData();
			item.PlayAnimation();
		}

    if (TechMgr.Datastore.GameDb.isEndlessEndterAnyMode == false)
    {
      // Any running badge tween is cancelled first so repeated shows don't stack pulses on the
      // same object.
      LeanTween.cancel(RecommandImage.gameObject);
      LeanTween.scaleY(RecommandImage.gameObject, 1.05f, 0.7f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
      RecommandImage.enabled = true;
      RecommandText.enabled = true;
    }
    else
    {
      LeanTween.cancel(RecommandImage.gameObject);
      RecommandImage.enabled = false;
      RecommandText.enabled = false;
    }
	}

	public void BackBtnDown()
	{
		ModeListComponentBase[] list = FindObjectsOfType<ModeListComponentBase>();
		foreach (var item in list)
		{
			item.CloseAndReset();
		}

    // Rival mode goes home and the three endless modes go to their retry states; for any other
    // mode, such as the TemplateMode that DemoMode sets, the scene state is left unchanged.
    if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
    {
      Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.HomeScene);
    }
    else if(Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.EyesightMode)
    {
      Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.EyesightModeScene_Retry);
    }
    else if(Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.ConcentrateMode)
    {
      Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.ConcentrateModeScene_Retry);
    }
    else if(Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.InvertMode)
    {
      Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.InvertModeScene_Retry);
    }

		MainObj.SetActive(false);
	}

	public void GoToMode<T>() where T : BaseScene
	{
		BaseScene[] list = FindObjectsOfType<BaseScene>();
		foreach (var item in list)
		{
			item.SetViewActive(false);
		}

		// Views are all switched off first, then the first T found is switched on; the flag set
		// next hides the recommendation badge on later shows.
		FindObjectOfType<T>().SetViewActive(true);
		TechMgr.Datastore.GameDb.isEndlessEndterAnyMode = true;

		MainObj.SetActive(false);
	}

	public void ResolutionAdjust()
	{
		ComponentGroup.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
	}
}
