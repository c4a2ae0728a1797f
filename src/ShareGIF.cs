using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GIF share offer after a won rival match: plays the victory GIF with one of the share
/// prompts until it is closed.
/// </summary>
public class ShareGIF : MonoBehaviour
{
    public GameObject ShareGIFGroup;
    public GIFComponent GIFComponent;
    public Text BeggingText;

    public bool IsShowing
    {
        get { return ShareGIFGroup.activeSelf; }
    }

    public void Show(string beggingWord)
    {
        ShareGIFGroup.SetActive(true);
        BeggingText.text = beggingWord;
        GIFComponent.Init();
        GIFComponent.PlayGIF();
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene_GIFShareShow);
        Singleton<GameMgr>.Instance.canBack = true;
    }

    public void OnCancelBtnClick()
    {
        GIFComponent.StopGIF();
        ShareGIFGroup.SetActive(false);
        // The win sequence waiting on IsShowing carries on and turns the back key on again.
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene);
    }
}
