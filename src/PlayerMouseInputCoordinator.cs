using UnityEngine;

/// <summary>
/// This class encapsulates the input-relevant items of a player's gameplay. In
/// general it regulates each players' active direction, that is the direction a
/// player is heading currently. It uses input from the mouse.
/// </summary>
public class PlayerMouseInputCoordinator : PlayerPointerInputCoordinator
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
		// Only the primary button is tracked, using pointer id 0.
		if (Input.GetMouseButtonDown(0))
		{
			BeginTrackingPointer(0, Input.mousePosition, playerController);
		}
		
		// The down and up frames are included so that tracking sees both the first and the last
		// position even on a single-frame click.
		if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			ContinueTrackingPointer(0, Input.mousePosition, playerController);
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			// Tracking ends after the last position has been sent in the block above.
			EndTrackingPointer(0);
		}
	}
	
	#endregion
}
