using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
///
/// Class: InGameHudController
///
/// Implements a base live HUD controller. This controls game logic from the in-game hud scene,
/// such as responding to button user interactions and toggling between the HUD and the pause
/// menu.
///
///////////////////////////////////////////////////////////////////////////////////////////////////

public class InGameHudController : OptionsMenuController
{
    /// <summary>
    /// Published from Start. GameplayController listens for it to connect to the HUD's events.
    /// </summary>
    public const string BecameActiveNotification = "InGameHudControllerBecameActive";

    // A delegate for being informed of GUI button interactions.
    public delegate void UIActionDelegate(InGameHudController hudController, UIMouseStateEventArgs args);
    public event UIActionDelegate ControlPadInteracted;
    public event UIActionDelegate PauseButtonInteracted;
    public event UIActionDelegate HomeButtonConfirmationInteracted;

    // Class properties ----------------------------------------------------------------------
    // Interface connections -----------------------------------------------------------------

    // Properties set from the editor inspector, or components accessed from child objects.    

    [SerializeField] private UIComponent window;
    [SerializeField] private UIComponent inGameHudComponent;
    [SerializeField] private UIComponent pauseMenuComponent;
    [SerializeField] private TextController inventoryTextController;
    [SerializeField] private ScoreTextController scoreTextController;
    [SerializeField] private UIComponent upButtonComponent;
    [SerializeField] private UIComponent leftButtonComponent;
    [SerializeField] private UIComponent downButtonComponent;
    [SerializeField] private UIComponent rightButtonComponent;
    [SerializeField] private UIComponent homeButtonComponent;
    [SerializeField] private UIComponent homeButtonConfirmationComponent;
    [SerializeField] private UIComponent tiltControlIcon;
    [SerializeField] private UIComponent touchControlIcon;
    [SerializeField] private EnumeratedComponentController directionArrowIcons;
    [SerializeField] private UIComponent touchControlHand;
    
    /// <summary>
    /// Set when the pause icon opens a web page. Cleared whenever the paused GUI is toggled.
    /// </summary>
    private bool openingURL = false;
    
    public UIComponent Window
    {
        get { return window; }
    }
    
    public UIComponent InGameHudComponent
    {
        get { return inGameHudComponent; }
    }
    
    public UIComponent PauseMenuComponent
    {
        get { return pauseMenuComponent; }
    }
    
    public TextController InventoryTextController
    {
        get { return inventoryTextController; }
    }
    
    public ScoreTextController ScoreTextController
    {
        get { return scoreTextController; }
    }
    
    public UIComponent UpButtonComponent
    {
        get { return upButtonComponent; }
    }
    
    public UIComponent LeftButtonComponent
    {
        get { return leftButtonComponent; }
    }
    
    public UIComponent DownButtonComponent
    {
        get { return downButtonComponent; }
    }
    
    public UIComponent RightButtonComponent
    {
        get { return rightButtonComponent; }
    }

    public UIComponent TiltControlIcon
    {
        get { return tiltControlIcon; }
    }
    
    public UIComponent TouchControlIcon
    {
        get { return touchControlIcon; }
    }
    
    public EnumeratedComponentController DirectionArrowIcons
    {
        get { return directionArrowIcons; }
    }
    
    public UIComponent TouchControlHand
    {
        get { return touchControlHand; }
    }
    
    public InGameLifetimeController LifetimeController
    {
        // Looked up on every access and null when the component is absent.
        get { return GetComponent<InGameLifetimeController>(); }
    }
    
    public InGameObjectiveController ObjectiveController
    {
        get { return GetComponent<InGameObjectiveController>(); }
    }

    // Public behavior -------------------------------------------------------------------------

    // Called automatically by Unity after the game object instantiation is complete. This
    // implementation sends out a notification when the in-game hud scene becomes active.
    public override void Start()
    {
        // Send out a notification to the other game systems when this scene becomes active.
        base.Start();
        // Published after base.Start so listeners receive a HUD whose GUI is already set up.
        NotificationCenter.DefaultCenter.PublishNotification(
            new Notification(this, BecameActiveNotification));
    }

    // Called every frame to capture input from the user. This implementation checks for a back
    // button press and treats it as though the center pause button was pressed.
    public void Update()
    {
        // Escape, which is also the Android back button, behaves like the pause button and passes
        // null event args.
        if (Input.GetKeyDown(KeyCode.Escape))
            PauseButtonDidInteract(null);
    }

    public void OnApplicationPause(bool pause)
    {
        // PauseGame raises PauseButtonInteracted, which GameplayController treats as a toggle.
        // Going to the background always raises it. Returning raises it again unless a page was
        // opened through PauseIconTapped.
        if (pause || !openingURL)
            PauseGame(null);
    }

    // Upon startup, this method syncs GUI state with underlying app controller and level state.
    public override void SetupGUI()
    {
        // Update the GUI elements based on the user's saved settings or reset already.
        base.SetupGUI();
        // Show the home button rather than its confirmation.
        SetHomeButtonConfirmationModeEnabled(false);
    }

    // Toggles the GUI between showing the home button or confirming a home button press action.
    public void SetHomeButtonConfirmationModeEnabled(bool confirmationMode)
    {
        // Exactly one of the home button and its confirmation is visible at a time.
        homeButtonComponent.Hidden = confirmationMode;
        homeButtonConfirmationComponent.Hidden = !confirmationMode;
    }
    
    // Toggles visibility of the HUD and the pause menu and configures the options screen.
    public void SetPausedGUIHidden(bool hidden)
    {
        // Passing true shows the HUD and hides the pause menu. SetupGUI also drops any pending
        // home confirmation.
        SetupGUI();
        inGameHudComponent.Hidden = !hidden;
        pauseMenuComponent.Hidden = hidden;
        openingURL = false;
    }

    // Notification
    
    public virtual void ControlPadDidInteract(UIMouseStateEventArgs args)
    {
        if (ControlPadInteracted != null)
            ControlPadInteracted(this, args);
    }

    // Notification
    
    public virtual void PauseButtonDidInteract(UIMouseStateEventArgs args)
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        PauseGame(args);
    }

    // Notification
    //
    // Called when the user taps the home button, asking for confirmation before exiting out to
    // the main menu.
    public virtual void HomeButtonDidInteract(UIMouseStateEventArgs args)
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        SetHomeButtonConfirmationModeEnabled(true);
    }
    
    // Notification
    //
    // Called when the user taps the home button confirmation, informing the subscribers so they
    // can exit out to the main menu.
    public virtual void HomeButtonConfirmationDidInteract(UIMouseStateEventArgs args)
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        if (HomeButtonConfirmationInteracted != null)
            HomeButtonConfirmationInteracted(this, args);
    }

    public override void CycleControlSetting()
    {
        base.CycleControlSetting();
        // Changing any option cancels a pending home confirmation.
        SetHomeButtonConfirmationModeEnabled(false);
    }

    public override void CycleSoundOptions()
    {
        base.CycleSoundOptions();
        SetHomeButtonConfirmationModeEnabled(false);
    }

    public override void CycleMusicOptions()
    {
        base.CycleMusicOptions();
        SetHomeButtonConfirmationModeEnabled(false);
    }

    public override void CycleDifficultySetting()
    {
        base.CycleDifficultySetting();
        SetHomeButtonConfirmationModeEnabled(false);
    }
    
    // Notification
    
    public virtual void DpadPlacementAreaInteracted(UIMouseStateEventArgs args)
    {
    }


    public void PauseIconTapped()
    {
        // Set before opening the page so the flag is already in place when the application pause
        // callbacks arrive.
        openingURL = true;
        Application.OpenURL("http://www.game-studio.example/");
    }

    // Pause both the game and the HUD
    private void PauseGame(UIMouseStateEventArgs args)
    {
        // Toggling pause always returns the home button to its unconfirmed state.
        SetHomeButtonConfirmationModeEnabled(false);
        if (PauseButtonInteracted != null)
            PauseButtonInteracted(this, args);
    }
}
