/*
 * Short enemy state: it shows the jumping visuals on start, and its Update always hands control to
 * the wandering brain.
 */
using UnityEngine;

public class EnemyIdleBrain : EnemyBrain {
	public EnemyIdleBrain() {
	}
	
	public override void Start(EnemyController enemyController)
	{
		enemyController.SetActiveStateGameObject(enemyController.JumpingStateGameObject);
	}
	
	public override EnemyBrain Update(EnemyController enemyController)
	{
		return enemyController.Brains[EnemyController.BrainStates.Wandering];
	}
	
	public override void Stop(EnemyController enemyController)
	{
		enemyController.SetActiveStateGameObject(null);
	}
}
