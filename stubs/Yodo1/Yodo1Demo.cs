// Stand-in for the Yodo1 SDK demo helper Yodo1Demo, written from the game's call (Yodo1Ads.cs):
// isiPhoneX() tells whether the device is an iPhone with the tall iPhone X screen (iOS player and
// a screen ratio above 2:1), for which the demo buttons move down below the notch.
using System;
using UnityEngine;

public static class Yodo1Demo
{
    public static bool isiPhoneX()
    {
        int small = Math.Min(Screen.width, Screen.height), large = Math.Max(Screen.width, Screen.height);
        return Application.platform == RuntimePlatform.IPhonePlayer && small > 0 && (float)large / small > 2.1f;
    }
}
