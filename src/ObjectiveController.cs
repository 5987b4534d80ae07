using UnityEngine;

/// <summary>
/// A level objective for one player: it completes or fails once, and fails when the player's
/// lifetime expires first.
/// </summary>
public class ObjectiveController : MonoBehaviour
{
	#region Events
	public event System.EventHandler StatusUpdatedEvent;
	public event System.EventHandler CompletedEvent;
	public event System.EventHandler FailedEvent;
	#endregion

	#region Public Properties
	PlayerController player;
	/// <summary>
	/// Assigning moves the objective's subscriptions from the old player to the new one.
	/// </summary>
	public PlayerController Player
	{
		get {
			return player;
		}
		set {
			if (player != null) {
				EndObservingPlayer(player);
			}
			player = value;
			if (player != null) {
				BeginObservingPlayer(player);
			}
		}
	}

	public bool Completed { get; private set; }

	public bool Failed { get; private set; }
	#endregion

	#region Player Observation
	protected virtual void BeginObservingPlayer(PlayerController playerController)
	{
		playerController.LifetimeExpiredEvent += PlayerLifetimeExpired;
	}

	protected virtual void EndObservingPlayer(PlayerController playerController)
	{
		playerController.LifetimeExpiredEvent -= PlayerLifetimeExpired;
	}

	public void PlayerLifetimeExpired(object sender, System.EventArgs args)
	{
		Fail();
	}
	#endregion

	#region Objective Status
	/// <summary>
	/// Lets the objective show its status on the HUD's objective display.
	/// </summary>
	public virtual void AcceptController(InGameObjectiveController controller)
	{
	}

	protected void UpdateStatus()
	{
		if (StatusUpdatedEvent != null) {
			StatusUpdatedEvent(this, null);
		}
	}

	protected void Complete()
	{
		if (Completed || Failed) {
			return;
		}
		Completed = true;
		Player.ObjectiveDidComplete(this);
		if (CompletedEvent != null) {
			CompletedEvent(this, null);
		}
	}

	protected void Fail()
	{
		if (Completed || Failed) {
			return;
		}
		Failed = true;
		Player.ObjectiveDidFail(this);
		if (FailedEvent != null) {
			FailedEvent(this, null);
		}
	}
	#endregion
}
