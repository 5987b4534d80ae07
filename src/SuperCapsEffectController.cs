/*
 * Effect shown on the player during a super power. It subscribes by method name to the
 * end-of-super-power notification and destroys its object when that arrives. OnDestroy
 * unsubscribes and lets the base remove the name from the player, so the next collection can
 * attach a new effect.
 */
using UnityEngine;

public class SuperCapsEffectController : AllyEffectController
{
	public override void BecameShown (PlayerController playerController)
	{
		base.BecameShown (playerController);

		NotificationCenter.DefaultCenter.AddSubscriber (PlayerController.PlayerControllerDidEndSuperPowerNotification,
		                                                this,
		                                                "PlayerControllerSuperPowerFinished");
	}

	public void PlayerControllerSuperPowerFinished (Notification notification)
	{
		Destroy (gameObject);
	}

	public override void OnDestroy ()
	{
		NotificationCenter.DefaultCenter.RemoveSubscriber (PlayerController.PlayerControllerDidEndSuperPowerNotification,
		                                                   this,
		                                                   "PlayerControllerSuperPowerFinished");

		base.OnDestroy ();
	}
}
