using System.Collections.Generic;

/// <summary>
/// Small collection helpers shared by the UI classes.
/// </summary>
public static class Helper
{
    #region Static methods
    /// <summary>
    /// Yields the list's items from last to first without copying it.
    /// </summary>
    public static IEnumerable<T> ReversedIterator<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            yield return list[i];
        }
    }
    #endregion
}
