/*
 * Player state for dying: it plays the shared death sound and shows the dying visuals, reports the
 * player as dead, and calls OnDeath once the dying animation reports it has finished.
 */
using UnityEngine;

public class PlayerDyingBrain : PlayerBrain {
	
	public PlayerDyingBrain() {
	}
	
	public override void Start(PlayerController playerController)
	{
		AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.DeathAudioClip);
		playerController.SetActiveStateGameObject(playerController.DyingStateGameObject);
	}
	
	public override void Stop(PlayerController playerController)
	{
		playerController.SetActiveStateGameObject(null);
	}
	
	public void DyingAnimationDidFinish(PlayerController playerController)
	{
		playerController.OnDeath();
	}
	
	public override bool IsPlayerDead(PlayerController playerController)
	{
		return true;
	}
	
}
