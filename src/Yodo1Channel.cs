/*
 * Reports which distribution channel the build was published for. Yodo1Channel lists the known
 * channel codes, and each Yodo1Channelnterface property fetches the current code from
 * Yodo1U3dUtils on every read and compares it, case-sensitively, with one or two of them.
 */
using UnityEngine;

// 游戏渠道
public struct Yodo1Channel
{
    public static string CHANNEL_233 = "233XYX";
    public static string CHANNEL_4399 = "4399";
	public static string CHANNEL_4399_DD = "4399dd";
	public static string CHANNEL_OPPO = "OPPO";
    public static string CHANNEL_OPPO_CAOXIUXIAN = "OPPO01";
    public static string CHANNEL_NORMAL = "normal";
}

public class Yodo1Channelnterface {

    public static string currentChannel
    {
        get
        {
            // 根据渠道判断当前的渠道接口,读取打包时设置的 channel code
            return Yodo1U3dUtils.GetPublishChannelCode();
        }
    }

    public static bool IS_OPPO_CAOXIUXIAN
    {
        get
        {
            return currentChannel == Yodo1Channel.CHANNEL_OPPO_CAOXIUXIAN;
        }
    }

    public static bool IS_4399
    {
        get
        {
            // True for both the plain and the dd code; IS_4399_DD below matches only the dd code.
            return currentChannel == Yodo1Channel.CHANNEL_4399 || currentChannel == Yodo1Channel.CHANNEL_4399_DD;
        }
    }

	public static bool IS_4399_DD
	{
		get
		{
			return currentChannel == Yodo1Channel.CHANNEL_4399_DD;
		}
	}

    public static bool IS_233
    {
        get
        {
            return currentChannel == Yodo1Channel.CHANNEL_233;
        }
    }
}
