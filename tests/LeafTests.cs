/*
 * Tests components that need only the engine host, each starting from a reset host: the score
 * pad's flip tween, SerializationDictionary through a JsonUtility round trip, the SDK's ad test
 * scene driven by console commands, and the extras chosen by the YODO1_CHANNEL environment
 * variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The files that need only the engine stand-in: score pad, dictionary, the SDK's test scene and the
// channel extras.
public class LeafTests
{
    public LeafTests() { EngineHost.Reset(); }

    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    [Fact]
    public void ScorePadFlipShowsTheNewNumberAfterItsTween()
    {
        var pad = Add<ScorePad>("ScorePad");
        // Flip(3, 4) keeps "3" on the first frame and shows "4" only after its tween; after 0.6 s
        // the group's scale is back to one and the top group is hidden.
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
        var holder = new DictionaryHolder();
        holder.dic.Target = new Dictionary<string, int> { { "eyesight", 7 } };
        holder.dic.Target["invert"] = 39;
        // JsonUtility serializes the dictionary through its keys and values lists, so it needs a
        // serializable holder object around it.
        var copy = JsonUtility.FromJson<DictionaryHolder>(JsonUtility.ToJson(holder)).dic;
        Assert.Equal(39, copy.Target["invert"]);

        // Appending a second "eyesight" entry and rebuilding keeps the first value, 7, rather than
        // the later 9.
        copy.keys.Add("eyesight");
        copy.values.Add(9);
        copy.OnAfterDeserialize();
        Assert.Equal(7, copy.Target["eyesight"]);
    }

    [Serializable] public class DictionaryHolder { public SerializationDictionary<string, int> dic = new SerializationDictionary<string, int>(); }

    [Fact]
    public void AdTestSceneShowsAnInterstitialThroughTheSdkAndItsBackAsksForTheDemoScene()
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is captured to read the SDK's log line, and restored in finally so a
        // failed assertion doesn't leave it redirected.
        Console.SetOut(log);
        try
        {
            Host.Execute("scene Yodo1Ads");
            // An empty answer from Host.Execute means the click found its button.
            Assert.Equal("", Host.Execute("click 播放插屏广告"));
            Host.Execute("key escape");
        }
        finally { Console.SetOut(stdout); }
        Assert.Contains("Close Interstital Ads.", log.ToString());
        Assert.Equal(new[] { "Yodo1Ads", "Yodo1Demo" }, SceneManager.Loaded);
    }

    [Fact]
    public void ChannelExtrasFollowThePublishChannel()
    {
        // Without the channel variable the channel's game-center object is hidden.
        Assert.False(Add<Yodo1ChannelSetting>("Normal").channel_4399_game_center.activeSelf);
        Environment.SetEnvironmentVariable("YODO1_CHANNEL", "4399dd");
        try
        {
            Assert.True(Yodo1Channelnterface.IS_4399 && Yodo1Channelnterface.IS_4399_DD);
            Assert.True(Add<Yodo1ChannelSetting>("Channel").channel_4399_game_center.activeSelf);
            var debug = Add<Yodo1Debug>("Yodo1Debug");
            debug.hasMoreGame();
            Assert.Equal("有礼包", debug.hasMoreGameTxt.text);
            debug.TogglePlayerInvincible();
            Assert.True(Yodo1Debug.IsPlayerInvincible);
            Assert.Equal("无敌", debug.playerInvincibleStateTxt.text);

            // The label is inactive under the root, so the localization must reach inactive
            // children; its text changes after one frame.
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
