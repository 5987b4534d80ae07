/*
 * Powered-up jumping state: collisions go to the enemy's super-powered-player handler instead of
 * killing the player, and a scheduled EndSuperPower call returns the player to jumping.
 */
using UnityEngine;

public class PlayerEmpoweredBrain : PlayerJumpingBrain {
	
	public PlayerEmpoweredBrain() {
	}
	
	public override void Stop(PlayerController playerController)
	{
		base.Stop(playerController);
		playerController.CancelInvoke("EndSuperPower");
		playerController.IntangibilityTimer.Time = 0;
	}
	
	public override void PlayerDidCollideWithEnemy(PlayerController playerController, EnemyController enemyController)
	{
		enemyController.DidCollideWithSuperPoweredPlayer(playerController);
	}
	
	public override void PlayerDidBeginSuperPower(PlayerController playerController, float duration)
	{
		playerController.IntangibilityTimer.Time = duration;
		// Cancelling first makes a new power-up restart the timer instead of adding a second end
		// call.
		playerController.CancelInvoke("EndSuperPower");
		playerController.Invoke("EndSuperPower", duration);
	}
	
	public override void PlayerDidEndSuperPower(PlayerController playerController)
	{
		playerController.Brain = playerController.Brains[PlayerController.BrainStates.Jumping];
	}
}
