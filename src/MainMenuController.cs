/*
 * Drives the main menu by loading each menu as an additive scene, keeping one menu active at a
 * time and reacting to the tab bar, the splash screen and the Escape key. Menu names double as
 * scene names, GameObject tags and dictionary keys, so each menu scene needs a root object tagged
 * with its own name. ActivateMenuNamed records the current menu and then either activates it at
 * once or starts a load. When the load finishes, a coroutine calls MenuWasLoaded, which runs a
 * one-time setup delegate and then the same activation path. Activation hides the other registered
 * menus, sends SetupGUI to the current root and pans the environment camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour
{
    #region Static fields
    /// <summary>
    /// Each name below serves as the scene to load, the tag to search for and the key in both
    /// delegate dictionaries, so all three must match.
    /// </summary>
    public const string SplashscreenMenuName = "Splashscreen";
    public const string TitlescreenMenuName = "Titlescreen";
    public const string LevelSelectionScreenName = "LevelSelectionScreen";
    public const string OptionsMenuName = "OptionsMenu";
    public const string LeaderboardMenuName = "LeaderboardMenu";
    public const string HelpMenuName = "HelpMenu";
    public const string MenuTabBarName = "MenuTabBar";
    public const string EnvironmentSceneName = "MainMenuEnvironment";
    #endregion
    #region Static properties
    /// <summary>
    /// Assigned in Awake, so it refers to the last MainMenuController that woke and is null before
    /// that.
    /// </summary>
    public static MainMenuController DefaultController = null;
    #endregion

    #region Delegate methods
    public delegate void SetupMenuGameObjectDelegate(GameObject menuGameObject);
    #endregion

    #region Instance properties
    public string CurrentScreenName
    {
        get
        {
            return currentMenuName;
        }
    }

    /// <summary>
    /// Built lazily on first use. Each delegate runs once, right after its menu scene has loaded,
    /// and menus without an entry (options, leaderboard, help) get no extra setup.
    /// </summary>
    private Dictionary<string, SetupMenuGameObjectDelegate> SetupMenuGameObjectDelegates
    {
        get
        {
            if(setupMenuGameObjectDelegates == null)
            {
                setupMenuGameObjectDelegates = new Dictionary<string, SetupMenuGameObjectDelegate>();
                setupMenuGameObjectDelegates[SplashscreenMenuName] = SetupSplashscreenMenuGameObject;
                setupMenuGameObjectDelegates[TitlescreenMenuName] = SetupTitlescreenMenuGameObject;
                setupMenuGameObjectDelegates[LevelSelectionScreenName] = SetupLevelSelectionGameObject;
                setupMenuGameObjectDelegates[MenuTabBarName] = SetupMenuTabBarGameObject;
                setupMenuGameObjectDelegates[EnvironmentSceneName] = SetupEnvironmentGameObject;
            }
            return setupMenuGameObjectDelegates;
        }
    }

    /// <summary>
    /// Each delegate runs every time its menu becomes current. The title screen pans the camera in
    /// and the other listed menus pan it out; the splash screen, tab bar and environment have no
    /// entry.
    /// </summary>
    private Dictionary<string, SetupMenuGameObjectDelegate> ActivateMenuGameObjectDelegates
    {
        get
        {
            if(activateMenuGameObjectDelegates == null)
            {
                activateMenuGameObjectDelegates = new Dictionary<string, SetupMenuGameObjectDelegate>();
                activateMenuGameObjectDelegates[TitlescreenMenuName] = ActivateTitlescreenMenuGameObject;
                activateMenuGameObjectDelegates[LevelSelectionScreenName] = ActivateSecondaryMenuGameObject;
                activateMenuGameObjectDelegates[OptionsMenuName] = ActivateSecondaryMenuGameObject;
                activateMenuGameObjectDelegates[LeaderboardMenuName] = ActivateSecondaryMenuGameObject;
                activateMenuGameObjectDelegates[HelpMenuName] = ActivateSecondaryMenuGameObject;
            }
            return activateMenuGameObjectDelegates;
        }
    }
    #endregion

    #region Instance fields
    /// <summary>
    /// Starts empty, so the first ActivateMenuNamed call never matches it and always proceeds.
    /// </summary>
    string currentMenuName = string.Empty;
    /// <summary>
    /// Holds only menus loaded without standalone, which lets SetupMenuActivation hide all of them
    /// while the tab bar and environment stay untouched.
    /// </summary>
    Dictionary<string, GameObject> loadedMenuGameObjects = new Dictionary<string, GameObject>();
    Dictionary<string, SetupMenuGameObjectDelegate> setupMenuGameObjectDelegates;
    Dictionary<string, SetupMenuGameObjectDelegate> activateMenuGameObjectDelegates;
    /// <summary>
    /// The title screen appears only once both flags are true, and whichever of the two events
    /// arrives last triggers it.
    /// </summary>
    bool tabBarLoaded = false;
    bool splashscreenPresentationFinished = false;
    GameObject tabBarGameObject;
    AnimationController environmentCameraAnimationController;
    [SerializeField]
    private float transitionAnimationDuration;
    /// <summary>
    /// Remembers the last clip that played so that a repeated pan is skipped.
    /// </summary>
    string lastEnvironmentAnimationName;
    #endregion

    #region Instance methods
    public void Awake()
    {
        DefaultController = this;
    }

    /// <summary>
    /// Services are initialized first because later menu setup reads localized strings and plays
    /// sound. The two standalone scenes are requested before the starting menu is activated, and
    /// their setup checks currentMenuName.
    /// </summary>
    public void Start()
    {
        SoundEngine.Initialize();
        LocaleCoordinator.SharedCoordinator.InitializeIfNeeded();
        SocialNetworkingController.SharedController.initialize();
        LoadMenuNamed(MenuTabBarName, true);
        LoadMenuNamed(EnvironmentSceneName, true);
        ActivateMenuNamed(AppController.SharedAppController.StartingMenuName);
    }

    public void Update()
    {
        // Escape quits from the title screen and returns to the title screen from any other menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(currentMenuName.Equals(TitlescreenMenuName))
            {
                Application.Quit();
            }
            else
            {
                ActivateMenuNamed(TitlescreenMenuName);
            }
        }
    }

    private void ActivateMenuNamed(string menuName)
    {
        // Returns early for the menu that is already current, so re-tapping its tab repeats no
        // setup, animation or music.
        if (menuName.Equals(currentMenuName))
        {
            return;
        }

        // Set before any load starts, so when a load finishes MenuWasLoaded works on whichever
        // menu is current by then, which may not be the menu that started the load.
        currentMenuName = menuName;
        // When a load was needed, activation is left to MenuWasLoaded; otherwise the menu is shown
        // right away.
        if(!CurrentMenuRequiredLoading())
        {
            SetupMenuActivation();
            ActivateMenu();
        }
        // Runs on both paths, so title music starts even while the title scene is still loading.
        if(currentMenuName == TitlescreenMenuName)
        {
            SoundEngine.DefaultEngine.PlayMusic(SoundEngine.MusicMenu, false);
        }
    }

    /// <summary>
    /// Starts a load when the current menu is not present yet and returns true in that case,
    /// meaning activation will happen later.
    /// </summary>
    private bool CurrentMenuRequiredLoading()
    {
        bool load = !IsMenuLoaded(currentMenuName);
        if(load)
        {
            LoadMenuNamed(currentMenuName);
        }
        return load;
    }

    /// <summary>
    /// FindWithTag returns only active objects, so a menu hidden by SetupMenuActivation counts as
    /// loaded through its dictionary entry. A standalone menu, which is never stored, counts as
    /// loaded only through its tag.
    /// </summary>
    private bool IsMenuLoaded(string menuName)
    {
        return loadedMenuGameObjects.ContainsKey(menuName) ||
            GameObject.FindWithTag(menuName) != null;  
    }

    /// <summary>
    /// A standalone menu is set up and activated like the others but is not registered, so menu
    /// switches never hide it.
    /// </summary>
    private void LoadMenuNamed(string menuName, bool standalone = false)
    {
        if(IsMenuLoaded(menuName))
        {
            return;
        }
        // Additive loading keeps the scenes that are already open, and the coroutine below picks
        // up the result.
        Application.LoadLevelAdditive(menuName);
        StartCoroutine(WaitForMenuBeingLoaded(menuName, standalone));
    }

    /// <summary>
    /// Polls once per frame while Application.isLoadingLevel is true, then passes the menu name on
    /// to MenuWasLoaded.
    /// </summary>
    private IEnumerator WaitForMenuBeingLoaded(string menuName, bool standalone)
    {
        while(Application.isLoadingLevel)
        {
            yield return null;
        }
        MenuWasLoaded(menuName, standalone);
    }

    private void MenuWasLoaded(string menuName, bool standalone)
    {
        // Without an active object carrying the menu's tag, nothing is registered, set up or
        // activated.
        GameObject loadedMenuGameObject = GameObject.FindGameObjectWithTag(menuName);
        if(loadedMenuGameObject == null)
        {
            return;
        }

        if(!standalone)
        {
            loadedMenuGameObjects[menuName] = loadedMenuGameObject;
        }

        // Must come before ActivateMenu, because the current menu has to be switched on before
        // FindGameObjectWithTag can find it. If the menu that just loaded is not the current one,
        // this step hides it again.
        SetupMenuActivation();

        SetupMenuGameObjectDelegate setupDelegate;
        if(SetupMenuGameObjectDelegates.TryGetValue(menuName, out setupDelegate))
        {
            setupDelegate(loadedMenuGameObject);
        }

        // Acts on the current menu, which after a standalone load is a different menu from the one
        // that just loaded.
        ActivateMenu();
    }

    private void ActivateMenu()
    {
        // Only the current menu is searched, so this returns quietly while that menu is still
        // loading.
        GameObject currentMenuGameObject = GameObject.FindGameObjectWithTag(currentMenuName);
        if(currentMenuGameObject == null)
        {
            return;
        }
        // SendMessage reaches only the components on the root object. DontRequireReceiver lets
        // menus without a SetupGUI method pass.
        currentMenuGameObject.SendMessage("SetupGUI", SendMessageOptions.DontRequireReceiver);

        SetupMenuGameObjectDelegate activateDelegate;
        if(ActivateMenuGameObjectDelegates.TryGetValue(currentMenuName, out activateDelegate))
        {
            activateDelegate(currentMenuGameObject);
        }
    }

    /// <summary>
    /// Hides every registered menu, then re-shows the current one if it is registered. For example,
    /// with Options current and Title and Help loaded, only Options stays active.
    /// </summary>
    private void SetupMenuActivation()
    {
        foreach(GameObject menuGameObject in loadedMenuGameObjects.Values)
        {
            menuGameObject.SetActiveRecursively(false);
        }
        GameObject currentMenuGameObject;
        if(loadedMenuGameObjects.TryGetValue(currentMenuName, out currentMenuGameObject))
        {
            currentMenuGameObject.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Destroys the menu's root and removes it from the registry, so a later activation loads its
    /// scene again.
    /// </summary>
    private void UnloadMenuNamed(string menuName)
    {
        if(!IsMenuLoaded(menuName))
        {
            return;
        }

        GameObject menuGameObject = loadedMenuGameObjects[menuName];
        Destroy(menuGameObject);
        loadedMenuGameObjects.Remove(menuName);
    }

    /// <summary>
    /// Without a SplashscreenController on the root, the splash never sets
    /// splashscreenPresentationFinished and this path never shows the title.
    /// </summary>
    private void SetupSplashscreenMenuGameObject(GameObject menuGameObject)
    {
        SplashscreenController splashscreenController = menuGameObject.GetComponent<SplashscreenController>();
        if(splashscreenController == null)
        {
            return;
        }
        splashscreenController.PresentationFinishedEvent += HandleSplashscreenControllerPresentationFinishedEvent;
    }

    public void HandleSplashscreenControllerPresentationFinishedEvent(object sender,
        EventArgs e)
    {
        splashscreenPresentationFinished = true;
        ActivateTitlescreenMenuIfNeeded();
    }

    /// <summary>
    /// For example, if the splash ends first nothing happens; the later tab bar setup sets
    /// tabBarLoaded, calls this method and shows the title.
    /// </summary>
    private void ActivateTitlescreenMenuIfNeeded()
    {
        if(splashscreenPresentationFinished && tabBarLoaded)
        {
            ActivateMenuNamed(TitlescreenMenuName);
        }
    }

    private void SetupMenuTabBarGameObject(GameObject menuGameObject)
    {
        MenuTabBarController menuTabBarController = menuGameObject.GetComponent<MenuTabBarController>();
        if(menuTabBarController == null)
        {
            return;
        }
        menuTabBarController.OptionsTabTappedEvent += HandleTabBarControllerOptionsTabTappedEvent;
        menuTabBarController.LevelSelectionTabTappedEvent += HandleTabBarControllerLevelSelectionTabTappedEvent;
        menuTabBarController.TitlescreenTabTappedEvent += HandleTabBarControllerTitlescreenTabTappedEvent;
        menuTabBarController.LeaderboardTabTappedEvent += HandleTabBarControllerLeaderboardTabTappedEvent;
        menuTabBarController.HelpTabTappedEvent += HandleTabBarControllerHelpTabTappedEvent;

        tabBarGameObject = menuGameObject;
        // Hidden while the splash shows, so it does not cover the splash logos; the title screen
        // shows it again.
        tabBarGameObject.SetActiveRecursively(!currentMenuName.Equals(SplashscreenMenuName));
        // Set only when a MenuTabBarController was found, so a tab bar scene without one never
        // lets the title appear through the splash path.
        tabBarLoaded = true;
        ActivateTitlescreenMenuIfNeeded();
    }

    /// <summary>
    /// Runs once after the title scene loads. It re-shows the tab bar that was hidden during the
    /// splash and removes the splash menu's objects, and it expects tabBarGameObject to be assigned
    /// already.
    /// </summary>
    private void SetupTitlescreenMenuGameObject(GameObject menuGameObject)
    {
        tabBarGameObject.SetActiveRecursively(true);
        UnloadMenuNamed(SplashscreenMenuName);
    }

    private void SetupEnvironmentGameObject(GameObject environmentGameObject)
    {
        // May be null if the environment root lacks the component; PlayEnvironmentAnimation checks
        // for that.
        environmentCameraAnimationController =
            environmentGameObject.GetComponent<AnimationController>();
    }

    private void SetupLevelSelectionGameObject(GameObject levelSelectionGameObject)
    {
    }

    private void ActivateTitlescreenMenuGameObject(GameObject titlescreenGameObject)
    {
        PlayEnvironmentAnimation("Pan In");
    }

    private void ActivateSecondaryMenuGameObject(GameObject menuGameObject)
    {
        PlayEnvironmentAnimation("Pan Out");
    }

    /// <summary>
    /// Skips the clip that was played last, so moving from Options to Help keeps the camera panned
    /// out without replaying. The name is recorded only after a clip plays, so a request made
    /// before the environment controller exists is not remembered.
    /// </summary>
    private void PlayEnvironmentAnimation(string animationName)
    {
        if(animationName.Equals(lastEnvironmentAnimationName) == false &&
            environmentCameraAnimationController != null)
        {
            environmentCameraAnimationController.PlayAnimationClipNamed(animationName,
                transitionAnimationDuration);
            lastEnvironmentAnimationName = animationName;
        }
    }
    #endregion

    #region Delegated instance methods
    public void HandleTabBarControllerOptionsTabTappedEvent(object sender,
    EventArgs e)
    {
        // Each tab handler switches menus and then plays the selection sound. The sound plays even
        // for the menu already shown, because only ActivateMenuNamed returns early.
        ActivateMenuNamed(OptionsMenuName);
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
    }

    public void HandleTabBarControllerLevelSelectionTabTappedEvent(object sender,
    EventArgs e)
    {
        ActivateMenuNamed(LevelSelectionScreenName);
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
    }

    public void HandleTabBarControllerTitlescreenTabTappedEvent(object sender,
    EventArgs e)
    {
        ActivateMenuNamed(TitlescreenMenuName);
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
    }

    public void HandleTabBarControllerLeaderboardTabTappedEvent(object sender,
    EventArgs e)
    {
        ActivateMenuNamed(LeaderboardMenuName);
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
    }

    private void HandleTabBarControllerHelpTabTappedEvent(object sender,
        EventArgs e)
    {
        ActivateMenuNamed(HelpMenuName);
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
    }
    #endregion
}
