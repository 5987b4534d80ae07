// The example's menu scenes and prefabs: what the engine's scene and prefab files hold for the boot scene and the main menu.
using System.Collections.Generic;
using UnityEngine;

public static class MenuScenes
{
    public const string StudioLogoTag = "StudioLogo";
    public const string StudioURL = "http://www.example.com/studio";
    const int PickingLayer = 10;
    // Screens fill the screen above the tab bar (y 40..320); the tab bar is the bottom strip.
    const float ScreenX = 240f, ScreenY = 180f, ScreenW = 480f, ScreenH = 280f;

    public static void Register()
    {
        EngineHost.RegisterScene("Boot", BuildBoot);
        EngineHost.RegisterScene("MainMenu", BuildMainMenu);
        EngineHost.RegisterScene(MainMenuController.SplashscreenMenuName, BuildSplashscreen);
        EngineHost.RegisterScene(MainMenuController.MenuTabBarName, BuildMenuTabBar);
        EngineHost.RegisterScene(MainMenuController.EnvironmentSceneName, BuildEnvironment);
        EngineHost.RegisterScene(MainMenuController.TitlescreenMenuName, BuildTitlescreen);
        EngineHost.RegisterScene(MainMenuController.LevelSelectionScreenName, BuildLevelSelectionScreen);
        EngineHost.RegisterScene(MainMenuController.OptionsMenuName, BuildOptionsMenu);
        EngineHost.RegisterScene(MainMenuController.LeaderboardMenuName, BuildLeaderboardMenu);
        EngineHost.RegisterScene(MainMenuController.HelpMenuName, BuildHelpMenu);
        RegisterPrefabs();
    }

    #region Prefabs
    /// <summary>
    /// Each prefab is registered as a resource under a path, and the controller and manager paths
    /// come from constants on the classes that use them, so those classes and this code share one
    /// path per prefab.
    /// </summary>
    static void RegisterPrefabs()
    {
        EngineHost.RegisterResource("Prefabs/Default Sound Engine", EngineHost.BuildPrefab(() => {
            var soundEngine = Build.Object("Default Sound Engine");
            var source = Build.Add<AudioSource>(soundEngine);
            // The AudioSource added just above is the one passed in as the music source, so the
            // sound engine plays music through its own object's source.
            Build.Add<SoundEngine>(soundEngine, "musicAudioSource", source,
                "MenuMusic", Build.Audio(SoundEngine.MusicMenu), "PlayingMusic", Build.Audio(SoundEngine.MusicPlaying));
            return soundEngine;
        }));
        EngineHost.RegisterResource(LeaderboardController.PrefabPath, EngineHost.BuildPrefab(() => Tagged<LeaderboardController>("Leaderboard Controller", LeaderboardController.DefaultTag)));
        EngineHost.RegisterResource(SocialNetworkingController.PrefabPath, EngineHost.BuildPrefab(() => Tagged<SocialNetworkingController>("SocialNetworking Controller", SocialNetworkingController.DefaultTag)));
        EngineHost.RegisterResource(SocialNetworkingController.FacebookPrefabPath, EngineHost.BuildPrefab(() => Tagged<FacebookManager>("FacebookManager", SocialNetworkingController.FacebookManagerTag)));
    }

    /// <summary>
    /// Builds one named object that carries the given tag and a single component of type T, the
    /// shape shared by the leaderboard, social networking and Facebook manager prefabs.
    /// </summary>
    static GameObject Tagged<T>(string name, string tag) where T : Component
    {
        var gameObject = Build.Object(name);
        gameObject.tag = tag;
        Build.Add<T>(gameObject);
        return gameObject;
    }
    #endregion

    #region Boot and main menu
    /// <summary>
    /// The App object's AppController loads the scene named "MainMenu" from its Start, which is why
    /// that name is registered beside "Boot". Its Awake stores levelNames[0] when no level is
    /// saved, so LevelScenes.LevelNames must not be empty. No AudioSource is added here, because
    /// AppController's RequireComponent attribute makes Unity add one along with it.
    /// </summary>
    static void BuildBoot()
    {
        var app = Build.Object("App");
        Build.Add<AppController>(app, "levelNames", LevelScenes.LevelNames,
            "selectionAudioClip", Build.Audio("Selection"),
            "bonusCollectedBeanAudioClip", Build.Audio("BonusCollectedBean"),
            "bonusAppearsBeanAudioClip", Build.Audio("BonusAppearsBean"),
            "playerEatBeanAudioClip", Build.Audio("PlayerEatBean"),
            "enemyEatBeanAudioClip", Build.Audio("EnemyEatBean"),
            "deathAudioClip", Build.Audio("Death"),
            "levelCompletedAudioClip", Build.Audio("LevelCompleted"),
            "gameOverAudioClip", Build.Audio("GameOver"),
            "evaluationLineAudioClip", Build.Audio("EvaluationLine"));
        Build.Add<QualitySettingsController>(app);
        Build.Add<ShowFPS>(app);
    }

    static void BuildMainMenu()
    {
        var menu = Build.Object("Main Menu");
        Build.Add<MainMenuController>(menu, "transitionAnimationDuration", 0.5f);
        // The camera is centred at x 240, y 160, and an orthographic size of 160 is half the
        // visible height, so it shows y 0 to 320, the full 480 by 320 screen.
        var camera = Build.Add<Camera>(Build.Object("Menu Camera", null, new Vector3(ScreenX, 160f, Build.UIDepth - 100f)));
        camera.orthographic = true;
        camera.orthographicSize = 160f;
        var trigger = Build.Add<TriggerOpenURL>(menu);
        trigger.PickingCamera = camera;
        trigger.PickingTag = StudioLogoTag;
        trigger.URL = StudioURL;
        // The trigger opens the URL only while the title screen is showing, and only for objects
        // with the StudioLogo tag, which BuildTitlescreen gives the studio logo.
        trigger.ExecuteInScreens = new[] { MainMenuController.TitlescreenMenuName };
    }

    /// <summary>Logos chained by animation events: each logo's dispatcher sends name + "LogoAnimationDidFinish" up to the controller.</summary>
    static void BuildSplashscreen()
    {
        var root = Build.Root(MainMenuController.SplashscreenMenuName, 240f, 160f, 480f, 320f, "fullscreen", true);
        root.gameObject.tag = MainMenuController.SplashscreenMenuName;
        // Each logo is passed in under its own field name. The "sybetro partner" logo is built
        // without the end event, so only the other three report that their animation has finished.
        Build.Add<SplashscreenController>(root.gameObject, "presentationDuration", 6f,
            "Logo1Object", Logo(root, "meseta", 240f, true),
            "Logo2aObject", Logo(root, "sybetro", 200f, true),
            "Logo2bObject", Logo(root, "sybetro partner", 120f, false),
            "Logo3Object", Logo(root, "brinotec", 240f, true));
    }

    static GameObject Logo(UIComponent root, string name, float y, bool reportsEnd)
    {
        // Build.Text gives back the text, which sits inside a parent object; the animation and the
        // dispatcher go on that parent, and the parent is what gets returned.
        var logo = Build.Text(name, root, 240f, y, 300f, 60f, name + " logo").transform.parent.gameObject;
        // Only a logo that reports its end gets a clip that plays once and fires the
        // LogoAnimationDidFinish event through OnAnimationEvent; the other logo gets the same 1.5
        // s Show clip with no event.
        var clip = reportsEnd ? Build.Clip("Show", 1.5f, WrapMode.Once, "OnAnimationEvent", "LogoAnimationDidFinish") : Build.Clip("Show", 1.5f);
        var animation = Build.Animation(logo, clip);
        // With playAutomatically off, a logo does not animate when the scene loads and waits until
        // something plays its animation.
        animation.playAutomatically = false;
        Build.Add<AnimationEventDispatcher>(logo);
        return logo;
    }

    static void BuildMenuTabBar()
    {
        var bar = Build.Root(MainMenuController.MenuTabBarName, 240f, 20f, 480f, 40f);
        bar.gameObject.tag = MainMenuController.MenuTabBarName;
        var controller = Build.Add<MenuTabBarController>(bar.gameObject);
        // The two arrays are paired by index: the tab at index i sends messages[i]. For example,
        // index 2 labels the tab "Home" and sends TitlescreenTabWasTapped.
        string[] tabs = { "Options", "Levels", "Home", "Leaderboard", "Help" };
        string[] messages = { "OptionsTabWasTapped", "LevelSelectionTabWasTapped", "TitlescreenTabWasTapped", "LeaderboardTabWasTapped", "HelpTabWasTapped" };
        for (var i = 0; i < tabs.Length; i++)
        {
            // Tabs are 96 wide and centred at 48 + 96·i, so the five of them cover the 480-wide
            // bar exactly. Index 0 is centred at 48 and spans 0 to 96, and index 4 is centred at
            // 432 and spans 384 to 480.
            var tab = Build.Button(i + " " + tabs[i] + " Tab", bar, 48f + 96f * i, 20f, 96f, 40f, bar.gameObject, messages[i], tabs[i]);
            // Each tab's text controller goes into the controller field named after its label plus
            // "TabText", for example OptionsTabText or LevelsTabText. Renaming a tab label also
            // changes the field name this line sets.
            Build.Set(controller, tabs[i] + "TabText", tab.GetComponent<UIComponent>().ContentTransform.GetComponent<UITextController>());
        }
    }

    /// <summary>The environment behind the menus; its camera pans in (title) and out (other tabs).</summary>
    static void BuildEnvironment()
    {
        // The environment is placed 500 units below the origin, and its camera is a child at local
        // offset (0, 10, −10), so the camera moves with it.
        var environment = Build.Object(MainMenuController.EnvironmentSceneName, null, new Vector3(0f, -500f, 0f));
        environment.tag = MainMenuController.EnvironmentSceneName;
        Build.Add<AnimationController>(environment);
        var camera = Build.Object("Environment Camera", environment.transform, new Vector3(0f, 10f, -10f));
        Build.Add<Camera>(camera);
        // Both pan clips last 1 s and autoplay is off, so the camera stays still until one of them
        // is played.
        Build.Animation(camera, Build.Clip("Pan In", 1f), Build.Clip("Pan Out", 1f)).playAutomatically = false;
    }
    #endregion

    #region Screens
    /// <summary>
    /// Shared builder for screens that have their own controller. The root fills the screen area
    /// above the tab bar, and it is tagged with the screen name so that it can be found by that
    /// name.
    /// </summary>
    static UIComponent Screen<T>(string name) where T : Component
    {
        var root = Build.Root(name, ScreenX, ScreenY, ScreenW, ScreenH);
        root.gameObject.tag = name;
        Build.Add<T>(root.gameObject);
        return root;
    }

    /// <summary>A panel showing one of its labelled icons (EnumeratedComponentController); tapping it sends message to the screen.</summary>
    static EnumeratedComponentController Cycle(UIComponent screen, string name, float y, string message, params string[] labels)
    {
        // The icons are built at the same position and size as the panel, so they stack on top of
        // one another, and the list hands them to EnumeratedComponentController in label order.
        var panel = Build.Button(name, screen, 240f, y, 240f, 36f, screen.gameObject, message).GetComponent<UIComponent>();
        var icons = new List<UIComponent>();
        for (var i = 0; i < labels.Length; i++)
        {
            icons.Add(Build.Text(i + " " + labels[i], panel, 240f, y, 240f, 36f, name + ": " + labels[i]).transform.parent.GetComponent<UIComponent>());
        }
        return Build.Add<EnumeratedComponentController>(panel.gameObject, "components", icons);
    }

    /// <summary>
    /// Both cycles are stored in fields of the screen's LevelSelectionScreenController, with the
    /// control cycle placed 40 units below the difficulty cycle. Called with 200 they sit at y 200
    /// and 160; called with 140 they sit at 140 and 100.
    /// </summary>
    static void SettingCycles(UIComponent screen, float y)
    {
        Build.Set(screen.GetComponent<LevelSelectionScreenController>(), "difficultySettingController",
            Cycle(screen, "Difficulty", y, "CycleDifficultySetting", "Easy", "Normal", "Hard"));
        Build.Set(screen.GetComponent<LevelSelectionScreenController>(), "controlSettingController",
            Cycle(screen, "Control", y - 40f, "CycleControlSetting", "Touch", "Pad", "Tilt"));
    }

    static void BuildTitlescreen()
    {
        var screen = Screen<TitlescreenController>(MainMenuController.TitlescreenMenuName);
        Build.Text("Title", screen, 240f, 280f, 400f, 40f, "Maze Runner");
        Build.Set(screen.GetComponent<TitlescreenController>(), "SubtitleText", Build.Text("Subtitle", screen, 240f, 240f, 400f, 30f));
        Build.Button("Play", screen, 240f, 150f, 160f, 50f, screen.gameObject, "PlayCurrentLevel", "Play");
        // The studio logo gets the tag and the layer that the main menu's TriggerOpenURL picks by,
        // so tapping it can open the studio URL.
        var logo = Build.Text("Studio Logo", screen, 420f, 70f, 100f, 40f, "Studio").transform.parent.gameObject;
        logo.tag = StudioLogoTag;
        logo.layer = PickingLayer;
    }

    static void BuildLevelSelectionScreen()
    {
        var screen = Screen<LevelSelectionScreenController>(MainMenuController.LevelSelectionScreenName);
        var controller = screen.GetComponent<LevelSelectionScreenController>();
        Build.Set(controller, "levelNameText", Build.Text("Level Name", screen, 240f, 290f, 400f, 30f));
        Build.Set(controller, "levelBestScoreText", Build.Text("Best Score", screen, 240f, 255f, 400f, 30f));
        SettingCycles(screen, 200f);
        Build.Button("Play", screen, 240f, 80f, 160f, 50f, screen.gameObject, "PlayCurrentLevel", "Play");
    }

    static void BuildOptionsMenu()
    {
        var screen = Screen<OptionsMenuController>(MainMenuController.OptionsMenuName);
        var controller = screen.GetComponent<OptionsMenuController>();
        Build.Set(controller, "OptionsPanelTitleText", Build.Text("Title", screen, 240f, 290f, 400f, 30f));
        Build.Set(controller, "soundOptionsController", Cycle(screen, "Sound", 240f, "CycleSoundOptions", "Off", "On"));
        Build.Set(controller, "musicOptionsController", Cycle(screen, "Music", 200f, "CycleMusicOptions", "Off", "On"));
        SettingCycles(screen, 140f);
    }

    /// <summary>A ranking list that scrolls by dragging (UIContentScroller).</summary>
    static void BuildLeaderboardMenu()
    {
        // Unlike the screens made by Screen<T>, this root is built by hand and gets no controller
        // component, only its tag.
        var screen = Build.Root(MainMenuController.LeaderboardMenuName, ScreenX, ScreenY, ScreenW, ScreenH);
        screen.gameObject.tag = MainMenuController.LeaderboardMenuName;
        Build.Text("Title", screen, 240f, 295f, 400f, 30f, "Leaderboard");
        var list = Build.UI("Ranking", screen, 240f, 160f, 400f, 200f);
        Build.Add<UIControl>(list.gameObject);
        // The ten rows below are each 40 high, 400 in total, which matches the 400 content height.
        // That content is taller than the 200-high visible list, so the list can scroll.
        Build.Add<UIContentScroller>(list.gameObject, "contentSize", new Vector2(400f, 400f), "bounceVertically", true);
        for (var i = 0; i < 10; i++)
        {
            // Rows step down by 40 from y 240, with labels numbered from 1: row 0 reads "1. ---"
            // and row 9 reads "10. ---".
            Build.Text("Row " + i, list, 240f, 240f - 40f * i, 400f, 40f, (i + 1) + ". ---");
        }
    }

    /// <summary>Help text and a model that turns by dragging (UIContentRotator).</summary>
    static void BuildHelpMenu()
    {
        // Like the leaderboard, the help screen is built without Screen<T> and has no controller
        // component.
        var screen = Build.Root(MainMenuController.HelpMenuName, ScreenX, ScreenY, ScreenW, ScreenH);
        screen.gameObject.tag = MainMenuController.HelpMenuName;
        Build.Text("Text", screen, 240f, 280f, 400f, 60f, "Collect the kikkos before time runs out. Avoid the enemies.");
        var model = Build.UI("Model", screen, 240f, 150f, 200f, 160f);
        Build.Add<UIControl>(model.gameObject);
        Build.Add<UIContentRotator>(model.gameObject, "offsetToRotationFactor", 0.01f, "tweenAnimationDuration", 1f);
        // The model object is created as a child of the panel's ContentTransform, not of the panel
        // itself.
        Build.Object("Kikko Model", model.ContentTransform);
    }
    #endregion
}
