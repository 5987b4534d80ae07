/*
 * Base score entry that awards nothing on its own; subclasses compute points and multiply them by
 * DifficultyModifier.
 */
using UnityEngine;

public class ScoreEntryController : MonoBehaviour
{
    #region Public Properties 
    [SerializeField]
    bool modifiedByDifficulty;
    float difficultyModifier = 1f;
    public virtual bool ModifiedByDifficulty
    {
        get
        {
            return modifiedByDifficulty;
        }

        set
        {
            modifiedByDifficulty = value;
        }
    }

    [SerializeField]
    string category;
    public string Category
    {
        get
        {
            return category;
        }
    }

    /// <summary>
    /// The stored modifier is returned only when modifiedByDifficulty is set, otherwise 1; for
    /// example, a setting of 1.5 with the flag off leaves a value of 10 at 10.
    /// </summary>
    public virtual float DifficultyModifier
    {
        get
        {
            if (modifiedByDifficulty) {
                return difficultyModifier;
            }

            return 1f;
        }

        set
        {
            difficultyModifier = value;
        }
    }
    #endregion

    #region Membership and Ordering 
    public virtual int GetPointsValue(ScoreController scoreController)
    {
        return 0;
    }
    #endregion
}
