using UnityEngine;

/// <summary>
/// The tournament's info panel, instantiated over the home screen on the first tournament tap.
/// Closing it marks the tournament as entered and lets the home screen start the match.
/// </summary>
public class TournamentInfo : MonoBehaviour
{
    public GameObject TournamentInfoAlertGroup;

    public void Show()
    {
        gameObject.SetActive(true);
        TournamentInfoAlertGroup.transform.localScale = Vector3.zero;
        LeanTween.scale(TournamentInfoAlertGroup, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutBack);
    }

    public void OnCloseBtnClick()
    {
        TechMgr.Datastore.GameDb.isTournamentModeEnter = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        // The home screen destroys this panel and goes on to the tournament.
        FindObjectOfType<HomeScene>().OnTournamentInfoClose();
    }
}
