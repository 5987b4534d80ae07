/*
 * Wandering brain that also chases recorded prey. The prey set fills from spawn events. When the
 * base wandering logic keeps this state, Update chases the first active prey closer than the
 * player detection distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityHunterWanderingBrain : EnemyWanderingBrain
{
	HashSet<GameObject> preyGameObjects = new HashSet<GameObject>();
	
	public EntityHunterWanderingBrain()
	{
	}
	
	public bool ControllerSpawnedEntity(object sender, EntitySpawnEventArgs args)
	{
		preyGameObjects.Add(args.Entity);
		return true;
	}
	
	public override EnemyBrain Update(EnemyController enemyController)
	{
		EnemyBrain retVal = base.Update(enemyController);
		// The base check runs first, so chasing the player takes priority over chasing prey.
		if (retVal != this) {
			return retVal;
		}
		foreach (GameObject preyGameObject in preyGameObjects) {
			if (preyGameObject == null || !preyGameObject.active) {
				continue;
			}
			Transform enemyTransform = enemyController.transform;
			Transform preyTransform = preyGameObject.transform;
			float distance = Vector3.Distance(enemyTransform.position, preyTransform.position);
			if (distance < enemyController.PlayerDetectionDistance) {
				enemyController.ChasedTransform = preyTransform;
				return enemyController.Brains[EnemyController.BrainStates.Chasing];
			}
		}
		return enemyController.Brain;
	}
}
