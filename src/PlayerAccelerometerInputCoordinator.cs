using UnityEngine;

/// <summary>
/// This class encapsulates the input-relevant items of a player's gameplay. In
/// general it regulates each players' active direction, that is the direction a
/// player is heading currently. It uses input from the accelerometer.
/// </summary>
public class PlayerAccelerometerInputCoordinator : PlayerInputCoordinator
{
	/// <summary>
	/// The model coordinator with which the input coordinator must sync status.
	/// </summary>
	public PlayerModelAccelerometerCoordinator ModelCoordinator { get; set; }
	
	#region PlayerInputCoordinator Public Methods
	
	/// <summary>
	/// Update the specified player.
	/// </summary>
	/// <param name='player'>
	/// Player.
	/// </param>
	public override void Update(PlayerController playerController)
	{
		/* Do not update if the model coordinator is default. */
		if (ModelCoordinator == null || ModelCoordinator.DesiredDirection == CharacterMotor.Direction.None)
		{
			return;
		}
		
		/* Determine if the desired direction changes. */
		playerController.SetDesiredDirection(ModelCoordinator.DesiredDirection);
		// The direction is consumed after one use, so each tilt past the threshold sends at most
		// one turn to the player.
		ModelCoordinator.DesiredDirection = CharacterMotor.Direction.None;
	}
	
	#endregion
}
