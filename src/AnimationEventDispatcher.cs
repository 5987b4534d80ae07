/*
 * Forwards each animation event upward as a message named after this object's name followed by the
 * event name.
 */
using UnityEngine;

public class AnimationEventDispatcher : MonoBehaviour {
	public void OnAnimationEvent(string animationEventName) {
		SendMessageUpwards(name + animationEventName, SendMessageOptions.DontRequireReceiver);
	}
}
