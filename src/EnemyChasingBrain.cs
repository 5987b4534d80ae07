/*
 * Chases the transform the enemy controller reports, refreshing the navigation destination every
 * 0.6 seconds rather than every frame. It hands over to the Wandering brain once the target is
 * gone, inactive or no longer chaseable.
 */
using UnityEngine;

public class EnemyChasingBrain : EnemyBrain
{
	const float PLAYER_POSITION_UPDATE_DELAY = 0.6f;
	float delay;
	
	public override void Start (EnemyController enemyController)
	{
		base.Start (enemyController);
		
		delay = PLAYER_POSITION_UPDATE_DELAY;
		enemyController.Agent.destination = enemyController.ChasedTransform.position;
		
		enemyController.SetNavMeshAgentConfig ("Chasing");
		enemyController.SetActiveStateGameObject (enemyController.JumpingStateGameObject);
	}
	
	public override EnemyBrain Update (EnemyController enemyController)
	{
		Transform chasedTransform = enemyController.ChasedTransform;
		
		if (chasedTransform == null || !chasedTransform.gameObject.active) {
			return enemyController.Brains [EnemyController.BrainStates.Wandering];
		}
		
		if (enemyController.CanChaseTransform (chasedTransform)) {
			// Countdown: at 60 frames per second about 36 frames pass between destination updates.
			delay -= Time.deltaTime;
			if (delay <= 0f) {
				enemyController.Agent.destination = chasedTransform.position;
				delay = PLAYER_POSITION_UPDATE_DELAY;
			}
			
			return enemyController.Brain;
		}
		
		return enemyController.Brains [EnemyController.BrainStates.Wandering];
	}
	
	public override void Stop (EnemyController enemyController)
	{
		base.Stop (enemyController);
		
		enemyController.SetActiveStateGameObject (null);
	}
	
	public override void EnemyDidCollideWithEnemy (EnemyController enemy, EnemyController otherEnemy)
	{
		Vector3 lastPosition;
		// When no going-back destination exists, the enemy keeps chasing; otherwise it switches to
		// Wandering and heads for that position.
		if (!enemy.DestinationForGoingBack (out lastPosition)) {
			return;
		}
		
		enemy.Brain = enemy.Brains [EnemyController.BrainStates.Wandering];
		enemy.Agent.destination = lastPosition;
	}
}
