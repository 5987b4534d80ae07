/*
 * Scores the player's remaining life time, rounding up after multiplying by pointsPerSecond.
 */
using UnityEngine;

public class PlayerLifetimeScoreEntryController : PlayerBasedScoreEntryController
{
    [SerializeField]
    float pointsPerSecond;

    public override int ComputePointsValue()
    {
        return Mathf.CeilToInt(Player.Lifetimer.Time * pointsPerSecond);
    }
}
