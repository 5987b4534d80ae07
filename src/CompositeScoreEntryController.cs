using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Sums the entries found in child objects, excluding itself, and scales that sum by its own
/// modifier.
/// </summary>
public class CompositeScoreEntryController : ScoreEntryController
{
    #region Public Properties 
    HashSet<ScoreEntryController> childEntryControllers;
    public HashSet<ScoreEntryController> ChildEntryControllers
    {
        get {
            if (childEntryControllers == null) {
                childEntryControllers = new HashSet<ScoreEntryController>();
                var components = this.GetComponentsInChildren<ScoreEntryController>();

                if (components != null) {
                    childEntryControllers.UnionWith(components);
                    // GetComponentsInChildren includes this object's own component; removing it
                    // prevents endless recursion.
                    childEntryControllers.Remove(this);
                }
            }

            return childEntryControllers;
        }
    }

    public override float DifficultyModifier
    {
        get
        {
            return base.DifficultyModifier;
        }

        set
        {
            // The modifier is pushed down to the children. With both levels modified, a value of 2
            // scales child points twice, so 10 becomes 40.
            base.DifficultyModifier = value;

            foreach (var entry in ChildEntryControllers) {
                entry.DifficultyModifier = value;
            }
        }
    }

    public override int GetPointsValue(ScoreController scoreController)
    {
        var pointsValue = 0;

        foreach (var entry in ChildEntryControllers) {
            pointsValue += entry.GetPointsValue(scoreController);
        }

        return Mathf.CeilToInt(pointsValue * DifficultyModifier);
    }
    #endregion
}
