/*
 * Feeds each frame's touches into the pointer tracker. A touch begins tracking on Began, is tested
 * for a swipe on every frame including its last, and is dropped on Ended or Canceled.
 */
using UnityEngine;

public class PlayerTouchInputCoordinator : PlayerPointerInputCoordinator
{
    public PlayerTouchInputCoordinator() : base()
    {
    }

    public override void Update(PlayerController playerController)
    {
        for (int i = 0; i < Input.touchCount; i++) {
            var touch = Input.GetTouch(i);
            var phase = touch.phase;
            if (phase == TouchPhase.Began) {
                BeginTrackingPointer(touch.fingerId, touch.position, playerController);
            }

            // On Began the start point equals the current point, so nothing can be recognized on
            // that frame.
            ContinueTrackingPointer(touch.fingerId, touch.position, playerController);

            if (phase == TouchPhase.Canceled || phase == TouchPhase.Ended)
            {
                EndTrackingPointer(touch.fingerId);
            }
        }
    }
}
