/*
 * Base state for enemy behaviour. Update returns the brain to run next, and returning the current
 * Brain keeps the state. The start of a super power switches to the Fleeing brain and its end
 * switches to Idle. Touching a Kikko makes the Kikko eaten.
 */
using UnityEngine;

public class EnemyBrain
{
	public virtual void Start (EnemyController enemyController)
	{
	
	}
	
	public virtual EnemyBrain Update (EnemyController enemyController)
	{
		return enemyController.Brain;
	}
	
	public virtual void Stop (EnemyController enemyController)
	{
	
	}
	
	public virtual bool IsEnemyIntangible (EnemyController enemy)
	{
		return false;
	}
	
	public virtual void EnemyCommitResponseToSuperPowerBeginning (EnemyController enemy)
	{
		enemy.Brain = enemy.Brains [EnemyController.BrainStates.Fleeing];
	}
	
	public virtual void EnemyCommitResponseToSuperPowerEnding (EnemyController enemy)
	{
		enemy.Brain = enemy.Brains [EnemyController.BrainStates.Idle];
	}
	
	public virtual void EnemyDidCollideWithKikko (EnemyController enemy, KikkoController kikko)
	{
		kikko.SetCollectedByEnemy (enemy);
	}
	
	public virtual void EnemyDidCollideWithEnemy (EnemyController enemy, EnemyController otherEnemy)
	{
	
	}
}
