/*
 * Keeps a highlighted flag on a UIResponder and reports it through HighlightedEvent. Each mouse
 * override runs the base handler first, then updates the flag. Pressing or moving inside turns it
 * on; moving outside, releasing inside or outside, or cancelling turns it off.
 * SetHighlightedIfNeeded writes only when the value differs and the sender is TargetControl, so
 * events from other controls leave the flag alone.
 */
using System;
using UnityEngine;

public class UIButton : UIResponder
{
    public delegate void HighlightedEventHandler(UIButton thisButton, bool highlighted);
    public event HighlightedEventHandler HighlightedEvent;
    
    private bool highlighted = false;
    /// <summary>
    /// The setter raises OnHighlighted on every assignment, even an unchanged one, so Awake's
    /// assignment of false notifies any handlers already attached.
    /// </summary>
    public bool Highlighted
    {
        get { return highlighted; }
        set
        {
            highlighted = value;
            OnHighlighted();
        }
    }

    public virtual void OnHighlighted()
    {
        if (HighlightedEvent != null)
        {
            HighlightedEvent(this, Highlighted);
        }
    }

    public override void Awake()
    {
        base.Awake();
        Highlighted = false;
    }

    public override void OnMouseDownInside(UIControl sender, EventArgs args)
    {
        base.OnMouseDownInside(sender, args);
        SetHighlightedIfNeeded(true, sender);
    }

    private void SetHighlightedIfNeeded(bool value, UIControl control)
    {
        if (Highlighted != value && control == TargetControl)
        {
            Highlighted = value;
        }
    }

    public override void OnMouseMovedInside(UIControl sender, EventArgs args)
    {
        base.OnMouseMovedInside(sender, args);
        SetHighlightedIfNeeded(true, sender);
    }

    public override void OnMouseMovedOutside(UIControl sender, EventArgs args)
    {
        base.OnMouseMovedOutside(sender, args);
        SetHighlightedIfNeeded(false, sender);
    }

    public override void OnMouseUpInside(UIControl sender, EventArgs args)
    {
        base.OnMouseUpInside(sender, args);
        SetHighlightedIfNeeded(false, sender);
    }

    public override void OnMouseUpOutside(UIControl sender, EventArgs args)
    {
        base.OnMouseUpOutside(sender, args);
        SetHighlightedIfNeeded(false, sender);
    }

    public override void OnMouseCanceled(UIControl sender, EventArgs args)
    {
        base.OnMouseCanceled(sender, args);
        SetHighlightedIfNeeded(false, sender);
    }
}
