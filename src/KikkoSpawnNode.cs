/*
 * Spawn node for Kikkos. Before spawning, it gives the Kikko this node's starting direction and
 * rotation rule, then tracks that Kikko until it raises CollectedEvent. While a Kikko is tracked,
 * the node skips the base activation.
 */
using UnityEngine;

public class KikkoSpawnNode : EntitySpawnNode
{
	[SerializeField]
	CharacterMotor.Direction startingDirection;
	[SerializeField]
	KikkoController.Rotation rotationConstraint;
	KikkoController spawnedKikkoController;
	
	public override void ControllerWillSpawnEntity (EntitySpawnController controller, GameObject entity)
	{
		base.ControllerWillSpawnEntity (controller, entity);
		
		spawnedKikkoController = entity.GetComponent<KikkoController> ();
		PrepareKikkoForSpawning ();
	}
	
	void PrepareKikkoForSpawning () 
	{
		if (spawnedKikkoController == null) {
			return;
		}
		
		spawnedKikkoController.StartingDirection = startingDirection;
		spawnedKikkoController.RotationConstraint = rotationConstraint;
	}

	public override void ControllerDidSpawnEntity (EntitySpawnController controller, GameObject entity)
	{
		base.ControllerDidSpawnEntity (controller, entity);

		KikkoController kikkoController = entity.GetComponent<KikkoController> ();

		// Subscribes only when the spawned entity is the one prepared above.
		if (kikkoController == spawnedKikkoController) {
			spawnedKikkoController.CollectedEvent += OnKikkoCollected;
		}
	}

	public void OnKikkoCollected (object sender, System.EventArgs args)
	{
		KikkoController kikkoController = sender as KikkoController;

		if (kikkoController == spawnedKikkoController) {
			spawnedKikkoController.CollectedEvent -= OnKikkoCollected;
			// Clearing the reference lets the next activation reach the base again.
			spawnedKikkoController = null;
		}
	}

	public override void ControllerCommitActivation (EntitySpawnController controller)
	{
		if (spawnedKikkoController != null) {
			return;
		}

		base.ControllerCommitActivation (controller);
	}
}
