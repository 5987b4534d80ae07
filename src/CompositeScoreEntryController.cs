using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Sums the entries found in child objects, excluding itself. Its modifier is handed down to them,
/// and each applies it when it is modified by difficulty.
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
            // The modifier is pushed down to the children, which apply it once; the sum is not
            // scaled again.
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

        return pointsValue;
    }
    #endregion
}
