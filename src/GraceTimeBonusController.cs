/*
 * Bonus ally that extends the player's grace interval. On collection it plays a sound and the
 * collected animation and awards the player at once, but it raises CollectedEvent only when that
 * animation finishes. While the collected animation plays, further collection calls are ignored.
 * The spawning animation leads into the idle loop.
 */
using UnityEngine;

[RequireComponent (typeof(AnimationController))]
public class GraceTimeBonusController : AllyController
{
	[SerializeField]
	float graceInterval;
	
	public float GraceInterval {
		get {
			return graceInterval;
		}
		
		set {
			graceInterval = value;
		}
	}
	
	/// <summary>
	/// Looked up with GetComponent on each access.
	/// </summary>
	public AnimationController AnimationController {
		get {
			return GetComponent<AnimationController> ();
		}
	}
	
	public override void SetCollectedByPlayer (PlayerController playerController)
	{
		if (AnimationController.IsAnimationClipPlaying ("GraceTimer_Collected")) {
			return;
		}

		AppController.SharedAppController.PlayAudioClip (AppController.SharedAppController.BonusCollectedBeanAudioClip);
		AnimationController.PlayAnimationClipNamed ("GraceTimer_Collected");
		
		AwardPlayer (playerController);
	}
	
	public override void AwardPlayer (PlayerController playerController)
	{
		base.AwardPlayer (playerController);
		playerController.SetGraceInterval (graceInterval);
	}
	
	public void PrepareForSpawning ()
	{
		AppController.SharedAppController.PlayAudioClip (AppController.SharedAppController.BonusAppearsBeanAudioClip);
		AnimationController.PlayAnimationClipNamed ("GraceTimer_Spawning");
	}
	
	public void BodySpawningAnimationFinished ()
	{
		AnimationController.PlayAnimationClipNamed ("GraceTimer_Idle");
	}
	
	public void BodyCollectedAnimationFinished ()
	{
		SetCollected ();
	}
}
