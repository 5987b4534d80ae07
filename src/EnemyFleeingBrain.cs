/*
 * Enemy state that runs away from the player. On start, and whenever the navigation agent is
 * within one unit of its goal, it sends the agent to the tagged flee point farthest from the
 * player and applies the fleeing agent config. Update keeps this state by returning the
 * controller's current brain, and collisions with Kikko do nothing.
 */
using UnityEngine;

public class EnemyFleeingBrain : EnemyBrain {
	public EnemyFleeingBrain() {
	}
	
	public override void Start(EnemyController enemyController)
	{
		base.Start(enemyController);
		PickBestFleePoint(enemyController);
		enemyController.SetActiveStateGameObject(enemyController.JumpingStateGameObject);
	}
	
	public override EnemyBrain Update(EnemyController enemyController)
	{
		NavMeshAgent agent = enemyController.Agent;
		
		if (agent.remainingDistance <= 1) {
			PickBestFleePoint(enemyController);
		}
		return enemyController.Brain;
	}
	
	public override void Stop(EnemyController enemyController)
	{
		enemyController.SetActiveStateGameObject(null);
	}
	
	void PickBestFleePoint(EnemyController enemyController)
	{
		GameObject[] fleePoints = GameObject.FindGameObjectsWithTag("FleePoint");
		// Distances are never negative, so the first flee point always replaces this start value.
		float bestDistance = -100000;
		GameObject bestFleePoint = null;
		
		foreach (GameObject possibleFleePoint in fleePoints) {
			float currentDistance = Vector3.Distance(enemyController.Player.transform.position, possibleFleePoint.transform.position);
			if (currentDistance > bestDistance) {
				bestFleePoint = possibleFleePoint;
				bestDistance = currentDistance;
			}
		}
		if (bestFleePoint == null) {
			bestFleePoint = fleePoints[0];
		}
		enemyController.Agent.destination = bestFleePoint.transform.position;
		enemyController.SetNavMeshAgentConfig("Fleeing");
	}
	
	public override void EnemyDidCollideWithKikko(EnemyController enemy, KikkoController kikko)
	{
		return ; // enemies don't damage in flee mode
	}
}
