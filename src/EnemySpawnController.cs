/*
 * Enemy spawner that recycles dead enemies. It subscribes to each spawned enemy's Died event; on
 * death the enemy is deactivated and queued, and a coroutine waits the respawn timeout before
 * spawning at a random node. CreateEntity hands out a queued instance before asking the base
 * spawner for a new one, so a respawn reuses the dead object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpawnController : EntitySpawnController {
	[SerializeField]
	float respawnTimeout;
	Queue<GameObject> respawnableEnemyInstances = new Queue<GameObject>();
	
	public float RespawnTimeout
	{
		get {
			return this.respawnTimeout;
		}
		set {
			this.respawnTimeout = value;
		}
	}
	
	public override GameObject CreateEntity(Vector3 position)
	{
		if (respawnableEnemyInstances.Count > 0) {
			return respawnableEnemyInstances.Dequeue();
		}
		return base.CreateEntity(position);
	}
	
	public override void DidSpawnEntityAtNode(GameObject entity, EntitySpawnNode node)
	{
		base.DidSpawnEntityAtNode(entity, node);
		EnemyController enemyController = entity.GetComponent<EnemyController>();
		if (enemyController != null) {
			enemyController.Died += EnemyDidDie;
		}
	}
	
	public void EnemyDidDie(object sender, System.EventArgs args)
	{
		EnemyController enemyController = sender as EnemyController;
		if (enemyController == null) {
			return ; // Should never happen
		}
		
		// Unsubscribing here stops a reused enemy from gaining a second handler when it is spawned
		// again.
		enemyController.Died -= EnemyDidDie;
		PrepareEnemyForRespawn(enemyController);
	}
	
	void PrepareEnemyForRespawn(EnemyController enemyController)
	{
		enemyController.gameObject.SetActiveRecursively(false);
		respawnableEnemyInstances.Enqueue(enemyController.gameObject);
		StartCoroutine("RespawnEnemy");
	}
	
	IEnumerator RespawnEnemy()
	{
		yield return new WaitForSeconds(this.respawnTimeout);
		this.SpawnEntityAtNode(this.GetRandomNode());
	}
}
