using System;
using UnityEngine;

/// <summary>
/// The rival mode's revive offer after a lost point: a rewarded video revives, "No thanks" goes on
/// to the loss. Only a SUCCESSFUL video revives; every other ad state counts as "No thanks".
/// </summary>
public class Revive : MonoBehaviour
{
    public GameObject ReviveGroup;

    private Action reviveCallBack;
    private Action noThanksCallBack;

    public void Show(Action onRevive, Action onNoThanks)
    {
        reviveCallBack = onRevive;
        noThanksCallBack = onNoThanks;
        ReviveGroup.SetActive(true);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene_ReviveShow);
        Singleton<GameMgr>.Instance.canBack = true;
    }

    public void OnReviveBtnClick()
    {
        ReviveGroup.SetActive(false);
        // The back key stays off while the video plays; the result arrives in Yodo1SDKAdCallBack.
        Singleton<GameMgr>.Instance.canBack = false;
        Yodo1SdkManager.Instance.ShowAdVideo(Yodo1SDKAdCallBack);
    }

    public void OnNoThanksClick()
    {
        ReviveGroup.SetActive(false);
        Answer(noThanksCallBack);
    }

    void Yodo1SDKAdCallBack(Yodo1AdvertState state)
    {
        Debug.Log("Revive Yodo1SDKAdCallBack " + state);
        Answer(state == Yodo1AdvertState.SUCCESSFUL ? reviveCallBack : noThanksCallBack);
    }

    /// <summary>
    /// Each offer is answered once; the callbacks are cleared before the answer runs.
    /// </summary>
    void Answer(Action callBack)
    {
        reviveCallBack = null;
        noThanksCallBack = null;
        if (callBack != null)
        {
            callBack();
        }
    }
}
