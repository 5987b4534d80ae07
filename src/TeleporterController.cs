using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Sends objects to its linked teleporter, which ignores each arrival until it leaves its trigger,
/// so nothing bounces back.
/// </summary>
public class TeleporterController : MonoBehaviour
{
	#region Delegates
	public delegate void TeleportHandler(TeleporterController destinationTeleporter);
	#endregion

	#region Public Properties
	[SerializeField]
	TeleporterController linkedTeleporter;

	[SerializeField]
	CharacterMotor.Direction suggestedDirection;
	/// <summary>
	/// The heading given to objects arriving here.
	/// </summary>
	public CharacterMotor.Direction SuggestedDirection
	{
		get {
			return suggestedDirection;
		}
	}

	HashSet<GameObject> arrivedGameObjects = new HashSet<GameObject>();
	#endregion

	#region Teleporting
	/// <summary>
	/// Calls back with the linked teleporter, unless the object has just arrived here.
	/// </summary>
	public void TeleportGameObject(GameObject teleportedGameObject, TeleportHandler teleportHandler)
	{
		if (linkedTeleporter == null || arrivedGameObjects.Contains(teleportedGameObject)) {
			return;
		}
		linkedTeleporter.arrivedGameObjects.Add(teleportedGameObject);
		teleportHandler(linkedTeleporter);
	}

	public void OnTriggerExit(Collider other)
	{
		arrivedGameObjects.Remove(other.gameObject);
	}
	#endregion
}
