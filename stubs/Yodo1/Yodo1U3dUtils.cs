// Stand-in for the Yodo1 SDK's utilities (Yodo1U3dUtils), written from the game's calls
// (Yodo1Channel.cs, HomeScene.cs, Yodo1Debug.cs, Yodo1ChannelSetting.cs). The publish channel the
// build was packed with comes from the setting YODO1_CHANNEL (environment variable, read on every
// call; unset: empty). The more-games gift and the community exist on the 4399 channels
// ("4399", "4399dd"), the 4399 game box that these calls open; the pages only log here.
using System;
using UnityEngine;

public static class Yodo1U3dUtils
{
    public static string GetPublishChannelCode()
    {
        return Environment.GetEnvironmentVariable("YODO1_CHANNEL") ?? string.Empty;
    }

    static bool IsGameBoxChannel => GetPublishChannelCode().StartsWith("4399", StringComparison.Ordinal);

    public static void ShowMoreGame() { Debug.Log("[Yodo1 stand-in] more games page opened"); }
    public static bool SwitchMoreGame() { return IsGameBoxChannel; }
    public static void OpenBBS() { Debug.Log("[Yodo1 stand-in] BBS page opened"); }
    public static void OpenCommunity() { Debug.Log("[Yodo1 stand-in] community page opened"); }
    public static bool HasCommunity() { return IsGameBoxChannel; }
}
