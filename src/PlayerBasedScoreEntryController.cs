/*
 * Awards points computed from a player, either once when Player is assigned or again on every
 * GetPointsValue call if alwaysComputePointsValue is set. The result is then scaled by the
 * difficulty modifier and rounded up.
 */
using UnityEngine;

public class PlayerBasedScoreEntryController : ScoreEntryController
{
    #region Public Properties 
    int pointsValue;
    PlayerController player;
    public PlayerController Player
    {
        get
        {
            return player;
        }

        set
        {
            player = value;

            // A value cached here keeps reflecting the player as they were at assignment; a later
            // reassignment recomputes it.
            if (!alwaysComputePointsValue) {
                pointsValue = ComputePointsValue();
            }
        }
    }

    [SerializeField]
    bool alwaysComputePointsValue;
    #endregion

    #region Public Methods 
    public override int GetPointsValue(ScoreController scoreController)
    {
        if (alwaysComputePointsValue) {
            pointsValue = ComputePointsValue();
        }

        return Mathf.CeilToInt(pointsValue * DifficultyModifier);
    }

    public virtual int ComputePointsValue()
    {
        return 0;
    }
    #endregion
}
