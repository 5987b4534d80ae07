/*
 * Enemy state for the spawn animation. The enemy is intangible throughout, and when the animation
 * reports it has finished, the enemy moves to the idle brain.
 */
using UnityEngine;

public class EnemySpawningBrain : EnemyBrain {
	public EnemySpawningBrain() {
	}
	
	public override void Start(EnemyController enemyController)
	{
		GameObject gameObject = enemyController.SpawningStateGameObject;
		AnimationState state = gameObject.animation["Enemy Spawning"];
		// Playback is scaled so the clip lasts the configured duration: a 2-second clip with a
		// 1-second duration plays at speed 2.
		state.speed = state.length / enemyController.SpawningAnimationDuration;
		enemyController.SetActiveStateGameObject(gameObject);
	}
	
	public override void Stop(EnemyController enemyController)
	{
		enemyController.SetActiveStateGameObject(null);
	}
	
	public void SpawningAnimationDidFinish(EnemyController enemyController)
	{
		enemyController.Brain = enemyController.Brains[EnemyController.BrainStates.Idle];
	}
	
	public override bool IsEnemyIntangible(EnemyController enemy)
	{
		return true;
	}
}
