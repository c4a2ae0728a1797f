using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings button and its panel. On the home screen the button shows the menu sprite and opens
/// the panel (mute, credits, how to play); in a match it shows the pause sprite and pauses or
/// resumes the live mode scene.
/// </summary>
public class Table_Settings : MonoBehaviour
{
    public Image SettingBtnImage;
    public Image SettingBtnTouchPanel;
    public Sprite MenuSprite;
    public Sprite PauseSprite;
    public GameObject SettingGroup;
    public Image VolumeBtnImage;
    public Sprite VolumeOnSprite;
    public Sprite VolumeOffSprite;
    public GameObject CreditGroup;
    public GameObject HowToPlayGroup;

    public bool IsSettingShow;
    private bool isPauseButton;

    public void Init()
    {
        ResetOnLeaveScene();
    }

    public void ResetOnLeaveScene()
    {
        IsSettingShow = false;
        SettingGroup.SetActive(false);
        CreditGroup.SetActive(false);
        HowToPlayGroup.SetActive(false);
    }

    /// <summary>
    /// Toggles from the live audio state, so GameMgr.Init can apply a saved mute by calling it once.
    /// </summary>
    public void OnVolumeBtnDown()
    {
        bool enable = !Singleton<GameMgr>.Instance.Audios.isSfxEnabled();
        Singleton<GameMgr>.Instance.Audios.EnabledAll(enable);
        VolumeBtnImage.sprite = enable ? VolumeOnSprite : VolumeOffSprite;
        TechMgr.Datastore.GameDb.IsEnableSfx = enable;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    public void OnSettingBtnDown()
    {
        IsSettingShow = !IsSettingShow;
        if (isPauseButton)
        {
            PauseLiveScene(IsSettingShow);
        }
        else
        {
            SettingGroup.SetActive(IsSettingShow);
        }
    }

    private void PauseLiveScene(bool pause)
    {
        switch (Singleton<GameMgr>.Instance.curGameMode)
        {
            case GameMgr.GameMode.RivalMode:
            case GameMgr.GameMode.OGTournamentMode:
                FindObjectOfType<RivalModeScene>().Pause(pause);
                break;
            case GameMgr.GameMode.EyesightMode:
                FindObjectOfType<EyesightModeScene>().Pause(pause);
                break;
            case GameMgr.GameMode.ConcentrateMode:
                FindObjectOfType<ConcentrateModeScene>().Pause(pause);
                break;
            case GameMgr.GameMode.InvertMode:
                FindObjectOfType<InvertModeScene>().Pause(pause);
                break;
            case GameMgr.GameMode.TestMode:
                FindObjectOfType<TestModeScene>().Pause(pause);
                break;
            case GameMgr.GameMode.TemplateMode:
                FindObjectOfType<DemoMode>().Pause(pause);
                break;
        }
    }

    /// <summary>
    /// Leaves a match: the live scene's leave hook runs, then the home screen comes up.
    /// </summary>
    public void OnHomeBtnDown()
    {
        Singleton<GameMgr>.Instance.Scenes.PopupAndShowScene<HomeScene>();
    }

    public void OnCreditBtnDown()
    {
        CreditGroup.SetActive(true);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.HomeScene_Credit);
    }

    public void OnCreditCloseBtnDown()
    {
        CreditGroup.SetActive(false);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.HomeScene);
    }

    public void OnHowToPlayBtnDown()
    {
        HowToPlayGroup.SetActive(true);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.HomeScene_HowToPlay);
    }

    public void OnHowToPlayCloseBtnDown()
    {
        HowToPlayGroup.SetActive(false);
        Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.HomeScene);
    }

    public void ChangeSettingSpriteToMenuSprite()
    {
        SettingBtnImage.sprite = MenuSprite;
        isPauseButton = false;
    }

    public void ChangeSettingSpriteToPauseSprite()
    {
        SettingBtnImage.sprite = PauseSprite;
        isPauseButton = true;
    }

    public void SettingBtnShow(float time)
    {
        SettingBtnTouchPanel.enabled = true;
        LeanTween.scale(SettingBtnImage.gameObject, Vector3.one, time);
    }

    public void SettingBtnHide(float time = 0.1f)
    {
        SettingBtnTouchPanel.enabled = false;
        LeanTween.scale(SettingBtnImage.gameObject, Vector3.zero, time);
    }
}
