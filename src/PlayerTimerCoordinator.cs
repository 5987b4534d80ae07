using UnityEngine;

/// <summary>
/// Defines the behaviors and functinoality of the respective player's timers.
/// These include the life timer and the grace timer.
/// </summary>
public class PlayerTimerCoordinator : PlayerModelCoordinator
{
	/// <summary>
	/// The player's life timer.
	/// </summary>
	[SerializeField]
	private Timer playerLifetimer = null;
	
	/// <summary>
	/// Gets the player's life timer.
	/// </summary>
	public Timer PlayerLifetimer
	{
		get { return playerLifetimer; }
	}
	
	/// <summary>
	/// The player's grace timer for being on top of itself.
	/// </summary>
	[SerializeField]
	private Timer playerGraceTimer = null;
	
	/// <summary>
	/// Gets the player's grace timer.
	/// </summary>
	public Timer PlayerGraceTimer
	{
		get { return playerGraceTimer; }
	}
	
	/// <summary>
	/// The player's gauge timer for displaying the lifetimer countdown.
	/// </summary>
	[SerializeField]
	private Transform timerGaugeTransform = null;
	
	/// <summary>
	/// Gets the timer gauge transform.
	/// </summary>
	/// <value>
	/// The timer gauge transform.
	/// </value>
	public Transform TimerGaugeTransform
	{
		get { return timerGaugeTransform; }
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
	/// Raises the destroy event.
	/// </summary>
    public override void OnDestroy()
    {
		/* Base implementation. */
		base.OnDestroy();
		
		/* Unsubscribe from events. */
		UnsubscribeFromGUINotifications();
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
	public virtual void Update()
	{
		UpdateTimerGauge();
	}
	
	#endregion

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
		/* Base implementation. */
		base.PlayerDidBecomeActive(eventArgs);
		
		/* Update timers. */
		PlayerController playerController = eventArgs.PlayerController;
		// The player shares this coordinator's timer instances, so the gauge reflects the player's
		// own countdown.
		playerController.Lifetimer = playerLifetimer;
		playerController.GraceTimer = playerGraceTimer;
		
		/* Update the gauge timer. */
		UpdateTimerGauge();
	}

	#region GUI Interactions
	
	/// <summary>
	/// Updates the level timer gauge.
	/// </summary>
	private void UpdateTimerGauge()
	{
		// No gauge is drawn until the HUD supplies its transform or one is set in the inspector.
		if (timerGaugeTransform != null)
		{
			timerGaugeTransform.localRotation = GetTimerGaugeRotation();
		}
	}
	
	/// <summary>
	/// Gets the level timer gauge rotation.
	/// </summary>
	/// <returns>
	/// The level timer gauge rotation.
	/// </returns>
	private Quaternion GetTimerGaugeRotation()
	{
		// The angle goes from 0 degrees when full to 180 degrees when empty; for example, MaxTime
		// 60 and Time 15 give 135 degrees. A MaxTime of zero makes this value NaN.
		float angle = (playerLifetimer.MaxTime - playerLifetimer.Time) / playerLifetimer.MaxTime * 180f;
		return Quaternion.Euler(0f, 0f, angle);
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
	/// Unsubscribes from notification center notifications.
	/// </summary>
	public void UnsubscribeFromGUINotifications()
	{
		NotificationCenter.DefaultCenter.RemoveSubscriber(InGameHudController.BecameActiveNotification, this, "InGameHudBecameActive");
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
		if (hudController != null)
		{
			timerGaugeTransform = hudController.LifetimeController.TimerGaugeTransform;
			UpdateTimerGauge();
		}
	}

	#endregion
}
