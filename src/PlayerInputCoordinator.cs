/// <summary>
/// This base class encapsulates the input-relevant items of a player's gameplay. In
/// general it regulates each players' active direction, that is the direction a
/// player is heading currently. It translates that into that player's head
/// direction, which is the next-to-turn direction, and sugarcoats how the model
/// or controller reacts.
/// </summary>
public class PlayerInputCoordinator
{
	#region Public Methods

	/// <summary>
	/// Update the specified player.
	/// </summary>
	/// <param name='player'>
	/// Player.
	/// </param>
	public virtual void Update(PlayerController playerController)
	{
	}
	
	/// <summary>
	/// Reset the specified player.
	/// </summary>
	/// <param name='player'>
	/// Player.
	/// </param>
	public virtual void Reset(PlayerController playerController)
	{
	}
	
	#endregion
}
