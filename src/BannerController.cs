using UnityEngine;

/// <summary>
/// The banner area at the bottom of the screen. No banner ad is shown in this game
/// (GameMgr.ShowBannerWithCondition is empty), so the area follows GameMgr.IsBannerShow.
/// </summary>
public class BannerController : MonoBehaviour
{
    public void Init()
    {
        Singleton<GameMgr>.Instance.BannerGroup.SetActive(Singleton<GameMgr>.Instance.IsBannerShow);
    }
}
