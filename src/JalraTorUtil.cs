using System;
using System.Globalization;
using UnityEngine;

public static class JalraTorUtil
{
    /// <summary>
    /// "RRGGBB" (alpha 1) or "RRGGBBAA", in either case.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        Func<int, float> channel = i => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
        return new Color(channel(0), channel(1), channel(2), hex.Length >= 8 ? channel(3) : 1f);
    }
}
