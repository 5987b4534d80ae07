/*
 * Victory panel for the end of a level. Awake freezes scaled time, picks one random evaluation
 * message, localizes the score labels and hides the social button when AppController reports no
 * network. Start publishes StartedNotification. LevelTotalScore and StartScoreComponentsAnimation
 * are public entry points, and once the animation is started, Update reveals the score lines one
 * by one on a real-time schedule. Button callbacks play the selection sound and raise their
 * events; the social button posts the score, logging in first when needed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VictoryScreenController : MonoBehaviour
{
    #region Notifications
    /// <summary>
    /// Notification name published through NotificationCenter when Start runs.
    /// </summary>
    public const string StartedNotification = "VictoryScreenControllerStarted";
    #endregion
    
    #region Delegates
    /// <summary>
    /// Inside this class the name EventHandler refers to this delegate, shadowing
    /// System.EventHandler, so the events below pass only the controller.
    /// </summary>
    public delegate void EventHandler(VictoryScreenController victoryScreenController);
    #endregion
    
    #region Instance events
    public event EventHandler HomeButtonInteracted;
    public event EventHandler ReplayButtonInteracted;
    public event EventHandler NextLevelButtonInteracted;
    #endregion

    #region Instance fields
    [SerializeField]
    private List<GameObject> evaluationMessageGameObjects;
    
    [SerializeField]
    private List<ScoreComponentController> scoreComponents;

    [SerializeField]
    private float scoreComponentAnimationDelay = 0.5F;

    private Dictionary<string, ScoreComponentController> scoreComponentsByCategory;
    private int levelTotalScore;

    /// <summary>
    /// True while lines remain to be revealed. The keyframe is compared against
    /// Time.realtimeSinceStartup, and the index points at the next line to reveal.
    /// </summary>
    bool scoreComponentAnimationStarted = false;
    float nextScoreComponentAnimationKeyframe;
    int scoreComponentAnimationIndex;

    [SerializeField]
    private UITextController CompletionScoreText;

    [SerializeField]
    private UITextController TotalScoreText;

    [SerializeField]
    private UIComponent FacebookButton;
    #endregion
    
    #region Instance properties
    /// <summary>
    /// If scoreComponents is null the dictionary stays empty and is never rebuilt.
    /// </summary>
    public Dictionary<string, ScoreComponentController> ScoreComponentsByCategory
    {
        get
        {
            if(scoreComponentsByCategory == null)
            {
                scoreComponentsByCategory = new Dictionary<string, ScoreComponentController>();
                SetupScoreComponentsByCategory();
            }
            return scoreComponentsByCategory;
        }
    }

    private void SetupScoreComponentsByCategory()
    {
        if(scoreComponents == null)
        {
            return;
        }
        foreach(ScoreComponentController scoreComponent in scoreComponents)
        {
            // When two components share a category, the later one in the list wins.
            scoreComponentsByCategory[scoreComponent.ScoreCategory] = scoreComponent;
        }
    }

    public int LevelTotalScore
    {
        get
        {
            return levelTotalScore;
        }
        set
        {
            levelTotalScore = value;
        }
    }
    #endregion
    
    #region UnityEngine.MonoBehaviour
    public virtual void Awake()
    {
        // Scaled time stops here, so the score animation relies on Time.realtimeSinceStartup,
        // which keeps advancing.
        Time.timeScale = 0F;
        SetupEvaluationMessage();
    }

    private void SetupEvaluationMessage()
    {
        // Returning here also skips localizing the score labels and the social button check below.
        if(evaluationMessageGameObjects == null || evaluationMessageGameObjects.Count == 0)
        {
            return;
        }

        int count = evaluationMessageGameObjects.Count;
        // The integer overload excludes its upper bound, so the index runs from 0 to count - 1 and
        // only that message stays active.
        int chosenEvaluationMessageIndex = UnityEngine.Random.Range(0, count);
        for(int i = 0; i < count; i++)
        {
            bool setActive = (i == chosenEvaluationMessageIndex);
            evaluationMessageGameObjects[i].SetActiveRecursively(setActive);
        }

        if(CompletionScoreText != null)
        {
            CompletionScoreText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("EvaluationCompletionText"));
        }

        if(TotalScoreText != null)
        {
            TotalScoreText.SetText(LocaleCoordinator.SharedCoordinator.GetLocalizedString("EvaluationTotalText")); 
        }

        if (FacebookButton != null) {
            FacebookButton.Hidden = !AppController.SharedAppController.canConnectToNetwork();
        }
    }
    
    public virtual void Start()
    {
        NotificationCenter.DefaultCenter.PublishNotification(
            new Notification(this, StartedNotification));
    }
    
    public virtual void Update()
    {
        UpdateScoreComponentAnimation();
    }

    private void UpdateScoreComponentAnimation()
    {
        // Nothing happens until StartScoreComponentsAnimation has run and real time reaches the
        // next keyframe.
        if(scoreComponentAnimationStarted == false || 
            Time.realtimeSinceStartup < nextScoreComponentAnimationKeyframe)
        {
            return;
        }
        
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.EvaluationLineAudioClip);

        // Setting visible next score component
        scoreComponents[scoreComponentAnimationIndex].Component.Hidden = false;
        
        scoreComponentAnimationIndex++;
        if(scoreComponentAnimationIndex >= scoreComponents.Count)
        {
            scoreComponentAnimationStarted = false;
        }
        // Added to the previous keyframe rather than to the current time, so a late frame does not
        // push back the rest of the schedule.
        nextScoreComponentAnimationKeyframe += scoreComponentAnimationDelay;

        // The last line waits twice as long: with a delay of 0.5 and 4 lines, lines show at 0.5,
        // 1.0, 1.5 and 2.5 seconds.
        if (scoreComponentAnimationIndex == scoreComponents.Count - 1)
        {
            nextScoreComponentAnimationKeyframe += scoreComponentAnimationDelay;
        }
    }

    /// <summary>
    /// Hides every score line and schedules the first to appear one delay from now; calling it
    /// again restarts from the first line.
    /// </summary>
    public void StartScoreComponentsAnimation()
    {
        scoreComponentAnimationStarted = true;
        scoreComponentAnimationIndex = 0;
        nextScoreComponentAnimationKeyframe = Time.realtimeSinceStartup + scoreComponentAnimationDelay;
        // Hiding score texts before starting animation
        foreach(ScoreComponentController scoreComponent in scoreComponents)
        {
            scoreComponent.Component.Hidden = true;
        }
    }
    #endregion
    
    #region Button callbacks
    public void MainMenuButtonWasTapped()
    {
        // Each button plays the selection sound first and then raises its event if a handler is
        // attached.
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        if(HomeButtonInteracted != null)
        {
            HomeButtonInteracted(this);
        }
    }
    
    public void ReplayButtonWasTapped()
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        if(ReplayButtonInteracted != null)
        {
            ReplayButtonInteracted(this);
        }
    }
    
    public void NextLevelButtonWasTapped()
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        if(NextLevelButtonInteracted != null)
        {
            NextLevelButtonInteracted(this);
        }
    }

    public void FacebookButtonWasTapped()
    {
        AppController.SharedAppController.PlayAudioClip(AppController.SharedAppController.SelectionAudioClip);
        bool sessionIsValid = SocialNetworkingController.SharedController.isSessionValid();
        // With a valid session the score posts at once; otherwise posting waits until
        // LoginSucceeded is raised.
        if (sessionIsValid)
        {
            socialPostScore();
        }
        else
        {
            SocialNetworkingController sncontroller = SocialNetworkingController.SharedController;
            // Removed before it is added, and it removes itself after success, so repeated taps
            // do not post the score twice.
            sncontroller.LoginSucceeded -= SocialNetworkingLoginSucceeded;
            sncontroller.LoginSucceeded += SocialNetworkingLoginSucceeded;
            sncontroller.login();
        }
    }

    public void SocialNetworkingLoginSucceeded()
    {
        SocialNetworkingController sncontroller = SocialNetworkingController.SharedController;
        // Unsubscribes before posting so that a later login does not post this score again.
        sncontroller.LoginSucceeded -= SocialNetworkingLoginSucceeded;
        socialPostScore();
    }

    private void socialPostScore()
    {
        string nameText = LocaleCoordinator.SharedCoordinator.GetLocalizedString("FacebookAttachmentName");
        string linkText = "http://play.google.com/store/apps/details?id=it.syvitia.capsmanhd";
        // LevelTotalScore is the only format argument, so the localized caption refers to it as
        // {0}.
        string captionText = String.Format(LocaleCoordinator.SharedCoordinator.GetLocalizedString("FacebookAttachmentCaptionAndroid"), LevelTotalScore);
        SocialNetworkingController.SharedController.postMessage(nameText, captionText, linkText);
    }
    #endregion
}
