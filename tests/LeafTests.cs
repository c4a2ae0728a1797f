using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The files that need only the engine stand-in: score pad, dictionary, splash, ad test screen and
// the channel extras.
public class LeafTests
{
    public LeafTests() { EngineHost.Reset(); }

    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    [Fact]
    public void ScorePadFlipShowsTheNewNumberAfterItsTween()
    {
        var pad = Add<ScorePad>("ScorePad");
        pad.Reset(3);
        pad.Flip(3, 4);
        EngineHost.Frame();
        Assert.Equal("3", pad.PlayerScoreTotalText.text);
        EngineHost.Run(0.6f);
        Assert.Equal("4", pad.PlayerScoreTotalText.text);
        Assert.Equal(Vector3.one, pad.PlayerScorePadLongGroup.transform.localScale);
        Assert.False(pad.PlayerScorePadTopGroup.activeSelf);
    }

    [Fact]
    public void SerializationDictionarySurvivesARoundTripAndKeepsTheFirstOfTwoEqualKeys()
    {
        var dic = new SerializationDictionary<string, int> { Target = new Dictionary<string, int> { { "a", 1 } } };
        dic.Target["b"] = 2;
        dic.OnBeforeSerialize();
        var copy = JsonUtility.FromJson<SerializationDictionary<string, int>>(JsonUtility.ToJson(dic));
        copy.OnAfterDeserialize();
        Assert.Equal(2, copy.Target["b"]);

        copy.keys.Add("a");
        copy.values.Add(9);
        copy.OnAfterDeserialize();
        Assert.Equal(1, copy.Target["a"]);
    }

    [Fact]
    public void SplashLoadsTheNextSceneOnlyWhenActivated()
    {
        var splash = Add<OGSplashAnimationEvents>("Splash");
        EngineHost.Run(1.1f);
        Assert.Equal(1, splash.animator.GetInteger("animation"));
        splash.LoadScene(1);
        EngineHost.Run(0.2f);
        Assert.Empty(SceneManager.Loaded);
        splash.ActivateScene();
        EngineHost.Run(0.2f);
        Assert.Single(SceneManager.Loaded);
        Assert.Equal(1, splash.animator.speed);
    }

    [Fact]
    public void AdTestScreenShowsAnInterstitialThroughTheSdk()
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            Add<Yodo1Ads>("Yodo1Ads");
            EngineHost.Frame();
            Assert.True(EngineHost.Click("播放插屏广告"));
            EngineHost.Run(0.1f);
        }
        finally { Console.SetOut(stdout); }
        Assert.Contains("Close Interstital Ads.", log.ToString());
    }

    [Fact]
    public void ChannelExtrasFollowThePublishChannel()
    {
        Environment.SetEnvironmentVariable("YODO1_CHANNEL", "4399dd");
        try
        {
            Assert.True(Yodo1Channelnterface.IS_4399 && Yodo1Channelnterface.IS_4399_DD);
            var debug = Add<Yodo1Debug>("Yodo1Debug");
            debug.hasMoreGame();
            Assert.Equal("有礼包", debug.hasMoreGameTxt.text);
            debug.TogglePlayerInvincible();
            Assert.True(Yodo1Debug.IsPlayerInvincible);
            Assert.Equal("无敌", debug.playerInvincibleStateTxt.text);

            var root = new GameObject("Root");
            var label = Add<Text>("Label");
            label.text = "No Thanks";
            label.transform.SetParent(root.transform);
            label.gameObject.SetActive(false);
            Add<Yodo1Localization>("Localization").localizeGameObject = root;
            EngineHost.Frame();
            Assert.Equal("不了谢谢", label.text);
        }
        finally { Environment.SetEnvironmentVariable("YODO1_CHANNEL", null); }
    }
}
