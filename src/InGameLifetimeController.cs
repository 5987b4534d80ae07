using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
///
/// Class: InGameLifetimeController
///
/// Controls the player's remaining level lifetime animation and time representation in the
/// in-game hud.
///
///////////////////////////////////////////////////////////////////////////////////////////////////

public class InGameLifetimeController : MonoBehaviour
{
    /// <summary>
    /// Exposes the gauge transform assigned in the inspector. This class holds no timer logic
    /// itself.
    /// </summary>
    [SerializeField] private Transform timerGaugeTransform;
    
    public Transform TimerGaugeTransform
    {
        get { return timerGaugeTransform; }
    }
}
