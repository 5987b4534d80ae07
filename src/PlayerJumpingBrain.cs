/*
 * Normal play state for the player: it accepts direction input, dies on touching an enemy unless
 * intangible, and moves to the empowered brain on a power-up.
 */
using UnityEngine;

public class PlayerJumpingBrain : PlayerBrain {
	
	public PlayerJumpingBrain() {
	}
	
	public override void Start(PlayerController playerController)
	{
		playerController.SetActiveStateGameObject(playerController.JumpingStateGameObject);
	}
	
	public override void Stop(PlayerController playerController)
	{
		playerController.SetActiveStateGameObject(null);
	}
	
	public override void PlayerDidCollideWithEnemy(PlayerController playerController, EnemyController enemyController)
	{
		if (!playerController.IsIntangible()) {
			playerController.Brain = playerController.Brains[PlayerController.BrainStates.Dead];
		}
	}
	
	public override bool PlayerShouldSetDesiredDirection(PlayerController playerController, CharacterMotor.Direction direction)
	{
		return true;
	}
	
	public override void PlayerDidBeginSuperPower(PlayerController playerController, float duration)
	{
		playerController.Brain = playerController.Brains[PlayerController.BrainStates.Empowered];
		// The power-up is passed on to the new brain so it can start the intangibility timer and
		// schedule the end call.
		playerController.Brain.PlayerDidBeginSuperPower(playerController, duration);
	}
	
	public override void PlayerDidEndSuperPower(PlayerController playerController)
	{
		return ;
	}
}
