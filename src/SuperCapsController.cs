/*
 * Bonus ally that gives the player a super power for empowerDuration. Collection plays a sound and
 * the collected animation and awards the player immediately. CollectedEvent is raised only when
 * that animation finishes, and repeat calls while it plays are ignored. The spawning animation is
 * followed by the idle loop.
 */
using UnityEngine;

[RequireComponent (typeof(AnimationController))]
public class SuperCapsController : AllyController
{
	[SerializeField]
	float empowerDuration;
	
	public float EmpowerDuration {
		get {
			return empowerDuration;
		}
		
		set {
			empowerDuration = value;
		}
	}
	
	public AnimationController AnimationController {
		get {
			return GetComponent<AnimationController> ();
		}
	}
	
	public override void SetCollectedByPlayer (PlayerController playerController)
	{
		if (AnimationController.IsAnimationClipPlaying ("SuperCaps Collected")) {
			return;
		}

		AppController.SharedAppController.PlayAudioClip (AppController.SharedAppController.BonusCollectedBeanAudioClip);
		AnimationController.PlayAnimationClipNamed ("SuperCaps Collected");
		
		AwardPlayer (playerController);
	}
	
	public override void AwardPlayer (PlayerController playerController)
	{
		base.AwardPlayer (playerController);
		// Runs after the base award, so the score entry, item and any effect are in place when the
		// super power begins.
		playerController.BeginSuperPower (empowerDuration);
	}
	
	public void PrepareForSpawning ()
	{
		AppController.SharedAppController.PlayAudioClip (AppController.SharedAppController.BonusAppearsBeanAudioClip);
		AnimationController.PlayAnimationClipNamed ("SuperCaps Spawning");
	}
	
	public void BodySpawningAnimationFinished ()
	{
		AnimationController.PlayAnimationClipNamed ("SuperCaps Idle");
	}
	
	public void BodyCollectedAnimationFinished ()
	{
		SetCollected ();
	}
}
