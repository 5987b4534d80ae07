/*
 * Wraps an Animation component and plays clips by name; when none is assigned, it is found lazily
 * on this object or its children. A clip can be played over a chosen duration by scaling its
 * speed. When no duration is given, the clip's own length is used, so it plays at normal speed.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
	[SerializeField]
	Animation controlledAnimation;

	public Animation ControlledAnimation {
		get {
			if (controlledAnimation == null) {
				controlledAnimation = FindControlledAnimation ();
			}
			return controlledAnimation;
		}
	}

	Animation FindControlledAnimation ()
	{
		if (animation != null) {
			return animation;
		}
		
		return GetComponentInChildren<Animation> ();
	}
	
	
	public void PlayDefaultAnimation ()
	{
		if (ControlledAnimation == null) {
			return;
		}
		
		ControlledAnimation.Play ();
	}
	
	public void PlayAnimationClipNamed (string clipName)
	{
		PlayAnimationClipNamed (clipName, DefaultDurationForAnimationClipNamed (clipName));
	}
	
	public float DefaultDurationForAnimationClipNamed (string clipName)
	{
		if (ControlledAnimation == null || ControlledAnimation [clipName] == null) {
			// A missing clip or Animation yields a default of 1 second.
			return 1;
		}
		
		return ControlledAnimation [clipName].length;
	}
	
	public void PlayAnimationClipNamed (string clipName, float duration)
	{
		AnimationState targetAnimationState = ControlledAnimation != null ? ControlledAnimation [clipName] : null;
		
		if (ControlledAnimation == null || targetAnimationState == null) {
			return;
		}
		
		ControlledAnimation.Rewind (clipName);
		
		// Speed is length over duration: a 2-second clip with duration 1 plays at speed 2 and
		// finishes in 1 second.
		targetAnimationState.speed = targetAnimationState.length / duration;
		
		ControlledAnimation.CrossFade (clipName);	
	}
	
	/// <summary>
	/// Precondition for this and the methods below: an Animation must be found, as
	/// ControlledAnimation is used directly.
	/// </summary>
	public bool IsAnimationClipPlaying (string clipName)
	{
		return ControlledAnimation.IsPlaying (clipName);
	}

	public bool HasAnimationClipNamed (string clipName)
	{
		return ControlledAnimation [clipName] != null;
	}
	
	public void StopAnimationClipNamed (string clipName)
	{
		if (!IsAnimationClipPlaying (clipName)) {
			return;
		}
		
		ControlledAnimation.Stop (clipName);
	}
	
	public void StopAllAnimations ()
	{
		ControlledAnimation.Stop ();
	}
}
