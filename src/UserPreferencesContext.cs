/*
 * Holds the user's game settings and keeps them in PlayerPrefs as one string under the key held in
 * Name, written as key=value pairs that each end with ';'. Constructing a context loads it, and
 * CurrentContext creates a shared one on first access. Loading splits the string into tokens,
 * splits each token at '=', and calls the loader registered for that key in
 * LoadPreferenceDelegates. Saving rebuilds the whole string from the current values and flushes
 * PlayerPrefs. Keys without a loader are ignored, and settings absent from the string keep their
 * field defaults.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserPreferencesContext
{
	/// <summary>
	/// Split takes char arrays, so the separator constants are wrapped once here.
	/// </summary>
	private static readonly char[] PreferencesTokenSeparators = new char[] { UserPreferencesContext.PreferencesTokenSeparator };
	private static readonly char[] PreferencesComponentSeparators = new char[] { UserPreferencesContext.PreferencesComponentSeparator };
	
	private delegate void LoadPreferenceDelegate( string value );
	
	private const string LevelDifficultySettingPreferenceKey = "LevelDifficultySetting";
    private const string ControlSettingPreferenceKey = "ControlSetting";
    private const string LevelNamePreferenceKey = "LevelNameSetting";
    private const string SoundEnabledPreferenceKey = "SoundEnabled";
    private const string MusicEnabledPreferenceKey = "MusicEnabled";
    private const string LeaderboardUserIdPreferenceKey = "LeaderboardUserId";
	private const string LeaderboardUserNamePreferenceKey = "LeaderboardUserName";
	
    private const char PreferencesTokenSeparator = ';';
    private const char PreferencesComponentSeparator = '=';
    private const string Name = "UserPreferences";

    private LevelConfiguration.DifficultySetting levelDifficultySetting;
    private LevelConfiguration.ControlSetting controlSetting;
    /// <summary>
    /// These defaults apply when nothing is stored or a key is missing from the stored string.
    /// </summary>
    private string levelName = string.Empty;
    private bool soundEnabled = true;
    private bool musicEnabled = true;
    
    private string leaderboardUserId;
    private string leaderboardUserName;
    
    private static UserPreferencesContext currentContext;

    private Dictionary<string, LoadPreferenceDelegate> loadPreferenceDelegates;

    public UserPreferencesContext()
    {
        Load();
    }

    private enum PreferenceComponents
    {
        Key = 0,
        Value = 1
    }

    #region Public interface

    public LevelConfiguration.DifficultySetting LevelDifficultySetting
    {
        get { return levelDifficultySetting; }
        set { levelDifficultySetting = value; }
    }

    public LevelConfiguration.ControlSetting ControlSetting
    {
        get { return controlSetting; }
        set { controlSetting = value; }
    }

    public string LevelName
    {
        get { return levelName; }
        set { levelName = value; }
    }

    public bool SoundEnabled
    {
        get { return soundEnabled; }
        set { soundEnabled = value; }
    }

    public bool MusicEnabled
    {
        get { return musicEnabled; }
        set { musicEnabled = value; }
    }

    public string LeaderboardUserId
    {
        get { return leaderboardUserId; }
        set { leaderboardUserId = value; }
    }

	public string LeaderboardUserName
    {
        get { return leaderboardUserName; }
        set { leaderboardUserName = value; }
    }
    
    public bool LeaderboardUserConnected
    {
        // A stored empty id, which is what a null id becomes after a save and load, counts as not
        // connected.
        get { return LeaderboardUserId != null && !LeaderboardUserId.Equals(string.Empty); }
    }
    
    public static UserPreferencesContext CurrentContext
    {
        get
        {
            // Created lazily, so the first access reads PlayerPrefs through the constructor.
            if ( null == currentContext )
            {
                currentContext = new UserPreferencesContext();
            }

            return currentContext;
        }

        // Replacing the shared context does not save or load anything.
        set { currentContext = value; }
    }

    public static bool IsContextSerialized()
    {
        return PlayerPrefs.HasKey( Name );
    }

    public void Load()
    {
        DeserializeFromPlayerPrefs();
    }

    public void Save()
    {
        SerializeToPlayerPrefs();
    }

    public void Delete()
    {
        PlayerPrefs.DeleteKey( Name );
        // With the key gone Load returns at once, so the fields keep their current values.
        Load();
    }

    #endregion

    #region Private interface

    private void DeserializeFromPlayerPrefs()
    {
        if ( !IsContextSerialized() )
        {
            return;
        }

        string preferencesString = PlayerPrefs.GetString( Name );
        // Each token is handled on its own, so key order does not matter and a repeated key ends
        // up with its last value.
        string[] preferencesTokens = preferencesString.Split( UserPreferencesContext.PreferencesTokenSeparators );

        foreach ( string preferencesToken in preferencesTokens )
        {
            LoadPreferencesWithToken( preferencesToken );
        }
    }

    private Dictionary<string, LoadPreferenceDelegate> LoadPreferenceDelegates
    {
        get
        {
            if ( null == loadPreferenceDelegates )
            {
                loadPreferenceDelegates = new Dictionary<string, LoadPreferenceDelegate>();
				// Built on first use; each key maps to the loader that parses and stores that one
				// setting.
				loadPreferenceDelegates[ LevelDifficultySettingPreferenceKey ] = new LoadPreferenceDelegate( LoadLevelDifficultySetting );
                loadPreferenceDelegates[ ControlSettingPreferenceKey ] = new LoadPreferenceDelegate( LoadControlSetting );
                loadPreferenceDelegates[ LevelNamePreferenceKey ] = new LoadPreferenceDelegate( LoadLevelName );
                loadPreferenceDelegates[ SoundEnabledPreferenceKey ] = new LoadPreferenceDelegate( LoadSoundSetting );
                loadPreferenceDelegates[ MusicEnabledPreferenceKey ] = new LoadPreferenceDelegate( LoadMusicSetting );
                loadPreferenceDelegates[ LeaderboardUserIdPreferenceKey ] = new LoadPreferenceDelegate( LoadLeaderboardUserIdSetting );
				loadPreferenceDelegates[ LeaderboardUserNamePreferenceKey ] = new LoadPreferenceDelegate( LoadLeaderboardUserNameSetting );
            }

            return loadPreferenceDelegates;
        }
    }

    private void LoadPreferencesWithToken( string preferencesToken )
    {
        string[] preferenceComponents = preferencesToken.Split( UserPreferencesContext.PreferencesComponentSeparators );

        // Tokens without '=', such as the empty one after the final ';', are skipped.
        if ( preferenceComponents.Length < 2 )
        {
            return;
        }

        string preferenceKey = preferenceComponents[ (int)PreferenceComponents.Key ].Trim();

        if ( null == preferenceKey || preferenceKey.Equals( string.Empty ) )
        {
            return;
        }

        // Only the part between the first and second '=' is used, and both parts are trimmed, so
        // 'LevelNameSetting = a=b' loads the name 'a'.
        string preferenceValue = preferenceComponents[ (int)PreferenceComponents.Value ].Trim();
        LoadPreferenceDelegate loadPreferenceDelegate;

        if ( LoadPreferenceDelegates.TryGetValue( preferenceKey, out loadPreferenceDelegate ) )
        {
            loadPreferenceDelegate( preferenceValue );
        }
    }

    private void LoadLevelDifficultySetting( string value )
    {
        // Enum.Parse is case-sensitive here and throws on a name that is not a member, which ends
        // the load for the remaining tokens.
        LevelDifficultySetting = (LevelConfiguration.DifficultySetting)System.Enum.Parse( typeof(LevelConfiguration.DifficultySetting), value );
    }

    private void LoadControlSetting( string value )
    {
        ControlSetting = (LevelConfiguration.ControlSetting)System.Enum.Parse( typeof(LevelConfiguration.ControlSetting), value );
    }

    private void LoadLevelName( string value )
    {
        LevelName = value;
    }

    private void LoadSoundSetting( string value )
    {
        // TryParse accepts 'True' and 'true' alike and writes false when parsing fails, so an
        // unreadable value turns sound off.
        bool.TryParse( value, out soundEnabled );
    }

    private void LoadMusicSetting( string value )
    {
        // As with sound, an unreadable value leaves music off.
        bool.TryParse( value, out musicEnabled );
    }

    private void LoadLeaderboardUserIdSetting( string value )
    {
        // An empty value stores an empty string, not null.
        LeaderboardUserId = value;
    }

	private void LoadLeaderboardUserNameSetting( string value )
    {
        LeaderboardUserName = value;
    }
    
    private void SerializeToPlayerPrefs()
    {
        string preferencesString = PreferencesString();
        PlayerPrefs.SetString( Name, preferencesString );
        // PlayerPrefs.Save writes to storage now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    private string PreferencesString()
    {
        string preferencesString = string.Empty;

        // Enum.GetName gives null for a value with no name, and concatenating null adds nothing,
        // so such a value is written as 'LevelDifficultySetting=;', which Enum.Parse then rejects
        // when loading.
        preferencesString += PreferencesToken( LevelDifficultySettingPreferenceKey, System.Enum.GetName( typeof(LevelConfiguration.DifficultySetting), LevelDifficultySetting ) );
        preferencesString += PreferencesToken( ControlSettingPreferenceKey, System.Enum.GetName( typeof(LevelConfiguration.ControlSetting), ControlSetting ) );
        preferencesString += PreferencesToken( LevelNamePreferenceKey, LevelName );
        preferencesString += PreferencesToken( SoundEnabledPreferenceKey, SoundEnabled.ToString() );
        preferencesString += PreferencesToken( MusicEnabledPreferenceKey, MusicEnabled.ToString() );
        // A null id is written as 'LeaderboardUserId=;' and reads back as an empty string.
        preferencesString += PreferencesToken( LeaderboardUserIdPreferenceKey, LeaderboardUserId );
		preferencesString += PreferencesToken( LeaderboardUserNamePreferenceKey, LeaderboardUserName );
        
        return preferencesString;
    }

    private string PreferencesToken( string key, string value )
    {
        // Each token ends with its own ';', so key SoundEnabled with value True gives
        // 'SoundEnabled=True;'.
        return key + UserPreferencesContext.PreferencesComponentSeparator + value + UserPreferencesContext.PreferencesTokenSeparator;
    }
    #endregion
}
