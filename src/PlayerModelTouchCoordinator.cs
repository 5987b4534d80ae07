using UnityEngine;

/// <summary>
/// This class provides adjustments based on the player's input functionality.
/// In general it regulates each players' active direction based on the user
/// sdevice touch. It can be attached to any score board entries that are
/// only representational on the board.
///
/// It is a specialized coordinator that is activated when the select control
/// method is the touch screen.
/// </summary>
public class PlayerModelTouchCoordinator : PlayerModelCoordinator
{
	/// <summary>
	/// The component that encapsulates the touch control's toggle icon.
	/// </summary>
	[SerializeField]
	private UIComponent touchControlIcon = null;
	
	/// <summary>
	/// Gets or sets the touch control icon, which is the component that encapsulates
	/// the touch control's toggle icon.
	/// </summary>
	public UIComponent TouchControlIcon
	{
		// The HUD replaces this when it becomes active; null means the visibility update skips
		// this icon.
		get { return touchControlIcon; }
		set { touchControlIcon = value; }
	}
	
	/// <summary>
	/// The component that encapsulates the icons displayed for the player direction arrows.
	/// </summary>
	[SerializeField]
	private EnumeratedComponentController touchDirectionArrowIcons = null;
	
	/// <summary>
	/// Gets or sets the touch component that encapsulates the icons
	/// displayed for the player direction arrows.
	/// </summary>
	public EnumeratedComponentController TouchDirectionArrowIcons
	{
		get { return touchDirectionArrowIcons; }
		set { touchDirectionArrowIcons = value; }
	}
	
	/// <summary>
	/// Unity representation of the hand shown in the menu when the touchscreen is active.
	/// </summary>
	[SerializeField]
	private UIComponent touchControlHand = null;
	
	/// <summary>
	/// Gets or sets the touch control hand.
	/// </summary>
	/// <value>
	/// The touch control hand.
	/// </value>
	public UIComponent TouchControlHand
	{
		get { return touchControlHand; }
		set { touchControlHand = value; }
	}
	
	/// <summary>
	/// The player's controller.
	/// </summary>
	private PlayerController playerController;
	
	#region MonoBehaviour Methods
	
	public override void Awake()
	{
		// Base implementation.
		base.Awake();
		
		/* Subscribe to GUI notifications. */
		SubscribeToGUINotifications();
	}
	
	public override void OnDestroy()
	{
		// Base implementation.
		base.OnDestroy();
		
		/* Unsubscribe from GUI notifications. */
		UnsubscribeFromGUINotifications();
	}
	
	/// <summary>
	/// Updates the touch coordinators.
	/// </summary>
	public void Update()
	{
		// Before any player has become active, or before the HUD has provided the arrows, nothing
		// is drawn.
		if (!IsTouchInputSelected() || playerController == null || TouchDirectionArrowIcons == null)
		{
			return;
		}
		
		/* Ensure direction shown. */
		TouchDirectionArrowIcons.MainComponent.Hidden = false;
		
		/* Determine the displayed direction. */
		CharacterMotor.Direction directionToShow = playerController.Motor.DesiredDirection;
		
		// When no turn is pending, the arrow falls back to the current heading, so it never shows
		// the None index.
		if (directionToShow == CharacterMotor.Direction.None)
		{
			// The arrow index is taken from the enum value, so the arrow components must follow
			// the same order as CharacterMotor.Direction.
			directionToShow = playerController.Motor.CurrentDirection;
		}
		
		/* Set the displayed direction. */
		TouchDirectionArrowIcons.SetVisibleComponentIndex((int)directionToShow);
	}
	
	public override void PlayerDidBecomeActive(PlayerSpawnControllerEventArgs playerSpawnControllerArgs)
	{
		// Base implementation.
		base.PlayerDidBecomeActive(playerSpawnControllerArgs);
		
		/* Initialize the GUI icon's visibilty. */
		SetupGUIVisibility();
		
		/* Store the player controller. */
		playerController = playerSpawnControllerArgs.PlayerController;
	}
	
	#endregion
	
	#region Event Notifications
	
	/// <summary>
	/// Subscribes to game hud notifications.
	/// </summary>
	public void SubscribeToGUINotifications()
	{
		NotificationCenter.DefaultCenter.AddSubscriber(InGameHudController.BecameActiveNotification, this, "InGameHudBecameActive");
	}
	
	/// <summary>
	/// Unsubscribes from game hud notifications.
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
			TouchControlIcon = hudController.TouchControlIcon;
			TouchDirectionArrowIcons = hudController.DirectionArrowIcons;
			// All three HUD parts are swapped in before the visibility is applied to them
			// together.
			TouchControlHand = hudController.TouchControlHand;
			
			SetupGUIVisibility();
		}
	}
	
	#endregion
	
	#region Utilities
	
	/// <summary>
	/// Initializes the hud controller's components' visibility.
	/// It relies on the control settings to determine this.
	/// </summary>
	private void SetupGUIVisibility()
	{
		// Each part is null-checked on its own, so a HUD without the hand still updates the other
		// parts.
		if (TouchControlIcon != null)
		{
			TouchControlIcon.Hidden = !IsTouchInputSelected();
		}
		
		if (TouchDirectionArrowIcons != null)
		{
			TouchDirectionArrowIcons.MainComponent.Hidden = !IsTouchInputSelected();
		}
		
		if (TouchControlHand != null)
		{
			TouchControlHand.Hidden = !IsTouchInputSelected();
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether the settings indicate that input
	/// should come from the user touching the screen.
	/// </summary>
	/// <returns>
	/// <c>true</c> if touch input is selected; otherwise, <c>false</c>.
	/// </returns>
	private bool IsTouchInputSelected()
	{
		LevelConfiguration.ControlSetting controlSetting = UserPreferencesContext.CurrentContext.ControlSetting;
		return controlSetting == LevelConfiguration.ControlSetting.Touch;
	}
	
	#endregion
}
