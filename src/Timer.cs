/*
 * Each frame, moves a time value by the frame's delta, scaled by TimeScale and negated when
 * countingDown is set. The Time setter keeps the value between zero and MaxTime.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
	#region Public interface

    [SerializeField]
    private float time;

    [SerializeField]
    private bool countingDown;

    [SerializeField]
    private float maxTime = float.PositiveInfinity;

    [SerializeField]
    private float timeScale = 1.0f;

    public float Time
    {
        get
        {
            return time;
        }
        set
        {
            time = Mathf.Clamp( value, 0.0f, MaxTime );
        }
    }

    public float MaxTime
    {
        get
        {
            return maxTime;
        }
        set
        {
            maxTime = value;
        }
    }

    public float TimeScale
    {
        get
        {
            return timeScale;
        }
        set
        {
            timeScale = value;
        }
    }
    
    public bool CountingDown
    {
        get
        {
            return countingDown;
        }
    }

    public void Update()
    {
        UpdateTime();
    }

    #endregion

    #region Private methods

    private void UpdateTime()
    {
        // A timer at zero or below does not advance, so a countdown stays stopped once clamped to
        // zero until Time is set above it.
        if ( Time <= 0 )
        {
            return;
        }

        float timeDirection = countingDown ? -1.0f : 1.0f;

        AddTime( UnityEngine.Time.deltaTime * timeDirection );
    }

    public void AddTime( float timeValue )
    {
        // With TimeScale 2 and a step of -0.5, a Time of 0.8 becomes -0.2 and is clamped to 0.
        Time = Mathf.Clamp( Time + ( timeValue * TimeScale ), 0.0f, MaxTime );
    }

    #endregion
}
