/*
 * Base player state: each hook does nothing, Update keeps the current brain, and by default the
 * player ignores direction input and is not dead. Subclasses override only what their state
 * changes.
 */
using UnityEngine;

public class PlayerBrain {
	public PlayerBrain() {
	}
	
	public virtual void Start(PlayerController playerController)
	{
	}
	
	public virtual void Stop(PlayerController playerController)
	{
	}
	
	public virtual PlayerBrain Update(PlayerController playerController)
	{
		// Returning the current brain means no change of state.
		return playerController.Brain;
	}
	
	public virtual void PlayerDidCollideWithEnemy(PlayerController playerController, EnemyController enemyController)
	{
	}
	
	public virtual bool PlayerShouldSetDesiredDirection(PlayerController playerController, CharacterMotor.Direction direction)
	{
		return false;
	}
	
	public virtual void PlayerDidBeginSuperPower(PlayerController playerController, float duration)
	{
	}
	
	public virtual void PlayerDidEndSuperPower(PlayerController playerController)
	{
	}
	
	public virtual bool IsPlayerDead(PlayerController playerController)
	{
		return false;
	}
}
