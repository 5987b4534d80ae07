using UnityEngine;

/// <summary>
/// One pointer's drag: its phase, positions, speed and the control that tracks it.
/// </summary>
public class UIMouseState
{
    /// <summary>
    /// Down must come before Moved and the other in-drag phases: UIControl replays them in order.
    /// </summary>
    public enum Phase
    {
        None,
        Down,
        Moved,
        Up,
        Canceled
    }

    #region Instance properties
    public Phase CurrentPhase { get; set; }
    public Vector2 GUIPosition { get; set; }
    public Vector2 PreviousGUIPosition { get; set; }
    /// <summary>
    /// GUI units per second between PreviousGUIPosition and GUIPosition.
    /// </summary>
    public float Speed { get; set; }
    public UIControl TrackerControl { get; set; }
    #endregion

    #region Instance methods
    /// <summary>
    /// Sends the current phase to the tracker; when an ancestor took the drag over during the call,
    /// the phase is sent again to the new tracker.
    /// </summary>
    public void Dispatch()
    {
        UIControl tracker = TrackerControl;
        Phase phase = CurrentPhase;
        if (tracker == null)
        {
            return;
        }

        switch (phase)
        {
            case Phase.Down:
                tracker.OnMouseDownInside(this);
                break;
            case Phase.Moved:
                tracker.OnMouseMoved(this);
                break;
            case Phase.Up:
                tracker.OnMouseUpInOut(this);
                break;
            case Phase.Canceled:
                tracker.OnMouseCanceled(this);
                break;
        }

        if (TrackerControl != tracker && TrackerControl != null)
        {
            CurrentPhase = phase;
            Dispatch();
        }
    }
    #endregion
}
