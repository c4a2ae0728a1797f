/*
 * On Awake, shows four optional UI objects when IS_4399 is true and hides them otherwise;
 * channel4399GameCenter logs a line and forwards to Yodo1U3dUtils.OpenBBS.
 */
using UnityEngine;

//渠道UI设置
public class Yodo1ChannelSetting : MonoBehaviour {

    public GameObject channel_4399_button_text;
    public GameObject channel_4399_game_center;
    public GameObject channel_4399_text;
    public GameObject channel_4399_icon;

    void Awake() {
        SetUIActive(Yodo1Channelnterface.IS_4399);
    }

    /// <summary>
    /// Each reference is checked on its own, so any of the four may be left unassigned in the
    /// Inspector without an error.
    /// </summary>
    private void SetUIActive(bool active)
    {
        if (channel_4399_button_text != null)
        {
            channel_4399_button_text.SetActive(active);
        }
        if (channel_4399_game_center != null)
        {
            channel_4399_game_center.SetActive(active);
        }
        if (channel_4399_text != null)
        {
            channel_4399_text.SetActive(active);
        }
        if (channel_4399_icon != null)
        {
            channel_4399_icon.SetActive(active);
        }
    }

    public void channel4399GameCenter()
    {
        Debug.Log("乒乓之王 4399游戏盒子 openBBS");
        Yodo1U3dUtils.OpenBBS();
    }
}
