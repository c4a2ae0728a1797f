/*
 * Stores an app key and region code for Android and for iOS in a ScriptableObject asset; Valid
 * tells whether a platform's key was entered.
 */
using UnityEngine;
using System;

namespace Yodo1Unity
{
    [Serializable]
    public class RuntimePlatformSettings
    {
        public string AppKey;
        public string RegionCode;

        public RuntimePlatformSettings ()
        {
            AppKey = string.Empty;
        }

        public bool Valid
        {
            get
            {
                // Only AppKey is checked; RegionCode does not affect validity.
                return AppKey != string.Empty;
            }
        }

    }

    [Serializable]
    public class RuntimeSettings : ScriptableObject
    {
        [HideInInspector]
        public RuntimePlatformSettings androidSettings;
        [HideInInspector]
        public RuntimePlatformSettings iOSSettings;

        /// <summary>
        /// Both entries are created here, so a new asset starts with empty settings rather than
        /// null ones.
        /// </summary>
        public RuntimeSettings()
        {
            androidSettings = new RuntimePlatformSettings();
            iOSSettings = new RuntimePlatformSettings();
        }
    }
}
