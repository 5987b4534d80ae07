/*
 * Terminal state: stops the navigation agent, shows the dying object and makes the enemy
 * intangible. It ignores super powers and Kikkos until the end of the dying animation calls
 * DidDie. Update is inherited, so this brain stays in place.
 */
using UnityEngine;

public class EnemyDeadBrain : EnemyBrain
{
	public override void Start (EnemyController enemyController)
	{
		base.Start (enemyController);
		enemyController.Agent.Stop();
		
		enemyController.SetActiveStateGameObject (enemyController.DyingStateGameObject);
	}
	
	public override void Stop (EnemyController enemyController)
	{
		enemyController.SetActiveStateGameObject (null);
	}
	
	public override bool IsEnemyIntangible (EnemyController enemy)
	{
		return true;
	}
	
	public void DyingAnimationDidFinish (EnemyController enemyController)
	{
		enemyController.DidDie ();
	}
	
	public override void EnemyCommitResponseToSuperPowerBeginning (EnemyController enemy)
	{
		
	}
	
	public override void EnemyCommitResponseToSuperPowerEnding (EnemyController enemy)
	{
		
	}
	
	public override void EnemyDidCollideWithKikko (EnemyController enemy, KikkoController kikko)
	{
	
	}
}
