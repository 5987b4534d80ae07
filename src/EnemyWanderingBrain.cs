/*
 * Enemy state that roams between random tagged flee points and switches to chasing once it can
 * chase the player and the player is alive. A two-second timer, started in Start and re-armed by
 * SetPositionNeedsCheck, sets a flag. On the next Update the brain compares the current position
 * with the last sample and picks a new destination if the enemy moved less than one unit, which
 * frees a stuck enemy. Hitting another enemy sends it to the controller's going-back destination.
 */
using UnityEngine;

public class EnemyWanderingBrain : EnemyBrain {
	bool positionNeedsCheck;
	Vector3 lastCheckedPosition;
	
	public EnemyWanderingBrain() {
	}
	
	public override void Start(EnemyController enemyController)
	{
		base.Start(enemyController);
		enemyController.Agent.destination = GetRandomFleePoint(enemyController).transform.position;
		enemyController.SetNavMeshAgentConfig("Wandering");
		enemyController.SetActiveStateGameObject(enemyController.JumpingStateGameObject);
		lastCheckedPosition = enemyController.transform.position;
		enemyController.StartCoroutine(enemyController.InvokeMethodOnBrain("SetPositionNeedsCheck", 2.0f));
	}
	
	public void SetPositionNeedsCheck(EnemyController enemyController)
	{
		positionNeedsCheck = true;
		// Re-arming on each call makes the position check repeat every two seconds.
		enemyController.StartCoroutine(enemyController.InvokeMethodOnBrain("SetPositionNeedsCheck", 2.0f));
	}
	
	public override EnemyBrain Update(EnemyController enemyController)
	{
		NavMeshAgent agent = enemyController.Agent;
		
		// A new destination is picked on arrival within half a unit, or when the periodic check
		// finds the enemy stalled.
		if (agent.remainingDistance <= 0.5f || ShouldChangeDestination(enemyController)) {
			agent.destination = GetRandomFleePoint(enemyController).transform.position;
		}
		Transform playerTransform = enemyController.Player.transform;
		bool shouldChase = enemyController.CanChaseTransform(playerTransform);
		if (shouldChase && !enemyController.Player.IsDead()) {
			enemyController.ChasedTransform = playerTransform;
			return enemyController.Brains[EnemyController.BrainStates.Chasing];
		}
		return enemyController.Brain;
	}
	
	bool ShouldChangeDestination(EnemyController enemyController)
	{
		bool retVal = false;
		if (positionNeedsCheck) {
			Vector3 currentPosition = enemyController.transform.position;
			// A squared distance under 1 means less than one unit of movement since the last
			// sample; for example, 0.6 units gives 0.36.
			retVal = (lastCheckedPosition - currentPosition).sqrMagnitude < 1;
			lastCheckedPosition = currentPosition;
			positionNeedsCheck = false;
		}
		return retVal;
	}
	
	GameObject GetRandomFleePoint(EnemyController enemyController)
	{
		GameObject[] fleePoints = GameObject.FindGameObjectsWithTag("FleePoint");
		return fleePoints[Random.Range(0, fleePoints.Length)];
	}
	
	public override void Stop(EnemyController enemyController)
	{
		base.Stop(enemyController);
		enemyController.SetActiveStateGameObject(null);
	}
	
	public override void EnemyDidCollideWithEnemy(EnemyController enemy, EnemyController otherEnemy)
	{
		Vector3 destination;
		if (!enemy.DestinationForGoingBack(out destination)) {
			return ; // something went wrong
		}
		enemy.Agent.destination = destination;
	}
}
