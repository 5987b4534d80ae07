using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class provides adjustments based on the player's input functionality.
/// In general it regulates each players' active direction based on the user's
/// device acceleration. It can be attached to any score board entries that are
/// only representational on the board.
///
/// It is a specialized coordinator that is activated when the select control
/// method is the accelerometer.
/// </summary>
public class PlayerModelAccelerometerCoordinator : PlayerModelCoordinator
{
	/// <summary>
	/// Delegate that wraps the calls to determine player directions based on accelerometer input.
	/// </summary>
	public delegate CharacterMotor.Direction GetDirectionWithAcceleration(Vector3 acceleration);
	
	/// <summary>
	/// The component that encapsulates the accelerometer's toggle icon.
	/// </summary>
	[SerializeField]
	private UIComponent accelerometerIcon = null;
	
	/// <summary>
	/// Gets or sets the accelerometer icon, which is the component that encapsulates
	/// the accelerometer's toggle icon.
	/// </summary>
	public UIComponent AccelerometerIcon
	{
		get { return accelerometerIcon; }
		set { accelerometerIcon = value; }
	}
	
	/// <summary>
	/// The component that encapsulates the icons displayed for the player direction arrows.
	/// </summary>
	[SerializeField]
	private EnumeratedComponentController accelerometerDirectionArrowIcons = null;
	
	/// <summary>
	/// Gets or sets the accelerometer component that encapsulates the icons
	/// displayed for the player direction arrows.
	/// </summary>
	public EnumeratedComponentController AccelerometerDirectionArrowIcons
	{
		get { return accelerometerDirectionArrowIcons; }
		set { accelerometerDirectionArrowIcons = value; }
	}
	
	/// <summary>
	/// The minimum acceleration value to use before the player starts moving.
	/// </summary>
	[SerializeField]
	private float minAccelerationValue = .2f;
	
	/// <summary>
	/// The direction methods, which determine the player's desired direction based on accelerometer input.
	/// </summary>
	private Dictionary<ScreenOrientation, GetDirectionWithAcceleration> getDirectionWithAccelerationForDeviceOrientation;
	/// <summary>
	/// The table is built on first use and shared for the life of the component; an orientation
	/// missing from it makes the lookup below fall back to no direction.
	/// </summary>
	private Dictionary<ScreenOrientation, GetDirectionWithAcceleration> GetDirectionWithAccelerationForDeviceOrientation
	{
		get
		{
			if (getDirectionWithAccelerationForDeviceOrientation == null)
			{
				// Only the four fixed orientations get an entry, so face-up, face-down and unknown
				// orientations never produce a direction.
				getDirectionWithAccelerationForDeviceOrientation = new Dictionary<ScreenOrientation, GetDirectionWithAcceleration>();
				getDirectionWithAccelerationForDeviceOrientation.Add(ScreenOrientation.Portrait, GetDesiredDirectionWithAccelerationPortrait);
				getDirectionWithAccelerationForDeviceOrientation.Add(ScreenOrientation.PortraitUpsideDown, GetDesiredDirectionWithAccelerationPortraitUpsideDown);
				getDirectionWithAccelerationForDeviceOrientation.Add(ScreenOrientation.LandscapeLeft, GetDesiredDirectionWithAccelerationLandscapeLeft);
				getDirectionWithAccelerationForDeviceOrientation.Add(ScreenOrientation.LandscapeRight, GetDesiredDirectionWithAccelerationLandscapeRight);
			}
			return getDirectionWithAccelerationForDeviceOrientation;
		}
	}
	
	/// <summary>
	/// The most recently determined direction. Use this to set whether the player should change direction and on which axis.
	/// </summary>
	public CharacterMotor.Direction DesiredDirection { get; set; }
	
	#region MonoBehaviour Methods
	
	public override void Awake()
	{
		// Base implementation.
		base.Awake();
		
		/* Subscribe to GUI notifications. */
		SubscribeToGUINotifications();
		
		DesiredDirection = CharacterMotor.Direction.None;
	}
	
	public override void OnDestroy()
	{
		// Base implementation.
		base.OnDestroy();
		
		/* Unsubscribe from GUI notifications. */
		UnsubscribeFromGUINotifications();
	}
	
	public override void PlayerDidBecomeActive(PlayerSpawnControllerEventArgs playerSpawnControllerArgs)
	{
		// Base implementation.
		base.PlayerDidBecomeActive(playerSpawnControllerArgs);
		
		/* Initialize the GUI icon's visibilty. */
		SetupGUIVisibility();
		
		/* Store the delegated methods to determine the player's desired direction with acceleration input. */
		PlayerSpawnController playerSpawnController = playerSpawnControllerArgs.PlayerSpawnController;
		// The cast yields null if the registered coordinator is of another type, and the
		// assignment that follows would then throw; the input side needs this link to read
		// DesiredDirection.
		PlayerAccelerometerInputCoordinator accelerometerInputCoordinator =
			playerSpawnController.PlayerInputCoordinators[LevelConfiguration.ControlSetting.Accelerometer] as PlayerAccelerometerInputCoordinator;
		accelerometerInputCoordinator.ModelCoordinator = this;
	}
	
	/// <summary>
	/// Initializes the hud controller's components' visibility.
	/// It relies on the control settings to determine this.
	/// </summary>
	private void SetupGUIVisibility()
	{
		if (AccelerometerIcon == null)
		{
			return;
		}
		
		// The icon is shown only while the accelerometer is the chosen control, and this is
		// checked again each time the HUD hands over a new icon.
		AccelerometerIcon.Hidden = !IsAccelerometerInputSelected();
	}
	
	/// <summary>
	/// Gets a value indicating whether the settings indicate that input
	/// should come from the accelerometer.
	/// </summary>
	/// <returns>
	/// <c>true</c> if accelerometer inpu tselected; otherwise, <c>false</c>.
	/// </returns>
	public bool IsAccelerometerInputSelected()
	{
		LevelConfiguration.ControlSetting controlSetting = UserPreferencesContext.CurrentContext.ControlSetting;
		return controlSetting == LevelConfiguration.ControlSetting.Accelerometer;
	}

	/// <summary>
	/// Updates each player's current direction on each frame in which the accelerometer
	/// is the selected control setting.
	/// </summary>
	public void Update()
	{
		if (!IsAccelerometerInputSelected())
		{
			return;
		}
		
		// Sampled every frame, but a reading below the threshold leaves the last desired direction
		// untouched.
		UpdatePlayerDirectionWithAcceleration(Input.acceleration);
	}
	
	#endregion
	
	#region Event Handlers
	
	/// <summary>
	/// Updates the player's direction with the specified acceleration.
	/// </summary>
	/// <param name='acceleration'>
	/// The player's acceleration.
	/// </param>
	private void UpdatePlayerDirectionWithAcceleration(Vector3 acceleration)
	{
		CharacterMotor.Direction direction = GetDesiredDirectionWithAcceleration(acceleration);
		// A reading inside the dead zone returns early, so the arrow keeps showing the last
		// direction instead of clearing.
		if (direction == CharacterMotor.Direction.None)
		{
			return;
		}

		// Update the desired direction.
		DesiredDirection = direction;
		
		/* Make sure the direction arrow is visible. */
		AccelerometerDirectionArrowIcons.MainComponent.Hidden = false;
		
		/* Set the displayed direction. */
		AccelerometerDirectionArrowIcons.SetVisibleComponentIndex((int)DesiredDirection);
	}

	/// <summary>
	/// Gets the desired direction of the player's motor with the accelerometer's sampling value.
	/// </summary>
	/// <returns>
	/// The desired direction with device orientation.
	/// </returns>
	private CharacterMotor.Direction GetDesiredDirectionWithAcceleration(Vector3 acceleration)
	{
		GetDirectionWithAcceleration getDirectionWithAcceleration;
		// Screen.orientation gives the interface orientation, so a tilt is read relative to how
		// the screen is drawn rather than how the device is held.
		if (!GetDirectionWithAccelerationForDeviceOrientation.TryGetValue(Screen.orientation, out getDirectionWithAcceleration))
		{
			return CharacterMotor.Direction.None;
		}
		
		return getDirectionWithAcceleration(acceleration);
	}

	/// <summary>
	/// Gets the desired direction when the device is in the portrait orientation.
	/// </summary>
	/// <returns>
	/// The desired direction to use with the accelerometer in portrait mode.
	/// </returns>
	/// <param name='acceleration'>
	/// The direction value on which to base the desired direction.
	/// </param>
	private CharacterMotor.Direction GetDesiredDirectionWithAccelerationPortrait(Vector3 acceleration)
	{
		// The dominant axis wins and ties go to horizontal; for example x = 0.3, y = -0.5 gives a
		// vertical reading of -0.5, which is Down.
		if (Mathf.Abs(acceleration.x) >= Mathf.Abs(acceleration.y))
		{
			return GetHorizontalDirectionWithAcceleration(acceleration.x);
		}
		
		return GetVerticalDirectionWithAcceleration(acceleration.y);
	}

	/// <summary>
	/// Gets the desired direction when the device is in the Portrait Upside Down orientation.
	/// </summary>
	/// <returns>
	/// The desired direction to use with the accelerometer in portrait upside down mode.
	/// </returns>
	/// <param name='acceleration'>
	/// The direction value on which to base the desired direction.
	/// </param>
	private CharacterMotor.Direction GetDesiredDirectionWithAccelerationPortraitUpsideDown(Vector3 acceleration)
	{
		// Upside down, both axes are negated, so the same physical tilt maps to the opposite
		// screen direction.
		if (Mathf.Abs(acceleration.x) >= Mathf.Abs(acceleration.y))
		{
			return GetHorizontalDirectionWithAcceleration(-1 * acceleration.x);
		}
		
		return GetVerticalDirectionWithAcceleration(-1 * acceleration.y);
	}

	/// <summary>
	/// Gets the desired direction when the device is in the Landscape Left orientation.
	/// </summary>
	/// <returns>
	/// The desired direction for accelerometer input when in the Landscope Left orientation.
	/// </returns>
	/// <param name='acceleration'>
	/// The direction value on which to base the desired direction.
	/// </param>
	private CharacterMotor.Direction GetDesiredDirectionWithAccelerationLandscapeLeft(Vector3 acceleration)
	{
		// In landscape the device axes are swapped: device y drives horizontal movement and device
		// x drives vertical movement.
		if (Mathf.Abs(acceleration.y) >= Mathf.Abs(acceleration.x))
		{
			return GetHorizontalDirectionWithAcceleration(-1 * acceleration.y);
		}
		
		return GetVerticalDirectionWithAcceleration(acceleration.x);
	}

	/// <summary>
	/// Gets the desired direction when the device is in the Landscape Right orientation.
	/// </summary>
	/// <returns>
	/// The desired direction for accelerometer input when in the Landscope Right orientation.
	/// </returns>
	/// <param name='acceleration'>
	/// The direction value on which to base the desired direction.
	/// </param>
	private CharacterMotor.Direction GetDesiredDirectionWithAccelerationLandscapeRight(Vector3 acceleration)
	{
		// This is the mirror of Landscape Left: y is used as is and x is negated.
		if (Mathf.Abs(acceleration.y) >= Mathf.Abs(acceleration.x))
		{
			return GetHorizontalDirectionWithAcceleration(acceleration.y);
		}
		
		return GetVerticalDirectionWithAcceleration(-1 * acceleration.x);
	}
	
	/// <summary>
	/// Gets the horizontal direction with acceleration.
	/// </summary>
	/// <returns>
	/// The horizontal direction with acceleration.
	/// </returns>
	/// <param name='acceleration'>
	/// Acceleration.
	/// </param>
	private CharacterMotor.Direction GetHorizontalDirectionWithAcceleration(float acceleration)
	{
		// Readings strictly below minAccelerationValue count as no tilt; with the default 0.2, a
		// reading of 0.19 gives None and 0.2 moves the player.
		if (Mathf.Abs(acceleration) < minAccelerationValue)
		{
			return CharacterMotor.Direction.None;
		}
		// Zero can only get here when minAccelerationValue is zero or below, and in that case it
		// counts as Right.
		if (acceleration >= 0)
		{
			return CharacterMotor.Direction.Right;
		}
		
		return CharacterMotor.Direction.Left;
	}

	/// <summary>
	/// Gets the vertical direction with acceleration.
	/// </summary>
	/// <returns>
	/// The vertical direction with acceleration.
	/// </returns>
	/// <param name='acceleration'>
	/// Acceleration.
	/// </param>
	private CharacterMotor.Direction GetVerticalDirectionWithAcceleration(float acceleration)
	{
		if (Mathf.Abs(acceleration) < minAccelerationValue)
		{
			return CharacterMotor.Direction.None;
		}
		// As in the horizontal case, positive readings map to Up and negative readings map to
		// Down.
		if (acceleration >= 0)
		{
			return CharacterMotor.Direction.Up;
		}
		
		return CharacterMotor.Direction.Down;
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
		// Notifications from any other sender are ignored, which leaves the inspector-assigned
		// icons in place.
		if (hudController != null)
		{
			AccelerometerIcon = hudController.TiltControlIcon;
			AccelerometerDirectionArrowIcons = hudController.DirectionArrowIcons;
			
			// The visibility is applied again because the HUD may become active after the player
			// did.
			SetupGUIVisibility();
		}
	}
	
	#endregion
}
