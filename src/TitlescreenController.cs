/*
 * Title panel that adds a localized subtitle after the base GUI setup. On play it sounds the
 * selection clip and asks AppController to load the level, without calling the base
 * PlayCurrentLevel.
 */
using UnityEngine;

public class TitlescreenController : LevelSelectionScreenController
{
    [SerializeField]
    private UITextController SubtitleText;

    public override void SetupGUI()
    {
        base.SetupGUI();

        if(SubtitleText != null)
        {
            SubtitleText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("GameSubtitle"));
        }
    }

    public override void PlayCurrentLevel()
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        AppController.SharedAppController.LoadLevel();
    }
}
