/*
 * Enemy spawner that, after the base spawn handling, gives each spawned hunter enemy the prey
 * spawner set in the inspector, so the hunter learns about its prey.
 */
using UnityEngine;

public class EntityHunterEnemySpawnController : EnemySpawnController {
	[SerializeField]
	EntitySpawnController preyEntitySpawnController;
	
	public override void DidSpawnEntityAtNode(GameObject entity, EntitySpawnNode node)
	{
		base.DidSpawnEntityAtNode(entity, node);
		EntityHunterEnemyController enemyController = entity.GetComponent<EntityHunterEnemyController>();
		if (enemyController != null) {
			enemyController.PreyEntitySpawnController = preyEntitySpawnController;
		}
	}
}
