using UnityEngine;

/// <summary>
/// The tutorial of the first rival match: hints over the match and a skip button that goes
/// through two alerts. Alert 1 asks whether to skip ("No" keeps the tutorial), alert 2 confirms
/// ("OK" passes it). The rally is stopped while an alert is up and served again when it closes.
/// </summary>
public class RivalModeTutorial : MonoBehaviour
{
    public GameObject TutorialGroup;
    public GameObject SkipAlert1Group;
    public GameObject SkipAlert2Group;

    public bool IsShowing
    {
        get { return TutorialGroup.activeSelf; }
    }

    public void Show()
    {
        TutorialGroup.SetActive(true);
    }

    public void Hide()
    {
        TutorialGroup.SetActive(false);
        SkipAlert1Group.SetActive(false);
        SkipAlert2Group.SetActive(false);
    }

    public void Pass()
    {
        TechMgr.Datastore.GameDb.isTutorialPass = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        Hide();
    }

    public void OnSkipBtnClick()
    {
        if (!IsShowing)
        {
            return;
        }
        FindObjectOfType<RivalModeScene>().StopRally();
        SkipAlert1Group.SetActive(true);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.Tutorial_SkipAlert1);
    }

    public void Tutorail_OnSkipAlert1_NoBtnClick()
    {
        SkipAlert1Group.SetActive(false);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene);
        FindObjectOfType<RivalModeScene>().RestartRally();
    }

    public void Tutorial_OnSkipAlert1_YesBtnClick()
    {
        SkipAlert1Group.SetActive(false);
        SkipAlert2Group.SetActive(true);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.Tutorial_SkipAlert2);
    }

    public void Tutorial_OnSkipAlert2_OKBtnClick()
    {
        Pass();
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene);
        FindObjectOfType<RivalModeScene>().RestartRally();
    }
}
