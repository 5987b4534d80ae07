using System;
using System.Collections.Generic;

using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
///
/// Class: GameplayController
///
/// A base class that controls the flow of the Capsman game. This class is activated when the level
/// scene is loaded as the app controller transitions to the gameplay state. It's responsible for
/// setting up the in-game heads-up display, applying the difficulty setting to the level's
/// controllers and handling the pause, home and victory screen interactions.
///
///////////////////////////////////////////////////////////////////////////////////////////////////

public class GameplayController : MonoBehaviour
{
    // An array of float values containing the different difficulty factors to assign to different
    // game element properties. One value should be set for each LevelConfiguration.DifficultySetting enumeration value.
    [SerializeField] private float[] difficultyFactors;

    // A delegate for being informed when the paused state is toggled.
    public delegate void GameplayEventHandler(GameplayController gameplayController);
    /// <summary>
    /// Raised after paused and Time.timeScale have both been updated, so subscribers see the new
    /// state.
    /// </summary>
    public event GameplayEventHandler PauseChanged;

    // Public members -------------------------------------------------------------------------

    private bool paused;
    public bool Paused
    {
        get { return paused; }
    }

    private InGameHudController _hudController;
    public InGameHudController HudController
    {
        get { return _hudController; }
        set { _hudController = value; }
    }

    // Private members ------------------------------------------------------------------------

    private HashSet<GameObject> handledEntities = new HashSet<GameObject>();
    
    // Public Events and Delegates ------------------------------------------------------------

    // Called automatically by Unity after the game object instantiation is complete. This
    // implementation sets up the player and objective controllers, subscribes to Notification
    // callbacks from the level GUI delegates, loads the InGameHUD scene additively, and plays
    // the main game music.
    public void Awake()
    {
        // Controllers are scaled before the HUD exists. Subscribing before the additive load lets
        // this controller receive the BecameActiveNotification that the HUD publishes from its
        // Start.
        SetupGameplayControllers(UserPreferencesContext.CurrentContext.LevelDifficultySetting);        
        SubscribeToGUINotifications();
        Application.LoadLevelAdditive("InGameHUD");
        SoundEngine.DefaultEngine.PlayMusic(SoundEngine.MusicPlaying, false);
    }

    // Called automatically by Unity just as the game object is being deactivated. This
    // implementation stops the currently playing background music.
    public void OnDisable()
    {
        SoundEngine.DefaultEngine.StopMusic();
    }

    // Sets up the in-scene accomplice controllers based on the level difficulty setting.
    private void SetupGameplayControllers(LevelConfiguration.DifficultySetting difficultySetting)
    {
        SetupPlayer(difficultySetting);
        SetupObjective(difficultySetting);
        SetupAllySpawning(difficultySetting);
        SetupEnemySpawning(difficultySetting);
    }

    // Configures spawning and the lifetime timer for the player according to the difficulty setting.
    private void SetupPlayer(LevelConfiguration.DifficultySetting difficultySetting)
    {
        PlayerSpawnController playerSpawnController = GetComponentInChildren<PlayerSpawnController>();
        if (playerSpawnController != null)
        {
            playerSpawnController.GameplayController = this;
            // The player waits longer to respawn on harder settings, e.g. a 2 second timeout with
            // factor 1.5 becomes 3 seconds.
            playerSpawnController.RespawnTimeout = IncreaseByDifficulty(playerSpawnController.RespawnTimeout, difficultySetting);
            playerSpawnController.SpawnedEntity += HandlePlayerSpawnControllerSpawnedEntity;
        }

        PlayerTimerCoordinator playerLifeCoordinator = GetComponentInChildren<PlayerTimerCoordinator>();
        if (playerLifeCoordinator != null)
        {
            // Lifetime shrinks on harder settings, e.g. 60 / 1.5 = 40. Time is reset afterwards so
            // the timer starts full at the scaled maximum.
            playerLifeCoordinator.PlayerLifetimer.MaxTime = DecreaseByDifficulty(playerLifeCoordinator.PlayerLifetimer.MaxTime, difficultySetting);
            playerLifeCoordinator.PlayerLifetimer.Time = playerLifeCoordinator.PlayerLifetimer.MaxTime;
        }
    }

    /// <summary>
    /// Returns true only the first time an entity is configured; repeat spawns of the same object
    /// are ignored.
    /// </summary>
    private bool HandlePlayerSpawnControllerSpawnedEntity(object sender, EntitySpawnEventArgs args)
    {
        AppController appController = AppController.SharedAppController;
        // Without an app controller the entity is not recorded, so a later spawn of it can still
        // be configured.
        if (appController == null || handledEntities.Contains(args.Entity))
            return false;

        handledEntities.Add(args.Entity);

        PlayerController playerController = args.Entity.GetComponent<PlayerController>();
        if (playerController != null)
            playerController.Score.EntryAdded += HandlePlayerControllerScoreEntryAdded;

        return true;
    }

    void HandlePlayerControllerScoreEntryAdded(object sender, ScoreEventArgs args)
    {
        // Reads the current preference at scoring time rather than the setting used at setup, so a
        // difficulty change from the pause menu affects later score entries.
        int selectedDifficultyIndex = (int) UserPreferencesContext.CurrentContext.LevelDifficultySetting;
        // With no factor configured for the setting, the entry's modifier is left untouched.
        if (selectedDifficultyIndex >= difficultyFactors.Length)
            return;
        
        args.ScoreEntryController.DifficultyModifier = difficultyFactors[selectedDifficultyIndex];
    }

    /// <summary>
    /// Multiplies by the setting's factor, or returns the value unchanged when the array has no
    /// entry for it.
    /// </summary>
    private float IncreaseByDifficulty(float value, LevelConfiguration.DifficultySetting difficultySetting)
    {
        int selectedDifficultyIndex = (int) difficultySetting;
        if (selectedDifficultyIndex >= difficultyFactors.Length)
            return value;

        return value * difficultyFactors[selectedDifficultyIndex];
    }

    /// <summary>
    /// Divides by the setting's factor, so factor 2 halves the value. Falls back to the unchanged
    /// value like IncreaseByDifficulty.
    /// </summary>
    private float DecreaseByDifficulty(float value, LevelConfiguration.DifficultySetting difficultySetting)
    {
        int selectedDifficultyIndex = (int) difficultySetting;
        if (selectedDifficultyIndex >= difficultyFactors.Length)
            return value;

        return value / difficultyFactors[selectedDifficultyIndex];
    }

    private void SetupObjective(LevelConfiguration.DifficultySetting difficultySetting)
    {
        ItemCollectionObjectiveController itemCollectionController = GetComponentInChildren<ItemCollectionObjectiveController>();
        if (itemCollectionController != null)
        {
            // Rounds up so a fractional target never lowers the objective, e.g. 5 * 1.3 = 6.5
            // becomes 7.
            float targetNumberOfCollectibles = IncreaseByDifficulty(itemCollectionController.TargetNumberOfItems, difficultySetting);
            itemCollectionController.TargetNumberOfItems = Mathf.CeilToInt(targetNumberOfCollectibles);
        }
    }

    private void SetupAllySpawning(LevelConfiguration.DifficultySetting difficultySetting)
    {
        AllySpawnController[] allySpawnControllers = GetComponentsInChildren<AllySpawnController>();
        if (allySpawnControllers == null)
            return;

        foreach (AllySpawnController allySpawnController in allySpawnControllers)
        {
            // Allies respawn more slowly on harder settings, while enemies respawn faster.
            allySpawnController.RespawnTimeout = IncreaseByDifficulty(allySpawnController.RespawnTimeout, difficultySetting);
            allySpawnController.SpawnedEntity += HandleAllySpawnControllerSpawnedEntity;
        }
    }

    private bool HandleAllySpawnControllerSpawnedEntity(object sender, EntitySpawnEventArgs args)
    {
        if (handledEntities.Contains(args.Entity))
            return false;

        handledEntities.Add(args.Entity);

        // Bonus durations and awards shrink on harder settings and are scaled once per spawned
        // object.
        LevelConfiguration.DifficultySetting difficultySetting = UserPreferencesContext.CurrentContext.LevelDifficultySetting;

        KikkoController kikkoController = args.Entity.GetComponent<KikkoController>();
        if (kikkoController != null)
            kikkoController.TimeAwarded = DecreaseByDifficulty(kikkoController.TimeAwarded, difficultySetting);

        GraceTimeBonusController graceTimeBonusController = args.Entity.GetComponent<GraceTimeBonusController>();
        if (graceTimeBonusController != null)
            graceTimeBonusController.GraceInterval = DecreaseByDifficulty(graceTimeBonusController.GraceInterval, difficultySetting);

        SuperCapsController superCapsController = args.Entity.GetComponent<SuperCapsController>();
        if (superCapsController != null)
            superCapsController.EmpowerDuration = DecreaseByDifficulty(superCapsController.EmpowerDuration, difficultySetting);

        return true;
    }

    private void SetupEnemySpawning(LevelConfiguration.DifficultySetting difficultySetting)
    {
        foreach (EnemySpawnController enemySpawnController in GetComponentsInChildren<EnemySpawnController>())
        {
            enemySpawnController.RespawnTimeout = DecreaseByDifficulty(enemySpawnController.RespawnTimeout, difficultySetting);
            enemySpawnController.SpawnedEntity += HandleEnemySpawnControllerSpawnedEntity;
        }
    }

    private bool HandleEnemySpawnControllerSpawnedEntity(object sender, EntitySpawnEventArgs args)
    {
        EnemyController enemyController = args.Entity.GetComponent<EnemyController>();
        // Entities without an EnemyController are rejected and not recorded.
        if (enemyController == null || handledEntities.Contains(args.Entity))
            return false;

        handledEntities.Add(args.Entity);

        LevelConfiguration.DifficultySetting difficultySetting = UserPreferencesContext.CurrentContext.LevelDifficultySetting;
        enemyController.PlayerDetectionDistance = IncreaseByDifficulty(enemyController.PlayerDetectionDistance, difficultySetting);

        // Every navigation configuration is scaled, so the enemy is faster in all of its modes.
        foreach (EnemyNavMeshAgentConfig agentConfiguration in enemyController.AgentConfigs.Values)
        {
            agentConfiguration.MaxSpeed = IncreaseByDifficulty(agentConfiguration.MaxSpeed, difficultySetting);
            agentConfiguration.MaxAcceleration = IncreaseByDifficulty(agentConfiguration.MaxAcceleration, difficultySetting);
        }

        return true;
    }

    // Called automatically by Unity just before the object is destroyed. This implementation
    // unsubscribes itself from the level GUI delegate callbacks.
    public void OnDestroy()
    {
        // The notification center holds this object by reference and method name, so it has to be
        // removed before destruction.
        UnsubscribeFromGUINotifications();
    }
    
    // Subscribes itself to be informed of in-game Notification callbacks from the level
    // controller.
    public void SubscribeToGUINotifications()
    {
        NotificationCenter.DefaultCenter.AddSubscriber(InGameHudController.BecameActiveNotification, this, "InGameHudBecameActive");
        NotificationCenter.DefaultCenter.AddSubscriber(VictoryScreenController.StartedNotification, this, "VictoryScreenStarted");
    }
    
    // Unsubscribes itself from receiving Notification callbacks from the level controller.
    public void UnsubscribeFromGUINotifications()
    {
        NotificationCenter.DefaultCenter.RemoveSubscriber(InGameHudController.BecameActiveNotification, this, "InGameHudBecameActive");
        NotificationCenter.DefaultCenter.RemoveSubscriber(VictoryScreenController.StartedNotification, this, "VictoryScreenStarted");
    }    
    
    // A Notification callback that's called when the in-game hud GUI scene has been activated.
    // This implementation, in turn, subscribes itself to the hud UI controller's delegate.
    public void InGameHudBecameActive(Notification notification)
    {
        HudController = notification.sender as InGameHudController;
        if (HudController != null)
        {
            HudController.PauseButtonInteracted += PauseButtonInteracted;
            HudController.HomeButtonConfirmationInteracted += HomeButtonInteracted;
        }
    }
    
    // Called when the user interacts with the pause button control. When tapped, this method
    // opens or closes the pause menu depending on its visibility state. It also toggles
    // the paused state of the game.
    public void PauseButtonInteracted(InGameHudController hudController, UIMouseStateEventArgs args)
    {
        // Each call toggles the state. Escape, application pause and the pause button all route
        // here.
        paused = !paused;

        HudController.SetPausedGUIHidden(!paused);
        // A time scale of 0 freezes physics and time-based gameplay while the pause menu is open.
        Time.timeScale = paused ? 0.0f : 1.0f;

        OnPauseChanged();
    }

    private void OnPauseChanged()
    {
        if (PauseChanged != null)
            PauseChanged(this);
    }
    
    // Called when the user triggers the home button in the InGameHUD GUI. This implementation
    // transitions to the main menu state, unloading the current level scene.
    public void HomeButtonInteracted(InGameHudController hudController, UIMouseStateEventArgs args)
    {
        LoadMainMenu();
    }
    
    private void LoadMainMenu()
    {
        // Time.timeScale is global and survives scene loads, so it is restored before leaving a
        // paused level.
        Time.timeScale = 1.0f;
        AppController.SharedAppController.LoadMainMenu(MainMenuController.TitlescreenMenuName);
    }
    
    // A Notification callback that's called when the victory screen GUI scene has been activated.
    // This implementation, in turn, subscribes itself to the victory screen UI controller's
    // delegate.
    public void VictoryScreenStarted(Notification notification)
    {
        VictoryScreenController victoryScreenController = notification.sender as VictoryScreenController;
        if (victoryScreenController != null)
        {
            victoryScreenController.HomeButtonInteracted += VictoryScreenHomeButtonInteracted;
            victoryScreenController.ReplayButtonInteracted += VictoryScreenReplayButtonInteracted;
            victoryScreenController.NextLevelButtonInteracted += VictoryScreenNextLevelButtonInteracted;
        }
        // The HUD window is hidden so only the victory screen is visible.
        HudController.Window.Hidden = true;
    }
    
    public void VictoryScreenHomeButtonInteracted(VictoryScreenController victoryScreenController)
    {
        LoadMainMenu();
    }
    
    public void VictoryScreenReplayButtonInteracted(VictoryScreenController victoryScreenController)
    {
        // Restored before reloading for the same reason as in LoadMainMenu.
        Time.timeScale = 1.0f;
        AppController.SharedAppController.LoadLevel();
    }
    public void VictoryScreenNextLevelButtonInteracted(VictoryScreenController victoryScreenController)
    {
        Time.timeScale = 1.0f;
        AppController.SharedAppController.LoadNextLevel();
    }
}
