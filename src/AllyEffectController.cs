/*
 * Registers an effect object's name with the player it is shown on and removes it when destroyed,
 * so ShowEffectOnPlayer skips duplicates meanwhile.
 */
using UnityEngine;

public class AllyEffectController : MonoBehaviour
{
	PlayerController owner;

	public virtual void BecameShown (PlayerController playerController)
	{
		this.owner = playerController;
		AttachToOwner ();
	}

	void AttachToOwner ()
	{
		if (owner != null) {
			owner.AttachedObjectNames.Add (name);
		}
	}

	public virtual void OnDestroy ()
	{
		DetachFromOwner ();
	}

	void DetachFromOwner ()
	{
		if (owner != null) {
			owner.AttachedObjectNames.Remove (name);
		}
	}
}
