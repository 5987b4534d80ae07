using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class provides adjustments based on the player's input functionality.
/// In general it regulates each players' active direction based on control
/// manipulations in the game's UI. It can be attached to any score board
/// entries that are only representational on the board.
///
/// It is a specialized coordinator that is activated when the select control
/// method is the the virtual dpad.
/// </summary>
public class PlayerModelUIInputCoordinator : PlayerModelCoordinator
{
	#region Inspector Properties
	
	/// <summary>
	/// The UIComponent associated with the action to move the player in the up direction.
	/// </summary>
	[SerializeField]
	private UIComponent upButtonComponent = null;
	
	/// <summary>
	/// The UIComponent associated with the action to move the player in the left direction.
	/// </summary>
	[SerializeField]
	private UIComponent leftButtonComponent = null;
	
	/// <summary>
	/// The UIComponent associated with the action to move the player in the down direction.
	/// </summary>
	[SerializeField]
	private UIComponent downButtonComponent = null;
	
	/// <summary>
	/// The UIComponent associated with the action to move the player in the right direction.
	/// </summary>
	[SerializeField]
	private UIComponent rightButtonComponent = null;
	
	/// <summary>
	/// The dictionary with the directions for interacted components.
	/// </summary>
	private Dictionary<UIComponent, CharacterMotor.Direction> directionForInteractedComponent;
	
	/// <summary>
	/// Gets the direction for interacted component.
	/// </summary>
	/// <value>
	/// The direction for interacted component..
	/// </value>
	private Dictionary<UIComponent, CharacterMotor.Direction> DirectionForInteractedComponent
	{
		get
		{
			// The map is built once the up button exists, and again after the HUD reassigns the
			// buttons.
			if (directionForInteractedComponent == null && upButtonComponent != null)
			{
				directionForInteractedComponent = new Dictionary<UIComponent, CharacterMotor.Direction>();
				// Indexer assignment is used instead of Add, so a shared reference overwrites the
				// earlier entry instead of throwing; a null button would throw here.
				directionForInteractedComponent[upButtonComponent] = CharacterMotor.Direction.Up;
				directionForInteractedComponent[leftButtonComponent] = CharacterMotor.Direction.Left;
				directionForInteractedComponent[downButtonComponent] = CharacterMotor.Direction.Down;
				directionForInteractedComponent[rightButtonComponent] = CharacterMotor.Direction.Right;
			}
			return directionForInteractedComponent;
		}
	}
	
	/// <summary>
	/// The most recently determined direction. Use this to set whether the player should change direction and on which axis.
	/// </summary>
	public CharacterMotor.Direction DesiredDirection { get; set; }
	
	#endregion

	#region MonoBehaviour Methods
	
	public override void Awake()
	{
		/* Base implementation. */
		base.Awake();
		
		/* Subscribe to GUI notifications. */
		SubscribeToGUINotifications();
		
		/* Initialize the desired direction, or the direction the player
		 * will go based on most recent input. */
		DesiredDirection = CharacterMotor.Direction.None;
	}
	
	public override void OnDestroy()
	{
		/* Base implementation. */
		base.OnDestroy();
		
		/* Unsubscribe from GUI notifications. */
		UnsubscribeFromGUINotifications();
	}
	
	public override void PlayerDidBecomeActive(PlayerSpawnControllerEventArgs playerSpawnControllerArgs)
	{
		/* Base implementation. */
		base.PlayerDidBecomeActive(playerSpawnControllerArgs);
		
		/* Initialize the GUI icon's visibilty. */
		SetupGUIVisibility();
		
		/* Store the delegated methods to determine the player's desired direction with input. */
		PlayerSpawnController playerSpawnController = playerSpawnControllerArgs.PlayerSpawnController;
		PlayerUIInputCoordinator uiInputCoordinator =
			playerSpawnController.PlayerInputCoordinators[LevelConfiguration.ControlSetting.VirtualDpad] as PlayerUIInputCoordinator;
		// If the VirtualDpad entry is not a PlayerUIInputCoordinator, the cast is null and this
		// line throws.
		uiInputCoordinator.ModelCoordinator = this;
	}
	
	#endregion

	#region Utilities

	/// <summary>
	/// Initializes the directional control GUI controller's components' visibility.
	/// It relies on the control settings to determine this.
	/// </summary>
	private void SetupGUIVisibility()
	{
		// This is null until the buttons are known, which also keeps the parent access below safe.
		if (DirectionForInteractedComponent == null)
		{
			return;
		}
		
		// Obtain reference to the control settings.
		LevelConfiguration.ControlSetting controlSetting = UserPreferencesContext.CurrentContext.ControlSetting;
		bool isUIButtonsInputMethodSelected = controlSetting == LevelConfiguration.ControlSetting.VirtualDpad;
		
		// Update the visibility of the GUI icons.
		upButtonComponent.ParentComponent.Hidden = !isUIButtonsInputMethodSelected;
	}
	
	public void MovePlayerUp()
	{
		MovePlayer(CharacterMotor.Direction.Up);
	}
	
	public void MovePlayer(CharacterMotor.Direction direction)
	{
		DesiredDirection = direction;
	}
	
	public void MovePlayerLeft()
	{
		MovePlayer(CharacterMotor.Direction.Left);
	}
	
	public void MovePlayerDown()
	{
		MovePlayer(CharacterMotor.Direction.Down);
	}
	
	public void MovePlayerRight()
	{
		MovePlayer(CharacterMotor.Direction.Right);
	}

	/// <summary>
	/// Invoked when the hud's control pad has been interacted
	/// </summary>
	/// <param name='hudController'>
	/// The input controller responsible for controlling the movement of the players.
	/// </param>
	/// <param name='args'>
	/// The eventargs.
	/// </param>
	public void HudControlPadInteracted(InGameHudController hudController, UIMouseStateEventArgs args)
	{
		// A touch outside every button gives null, and the desired direction stays unchanged.
		UIComponent component = GetInteractedComponent(args);
		MovePlayerWithInteractedComponent(component);
		
		/* Clear the input states due to the nature of the input. */
		foreach (PlayerController player in ActivePlayers)
		{
			player.ResetInput();
		}
	}

	/// <summary>
	/// Gets the interacted component.
	/// </summary>
	/// <returns>
	/// The interacted component.
	/// </returns>
	/// <param name='args'>
	/// The eventargs.
	/// </param>
	private UIComponent GetInteractedComponent(UIMouseStateEventArgs args)
	{
		foreach(UIComponent component in DirectionForInteractedComponent.Keys)
		{
			Rect uiRect = component.UIRect;
			// Button rects are tested in dictionary order, and the first hit wins if two buttons
			// overlap.
			if (uiRect.Contains(args.MouseState.GUIPosition))
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Moves the player with the interacted component.
	/// </summary>
	/// <param name='component'>
	/// The interacted component.
	/// </param>
	private void MovePlayerWithInteractedComponent(UIComponent component)
	{
		if (component == null)
		{
			return;
		}
		CharacterMotor.Direction direction;
		if (DirectionForInteractedComponent.TryGetValue(component, out direction))
		{
			MovePlayer(direction);
		}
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
			upButtonComponent = hudController.UpButtonComponent;
			leftButtonComponent = hudController.LeftButtonComponent;
			downButtonComponent = hudController.DownButtonComponent;
			rightButtonComponent = hudController.RightButtonComponent;
			directionForInteractedComponent = null;
			// Removed before it is added, so repeated notifications from the same HUD keep one
			// subscription.
			hudController.ControlPadInteracted -= HudControlPadInteracted;
			hudController.ControlPadInteracted += HudControlPadInteracted;
			
			SetupGUIVisibility();
		}
	}
	
	#endregion
}
