using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An class that is attached to each player and is responsible for controlling
/// the nonphysical model properties and logic of that player.
/// This includes such things as how control actions translate into the player
/// changing directions.
/// In general, this class determines things that are only relevant for visual
/// representation within the game's concept of the player.
/// </summary>
[RequireComponent(typeof(PlayerSpawnController))]
public class PlayerModelCoordinator : MonoBehaviour
{
	/// <summary>
	/// The player spawn controller associated with this player model coordinator.
	/// </summary>
	private PlayerSpawnController playerSpawnController;
	
	/// <summary>
	/// Gets the player spawn controller.
	/// </summary>
	/// <value>
	/// The player spawn controller.
	/// </value>
	public PlayerSpawnController PlayerSpawnController
	{
		// Looked up lazily and cached; RequireComponent guarantees the component exists on the
		// same GameObject.
		get
		{
			if (playerSpawnController == null)
			{
				playerSpawnController = GetComponent<PlayerSpawnController>();
			}
			return playerSpawnController;
		}
	}
	
	/// <summary>
	/// The players whose previews are being controlled and persay represents
	/// the players that are being modeled.
	/// </summary>
	private HashSet<PlayerController> activePlayers = new HashSet<PlayerController>();
	
	/// <summary>
	/// Gets the active players.
	/// </summary>
	/// <value>
	/// The active players.
	/// </value>
	public HashSet<PlayerController> ActivePlayers
	{
		get { return activePlayers; }
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake()
	{
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start()
	{
		/* Listen to events from the player spawn controller. */
		PlayerSpawnController.PlayerDidBecomeActiveEvent += PlayerDidBecomeActive;
		// The handlers are hooked in Start, not Awake, so activations raised before Start are
		// never seen; these handlers are never unhooked.
		PlayerSpawnController.PlayerDidBecomeInactiveEvent += PlayerDidBecomeInactive;
	}

	/// <summary>
	/// Invoked when the player does become active and performs the
	/// necessary operations to prepare the player representation fo
	/// user interaction.
	/// </summary>
	/// <param name='sender'>
	/// The sender that generated the message.
	/// </param>
	/// <param name='args'>
	/// The IEventArgs that encapsulate the data.
	/// </param>
	public void PlayerDidBecomeActive(object sender, System.EventArgs args)
	{
		// Capture data from the sender.
		PlayerSpawnControllerEventArgs playerSpawnControllerArgs = args as PlayerSpawnControllerEventArgs;
		// Event args of any other type are silently ignored.
		if (playerSpawnControllerArgs == null)
		{
			return;
		}
		
		// Let the argument-sensitive method handle things.
		PlayerDidBecomeActive(playerSpawnControllerArgs);
	}

	/// <summary>
	/// Invoked when the player does become active and performs the
	/// necessary operations to prepare the player representation fo
	/// user interaction.
	/// </summary>
	/// <param name='playerSpawnControllerArgs'>
	/// The eventargs from the player spawn controller.
	/// </param>
	public virtual void PlayerDidBecomeActive(PlayerSpawnControllerEventArgs playerSpawnControllerArgs)
	{
		// Subclasses call this base method first, so the player is already in ActivePlayers when
		// their own setup runs.
		ActivePlayers.Add(playerSpawnControllerArgs.PlayerController);
	}

	/// <summary>
	/// Invoked when the player becomes inactive and performs the
	/// necessary operations to unprepare the player representation
	/// fo user interaction.
	/// </summary>
	/// <param name='sender'>
	/// The sender that dispatched this message.
	/// </param>
	/// <param name='args'>
	/// The IEventArgs that encapsulate the data.
	/// </param>
	public void PlayerDidBecomeInactive(object sender, System.EventArgs args)
	{
		// Capture data from the sender.
		PlayerSpawnControllerEventArgs playerSpawnControllerArgs = args as PlayerSpawnControllerEventArgs;
		if (playerSpawnControllerArgs == null)
		{
			return;
		}
		
		// Let the argument-sensitive method handle things.
		PlayerDidBecomeInactive(playerSpawnControllerArgs);
	}

	/// <summary>
	/// Invoked when the player becomes inactive and performs the
	/// necessary operations to unprepare the player representation
	/// fo user interaction.
	/// </summary>
	/// <param name='playerSpawnControllerArgs'>
	/// The eventargs from the player spawn controller.
	/// </param>
	public virtual void PlayerDidBecomeInactive(PlayerSpawnControllerEventArgs playerSpawnControllerArgs)
	{
		// Removing a player that was never added has no effect.
		ActivePlayers.Remove(playerSpawnControllerArgs.PlayerController);
	}

	/// <summary>
	/// Override to perform custom dealloc operations.
	/// </summary>
	public virtual void OnDestroy()
	{
	}
}
