using UnityEngine;

/// <summary>
/// Manages the way a player sees all of its scores. For example, while
/// playing the level it determines what to do while the user has not
/// completed the level, while the user is on the victory screen, and
/// even while the user is on the level selection screen.
/// </summary>
public class PlayersScoreCoordinator : PlayerModelCoordinator
{
	/// <summary>
	/// The score controller for the player's score.
	/// </summary>
	private ScoreController score;
	
    #region MonoBehaviour Methods.

	public override void PlayerDidBecomeActive(PlayerSpawnControllerEventArgs eventArgs)
	{
		/* Base implementation. */
		base.PlayerDidBecomeActive(eventArgs);
		
		/* Update score. */
		PlayerController playerController = eventArgs.PlayerController;
		score = playerController.Score;
	}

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
	/// Invoked when the victory screen has started and tehrefore is ready for
	/// end level actions.
	/// </summary>
	/// <param name='notification'>
	/// The notification that encpasulates the data.
	/// </param>
	public void VictoryScreenStarted(Notification notification)
	{
		VictoryScreenController victoryScreenController = notification.sender as VictoryScreenController;
		// A victory screen that appears before any player became active is left unfilled.
		if (victoryScreenController == null || score == null)
		{
			return;
		}
		
		/* The victory screen controller has scores for each player that we want to update. */
		foreach(ScoreComponentController component in victoryScreenController.ScoreComponentsByCategory.Values)
		{
			/* Update the component with the score of the respective player. */
			component.PointValue = score.PointsTotalForCategory(component.ScoreCategory);
		}
		
		/* Update the victory screen to show the player points. */
		victoryScreenController.LevelTotalScore = score.PointsTotal;
		// The animation starts only after all values are set, so it counts up to the final totals.
		victoryScreenController.StartScoreComponentsAnimation();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
    public override void OnDestroy()
    {
		/* Base implementation. */
		base.OnDestroy();
		
		/* Unsubscribe from events. */
		UnsubscribeFromGUINotifications();
    }
    
    #endregion

	#region Event Notifications

	/// <summary>
	/// Subscribes to notification center notifications.
	/// </summary>
	public void SubscribeToGUINotifications()
	{
		NotificationCenter.DefaultCenter.AddSubscriber(VictoryScreenController.StartedNotification, this, "VictoryScreenStarted");
	}
	
	/// <summary>
	/// Unsubscribes from notification center notifications.
	/// </summary>
	public void UnsubscribeFromGUINotifications()
	{
		NotificationCenter.DefaultCenter.RemoveSubscriber(VictoryScreenController.StartedNotification, this, "VictoryScreenStarted");
	}

	#endregion
}
