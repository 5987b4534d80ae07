/*
 * Keeps a set of score entries for one player and totals their points. Totals are recomputed from
 * each entry on every read, so they always reflect the entries' current difficulty modifiers and
 * computed values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ScoreEventArgs : System.EventArgs
{
    public ScoreEventArgs(ScoreController scoreController, ScoreEntryController entry)
    {
        ScoreController = scoreController;
        ScoreEntryController = entry;
    }

    public ScoreController ScoreController { get; set; }
    public ScoreEntryController ScoreEntryController { get; set; }
}

public class ScoreController : MonoBehaviour
{
    #region Delegates and Events 
    public delegate void ScoreEventHandler(object sender, ScoreEventArgs args);
    public event ScoreEventHandler EntryAdded;
    #endregion

    #region Private Constants 
    const string UncategorizedName = "Uncategorized";
    #endregion

    #region Private Fields 
    HashSet<ScoreEntryController> entries = new HashSet<ScoreEntryController>();
    #endregion

    #region Public Properties 
    /// <summary>
    /// Nothing is cached; each read calls GetPointsValue on every entry and adds the results.
    /// </summary>
    public int PointsTotal
    {
        get
        {
            var total = 0;

            foreach (var entry in entries) {
                total += entry.GetPointsValue(this);
            }

            return total;
        }
    }
    #endregion 

    #region Score Entry Management 
	/// <summary>
	/// Null and already added entries are skipped, so EntryAdded fires once per distinct entry.
	/// </summary>
	public void AddEntry(ScoreEntryController entry)
    {
        if (entry == null || entries.Contains(entry)) {
            return;
        }

        entries.Add(entry);

        OnEntryAdded(entry);
    }

    void OnEntryAdded(ScoreEntryController entry)
    {
        if (EntryAdded != null) {
            EntryAdded(this, new ScoreEventArgs(this, entry));
        }
    }

    /// <summary>
    /// For example, a request for "Bonus" adds only entries whose Category equals "Bonus", while
    /// null or "Uncategorized" adds all of them.
    /// </summary>
    public int PointsTotalForCategory(string category)
    {
        var total = 0;
        // Null or "Uncategorized" totals every entry.
        var filtersByCategory = category != null && !category.Equals(UncategorizedName);

        foreach (var entry in entries) {
            if (filtersByCategory && !entry.Category.Equals(category)) {
                continue;
            }

            total += entry.GetPointsValue(this);
        }

        return total;
    }
    #endregion
}
