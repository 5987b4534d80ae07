/*
 * Player state for victory: motion stops and the victory visuals show until the state ends and
 * clears them.
 */
using UnityEngine;

public class PlayerWinningBrain : PlayerBrain {
	
	public PlayerWinningBrain() {
	}
	
	public override void Start(PlayerController playerController)
	{
		playerController.Motor.StopMotion();
		playerController.SetActiveStateGameObject(playerController.VictoryStateGameObject);
	}
	
	public override void Stop(PlayerController playerController)
	{
		playerController.SetActiveStateGameObject(null);
	}
	
}
