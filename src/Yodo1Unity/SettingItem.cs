/*
 * Serializable record of one setting: name, index, URL, and enabled and selected flags.
 */
using System;
using UnityEngine;

namespace Yodo1Unity
{
    [Serializable]
    public class SettingItem
    {
        public string Name;
        public long Index;
        public string Url;
        public bool Enable;
        public bool Selected;
    }
}
