/*
 * Enemy controller whose wandering brain also hunts entities from a prey spawner. It installs its
 * own wandering brain and subscribes that brain to the spawner's SpawnedEntity event, so the brain
 * learns about each new prey. Subscription happens only once both the brain and the spawner exist,
 * and either the lazy brain getter or the spawner setter can complete it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityHunterEnemyController : EnemyController {
	[SerializeField]
	EntitySpawnController preyEntitySpawnController;
	
	EntityHunterWanderingBrain wanderingBrain;
	
	public EntityHunterEnemyController()
	{
	}
	
	public EntitySpawnController PreyEntitySpawnController
	{
		get {
			return this.preyEntitySpawnController;
		}
		set {
			// Unsubscribing from the old spawner first means replacing it leaves no handler
			// attached to it.
			StopHandlingEntitySpawnEvents();
			this.preyEntitySpawnController = value;
			StartHandlingEntitySpawnEvents();
		}
	}
	
	void StartHandlingEntitySpawnEvents()
	{
		if (wanderingBrain != null && preyEntitySpawnController != null) {
			preyEntitySpawnController.SpawnedEntity += wanderingBrain.ControllerSpawnedEntity;
		}
	}
	
	void StopHandlingEntitySpawnEvents()
	{
		if (wanderingBrain != null && preyEntitySpawnController != null) {
			preyEntitySpawnController.SpawnedEntity -= wanderingBrain.ControllerSpawnedEntity;
		}
	}
	
	EntityHunterWanderingBrain WanderingBrain
	{
		get {
			if (wanderingBrain == null) {
				wanderingBrain = new EntityHunterWanderingBrain();
				StartHandlingEntitySpawnEvents();
			}
			return wanderingBrain;
		}
	}
	
	public override void AddBrains(Dictionary<BrainStates, EnemyBrain> brainDictionary)
	{
		base.AddBrains(brainDictionary);
		brainDictionary[BrainStates.Wandering] = WanderingBrain;
	}
	
	public override void OnDestroy()
	{
		StopHandlingEntitySpawnEvents();
		base.OnDestroy();
	}
}
