/*
 * A lazily created shared instance. The first call to GetLocalizedString or InitializeIfNeeded
 * loads the locale text once into a dictionary, and later lookups reuse that dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Localized texts read from the Resources text "Locale/&lt;system language&gt;", one key=value a line;
/// English is used when the system language has no file.
/// </summary>
public class LocaleCoordinator
{
    #region Static fields
    private const string LocaleResourcePath = "Locale/";
    private const SystemLanguage DefaultLanguage = SystemLanguage.English;
    private static readonly char[] LineSeparators = new char[] { '\n', '\r' };
    private static LocaleCoordinator sharedCoordinator;
    #endregion

    #region Static properties
    public static LocaleCoordinator SharedCoordinator
    {
        get
        {
            if (sharedCoordinator == null)
            {
                sharedCoordinator = new LocaleCoordinator();
            }
            return sharedCoordinator;
        }
    }
    #endregion

    #region Instance fields
    private Dictionary<string, string> localizedStrings;
    #endregion

    #region Instance methods
    public void InitializeIfNeeded()
    {
        if (localizedStrings != null)
        {
            return;
        }

        // The dictionary is assigned before anything is loaded, so when neither file exists the
        // empty map stays, loading is not retried, and every lookup returns its key.
        localizedStrings = new Dictionary<string, string>();
        TextAsset localeTextAsset = LoadLocaleTextAsset(Application.systemLanguage) ?? LoadLocaleTextAsset(DefaultLanguage);
        if (localeTextAsset == null)
        {
            return;
        }

        // Splitting on both '\n' and '\r' with empty entries removed handles "\r\n" endings
        // without producing blank lines.
        foreach (string line in localeTextAsset.text.Split(LineSeparators, System.StringSplitOptions.RemoveEmptyEntries))
        {
            int separatorIndex = line.IndexOf('=');
            // A line with no '=', or one that starts with '=' (an empty key), is skipped. Only the
            // first '=' splits, so "Title = Play = Go" gives the key "Title" and the value "Play =
            // Go". A repeated key keeps the last value.
            if (separatorIndex > 0)
            {
                localizedStrings[line.Substring(0, separatorIndex).Trim()] = line.Substring(separatorIndex + 1).Trim();
            }
        }
    }

    private TextAsset LoadLocaleTextAsset(SystemLanguage language)
    {
        // The enum's name forms the path, for example "Locale/French".
        return Resources.Load(LocaleResourcePath + language) as TextAsset;
    }

    /// <summary>
    /// A key without a text comes back as it is.
    /// </summary>
    public string GetLocalizedString(string key)
    {
        InitializeIfNeeded();
        string localizedString;
        if (localizedStrings.TryGetValue(key, out localizedString))
        {
            return localizedString;
        }
        return key;
    }
    #endregion
}
