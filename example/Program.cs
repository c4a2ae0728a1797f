// The host's part (not the game's code): builds the scene the game's scripts expect, runs frames on
// the engine stand-in's simulated clock, and takes typed commands from standard input, one a line:
//   call Type.Method [arg]   the event the editor wiring would deliver, to the active Type (or subclass)
//   click NAME               press the UI Button named NAME (or the IMGUI button labelled NAME)
//   key escape               the back key: down for one frame, released on the next
//   pause / resume           the app loses / gets back focus
//   wait SECONDS             run frames of simulated time
//   screen                   the current screen state and every visible Text, by object name
//   scene Yodo1Ads           open the SDK's test scene in place of the open one
//   quit
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    private static readonly string[] HiddenPanels =
    {
        "GameAlertGroup", "EndlessModeIntroGroup", "NewRivalsGroup", "ModeIntroGroup", "MainObj", "ReviveGroup",
        "RuleAlertGroup", "SkipAlert1Group", "SkipAlert2Group", "TutorialGroup", "ShareGIFGroup", "BridgeGroup", "HomeBtnGroup",
    };

    // The time between two of the splash clip's events.
    private const float SplashEventGap = 0.3f;

    // The scenes of the build, in build-index order, and the SDK's test scene.
    static Host()
    {
        SceneManager.Scenes.Add("Splash", () => BuildSplash());
        SceneManager.Scenes.Add("Game", BuildScene);
        SceneManager.Scenes.Add("Yodo1Ads", BuildYodo1Ads);
    }

    public static void Main()
    {
        Console.WriteLine(Start() ? "started" : "the home screen did not come up");
        Console.Write(Execute("screen"));
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.Write(Execute(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // A phone sends the app to the background before closing it: the game saves on that pause.
        EngineHost.SetPause(true);
    }

    /// <summary>
    /// The start: the splash scene (build index 0), whose clip loads the game scene; then frames
    /// until the home screen is up.
    /// </summary>
    public static bool Start()
    {
        OGSplashAnimationEvents splash = BuildSplash();
        PlaySplash(splash);
        return Boot();
    }

    /// <summary>
    /// The splash scene: its "OGSplash" object holds the one with the clip's events, its sound and its
    /// animator.
    /// </summary>
    private static OGSplashAnimationEvents BuildSplash()
    {
        GameObject root = new GameObject("OGSplash");
        GameObject go = new GameObject("SplashAnimation");
        go.SetActive(false);
        go.transform.SetParent(root.transform, false);
        OGSplashAnimationEvents splash = go.AddComponent<OGSplashAnimationEvents>();
        Object.DestroyImmediate(splash.OGSplash);
        splash.OGSplash = root;
        go.SetActive(true);
        return splash;
    }

    /// <summary>
    /// The Animator's part: once "animation" is 1 the splash clip plays, on the simulated clock at the
    /// animator's speed, and delivers its events in order until the splash is gone.
    /// </summary>
    private static void PlaySplash(OGSplashAnimationEvents splash)
    {
        (string name, Action call)[] clip =
        {
            ("PlayClickSFX", splash.PlayClickSFX), ("StopClickSFX", splash.StopClickSFX),
            ("PlayExplosionSFX", splash.PlayExplosionSFX), ("StopExplosionSFX", splash.StopExplosionSFX),
            ("LoadScene", () => splash.LoadScene(1)), ("ActivateScene", splash.ActivateScene), ("SetDisable", splash.SetDisable),
        };
        float played = 0;
        int next = 0;
        for (int frame = 0; next < clip.Length && frame < 60 * 30; frame++)
        {
            EngineHost.Frame();
            if (splash.animator.GetInteger("animation") == 1)
            {
                played += Time.deltaTime * splash.animator.speed;
            }
            if (played >= SplashEventGap * (next + 1))
            {
                clip[next].call();
                AudioSource audio = splash.audioSource;
                Console.WriteLine("[Animator] " + clip[next++].name + (audio.isPlaying ? " (sound: " + audio.clip.name + ")" : ""));
            }
        }
    }

    /// <summary>
    /// The objects a scene file would hold, with the links it sets; the engine stand-in fills the
    /// rest of the inspector fields. TechMgr comes last: its start ends in GameMgr.Init.
    /// </summary>
    public static void BuildScene()
    {
        GameMgr gameMgr = Add<GameMgr>("GameMgr");

        HomeScene home = Scene<HomeScene>();
        RivalModeScene rival = Scene<RivalModeScene>();
        Scene<EyesightModeScene>();
        Scene<ConcentrateModeScene>();
        Scene<InvertModeScene>();
        TestModeScene test = Scene<TestModeScene>();
        DemoMode demo = Scene<DemoMode>();
        home.TournamentInfoPrefab.AddComponent<TournamentInfo>();
        // The home ball's body is on the ball's image; the test ladder's group is its TestBridge;
        // the demo result page's panel is an image.
        Object.DestroyImmediate(home.Home_BallRig2d.gameObject);
        home.Home_BallRig2d = home.Home_BallImage.gameObject.AddComponent<Rigidbody2D>();
        Object.DestroyImmediate(test.BridgeGroup);
        test.BridgeGroup = test.TestBridge.gameObject;
        demo.ResultPage.MainObj.AddComponent<Image>();
        // The tournament ladder has six portraits; the rate-us tutorial's phone parts are images.
        TournamentBridge tournament = rival.TournamentBridge;
        foreach (Image extra in tournament.TournamentBridgeImage.Skip(6).Concat(tournament.DefeatedImages.Skip(6)))
        {
            Object.DestroyImmediate(extra.gameObject);
        }
        tournament.TournamentBridgeImage = tournament.TournamentBridgeImage.Take(6).ToArray();
        tournament.DefeatedImages = tournament.DefeatedImages.Take(6).ToArray();
        OGRateUsTutorialController rateUs = rival.RateUsTutorial;
        rateUs.Phone.AddComponent<Image>();
        rateUs.PhoneShadow.AddComponent<Image>();
        rateUs.IOSReviewImage2.AddComponent<Image>();
        rateUs.ActionPanelText.AddComponent<Text>();
        new GameObject("GoAppStoreText").AddComponent<Text>().transform.SetParent(rateUs.ActionGoAppStoreBtn.transform, false);
        // The share offer's text sits in its group; the rate-us tutorial's parts in its canvas, hidden until shown.
        rival.ShareGIF.BeggingText.transform.SetParent(rival.ShareGIF.ShareGIFGroup.transform, false);
        Into(rateUs.Canvas, rateUs.transform);
        rateUs.Canvas.SetActive(false);

        GameObject listGroup = new GameObject("EndlessModeListGroup");
        listGroup.SetActive(false);
        EndlessController endless = listGroup.AddComponent<EndlessController>();
        // The list's parts sit in its panel, which its back button hides; the intro texts in its intro group.
        foreach (Transform child in listGroup.transform)
        {
            if (child != endless.MainObj.transform)
            {
                child.SetParent(child.GetComponent<Text>() != null && child.name.Contains("ModeIntro") ? endless.ModeIntroGroup.transform : endless.MainObj.transform, false);
            }
        }
        Entry<EyesightModeListComponent>(endless);
        Entry<InvertModeListComponent>(endless);
        Entry<TestModeListComponent>(endless);
        Entry<DemoModeListComponent>(endless);
        Object.DestroyImmediate(gameMgr.EndlessModeListGroup);
        gameMgr.EndlessModeListGroup = listGroup;

        // The result and pause pages' parts sit in the panel that shows and hides them.
        foreach (BaseScene scene in Object.FindObjectsOfType<BaseScene>())
        {
            foreach (ResultPageBase page in scene.GetComponentsInChildren<ResultPageBase>(true))
            {
                Into(page.MainObj, page.transform);
            }
            foreach (PausePageBase page in scene.GetComponentsInChildren<PausePageBase>(true))
            {
                Into(page.MainObj, page.transform);
            }
        }
        // The home screen's locked mode buttons take no touch until OnViewEnable unlocks them.
        home.EndlessModeBtnImage.raycastTarget = false;
        home.RentelorTournamentBtnImage.raycastTarget = false;

        // A ladder's first portrait sits in its scroll content with its defeated mark as child 0.
        foreach (TestBridge bridge in Object.FindObjectsOfType<BaseScene>().SelectMany(s => s.GetComponentsInChildren<TestBridge>(true)))
        {
            bridge.TestBridgeImage[0].transform.SetParent(bridge.TestScrollContent, false);
            new GameObject("Defeated Image").AddComponent<Image>().transform.SetParent(bridge.TestBridgeImage[0].transform, false);
        }

        // Popups and panels start hidden, as the scene file keeps them until the code shows them.
        foreach (GameObject panel in EngineHost.LiveObjects().Where(g => HiddenPanels.Contains(g.name)))
        {
            panel.SetActive(false);
        }

        // The cross-sell popup as the project's Resources folder holds it, with its buttons wired.
        GameObject crossSell = EngineHost.NewPrefab("OGCrossSellAdPrefab");
        OGCrossSellPrefabScript popup = crossSell.AddComponent<OGCrossSellPrefabScript>();
        popup.adImage.AddComponent<Image>();
        Into(popup.view, crossSell.transform, popup.canvas.gameObject);
        popup.openBtn.onClick.AddListener(popup.OpenButtonClicked);
        popup.closeBtn.onClick.AddListener(popup.CloseButtonClicked);
        EngineHost.AddResource("OGCrossSellAdPrefab", crossSell);
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();

        // The canvas holds the game's screens; the channel's 4399 parts are on the home screen, and the
        // localization goes over the canvas.
        GameObject canvas = new GameObject("Canvas");
        gameMgr.transform.SetParent(canvas.transform, false);
        foreach (BaseScene scene in Object.FindObjectsOfType<BaseScene>())
        {
            scene.transform.SetParent(canvas.transform, false);
        }
        listGroup.transform.SetParent(canvas.transform, false);
        GameObject channel = new GameObject("Yodo1ChannelSetting");
        channel.transform.SetParent(home.m_view.transform, false);
        channel.AddComponent<Yodo1ChannelSetting>();
        Add<Yodo1Localization>("Yodo1Localization").localizeGameObject = canvas;

        Add<TechMgr>("TechMgr");
    }

    /// <summary>
    /// Runs frames until the home screen is up; the plugins may wait on the server, so each frame
    /// also lets a little real time pass.
    /// </summary>
    public static bool Boot()
    {
        DateTime until = DateTime.UtcNow.AddSeconds(20);
        while (!HomeShown() && DateTime.UtcNow < until)
        {
            EngineHost.Frame();
            System.Threading.Thread.Sleep(1);
        }
        return HomeShown();
    }

    // The home screen is up once it is the only screen shown.
    private static bool HomeShown()
    {
        BaseScene[] shown = Object.FindObjectsOfType<BaseScene>().Where(s => s.m_view.activeSelf).ToArray();
        return shown.Length == 1 && shown[0] is HomeScene;
    }

    /// <summary>The SDK's test scene: its ad buttons and its channel test panel with three labels.</summary>
    private static void BuildYodo1Ads()
    {
        Add<Yodo1Ads>("Yodo1Ads");
        Add<Yodo1Debug>("Yodo1Debug");
    }

    public static string Execute(string line)
    {
        string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts.Length == 0 ? "" : parts[0])
        {
            case "":
                return "";
            case "call":
                return Call(arg);
            case "click":
                return EngineHost.Click(arg) ? "" : "nothing took the click on " + arg + "\n";
            case "key":
                if (arg != "escape")
                {
                    return "unknown key: " + arg + "\n";
                }
                EngineHost.PressKey(KeyCode.Escape);
                EngineHost.Frame();
                EngineHost.Frame();
                return "";
            case "pause":
            case "resume":
                EngineHost.SetPause(parts[0] == "pause");
                EngineHost.Frame();
                return "";
            case "wait":
                EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return "";
            case "screen":
                return Screen();
            case "scene":
                SceneManager.LoadScene(arg);
                EngineHost.Frame();
                return "";
            default:
                return "unknown command: " + parts[0] + "\n";
        }
    }

    private static string Call(string arg)
    {
        string[] parts = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        int dot = parts[0].LastIndexOf('.');
        Type type = typeof(GameMgr).Assembly.GetType(parts[0].Substring(0, dot));
        string name = parts[0].Substring(dot + 1);
        MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parts.Length - 1);
        if (method == null)
        {
            return "no method " + parts[0] + (parts.Length > 1 ? "(arg)" : "()") + "\n";
        }
        Object target = method.IsStatic ? null : Object.FindObjectOfType(type);
        if (!method.IsStatic && target == null)
        {
            return "no active " + type.Name + "\n";
        }
        object[] args = parts.Length == 1 ? null : new[] { Value(parts[1], method.GetParameters()[0].ParameterType) };
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        EngineHost.Frame();
        return "";
    }

    private static object Value(string text, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        GameMgr gameMgr = Singleton<GameMgr>.Instance;
        if (gameMgr != null)
        {
            sb.Append("state: ").Append(gameMgr.curSceneState).Append(", mode: ").Append(gameMgr.curGameMode).Append('\n');
        }
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.color.a > 0))
        {
            sb.Append(text.name).Append(": ").Append(text.text).Append('\n');
        }
        return sb.ToString();
    }

    // An object built off-screen, linked, then switched on, as a scene file is loaded.
    private static T Add<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        go.SetActive(true);
        return component;
    }

    // A screen: its UI goes under its view, shown as the scene file holds it until Scenes.Init puts it
    // at rest; the screen component stays findable.
    private static T Scene<T>() where T : BaseScene
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T scene = go.AddComponent<T>();
        Into(scene.m_view, scene.transform);
        go.SetActive(true);
        return scene;
    }

    // The parts of `from` (but the panel and those kept) go into the panel.
    private static void Into(GameObject panel, Transform from, params GameObject[] keep)
    {
        foreach (Transform part in from)
        {
            if (part != panel.transform && !keep.Contains(part.gameObject))
            {
                part.SetParent(panel.transform, false);
            }
        }
    }

    // An endless-mode entry, inside the list panel that the list's back button hides.
    private static void Entry<T>(EndlessController endless) where T : ModeListComponentBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(endless.MainObj.transform, false);
        go.AddComponent<T>();
    }
}
