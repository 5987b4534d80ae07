using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PlayerSpawnControllerEventArgs : System.EventArgs
{
    public PlayerSpawnControllerEventArgs(PlayerSpawnController playerSpawnController, PlayerController playerController)
    {
        PlayerSpawnController = playerSpawnController;
        PlayerController = playerController;
    }

    public PlayerSpawnController PlayerSpawnController { get; set; }
    public PlayerController PlayerController { get; set; }
}

/// <summary>
/// Spawns players, assigns input from the user's control preference, and re-spawns dead players
/// after a delay.
/// </summary>
public class PlayerSpawnController : EntitySpawnController
{
    #region Public Events
    public event System.EventHandler PlayerDidBecomeActiveEvent;
    public event System.EventHandler PlayerDidBecomeInactiveEvent;
    #endregion

    #region Public Properties 
    /// <summary>
    /// Only players that are alive are kept in this set; dead ones wait in the queue until they
    /// respawn.
    /// </summary>
    HashSet<PlayerController> spawnedPlayers = new HashSet<PlayerController>();
    Queue<GameObject> respawnablePlayerInstances = new Queue<GameObject>();

    [SerializeField]
    float respawnTimeout;
    public float RespawnTimeout
    {
        get
        {
            return respawnTimeout;
        }

        set
        {
            respawnTimeout = value;
        }
    }

    Dictionary<LevelConfiguration.ControlSetting, PlayerInputCoordinator> playerInputCoordinators;
    public Dictionary<LevelConfiguration.ControlSetting, PlayerInputCoordinator> PlayerInputCoordinators
    {
        get
        {
            if (playerInputCoordinators == null) {
                playerInputCoordinators = new Dictionary<LevelConfiguration.ControlSetting, PlayerInputCoordinator>();
                #if UNITY_ANDROID || UNITY_IPHONE
                playerInputCoordinators[LevelConfiguration.ControlSetting.Touch] = new PlayerTouchInputCoordinator();
                #else
                playerInputCoordinators[LevelConfiguration.ControlSetting.Touch] = new PlayerMouseInputCoordinator();
                #endif
                playerInputCoordinators[LevelConfiguration.ControlSetting.VirtualDpad] = new PlayerUIInputCoordinator();
                playerInputCoordinators[LevelConfiguration.ControlSetting.Accelerometer] = new PlayerAccelerometerInputCoordinator();
            }

            return playerInputCoordinators;
        }
    }

    GameplayController gameplayController;
    public GameplayController GameplayController
    {
        get
        {
            return gameplayController;
        }

        set
        {
            if (gameplayController != null) {
                gameplayController.PauseChanged -= GameplayControllerPauseChanged;
            }

            gameplayController = value;

            if (gameplayController != null) {
                gameplayController.PauseChanged += GameplayControllerPauseChanged;
            }
        }
    }

    #endregion

    #region Spawn Controller Overrides 
    public override void DidSpawnEntityAtNode(GameObject entity, EntitySpawnNode node)
    {
        base.DidSpawnEntityAtNode(entity, node);
        var playerController = entity.GetComponent<PlayerController>();
        if (playerController != null) {
            spawnedPlayers.Add(playerController);
            // Activating a player subscribes its events, so it must be matched with
            // PlayerDidBecomeInactive to avoid duplicate handlers.
            PlayerDidBecomeActive(playerController);
        }
    }
    #endregion

    #region PlayerCoordinator Management 

    public void PlayerDidBecomeActive(PlayerController playerController)
    {
        if (playerController == null) {
            return;
        }

        // All players share the single coordinator instance kept for each control setting.
        playerController.InputCoordinator = GetPlayerInputCoordinator();
        playerController.DiedEvent += PlayerDidDie;
        playerController.LevelCompletedEvent += PlayerDidCompleteLevel;
        playerController.LevelFailedEvent += PlayerDidFailLevel;

        if (PlayerDidBecomeActiveEvent != null) {
            PlayerDidBecomeActiveEvent(this, new PlayerSpawnControllerEventArgs(this, playerController));
        }
    }

    PlayerInputCoordinator GetPlayerInputCoordinator()
    {
        var playerControlSetting = UserPreferencesContext.CurrentContext.ControlSetting;
        // A control setting missing from the dictionary throws KeyNotFoundException.
        return PlayerInputCoordinators[playerControlSetting];
    }
    #endregion

    #region Player event handling

    #region Death Handling 
    public void PlayerDidDie(object sender, System.EventArgs args)
    {
        var playerController = sender as PlayerController;
        if (playerController == null) {
            return;
        }

        // The player is queued for respawn before being deactivated, so listeners to the inactive
        // event already see it removed from spawnedPlayers.
        PreparePlayerForRespawn(playerController);
        PlayerDidBecomeInactive(playerController);
    }

    public void PlayerDidBecomeInactive(PlayerController playerController)
    {
        if (playerController == null) {
            return;
        }

        playerController.DiedEvent -= PlayerDidDie;
        playerController.LevelCompletedEvent -= PlayerDidCompleteLevel;
        playerController.LevelFailedEvent -= PlayerDidFailLevel;

        if (PlayerDidBecomeInactiveEvent != null) {
            PlayerDidBecomeInactiveEvent(this, new PlayerSpawnControllerEventArgs(this, playerController));
        }
    }

    void PreparePlayerForRespawn(PlayerController playerController)
    {
        spawnedPlayers.Remove(playerController);
        playerController.gameObject.SetActiveRecursively(false);

        respawnablePlayerInstances.Enqueue(playerController.gameObject);
        // Each death starts its own coroutine and queues one instance, so respawns happen in order
        // of death, each after the timeout.
        StartCoroutine("RespawnPlayer");
    }

    IEnumerator RespawnPlayer()
    {
        yield return new WaitForSeconds(respawnTimeout);
        // Returns without spawning if the queue is already empty.
        if (respawnablePlayerInstances.Count <= 0) {
            yield break;
        }
        
        GameObject playerInstance = respawnablePlayerInstances.Dequeue();
        SpawnEntityAtNode(playerInstance, GetRandomNode());
    }
    #endregion

    #region PlayerCompletion Handling
    public void PlayerDidCompleteLevel(object sender, System.EventArgs args)
    {
        SoundEngine.DefaultEngine.StopMusic();
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.LevelCompletedAudioClip);
        AppController.SharedAppController.LoadVictoryScreen();
    }

    public void PlayerDidFailLevel(object sender, System.EventArgs args)
    {
        SoundEngine.DefaultEngine.StopMusic();
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.GameOverAudioClip);
        AppController.SharedAppController.LoadFailureScreen();
    }
    #endregion
    #endregion

    #region PlayerController on-the-fly management
    public void GameplayControllerPauseChanged(GameplayController controller)
    {
        // Pausing unsubscribes player events and resuming subscribes them again, so every pause
        // must be followed by a resume to keep the handlers balanced.
        if (gameplayController.Paused) {
            DeactivatePlayers();
        } else {
            ActivatePlayers();
        }
    }

    void DeactivatePlayers()
    {
        foreach (var playerController in spawnedPlayers) {
            PlayerDidBecomeInactive(playerController);
        }
    }

    void ActivatePlayers()
    {
        foreach (var playerController in spawnedPlayers) {
            PlayerDidBecomeActive(playerController);
        }
    }
    #endregion
}
