using UnityEngine;

/// <summary>
/// This class encapsulates the input-relevant items of a player's gameplay. In
/// general it regulates each players' active direction, that is the direction a
/// player is heading currently. It uses input from the keyboard.
/// </summary>
public class PlayerKeyInputCoordinator : PlayerInputCoordinator
{
	#region PlayerInputCoordinator Public Methods
	
	/// <summary>
	/// Update the specified player.
	/// </summary>
	/// <param name='player'>
	/// Player.
	/// </param>
	public override void Update(PlayerController playerController)
	{
		CharacterMotor.Direction direction = CharacterMotor.Direction.None;
		
		/* Determine where to go. This is where the definition of "normal" directions fails. Perhaps
		 * there should be an input direction and and intended direction. This would allow us to take
		 * in the complete layout of the environment and decide where to go.
		 * In this case we only need to decipher a small portion of information, one or two axis
		 * values at a time, to actually get the desired results. */
		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
		{
			direction = CharacterMotor.Direction.Up;
		}
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			direction = CharacterMotor.Direction.Left;
		}
		if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			direction = CharacterMotor.Direction.Right;
		}
		if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
		{
			direction = CharacterMotor.Direction.Down;
		}
		
		// Frames with no key press leave the player's direction untouched.
		if (direction != CharacterMotor.Direction.None)
		{
			playerController.SetDesiredDirection(direction);
		}
	}
	
	#endregion
}
