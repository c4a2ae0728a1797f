/*
 * Debug panel that switches a static player-invincibility flag and mirrors it in a label, and that
 * queries or opens features through Yodo1U3dUtils, writing the answers to two optional labels.
 * Because the flag is static, other code can read it without a reference to this component, and
 * every Awake resets it to false and clears both feature labels.
 */
using UnityEngine;
using UnityEngine.UI;

//玩家角色打开或关闭无敌状态
public class Yodo1Debug : MonoBehaviour {

    /// <summary>
    /// Static, so it is shared by every instance of this component and keeps its value until a
    /// setter or another Awake changes it.
    /// </summary>
    public static bool IsPlayerInvincible = false;
    public Text playerInvincibleStateTxt;
    public Text hasMoreGameTxt;
    public Text hasCommunityTxt;

    void Awake() {
        SetPlayerInvincible(false);
        if (hasMoreGameTxt != null) hasMoreGameTxt.text = string.Empty;
        if (hasCommunityTxt != null) hasCommunityTxt.text = string.Empty;
    }

    void SetPlayerInvincibleStateTxt()
    {
        if (playerInvincibleStateTxt == null) {
            return;
        }

        // Shows "无敌" in red while invincible and "正常" in white otherwise; with no label assigned,
        // only the flag changes.
        if (IsPlayerInvincible) {
            playerInvincibleStateTxt.text = "无敌";
            playerInvincibleStateTxt.color = Color.red;
        } else {
            playerInvincibleStateTxt.text = "正常";
            playerInvincibleStateTxt.color = Color.white;
        }
    }

    public void SetPlayerInvincible(bool state)
    {
        IsPlayerInvincible = state;
        SetPlayerInvincibleStateTxt();
    }

	public void TogglePlayerInvincible()
	{
		IsPlayerInvincible = !IsPlayerInvincible;
        SetPlayerInvincibleStateTxt();
	}

    public void moreGame() {
        Debug.Log("乒乓之王 4399游戏盒子 moreGame");
        Yodo1U3dUtils.ShowMoreGame();
    }

    public void hasMoreGame() {
        // The result picks one of two label texts; it is logged even when no label is assigned.
        bool hasMoreGame = Yodo1U3dUtils.SwitchMoreGame();
        Debug.Log("乒乓之王 4399游戏盒子 hasMoreGame: " + hasMoreGame);
        if (hasMoreGameTxt != null) {
            if (hasMoreGame) {
                hasMoreGameTxt.text = "有礼包";
            } else {
                hasMoreGameTxt.text = "没有礼包";
            }
        }
    }

    public void openBBS() {
        Debug.Log("乒乓之王 4399游戏盒子 openBBS");
        Yodo1U3dUtils.OpenBBS();
    }

    public void openCommunity() {
        Debug.Log("乒乓之王 4399游戏盒子 openCommunity");
        Yodo1U3dUtils.OpenCommunity();
    }

    public void hasCommunity() {
        bool hasCommunity = Yodo1U3dUtils.HasCommunity();
        Debug.Log("乒乓之王 4399游戏盒子 hasCommunity: " + hasCommunity);
        if (hasCommunityTxt != null) {
            if (hasCommunity) {
                hasCommunityTxt.text = "有活动";
            } else {
                hasCommunityTxt.text = "没有活动";
            }
        }
    }
}
