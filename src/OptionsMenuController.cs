/*
 * Options panel that shows and toggles the sound-effect and music preferences. SetupGUI is reached
 * through the SetupGUI message sent on menu activation; it runs the base setup, localizes the
 * title and sets both indicators from UserPreferencesContext. Each Cycle method flips one
 * preference, updates its indicator, toggles the matching SoundEngine state and plays the
 * selection sound.
 */
using UnityEngine;

public class OptionsMenuController : LevelSelectionScreenController
{
    #region Instance fields
    /// <summary>
    /// Shows component index 1 when sound effects are on and index 0 when they are off.
    /// </summary>
    [SerializeField]
    private EnumeratedComponentController soundOptionsController;

    [SerializeField]
    private EnumeratedComponentController musicOptionsController;

    [SerializeField]
    private UITextController OptionsPanelTitleText;
    #endregion
    
    #region UIPanelController
    public override void SetupGUI()
    {
        base.SetupGUI();
        if(OptionsPanelTitleText)
        {
            OptionsPanelTitleText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("OptionsPanelTitle"));
        }
        UserPreferencesContext userPreferencesContext = UserPreferencesContext.CurrentContext;

        SetupSoundOptionsController(userPreferencesContext.SoundEnabled);
        SetupMusicOptionsController(userPreferencesContext.MusicEnabled);
    }
    #endregion

    #region Next sound option feature
    /// <summary>
    /// The engine is toggled rather than set, so it stays in step with the stored preference only
    /// if the two already agreed before the call.
    /// </summary>
    public virtual void CycleSoundOptions()
    {
        UserPreferencesContext userPreferencesContext = UserPreferencesContext.CurrentContext;
        userPreferencesContext.SoundEnabled = !userPreferencesContext.SoundEnabled;
        SetupSoundOptionsController(userPreferencesContext.SoundEnabled);
        SoundEngine.DefaultEngine.ToggleSoundEffectsStatus();
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
    }

    private void SetupSoundOptionsController(bool soundEnabled)
    {
        if(soundOptionsController == null)
        {
            return;
        }
        else
        {
            // For example, a value of true selects component 1 and false selects component 0.
            soundOptionsController.SetVisibleComponentIndex(soundEnabled ? 1 : 0);
        }
    }
    #endregion

    #region Next music option feature
    /// <summary>
    /// Follows the same flow as CycleSoundOptions, applied to music.
    /// </summary>
    public virtual void CycleMusicOptions()
    {
        UserPreferencesContext userPreferencesContext = UserPreferencesContext.CurrentContext;
        userPreferencesContext.MusicEnabled = !userPreferencesContext.MusicEnabled;
        SetupMusicOptionsController(userPreferencesContext.MusicEnabled);
        SoundEngine.DefaultEngine.ToggleMusicStatus();
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
    }

    private void SetupMusicOptionsController(bool musicEnabled)
    {
        if(musicOptionsController == null)
        {
            return;
        }
        else
        {
            musicOptionsController.SetVisibleComponentIndex(musicEnabled ? 1 : 0);
        }
    }
    #endregion
}
