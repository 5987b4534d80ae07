/*
 * Polls the first touch, else the left mouse button, each frame and keeps one drag in a shared
 * UIMouseState. A press while idle starts it with Down, sent to the control under the press. A
 * position change while held sends Moved, and release sends Up, or Canceled for a canceled touch.
 * The state then resets to idle. MoveTo updates the positions and speed before Moved or Up goes
 * out.
 */
using UnityEngine;

/// <summary>
/// Sits on a root UIComponent and turns the left mouse button, or the first touch, into one
/// UIMouseState sent to the control under the press. GUI positions are screen pixels, y up.
/// </summary>
[RequireComponent(typeof(UIComponent))]
public class UIInputDispatcher : MonoBehaviour
{
    #region Instance fields
    private UIMouseState mouseState = new UIMouseState();
    private float lastMoveTime;
    #endregion

    #region Instance methods
    public void Update()
    {
        Vector2 position;
        bool pressed;
        bool canceled = false;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            position = touch.position;
            // A touch that ended or was canceled counts as released, so this frame closes the
            // drag.
            pressed = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
            canceled = touch.phase == TouchPhase.Canceled;
        }
        else
        {
            position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            pressed = Input.GetMouseButton(0);
        }

        if (mouseState.CurrentPhase == UIMouseState.Phase.None)
        {
            if (pressed)
            {
                BeginTracking(position);
            }
            // The return keeps Down and Moved out of the same frame.
            return;
        }

        // Moving before the release check makes Up carry the release position.
        bool moved = position != mouseState.GUIPosition;
        if (moved)
        {
            MoveTo(position);
        }

        if (pressed)
        {
            if (moved)
            {
                DispatchPhase(UIMouseState.Phase.Moved);
            }
            return;
        }

        DispatchPhase(canceled ? UIMouseState.Phase.Canceled : UIMouseState.Phase.Up);
        // Back to None, so the next press begins a new drag with a fresh tracker.
        mouseState.CurrentPhase = UIMouseState.Phase.None;
        mouseState.TrackerControl = null;
    }

    private void BeginTracking(Vector2 position)
    {
        UIComponent component = GetComponent<UIComponent>().ChildComponentAtGUIPosition(position, true);
        // With no component under the press the tracker is null, and Dispatch sends nothing for
        // this drag.
        mouseState.TrackerControl = component != null ? component.FirstControl() : null;
        mouseState.GUIPosition = position;
        mouseState.PreviousGUIPosition = position;
        mouseState.Speed = 0.0f;
        lastMoveTime = Time.realtimeSinceStartup;
        DispatchPhase(UIMouseState.Phase.Down);
    }

    /// <summary>
    /// Speed is measured in real time, so it stays right while the game is paused.
    /// </summary>
    private void MoveTo(Vector2 position)
    {
        float now = Time.realtimeSinceStartup;
        float elapsed = now - lastMoveTime;
        mouseState.PreviousGUIPosition = mouseState.GUIPosition;
        mouseState.GUIPosition = position;
        // Example: 6 pixels in 0.02 seconds gives 300 per second; zero elapsed time gives 0
        // instead of dividing by zero.
        mouseState.Speed = elapsed > 0.0f ? (position - mouseState.PreviousGUIPosition).magnitude / elapsed : 0.0f;
        lastMoveTime = now;
    }

    private void DispatchPhase(UIMouseState.Phase phase)
    {
        mouseState.CurrentPhase = phase;
        mouseState.Dispatch();
    }
    #endregion
}
