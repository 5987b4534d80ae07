using UnityEngine;

/// <summary>
/// Carries the entity an EntitySpawnController has just spawned.
/// </summary>
public class EntitySpawnEventArgs : System.EventArgs
{
	public EntitySpawnEventArgs(GameObject entity)
	{
		Entity = entity;
	}

	public GameObject Entity { get; set; }
}
