/*
 * Awards a fixed number of points, rounded up after the difficulty modifier is applied.
 */
using UnityEngine;

public class ConstantScoreEntryController : ScoreEntryController
{
    [SerializeField]
    int pointsValue;

    public override int GetPointsValue(ScoreController scoreController)
    {
        return Mathf.CeilToInt(pointsValue * DifficultyModifier);
    }
}
