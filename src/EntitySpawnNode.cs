using UnityEngine;

/// <summary>
/// A place where its parent EntitySpawnController spawns entities; subclasses may refuse or prepare a spawn.
/// </summary>
public class EntitySpawnNode : MonoBehaviour
{
	#region Spawn Controller Callbacks
	/// <summary>
	/// Puts the entity at this node.
	/// </summary>
	public virtual void ControllerWillSpawnEntity(EntitySpawnController controller, GameObject entity)
	{
		entity.transform.position = transform.position;
	}

	public virtual void ControllerDidSpawnEntity(EntitySpawnController controller, GameObject entity)
	{
	}

	/// <summary>
	/// Accepts the activation: the controller creates an entity and spawns it here.
	/// </summary>
	public virtual void ControllerCommitActivation(EntitySpawnController controller)
	{
		controller.SpawnEntityAtNode(controller.CreateEntity(transform.position), this);
	}
	#endregion
}
