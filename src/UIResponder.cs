using System;
using UnityEngine;

/// <summary>
/// Base of the behaviours that answer a UIControl's pointer events; subclasses override the
/// handlers they need.
/// </summary>
public class UIResponder : MonoBehaviour
{
    #region Instance fields
    [SerializeField]
    private UIControl targetControl;
    #endregion

    #region Instance properties
    /// <summary>
    /// The serialized control, else the one on this object.
    /// </summary>
    public UIControl TargetControl
    {
        get
        {
            if (targetControl == null)
            {
                targetControl = GetComponent<UIControl>();
            }
            return targetControl;
        }
    }
    #endregion

    #region UnityEngine.MonoBehaviour
    public virtual void Awake()
    {
        UIControl control = TargetControl;
        if (control == null)
        {
            return;
        }

        control.MouseDownInsideEvent += OnMouseDownInside;
        control.MouseMovedInsideEvent += OnMouseMovedInside;
        control.MouseMovedOutsideEvent += OnMouseMovedOutside;
        control.MouseUpInsideEvent += OnMouseUpInside;
        control.MouseUpOutsideEvent += OnMouseUpOutside;
        control.MouseCanceledEvent += OnMouseCanceled;
        control.WantsToAcquireMouseState += WantsToAcquireMouseState;
    }

    public virtual void Update()
    {
    }
    #endregion

    #region Mouse Events
    public virtual void OnMouseDownInside(UIControl sender, EventArgs args)
    {
    }

    public virtual void OnMouseMovedInside(UIControl sender, EventArgs args)
    {
    }

    public virtual void OnMouseMovedOutside(UIControl sender, EventArgs args)
    {
    }

    public virtual void OnMouseUpInside(UIControl sender, EventArgs args)
    {
    }

    public virtual void OnMouseUpOutside(UIControl sender, EventArgs args)
    {
    }

    public virtual void OnMouseCanceled(UIControl sender, EventArgs args)
    {
    }

    /// <summary>
    /// Asked when a child control's drag moves or ends; true takes the drag over.
    /// </summary>
    public virtual bool WantsToAcquireMouseState(UIControl sender, UIMouseState mouseState)
    {
        return false;
    }
    #endregion
}
