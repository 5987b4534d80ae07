/*
 * Scrolls a component's content and child transforms by mouse drags, keeping a two-axis offset
 * inside bounds built from content size, inset and the component's box collider size. Drags change
 * the offset at once, clamped hard to the scrollable range or, on axes allowed to bounce, to a
 * range that overshoots by half the box. Each Update advances an eased tween toward the target.
 * Once no tween runs and no drag is in progress, the offset is clamped to the hard range again
 * with an animated return, which gives the bounce-back; the dragging flag set by the mouse
 * handlers holds that return off.
 */
using System;
using UnityEngine;

public class UIContentScroller : UIResponder
{
    [SerializeField] float tweenAnimationDuration = 0.3f;
    [SerializeField] UITweenFunctionFactory.Preset tweenFunctionPreset = UITweenFunctionFactory.Preset.QuadraticEaseInOut;
    /// <summary>
    /// Changing the size does not move the content until the offset is next set or clamped again.
    /// </summary>
    [SerializeField] Vector2 contentSize;
    [SerializeField] Vector2 contentInset;
    
    Vector2 previousContentOffset;
    Vector2 contentOffset;
    float tweenAnimationElapsed;
    UITweenFunction tweenFunction;
    UIComponent scrollingComponent;

    [SerializeField] bool bounceHorizontally;
    [SerializeField] bool bounceVertically;

    bool dragging;
    bool bouncing;

    /// <summary>
    /// Negates the horizontal drag delta; the vertical delta passes through unchanged.
    /// </summary>
    static readonly Vector2 OffsetScale = new Vector2(-1.0f, 1.0f);

    public Vector2 ContentSize 
    { 
        get { return contentSize; } 
        set { contentSize = value; }
    }
    
    public Vector2 ContentInset 
    { 
        get { return contentInset; } 
        set 
        { 
            // The inset enters the position directly, so the content is repositioned right away.
            contentInset = value;
            UpdateContentPosition();
        }
    }
    
    public Vector2 ContentOffset 
    { 
        get { return contentOffset; }
        set { SetContentOffsetAnimated(value, false); }
    }
    
    public UITweenFunction TweenFunction
    {
        get
        {
            if(tweenFunction == null)
            {
                tweenFunction = UITweenFunctionFactory.FunctionWithPreset(tweenFunctionPreset);
            }
            
            return tweenFunction;
        }
    }
    
    public UITweenFunctionFactory.Preset TweenFunctionPreset
    {
        get { return tweenFunctionPreset; }
        set
        {
            tweenFunctionPreset = value;
            
            tweenFunction = UITweenFunctionFactory.FunctionWithPreset(tweenFunctionPreset);
        }
    }
    
    public UIComponent ScrollingComponent
    {
        get
        {
            if(!scrollingComponent)
            {
                scrollingComponent = GetComponent<UIComponent>();
            }
            
            return scrollingComponent;
        }
    }
    
    public bool Dragging
    {
        get { return dragging; }
    }
    
    public bool Bouncing
    {
        get { return bouncing; }
    }
    
    public override void Update()
    {
        base.Update();
        
        UpdateContentPositionIfNeeded();
        BeginBouncingIfNeeded();
    }
    
    void UpdateContentPositionIfNeeded()
    {
        if(Mathf.Approximately(tweenAnimationElapsed, tweenAnimationDuration))
        {
            return;
        }
        
        tweenAnimationElapsed = Mathf.Clamp(tweenAnimationElapsed + Time.deltaTime, 0.0f, tweenAnimationDuration);
        UpdateContentPosition();
    }
    
    void BeginBouncingIfNeeded()
    {
        // Acts only between tweens and drags. It sets the current target again with hard clamping
        // on both axes and animation; Bouncing is true only when that clamp moved the target, e.g.
        // a target of -40 with lower bound 0 eases back to 0. When the target is already in range,
        // a tween with equal start and end restarts and the content stays still.
        if(!Mathf.Approximately(tweenAnimationElapsed, tweenAnimationDuration) || dragging)
        {
            return;
        }
        
        SetContentOffsetAnimated(ContentOffset, true, true, true);
        bouncing = !Mathf.Approximately(previousContentOffset.x, ContentOffset.x) || !Mathf.Approximately(previousContentOffset.y, ContentOffset.y);
    }
    
    public virtual void SetContentOffsetAnimated(Vector2 value, bool animated)
    {
        // Axes that may bounce get the looser overshoot range; the others are clamped hard.
        SetContentOffsetAnimated(value, animated, bounceHorizontally == false, bounceVertically == false);
    }
    
    public void SetContentOffsetAnimated(Vector2 value, bool animated, bool snapHorizontal, bool snapVertical)
    {
        float x = ContentOffsetXSnapped(value.x, snapHorizontal);
        float y = ContentOffsetYSnapped(value.y, snapVertical);
        
        // The old target becomes the tween start; a set without animation marks the tween
        // finished, so the content lands on the clamped target at once.
        previousContentOffset = contentOffset;
        contentOffset = new Vector2(x, y); 
        tweenAnimationElapsed = animated ? 0.0f : tweenAnimationDuration;
        UpdateContentPosition();
    }
    
    float ContentOffsetXSnapped(float value, bool snap)
    {
        if(snap)
        {
            // Hard range from 0 to content width plus both insets minus box width, never below 0.
            // Example: content 500, inset 10 and box 300 give 0 to 220; content narrower than the
            // box allows only 0.
            return Mathf.Clamp(value, 0.0f, Mathf.Max(contentSize.x + contentInset.x * 2.0f - ScrollingComponent.BoxCollider.size.x, 0.0f));
        }
        else
        {
            // Overshoot range reaching half a box width past each end; with the numbers above it
            // is -150 to 370.
            return Mathf.Clamp(value, -ScrollingComponent.BoxCollider.size.x * 0.5f, Mathf.Max(contentSize.x + contentInset.x * 2.0f - ScrollingComponent.BoxCollider.size.x * 0.5f, 0.0f));
        }
    }
    
    float ContentOffsetYSnapped(float value, bool snap)
    {
        if(snap)
        {
            return Mathf.Clamp(value, 0.0f, Mathf.Max(contentSize.y + contentInset.y * 2.0f - ScrollingComponent.BoxCollider.size.y, 0.0f));
        }
        else
        {
            return Mathf.Clamp(value, -ScrollingComponent.BoxCollider.size.y * 0.5f, Mathf.Max(contentSize.y + contentInset.y * 2.0f - ScrollingComponent.BoxCollider.size.y * 0.5f, 0.0f));
        }
    }
    
    void UpdateContentPosition()
    {
        Vector3 p = CurrentContentPosition();
        // Both transforms get the same position so child components scroll with the content.
        ScrollingComponent.ContentTransform.localPosition = p; 
        ScrollingComponent.ChildComponentsTransform.localPosition = p;
    }
    
    Vector3 CurrentContentPosition()
    {
        Vector2 offset = CurrentContentOffset();
        // x is negated so a larger offset moves content left, y keeps its sign; the inset is added
        // on x and subtracted on y.
        return new Vector3(-offset.x + ContentInset.x, offset.y - ContentInset.y, 0.0f);
    }

    Vector2 CurrentContentOffset()
    {
        float factor = tweenAnimationElapsed / tweenAnimationDuration;
        float x = TweenFunction.Value(previousContentOffset.x, ContentOffset.x - previousContentOffset.x, factor);
        float y = TweenFunction.Value(previousContentOffset.y, ContentOffset.y - previousContentOffset.y, factor);
        return new Vector2(x, y);
    }

    #region Mouse Events

    public override void OnMouseDownInside(UIControl sender, EventArgs args)
    {
        base.OnMouseDownInside(sender, args);
        
        dragging = true;

        // Stops any tween at its current eased value; the setter clamps it by the bounce settings.
        ContentOffset = CurrentContentOffset();
    }

    public override void OnMouseMovedInside(UIControl sender, EventArgs args)
    {
        base.OnMouseMovedInside(sender, args);

        UIMouseStateEventArgs mArgs = args as UIMouseStateEventArgs;
        if(mArgs != null)
        {
            ScrollContentByOffset(mArgs.MouseState.GUIPosition - mArgs.MouseState.PreviousGUIPosition);
        }
    }
    
    void ScrollContentByOffset(Vector2 offset)
    {
        // Example: a GUI delta of (5,3) changes the offset by (-5,3), which moves the content
        // position by +5 on x and +3 on y.
        ContentOffset += Vector2.Scale(offset, OffsetScale);
    }
    
    public override void OnMouseMovedOutside(UIControl sender, EventArgs args)
    {
        base.OnMouseMovedOutside(sender, args);

        UIMouseStateEventArgs mArgs = args as UIMouseStateEventArgs;
        if(mArgs != null)
        {
            ScrollContentByOffset(mArgs.MouseState.GUIPosition - mArgs.MouseState.PreviousGUIPosition);
        }
    }

    public override bool WantsToAcquireMouseState(UIControl sender, UIMouseState mouseState)
    {
        return (sender == TargetControl && mouseState.CurrentPhase == UIMouseState.Phase.Moved);
    }
    
    public override void OnMouseUpInside(UIControl sender, EventArgs args)
    {
        base.OnMouseUpInside(sender, args);

        // The flag is cleared first so the bounce check can act now; a drag leaves no tween
        // running, so the return starts at once.
        dragging = false;
        
        BeginBouncingIfNeeded();
    }

    public override void OnMouseUpOutside(UIControl sender, EventArgs args)
    {
        base.OnMouseUpOutside(sender, args);

        dragging = false;
        
        BeginBouncingIfNeeded();
    }

    public override void OnMouseCanceled(UIControl sender, EventArgs args)
    {
        base.OnMouseCanceled(sender, args);

        dragging = false;
        
        BeginBouncingIfNeeded();
    }

    #endregion
}
