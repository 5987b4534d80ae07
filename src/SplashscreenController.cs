/*
 * Plays a chain of logo animations and raises PresentationFinishedEvent when the last one ends or
 * when a key is pressed. The first logo starts one second after Start. Each of the three logo
 * callbacks starts the next stage, with two logos together in the middle, and the final callback
 * ends the presentation. MainMenuController listens for the event to show the title screen.
 */
using UnityEngine;
using System;

public class SplashscreenController : MonoBehaviour
{
    #region Instance events
    public event EventHandler PresentationFinishedEvent;
    #endregion

    #region Instance fields
    [SerializeField]
    private float presentationDuration;

    [SerializeField]
    private GameObject Logo1Object;

    [SerializeField]
    private GameObject Logo2aObject;
    
    [SerializeField]
    private GameObject Logo2bObject;

    [SerializeField]
    private GameObject Logo3Object;
    #endregion

    #region Instance methods
    public void Start()
    {
        // Invoke finds the method by its name string, so renaming PresentationWillStart would
        // silently stop the delayed start.
        Invoke("PresentationWillStart", 1.0f);
    }

    public void Update()
    {
        // Any key or mouse button skips the sequence, and each further press raises the event
        // again while this object exists.
        if(Input.anyKeyDown)
        {
            PresentationDidFinish();
        }
    }

    public void PresentationWillStart()
    {
        if(Logo1Object != null)
        {
            Logo1Object.animation.Play();
        }
    }

    public void PresentationDidFinish()
    {
        if(PresentationFinishedEvent != null)
        {
            PresentationFinishedEvent(this, null);
        }
    }

    public void mesetaLogoAnimationDidFinish()
    {
        if(Logo2aObject != null && Logo2bObject != null)
        {
            Logo2aObject.animation.Play();
            Logo2bObject.animation.Play();
        }
    }

    public void sybetroLogoAnimationDidFinish()
    {
        if(Logo3Object != null)
        {
            Logo3Object.animation.Play();
        }
    }

    public void brinotecLogoAnimationDidFinish()
    {
        PresentationDidFinish();
    }
    #endregion
}
