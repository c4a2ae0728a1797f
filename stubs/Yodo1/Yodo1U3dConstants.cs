// Stand-in for the Yodo1 ad SDK's constants (Yodo1U3dConstants), written from the game's calls
// (Yodo1Ads.cs): the ad events its delegates receive and the banner alignment flags.
using System;

public static class Yodo1U3dConstants
{
    public enum AdEvent
    {
        AdEventClick,
        AdEventClose,
        AdEventFinish,
        AdEventShowSuccess
    }

    /// <summary>Flags: a horizontal and a vertical place are OR'd together.</summary>
    [Flags]
    public enum BannerAdAlign
    {
        BannerAdAlignCenterHorizontal = 1 << 0,
        BannerAdAlignBottom = 1 << 1
    }
}
