/*
 * Recycles allies: when a spawned ally raises CollectedEvent, it is deactivated and queued, and
 * after respawnTimeout seconds it is handed back to a random node. CreateEntity hands out queued
 * instances before asking the base to make new ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllySpawnController : EntitySpawnController
{
	[SerializeField]
	float respawnTimeout;

	Queue<GameObject> respawnableAllyInstances = new Queue<GameObject> ();

	public float RespawnTimeout {
		get {
			return respawnTimeout;
		}
		
		set {
			respawnTimeout = value;
		}
	}

	public override GameObject CreateEntity (Vector3 position)
	{
		// The position argument is not used for queued instances.
		if (respawnableAllyInstances.Count > 0) {
			return respawnableAllyInstances.Dequeue ();
		}

		return base.CreateEntity (position);
	}

	public override void DidSpawnEntityAtNode (GameObject entity, EntitySpawnNode node)
	{
		base.DidSpawnEntityAtNode (entity, node);

		AllyController allyController = entity.GetComponent<AllyController> ();

		if (allyController != null) {
			allyController.CollectedEvent += OnAllyCollected;
		}
	}

	public void OnAllyCollected (object sender, System.EventArgs args)
	{
		AllyController allyController = sender as AllyController;

		if (allyController == null) {
			return;
		}

		// DidSpawnEntityAtNode subscribes again on every respawn, so without this removal the
		// handler would run once per earlier spawn.
		allyController.CollectedEvent -= OnAllyCollected;

		PrepareAllyForRespawn (allyController);
	}
	
	void PrepareAllyForRespawn (AllyController allyController)
	{
		allyController.gameObject.SetActiveRecursively (false);
		respawnableAllyInstances.Enqueue (allyController.gameObject);
		StartCoroutine ("RespawnAlly");
	}
	
	IEnumerator RespawnAlly ()
	{
		yield return new WaitForSeconds (respawnTimeout);
		
		// An occupied node refuses the ally: tries a random node once a frame until one takes an instance.
		int pendingCount = respawnableAllyInstances.Count;
		SpawnEntityAtNode (GetRandomNode ());
		while (respawnableAllyInstances.Count == pendingCount) {
			yield return null;
			// Re-read after the yield so that a dequeue by another pending respawn coroutine is
			// not taken as this attempt's success.
			pendingCount = respawnableAllyInstances.Count;
			SpawnEntityAtNode (GetRandomNode ());
		}
	}
}
