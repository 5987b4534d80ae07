/*
 * Player state for losing: motion stops and the defeat visuals show until the state ends and
 * clears them.
 */
using UnityEngine;

public class PlayerDefeatBrain : PlayerBrain {
	
	public PlayerDefeatBrain() {
	}
	
	public override void Start(PlayerController playerController)
	{
		playerController.Motor.StopMotion();
		playerController.SetActiveStateGameObject(playerController.DefeatStateGameObject);
	}
	
	public override void Stop(PlayerController playerController)
	{
		playerController.SetActiveStateGameObject(null);
	}
}
