using UnityEngine;

/// <summary>
/// Spawns copies of a prefab at its child EntitySpawnNodes, one at every node on its first Update.
/// </summary>
public class EntitySpawnController : MonoBehaviour
{
	#region Delegates and Events
	public delegate bool EntitySpawnEventHandler(object sender, EntitySpawnEventArgs args);

	public event EntitySpawnEventHandler SpawnedEntity;
	#endregion

	#region Public Properties
	[SerializeField]
	GameObject entityPrefab;

	bool initialEntitiesSpawned;

	EntitySpawnNode[] nodes;
	EntitySpawnNode[] Nodes
	{
		get {
			if (nodes == null) {
				nodes = GetComponentsInChildren<EntitySpawnNode>();
			}
			return nodes;
		}
	}
	#endregion

	#region MonoBehaviour Methods
	/// <summary>
	/// The initial spawn waits for the first Update, so coordinators hooking events in Start see it.
	/// </summary>
	public void Update()
	{
		if (initialEntitiesSpawned) {
			return;
		}
		initialEntitiesSpawned = true;
		foreach (EntitySpawnNode node in Nodes) {
			SpawnEntityAtNode(node);
		}
	}
	#endregion

	#region Spawning
	public virtual GameObject CreateEntity(Vector3 position)
	{
		return Instantiate(entityPrefab, position, entityPrefab.transform.rotation) as GameObject;
	}

	/// <summary>
	/// The node decides whether it takes an entity; the base node asks CreateEntity for one.
	/// </summary>
	public void SpawnEntityAtNode(EntitySpawnNode node)
	{
		if (node != null) {
			node.ControllerCommitActivation(this);
		}
	}

	public void SpawnEntityAtNode(GameObject entity, EntitySpawnNode node)
	{
		node.ControllerWillSpawnEntity(this, entity);
		entity.SetActiveRecursively(true);
		entity.SendMessage("PrepareForSpawning", SendMessageOptions.DontRequireReceiver);
		DidSpawnEntityAtNode(entity, node);
	}

	public virtual void DidSpawnEntityAtNode(GameObject entity, EntitySpawnNode node)
	{
		node.ControllerDidSpawnEntity(this, entity);
		if (SpawnedEntity != null) {
			SpawnedEntity(this, new EntitySpawnEventArgs(entity));
		}
	}

	/// <summary>
	/// Null when the controller has no nodes.
	/// </summary>
	public EntitySpawnNode GetRandomNode()
	{
		if (Nodes.Length == 0) {
			return null;
		}
		return Nodes[Random.Range(0, Nodes.Length)];
	}
	#endregion
}
