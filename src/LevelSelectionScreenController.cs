/*
 * Runs SetupGUI at Start, which reads the shared UserPreferencesContext and pushes the difficulty
 * and control settings into icon lists by index, the level name into a text, and that level's best
 * score from UserProgressionContext into another text. The two Cycle methods write the next
 * setting value back to the context, then DidChangeSetting plays the selection sound and reruns
 * SetupGUI so every view matches the stored preferences. PlayCurrentLevel hands control to
 * AppController.
 */
using UnityEngine;

/// <summary>
/// Shows the current level and settings and lets the player change the settings and start the
/// level; every view is optional.
/// </summary>
public class LevelSelectionScreenController : MonoBehaviour
{
    #region Instance fields
    [SerializeField]
    private EnumeratedComponentController difficultySettingController;
    [SerializeField]
    private EnumeratedComponentController controlSettingController;
    [SerializeField]
    private UITextController levelNameText;
    [SerializeField]
    private UITextController levelBestScoreText;
    #endregion

    #region UnityEngine.MonoBehaviour
    public virtual void Start()
    {
        SetupGUI();
    }
    #endregion

    #region UIPanelController
    /// <summary>
    /// Icon index = setting value (Easy 0, Normal 1, Hard 2; Touch 0, VirtualDpad 1, Accelerometer 2).
    /// </summary>
    public virtual void SetupGUI()
    {
        UserPreferencesContext userPreferencesContext = UserPreferencesContext.CurrentContext;
        if (difficultySettingController != null)
        {
            difficultySettingController.SetVisibleComponentIndex((int)userPreferencesContext.LevelDifficultySetting);
        }
        if (controlSettingController != null)
        {
            controlSettingController.SetVisibleComponentIndex((int)userPreferencesContext.ControlSetting);
        }
        if (levelNameText != null)
        {
            levelNameText.SetText(userPreferencesContext.LevelName);
        }
        if (levelBestScoreText != null)
        {
            // The best score is looked up by the level name held in preferences, so it always
            // matches the level name shown above it.
            levelBestScoreText.SetText(UserProgressionContext.CurrentContext.GetLevelBestScore(userPreferencesContext.LevelName).ToString());
        }
    }
    #endregion

    #region Settings
    public virtual void CycleControlSetting()
    {
        UserPreferencesContext userPreferencesContext = UserPreferencesContext.CurrentContext;
        // Adding 1 to the enum steps to the next value, and anything past Accelerometer wraps
        // around; for example Accelerometer (2) + 1 = 3 is past the last value, so Touch (0) is
        // stored.
        LevelConfiguration.ControlSetting controlSetting = userPreferencesContext.ControlSetting + 1;
        if (controlSetting > LevelConfiguration.ControlSetting.Accelerometer)
        {
            controlSetting = LevelConfiguration.ControlSetting.Touch;
        }
        userPreferencesContext.ControlSetting = controlSetting;
        // The setting is written before DidChangeSetting, so the refreshed GUI reads the new
        // value.
        DidChangeSetting();
    }

    public virtual void CycleDifficultySetting()
    {
        UserPreferencesContext userPreferencesContext = UserPreferencesContext.CurrentContext;
        // Same wrap as the control setting: Hard (2) + 1 = 3 is past Hard, so Easy (0) is stored.
        LevelConfiguration.DifficultySetting difficultySetting = userPreferencesContext.LevelDifficultySetting + 1;
        if (difficultySetting > LevelConfiguration.DifficultySetting.Hard)
        {
            difficultySetting = LevelConfiguration.DifficultySetting.Easy;
        }
        userPreferencesContext.LevelDifficultySetting = difficultySetting;
        DidChangeSetting();
    }

    private void DidChangeSetting()
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        // Redraws every view from the context rather than only the one that changed.
        SetupGUI();
    }

    public virtual void PlayCurrentLevel()
    {
        AppController.SharedAppController.LoadLevel();
    }
    #endregion
}
