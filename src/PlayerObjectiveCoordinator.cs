using UnityEngine;

/// <summary>
/// Manages the way a player sees the objectives. It manages the
/// status updates of those objectives and their presentation to the
/// player.
/// </summary>
public class PlayerObjectiveCoordinator : PlayerModelCoordinator
{
	/// <summary>
	/// The objective controller.
	/// </summary>
	[SerializeField]
	private InGameObjectiveController objectiveController = null;
	
	/// <summary>
	/// The objective.
	/// </summary>
	[SerializeField]
	private ObjectiveController objective = null;
	
	/// <summary>
	/// Gets or sets the objective.
	/// </summary>
	/// <value>
	/// The objective.
	/// </value>
	public ObjectiveController Objective
	{
		get { return objective; }
		set
		{
			// Detaching before the swap keeps the old objective's status updates from reaching
			// this coordinator.
			EndObservingObjectiveIfNeeded();
			objective = value;
			BeginObservingObjectiveIfNeeded();
		}
	}
	
	/// <summary>
	/// The prefab to use when the objective has been completed.
	/// </summary>
	[SerializeField]
	private GameObject objectiveCompletedScorePrefab = null;
	
	/// <summary>
	/// Gets the objective completed score representation.
	/// </summary>
	/// <value>
	/// The objective completed score representation.
	/// </value>
	public ScoreEntryController ObjectiveCompletedScoreRepresentation
	{
		// Each read instantiates a new prefab copy, so read this only when one score entry should
		// be added.
		get
		{
			/* Obtain prefab. */
			if (objectiveCompletedScorePrefab == null)
			{
				return null;
			}
			
			/* Instantiate. */
			GameObject objectiveCompletedScoreObject = Instantiate(objectiveCompletedScorePrefab) as GameObject;
			
			/* Update the criteria of the instantiated components. */
			PlayerBasedScoreEntryController[] playerBasedScoreEntryComponents =
				objectiveCompletedScoreObject.GetComponentsInChildren<PlayerBasedScoreEntryController>();
			if (playerBasedScoreEntryComponents != null)
			{
				foreach (PlayerBasedScoreEntryController entry in playerBasedScoreEntryComponents)
				{
					// Each score entry in the copy is tied to the objective's player so its points
					// are credited to that player.
					entry.Player = Objective.Player;
				}
			}
			
			/* Obtain component that has the score representation. */
			// This is null if the prefab root has no ScoreEntryController.
			return objectiveCompletedScoreObject.GetComponent<ScoreEntryController>();
		}
	}
	
    #region MonoBehaviour Methods.
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
	public override void Awake()
	{
		/* Base implementation. */
		base.Awake();
		
		/* Subscribe to events. */
		SubscribeToGUINotifications();
	}
	
    /// <summary>
    /// Start this instance.
    /// </summary>
	public override void Start()
	{
		base.Start();
		
		/* Observe events from the objective, once even if it was set before. */
		EndObservingObjectiveIfNeeded();
		BeginObservingObjectiveIfNeeded();
	}
	
	/// <summary>
	/// Invoked when the player does become active and performs the
	/// necessary operations to prepare the player representation fo
	/// user interaction.
	/// </summary>
	/// <param name='eventArgs'>
	/// The eventargs from the player spawn controller.
	/// </param>
	public override void PlayerDidBecomeActive(PlayerSpawnControllerEventArgs eventArgs)
	{
		base.PlayerDidBecomeActive(eventArgs);
		
		/* Update the player in the GUI objective display. */
		Objective.Player = eventArgs.PlayerController;
		
		/* Update the text for the status. */
		ObjectiveStatusUpdated(Objective, null);
	}

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public override void OnDestroy()
    {
		base.OnDestroy();
		
		/* Unsubscribe from events. */
		UnsubscribeFromGUINotifications();
		EndObservingObjectiveIfNeeded();
    }
    
    #endregion

	#region GUI Interactions

	/// <summary>
	/// Begins observing objective if needed.
	/// </summary>
	private void BeginObservingObjectiveIfNeeded()
	{
		if (Objective != null)
		{
			Objective.StatusUpdatedEvent += ObjectiveStatusUpdated;
			Objective.CompletedEvent += ObjectiveCompleted;
			Objective.FailedEvent += ObjectiveFailed;
		}
	}
	
	/// <summary>
	/// Ends the observing objective if needed.
	/// </summary>
	private void EndObservingObjectiveIfNeeded()
	{
		if (Objective != null)
		{
			Objective.StatusUpdatedEvent -= ObjectiveStatusUpdated;
			Objective.CompletedEvent -= ObjectiveCompleted;
			Objective.FailedEvent -= ObjectiveFailed;
		}
	}

	/// <summary>
	/// Invoked when the objective has been updated.
	/// </summary>
	/// <param name='sender'>
	/// The sender who dcontains the objective.
	/// </param>
	/// <param name='args'>
	/// The args from the sender; not used.
	/// </param>
	public void ObjectiveStatusUpdated(object sender, System.EventArgs args)
	{
		UpdateInventoryGUI();
	}

	/// <summary>
	/// Changes the inventory GUI to match the rest of the items in the
	/// inventory.
	/// </summary>
	private void UpdateInventoryGUI()
	{
		// Once the objective is completed, the HUD is no longer updated, so the last shown state
		// stays on screen.
		if (Objective.Completed || objectiveController == null)
		{
			return;
		}
		
		/* Give the objective a chance to mess with the inventory controller. */
		Objective.AcceptController(objectiveController);
	}

	/// <summary>
	/// Invoked when the objective is completed.
	/// </summary>
	/// <param name='sender'>
	/// The sender.
	/// </param>
	/// <param name='args'>
	/// The args.
	/// </param>
	public void ObjectiveCompleted(object sender, System.EventArgs args)
	{
		// Guarded because the event could be raised when the objective is not actually completed.
		if (Objective == null || !Objective.Completed)
		{
			return;
		}
		
		/* Update the score with the objective scored. */
		ScoreController score = Objective.Player.Score;
		// The completion bonus is added before the best score is read, so the saved total includes
		// it.
		score.AddEntry(ObjectiveCompletedScoreRepresentation);
		
		UpdateBestScore();
	}

	/// <summary>
	/// Updates the level best score.
	/// </summary>
	private void UpdateBestScore()
	{
		// User preferences context.
		UserPreferencesContext userPreferencesContext = UserPreferencesContext.CurrentContext;
		
		// Level name.
		string levelName = userPreferencesContext.LevelName;

		// User score.
		int bestScore = Objective.Player.Score.PointsTotal;
		
		// Set the best score.
		UserProgressionContext userProgressionContext = UserProgressionContext.CurrentContext;
		userProgressionContext.SetLevelBestScore(levelName, bestScore);
		
		// Post to leaderboards.
		LeaderboardController.SharedController.PostUserScore(null, null);
	}

	/// <summary>
	/// Invoked when the objective has failed.
	/// </summary>
	/// <param name='sender'>
	/// The sender.
	/// </param>
	/// <param name='args'>
	/// The args.
	/// </param>
	public void ObjectiveFailed(object sender, System.EventArgs args)
	{
		if (Objective == null || !Objective.Failed)
		{
			return;
		}
		// A failed run also submits its score, the same way a completed run does.
		UpdateBestScore();
	}

	#endregion

	#region Event Notifications
	 
	/// <summary>
	/// Subscribes to notification center notifications.
	/// </summary>
	public void SubscribeToGUINotifications()
	{
		NotificationCenter.DefaultCenter.AddSubscriber(InGameHudController.BecameActiveNotification, this, "InGameHudBecameActive");
	}
	
	/// <summary>
	/// Invoked when the InGameHudController is active and thus has all of its
	/// components available for interaction.
	/// </summary>
	/// <param name='notification'>
	/// The notification.
	/// </param>
	public void InGameHudBecameActive(Notification notification)
	{
		InGameHudController hudController = notification.sender as InGameHudController;
		// The first HUD to become active wins; later notifications keep the existing objective
		// controller.
		if (hudController != null && objectiveController == null)
		{
			objectiveController = hudController.ObjectiveController;
			UpdateInventoryGUI();
		}
	}
	
	/// <summary>
	/// Unsubscribes from notification center notifications.
	/// </summary>
	public void UnsubscribeFromGUINotifications()
	{
		NotificationCenter.DefaultCenter.RemoveSubscriber(InGameHudController.BecameActiveNotification, this, "InGameHudBecameActive");
	}

	#endregion
}
