/*
 * Turns mouse drags and swipes on a target control into rotation of a component's content
 * transform. Drag deltas go straight into a two-axis offset, while a fast release adds a further
 * offset that Update eases in with a tween function. Rotation is applied in steps: each update
 * turns only the change since the last applied offset into angles, so the transform itself holds
 * the total. The target offset, the tween start and the last applied offset are state shared by
 * the setters, Update and the mouse handlers.
 */
using System;
using UnityEngine;

public class UIContentRotator : UIResponder
{
    [SerializeField] float tweenAnimationDuration = 3.0f;
    [SerializeField] UITweenFunctionFactory.Preset tweenFunctionPreset = UITweenFunctionFactory.Preset.QuadraticEaseOut;
    /// <summary>
    /// Scale from offset units to rotation angle; its default of zero gives no rotation until it is
    /// set.
    /// </summary>
    [SerializeField] float offsetToRotationFactor;

    [SerializeField] float swipeGestureMouseSpeedThreshold = 0.0001f;
    [SerializeField] float swipeGestureMouseSpeedToRotationFactor = 0.3f;

    Vector2 contentRotationOffset;
    Vector2 previousContentRotationOffset;
    /// <summary>
    /// Offset already turned into rotation; UpdateRotation applies only the difference from it, so
    /// no offset is ever applied twice.
    /// </summary>
    Vector2 previousRotationOffsetAmount;
    float tweenAnimationElapsed;
    UITweenFunction tweenFunction;
    UIComponent rotatingComponent;

    public Vector2 ContentRotationOffset
    {
        get { return contentRotationOffset; }
        set { SetContentRotationOffsetAnimated(value, false); }
    }
    
    /// <summary>
    /// The old target becomes the tween start. Without animation the elapsed time jumps to the full
    /// duration, so the factor is 1 and the content lands on the target in the UpdateRotation call
    /// below; with animation it restarts at 0 and Update eases toward the target.
    /// </summary>
    public void SetContentRotationOffsetAnimated(Vector2 value, bool animated)
    {
        previousContentRotationOffset = contentRotationOffset;
        contentRotationOffset = value;
        tweenAnimationElapsed = animated ? 0.0f : tweenAnimationDuration;
        UpdateRotation();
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
    
    public UIComponent RotatingComponent
    {
        get
        {
            // Unity's bool test also treats a destroyed component as missing, so the cache is
            // fetched again from the target control.
            if(!rotatingComponent)
            {
                rotatingComponent = TargetControl.ControlledComponent;
            }
            
            return rotatingComponent;
        }
    }
    
    public override void Update()
    {
        base.Update();
        
        UpdateRotationAnimationIfNeeded();
    }
    
    void UpdateRotationAnimationIfNeeded()
    {
        // Elapsed equal to duration means no tween is running; the clamp below makes the last
        // frame land exactly on the duration, so this test then stops further updates.
        if(Mathf.Approximately(tweenAnimationElapsed, tweenAnimationDuration))
        {
            return;
        }
        
        tweenAnimationElapsed = Mathf.Clamp(tweenAnimationElapsed + Time.deltaTime, 0.0f, tweenAnimationDuration);
        UpdateRotation();
    }
    
    void UpdateRotation()
    {
        Vector2 currentRotationOffset = CurrentContentRotationOffset();
        // Rotates by the change only. Example: applied (0,0), eased offset now (4,0) and factor
        // 0.5 give rotation (0,-2), and (4,0) is recorded as applied.
        Vector2 rotation = RotationFromOffset(currentRotationOffset - previousRotationOffsetAmount);
        previousRotationOffsetAmount = currentRotationOffset;
        RotatingComponent.ContentTransform.RotateAroundLocal(Vector3.right, rotation.x);
        RotatingComponent.ContentTransform.RotateAroundLocal(Vector3.up, rotation.y);
    }

    Vector2 CurrentContentRotationOffset()
    {
        float factor = tweenAnimationElapsed / tweenAnimationDuration;
        return new Vector2
        (
            TweenFunction.Value(previousContentRotationOffset.x, ContentRotationOffset.x - previousContentRotationOffset.x, factor),
            TweenFunction.Value(previousContentRotationOffset.y, ContentRotationOffset.y - previousContentRotationOffset.y, factor)
        );
    }

    Vector2 RotationFromOffset(Vector2 offset)
    {
        // Vertical offset becomes rotation about the x axis, horizontal offset negative rotation
        // about the y axis.
        return new Vector2(offset.y * offsetToRotationFactor, -offset.x * offsetToRotationFactor);
    }

    #region Mouse Events

    public override void OnMouseDownInside(UIControl sender, EventArgs args)
    {
        base.OnMouseDownInside(sender, args);
        
        // Freezes a running fling at its current eased offset: that value becomes the target and
        // the tween is marked finished, so grabbing the content stops it without a jump.
        ContentRotationOffset = CurrentContentRotationOffset();
    }

    public override void OnMouseMovedInside(UIControl sender, EventArgs args)
    {
        base.OnMouseMovedInside(sender, args);
        
        UIMouseStateEventArgs mArgs = args as UIMouseStateEventArgs;
        if(mArgs != null)
        {
            RotateContentByOffset(mArgs.MouseState.GUIPosition - mArgs.MouseState.PreviousGUIPosition);
        }
    }

    void RotateContentByOffset(Vector2 offset)
    {
        ContentRotationOffset += offset;
    }

    public override void OnMouseMovedOutside(UIControl sender, EventArgs args)
    {
        base.OnMouseMovedOutside(sender, args);
        
        UIMouseStateEventArgs mArgs = args as UIMouseStateEventArgs;
        if(mArgs != null)
        {
            RotateContentByOffset(mArgs.MouseState.GUIPosition - mArgs.MouseState.PreviousGUIPosition);
        }
    }

    public override void OnMouseUpInside(UIControl sender, EventArgs args)
    {
        base.OnMouseUpInside(sender, args);

        UIMouseStateEventArgs mArgs = args as UIMouseStateEventArgs;
        if(mArgs != null)
        {
            AnimateRotationIfNeeded(mArgs.MouseState);
        }
    }

    void AnimateRotationIfNeeded(UIMouseState mouseState)
    {
        if (!ShouldAnimateRotation(mouseState))
        {
            return;
        }

        AnimateRotation(mouseState);
    }

    bool ShouldAnimateRotation(UIMouseState mouseState)
    {
        return mouseState.Speed >= swipeGestureMouseSpeedThreshold;
    }

    void AnimateRotation(UIMouseState mouseState)
    {
        // Example: speed 100 and factor 0.3 add an offset of length 30 along the last drag
        // direction, eased from the current target over the tween duration. A zero drag delta
        // normalizes to a zero vector and adds nothing.
        Vector2 direction = (mouseState.GUIPosition - mouseState.PreviousGUIPosition).normalized;
        float speedScale = mouseState.Speed * swipeGestureMouseSpeedToRotationFactor;
        Vector2 offset = Vector2.Scale(direction, new Vector2(speedScale, speedScale));
        SetContentRotationOffsetAnimated(ContentRotationOffset + offset, true);
    }

    public override void OnMouseUpOutside(UIControl sender, EventArgs args)
    {
        base.OnMouseUpOutside(sender, args);

        UIMouseStateEventArgs mArgs = args as UIMouseStateEventArgs;
        if(mArgs != null)
        {
            AnimateRotationIfNeeded(mArgs.MouseState);
        }
    }

    public override bool WantsToAcquireMouseState(UIControl sender, UIMouseState mouseState)
    {
        // Claims the mouse only while it moves over this responder's own target control; UIControl
        // then cancels the inner tracking and replays the gesture here.
        return (sender == TargetControl && mouseState.CurrentPhase == UIMouseState.Phase.Moved);
    }

    #endregion
}
