/*
 * Walking ally moved by a CharacterMotor. It ignores colliders with the ignored tags; on fresh
 * contact with an untagged collider, it requests either the reverse direction or a quarter turn,
 * as set by rotationConstraint. Player collection awards time at once and the rest of the award
 * when the collected animation ends. Enemy collection plays the dying animation and awards
 * nothing. In both cases CollectedEvent fires from the animation-finished callback.
 */
using UnityEngine;

[RequireComponent (typeof(AnimationController))]
[RequireComponent (typeof(CharacterMotor))]
public class KikkoController : AllyController
{
	[SerializeField]
	float timeAwarded;
	[SerializeField]
	CharacterMotor.Direction startingDirection;
	[SerializeField]
	Transform lookAtTarget;
	[SerializeField]
	Rotation rotationConstraint;
	/// <summary>
	/// Set on player collection so that the award at the end of the animation reaches that player.
	/// </summary>
	PlayerController collectorPlayerController;
	
	CharacterMotor motor;
	
	public float TimeAwarded {
		get {
			return timeAwarded;
		}
		
		set {
			timeAwarded = value;
		}
	}
	
	public CharacterMotor.Direction StartingDirection {
		get {
			return startingDirection;
		}
		set {
			startingDirection = value;
		}
	}
	
	public Rotation RotationConstraint {
		get {
			return rotationConstraint;
		}
		set {
			rotationConstraint = value;
		}
	}
	
	public AnimationController AnimationController {
		get {
			return GetComponent<AnimationController> ();
		}
	}
	
	public CharacterMotor Motor {
		get {
			if (motor == null) {
				motor = gameObject.GetComponent<CharacterMotor> ();
			}
			return motor;
		}
	}
	
	public enum Rotation
	{
		CounterClockwise = -1,
		None = 0,
		Clockwise = 1
	}
	
	public override void Awake ()
	{
		// Registered in Awake so the filter is in place before Start sets the first direction.
		Motor.ShouldHandleCollision += MotorShouldHandleCollision;
	}

	public bool MotorShouldHandleCollision (object sender, CharacterMotorEventArgs args)
	{
		return !IgnoredTagsForCollisions.Contains (args.Collider.tag);
	}
	
	public override void Start ()
	{
		Motor.Collided += MotorCollided;
		Motor.MoveDirectionChanged += MotorMoveDirectionChanged;
		
		Motor.DesiredDirection = startingDirection;
	}
	
	public void MotorCollided (object sender, System.EventArgs args)
	{
		CharacterMotorEventArgs motorArgs = args as CharacterMotorEventArgs;
		
		// Reacts only to its own motor's reports, only to untagged colliders and only on the frame
		// contact begins, so a lasting contact does not flip the direction every frame.
		if (sender as CharacterMotor != Motor	||
			motorArgs == null					||
			!motorArgs.Collider.tag.Equals ("Untagged")	||
			!motorArgs.ContactJustBegan) {
			return;
		}
		
		Motor.DesiredDirection = GetNextDirection ();
	}

	CharacterMotor.Direction GetNextDirection ()
	{
		if (rotationConstraint == Rotation.None) {
			return Motor.InvertDirection (Motor.CurrentDirection);
		}

		// Steps through 0 to 3 with wrap-around: Left (3) clockwise gives 4, which wraps to Up
		// (0); Up counter-clockwise gives -1, which wraps to Left (3).
		int newDirection = (int)Motor.CurrentDirection + (int)rotationConstraint;
		int max = (int)CharacterMotor.Direction.Count - 1;

		if (newDirection < 0) {
			newDirection = max;
		}
		
		if (newDirection > max) {
			newDirection = 0;
		}

		return (CharacterMotor.Direction)newDirection;
	}
	
	public void MotorMoveDirectionChanged (object sender, System.EventArgs args)
	{
		lookAtTarget.localPosition = Motor.GetVersorWithDirection (Motor.CurrentDirection);
	}
	
	public override void SetCollectedByPlayer (PlayerController playerController)
	{
		if (IsBeingCollected ()) {
			return;
		}
		
		Motor.StopMotion ();
		AnimationController.PlayAnimationClipNamed ("Kikko Collected");
		
		collectorPlayerController = playerController;
		// Time is awarded immediately; score, item and effect wait for
		// BodyCollectedAnimationFinished.
		collectorPlayerController.AwardTime (timeAwarded);

		AppController.SharedAppController.PlayAudioClip (AppController.SharedAppController.PlayerEatBeanAudioClip);
	}
	
	public bool IsBeingCollected ()
	{
		// Either animation marks the Kikko as taken, so a second collector is ignored.
		return AnimationController.IsAnimationClipPlaying ("Kikko Collected")	||
			AnimationController.IsAnimationClipPlaying ("Kikko Dying");
	}
	
	public void SetCollectedByEnemy (EnemyController enemyController)
	{
		if (IsBeingCollected ()) {
			return;
		}
		
		Motor.StopMotion ();
		AnimationController.PlayAnimationClipNamed ("Kikko Dying");

		AppController.SharedAppController.PlayAudioClip (AppController.SharedAppController.EnemyEatBeanAudioClip);
	}
	
	public void PrepareForSpawning ()
	{
		Motor.StopMotion ();
		AnimationController.PlayAnimationClipNamed ("Kikko Spawning");
	}
	
	public void BodySpawningAnimationFinished ()
	{
		if (IsBeingCollected ()) {
			return;
		}

		Motor.DesiredDirection = startingDirection;
		// A duration of 1 plays one walking cycle per second, whatever the clip's length.
		AnimationController.PlayAnimationClipNamed ("Kikko Walking", 1);
	}
	
	public void BodyCollectedAnimationFinished ()
	{
		if (collectorPlayerController != null) {
			AwardPlayer (collectorPlayerController);
		}

		SetCollected ();
	}
	
	public void BodyDyingAnimationFinished ()
	{
		SetCollected ();
	}
}
