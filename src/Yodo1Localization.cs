/*
 * Replaces the text of UI and TextMesh components under one object with Chinese translations,
 * looked up by their exact current string. Start fills the table from hard-coded
 * English-to-Chinese pairs, then walks the Text, TextMesh and InputField components of
 * localizeGameObject and its children, inactive ones included, in that order. A string with no
 * entry is left unchanged and is added to the table paired with itself, so the table also collects
 * every untranslated string it meets. The table must be filled before any lookup, because a string
 * already stored that way would make the later Add throw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Yodo1Localization : MonoBehaviour {

    /// <summary>
    /// Keyed by the exact source string, including case, embedded newlines, rich-text tags and
    /// trailing spaces; the value is the text that replaces it.
    /// </summary>
    private Dictionary<string, string> localizeDic = new Dictionary<string, string>();
    private Dictionary<string, string> dic = new Dictionary<string, string>();

    public GameObject localizeGameObject;

    // Use this for initialization
    void Start () {

        // With no root assigned, nothing is built or translated, so a later LocalizeString call
        // can only return strings unchanged and record them.
        if (localizeGameObject != null) {
            BuildLocalizeDictionary();
            LocalizeGameObject(localizeGameObject);
        }
    }

    void Update () {
		
	}

    public void LocalizeGameObject(GameObject obj)
    {
        // Passing true includes inactive children, so hidden panels are translated now as well and
        // already show the translation when they are enabled.
        Text[] texts = obj.GetComponentsInChildren<Text>(true);
        foreach(Text t in texts)
        {
            // LocalizeString looks up by the text, so two components showing the same string get
            // the same translation.
            string k = string.Format("{0}", t.GetInstanceID());
            t.text = LocalizeString(k, t.text);
        }

        TextMesh[] textMeshs = obj.GetComponentsInChildren<TextMesh>(true);
        foreach (TextMesh t in textMeshs)
        {
            string k = string.Format("{0}", t.GetInstanceID());
            t.text = LocalizeString(k, t.text);
        }

        InputField[] inputs = obj.GetComponentsInChildren<InputField>(true);
        foreach(InputField inputField in inputs)
        {
            string k = string.Format("{0}", inputField.GetInstanceID());
            inputField.text = LocalizeString(k, inputField.text);
        }
    }

    void SaveData()
    {
    }

    /// <summary>
    /// Returns the translation of value, or value itself when the table has no entry; key plays no
    /// part. For example, "READY!" returns "准备！", while "Ready!" comes back unchanged and is stored
    /// as Ready!→Ready!.
    /// </summary>
    public string LocalizeString(string key, string value)
    {
        // Every call logs, so a pass over a large tree writes one console line per component.
        Debug.LogFormat("Yodo1Localization:{0}", value);

        // ContainsKey and Add throw on a null key, so every text passed in must be non-null.
        if (!localizeDic.ContainsKey(value))
        {
            localizeDic.Add(value, value);
        }

        string newValue = string.Empty;
        if (localizeDic.TryGetValue(value, out newValue))
        {
            return newValue;
        }

        return value;
    }

    /// <summary>
    /// Uses Add, which throws on a repeated key, so each source string may appear only once here,
    /// and the method can run only once per instance.
    /// </summary>
    void BuildLocalizeDictionary()
    {
        //共通
        localizeDic.Add("Replay", "重来");
        //開始
        localizeDic.Add("Tapped too early!", "过早点击！");
        localizeDic.Add("READY!", "准备！");
        localizeDic.Add("FIGHT!", "对战！");
        localizeDic.Add("tap now", "现在点击");
        localizeDic.Add("Tap to restart", "点击重来");
        localizeDic.Add("HIT L"         , "左击");
        localizeDic.Add("HIT R"         , "右击");
        localizeDic.Add("Wow, Laser focus!"      , "哇，激光般的反应！");
        localizeDic.Add("REVERSE\nTEST", "翻转\n测试");
        localizeDic.Add("PAUSE", "暂停");
        localizeDic.Add("HIT", "击球");
        
        // The translation moves the line break to the end, so the translated label ends with an
        // empty second line.
        localizeDic.Add("CONCENTRATION\nTEST", "专注测试\n");
        localizeDic.Add("EYESIGHT\nTEST", "眼力测试\n");

        //GameEnd
        localizeDic.Add("One More Chance?", "多一次机会？");
        localizeDic.Add("No Thanks", "不了谢谢");
        localizeDic.Add("Little Brother"  , "小老弟");
        localizeDic.Add("I'm sure you can beat me"      , "你肯定可以赢我");

        //暂停中
        localizeDic.Add("PAUSED"      , "暂停中");

        //开始FIRST CHALLENGER
        localizeDic.Add("FIRST CHALLENGER"      , "第一个挑战者");

        //挑战关卡 Challenge
        localizeDic.Add("Orangenose\nTournament"  , "圆鼻子挑战\n");
        localizeDic.Add("Impossible\nTest"      , "不可能的挑战\n");

        localizeDic.Add("Ping Pong King"      , "乒乓之王");
        localizeDic.Add("The Unusual Ping Pong Game"      , "不一样的乒乓游戏");
        localizeDic.Add("Hi Buddy, thank you for playing\n\"I'm Ping Pong King\".\n\nOur idea is to simplify Ping Pong\nSports into a minimalist,\ntwo buttons, reaction game.\nHave fun!\n"      , "嗨伙计，感谢你玩乒乓之王，\n\n我们的点子来源于极简风格化的\n乒乓运动，两个按键的反应游戏。\n祝你玩得愉快!");
        localizeDic.Add("PPK IMPOSSIBLE TEST"      , "乒乓之王的不可能挑战");
        // The color tags are part of the key, so the source text must carry them exactly; the
        // translation has none, so the translated text shows no highlight.
        localizeDic.Add("This is the new Ping Pong King\n(<color=#FFCB39FF>PPK</color>) Impossible Test.\n\nThe True PPK must pass all tests\nwith <color=#FFCB39FF>GRADE 'S'</color> to be honored as\n'Master PPK'.\nOnly 1% of our players has\nachieved that feat so far.\nGood Luck."      , "这里是全新的乒乓之王\n不可能挑战。\n\n想要加冕为大师级乒乓之王，\n真正的乒乓之王必须通过这个测试。\n只有1%的玩家可以达成这个成就。\n祝你好运！");
        localizeDic.Add("OK"      , "好的");
        localizeDic.Add("Update"    , "升级");
        localizeDic.Add("New rivals added. There are now up to <color=#FFCB39FF>50</color> rivals.\n\nShow them who’s boss."      , "增加了新的对手，现在有多达50\n个对手。告诉他们这里谁说了算。");
        localizeDic.Add("REMOVE ADS?"      , "移除广告？");
        localizeDic.Add("YES"      , "是的");

        //暂停
        localizeDic.Add("PAUSE!"      , "暂停！");

        //制作人员
        localizeDic.Add("CREDITS"      , "制作人员");
        // The whole multi-line credits block, with its size and color tags, is a single key and is
        // replaced as one unit.
        localizeDic.Add("<color=#999999FF><size=51>PRODUCER</size></color>\nSam Porter\n\n<color=#999999FF><size=50>PROJECT MANAGER</size></color>\nDana Reed\n\n<color=#999999FF><size=50>PROGRAMMER</size></color>\nMax Hollis\n\n<color=#999999FF><size=50>ARTIST</size></color>\nNina Brook\n\n<color=#999999FF><size=50>MARKETING</size></color>\nIvy Lane\n\n\n\n", "<color=#999999FF><size=51>产品经理</size></color>\n山姆\n\n<color=#999999FF><size=50>项目经理</size></color>\n黛娜\n\n<color=#999999FF><size=50>程序员</size></color>\n马克斯\n\n<color=#999999FF><size=50>艺术家</size></color>\n妮娜\n\n<color=#999999FF><size=50>市场专家</size></color>\n艾薇\n\n\n\n");
        localizeDic.Add( "<color=#999999FF><size=50>SPECIAL THANKS</size></color>"  , "<color=#999999FF><size=50>特别感谢</size></color>");
        localizeDic.Add("Tom Ash\nBen Cole\nKim Ford\nLou Grant\nPat Hale"  , "汤姆\n本\n金姆\n卢\n帕特");
        localizeDic.Add("Ola Fenn\nMia Stone\nZoe Park\nEli Marsh"      , "奥拉\n米娅\n佐伊\n伊莱");

        //Setting
        localizeDic.Add("HOW TO PLAY"      , "玩法介绍");
        localizeDic.Add("IMPOSSIBLE TEST"      , "不可能挑战");
        localizeDic.Add("EYESIGHT TEST"      , "眼力挑战");
        localizeDic.Add("RECOMMEND"      , "推荐");
        localizeDic.Add("PPK EYESIGHT TEST"      , "乒乓之王眼力挑战");
        localizeDic.Add("When was the last time you took\nan eyesight test?\nTry out our Ping Pong King (PPK) Eyesight Test.\n\n<color=#FFCB39FF>Be Warned</color> : It can get very tiny."      , "你上次测试眼力是什么时候了？\n尝试下我们的乒乓之王眼力挑战吧。\n注意：此项测试可能会变得非常微小。");
        localizeDic.Add("CONCENTRATION TEST"      , "专注测试");
        localizeDic.Add("PPK CONCENTRATION TEST"      , "乒乓之王专注测试");
        localizeDic.Add("How long is your attention span?\nTake our PPK Concentration Test\nto see how many seconds can\nyour concentration last.\n\n<color=#FFCB39FF>Be Warned</color> : I bet it can't last\nmore than 10 seconds."      , "你的注意力能持续多久？\n来我们的乒乓之王专注测试挑战自己，\n看看你的注意力能持续多久。注意：\n我打赌你无法坚持超过10秒");
        localizeDic.Add("REVERSE TEST"      , "翻转挑战");
        localizeDic.Add("PPK REVERSE TEST"      , "乒乓之王翻转挑战");
        localizeDic.Add("Do you know your left brain con-\ntrols your right hand and vice\nversa?\nTake our PPK Reverse Test\nto see how good you are with\nyour left-right brain.\n\n<color=#FFCB39FF>Be Warned</color> : It's very frustrating\nat the start."      , "你知道你的左脑控制你的右手并且反之亦然吗？\n来我们的乒乓之王翻转测试，\n并看看你的左右大脑的能耐吧。\n\n注意：此挑战最开始时会非常折磨人");
        localizeDic.Add("sec", "秒");
        localizeDic.Add("(sec)"      , "(秒)");
        localizeDic.Add("(pts)"      , "(得分)");
        localizeDic.Add("pts"      , "得分");
        localizeDic.Add("(size)"      , "(尺寸)");
        // Matching is case-sensitive, so each spelling of the word needs its own entry.
        localizeDic.Add("size", "尺寸");
        localizeDic.Add("Size", "尺寸");
        localizeDic.Add("SIZE"      , "尺寸");
        localizeDic.Add("NO"      , "取消");
        
        //tuto
        localizeDic.Add("TUTORIAL"      , "新手教程");
        // The trailing space is part of the key; "SKIP" without it is not translated.
        localizeDic.Add("SKIP "     , "跳过 ");
        localizeDic.Add("Well done!"      , "好样的！");
        localizeDic.Add("Hit 3 balls to complete this\ntutorial."      , "击球三次来完成这次\n教程");
        localizeDic.Add("Try again!"      , "再来一次！");
        localizeDic.Add("BEGIN"      , "开始");
        localizeDic.Add("CHALLENGE"     , "挑战");
        localizeDic.Add("Hi Rookie"      , "嗨，卢奇");
        localizeDic.Add("Wanna be our \n\"Ping Pong King\"?"      , "想要成为\n乒乓之王吗？");
        localizeDic.Add("Try to beat 10 of us!"      , "尝试击败我们10人吧！");
        localizeDic.Add("Try to beat 50 of us!"      , "尝试击败我们50人吧！");
        localizeDic.Add("Are you game for it?"      , "你准备好了吗？");
        localizeDic.Add("This tutorial will help you understand\nthe controls of the game. \n\nConfirm skip tutorial?"          , "这个教程会帮助你了解\n这款游戏的操作。\n\n确定要跳过教程吗？");
        localizeDic.Add("For more information on the\ncontrols of this game,\n"      , "更多游戏操作信息，\n");
        localizeDic.Add("go to\n", "跳转\n");
        localizeDic.Add("home\n"      , "主界面\n");
        localizeDic.Add("For subsequent levels,\nWin 5 balls to win the game."      , "在接下来的关卡里面\n赢5个球才能赢得比赛。");

        SaveData();
    }
}
