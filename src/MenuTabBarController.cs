/*
 * Localizes five tab labels and turns tab taps into events. Each TabWasTapped method raises its
 * matching event with itself as sender and null event args, and does nothing when no handler is
 * attached. MainMenuController subscribes to all five in SetupMenuTabBarGameObject and maps each
 * to a menu.
 */
using UnityEngine;
using System;

public class MenuTabBarController : MonoBehaviour
{
    #region Instance events
    public event EventHandler OptionsTabTappedEvent;
    public event EventHandler LevelSelectionTabTappedEvent;
    public event EventHandler TitlescreenTabTappedEvent;
    public event EventHandler LeaderboardTabTappedEvent;
    public event EventHandler HelpTabTappedEvent;
    #endregion

    #region Instance fields
    /// <summary>
    /// Any label may be left unassigned in the inspector, and Start then skips it.
    /// </summary>
    [SerializeField]
    private UITextController OptionsTabText;

    [SerializeField]
    private UITextController LevelsTabText;

    [SerializeField]
    private UITextController HomeTabText;

    [SerializeField]
    private UITextController LeaderboardTabText;

    [SerializeField]
    private UITextController HelpTabText;
    #endregion

    #region Instance methods
    public void Start()
    {
        // These checks use UnityEngine.Object's bool conversion, which is false for null and for
        // destroyed objects. Each localization key equals the label's field name; for example,
        // HomeTabText labels the title screen tab.
        if(OptionsTabText)
        {
            OptionsTabText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("OptionsTabText"));
        }
        if(LevelsTabText)
        {
            LevelsTabText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("LevelsTabText"));
        }
        if(HomeTabText)
        {
            HomeTabText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("HomeTabText"));
        }
        if(LeaderboardTabText)
        {
            LeaderboardTabText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("LeaderboardTabText"));
        }
        if(HelpTabText)
        {
            HelpTabText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("HelpTabText"));
        }
    }
    
    public void OptionsTabWasTapped()
    {
        // The null check covers the time before MainMenuController subscribes, which happens only
        // after the tab bar scene has loaded.
        if(OptionsTabTappedEvent != null)
        {
            OptionsTabTappedEvent(this, null);
        }
    }

    public void LevelSelectionTabWasTapped()
    {
        if(LevelSelectionTabTappedEvent != null)
        {
            LevelSelectionTabTappedEvent(this, null);
        }
    }

    public void TitlescreenTabWasTapped()
    {
        if(TitlescreenTabTappedEvent != null)
        {
            TitlescreenTabTappedEvent(this, null);
        }
    }

    public void LeaderboardTabWasTapped()
    {
        if(LeaderboardTabTappedEvent != null)
        {
            LeaderboardTabTappedEvent(this, null);
        }
    }

    public void HelpTabWasTapped()
    {
        if(HelpTabTappedEvent != null)
        {
            HelpTabTappedEvent(this, null);
        }
    }
    #endregion
}
