/*
 * Receives mouse phases for a UI component and forwards them to subscribers by state, sorting
 * moves and releases into inside or outside by the component's rectangle. Handlers sit in a
 * dictionary keyed by state and reached through custom event accessors. Before a move or release
 * is delivered, the chain of parent controls is asked whether one wants the mouse; the first that
 * accepts cancels the current tracking, becomes the tracker and replays the earlier phases to
 * itself, and the event is then withheld from this control. Value changes go out with the
 * responder that caused them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIMouseStateEventArgs : UIControlEventsArgs
{
    public UIMouseStateEventArgs(UIControl control, UIMouseState state) : base(control)
    {
        MouseState = state;
    }

    public UIMouseState MouseState { get; set; }
}

public class UIValueChangedEventArgs : UIControlEventsArgs
{
    public UIValueChangedEventArgs(UIControl control, UIResponder responder) : base(control)
    {
        Responder = responder;
    }

    public UIResponder Responder { get; set; }
}

/// <summary>
/// Keeps a UIComponent on the same object, which ControlledComponent fetches with GetComponent.
/// </summary>
[RequireComponent (typeof(UIComponent))]
public class UIControl : MonoBehaviour
{
    public enum State
    {
        None,
        MouseDownInside,
        MouseMovedInside,
        MouseMovedOutside,
        MouseUpInside,
        MouseUpOutside,
        MouseCanceled,
        ValueChanged
    }

    public delegate void ControlEventHandler(UIControl sender, EventArgs args);
    public delegate bool MouseStateQueryHandler(UIControl sender, UIMouseState mouseState);

    public event ControlEventHandler MouseDownInsideEvent
    {
        add { ControlEventHandlers[State.MouseDownInside] += value; }
        remove { ControlEventHandlers[State.MouseDownInside] -= value; }
    }

    public event ControlEventHandler MouseMovedInsideEvent
    {
        add { ControlEventHandlers[State.MouseMovedInside] += value; }
        remove { ControlEventHandlers[State.MouseMovedInside] -= value; }
    }

    public event ControlEventHandler MouseMovedOutsideEvent
    {
        add { ControlEventHandlers[State.MouseMovedOutside] += value; }
        remove { ControlEventHandlers[State.MouseMovedOutside] -= value; }
    }

    public event ControlEventHandler MouseUpInsideEvent
    {
        add { ControlEventHandlers[State.MouseUpInside] += value; }
        remove { ControlEventHandlers[State.MouseUpInside] -= value; }
    }

    public event ControlEventHandler MouseUpOutsideEvent
    {
        add { ControlEventHandlers[State.MouseUpOutside] += value; }
        remove { ControlEventHandlers[State.MouseUpOutside] -= value; }
    }

    public event ControlEventHandler MouseCanceledEvent
    {
        add { ControlEventHandlers[State.MouseCanceled] += value; }
        remove { ControlEventHandlers[State.MouseCanceled] -= value; }
    }

    public event ControlEventHandler ValueChangedEvent
    {
        add { ControlEventHandlers[State.ValueChanged] += value; }
        remove { ControlEventHandlers[State.ValueChanged] -= value; }
    }

    /// <summary>
    /// Asked by DidCancelMouseState whether this control should take over a gesture. With several
    /// subscribers only the last one's return value counts, as with any multicast delegate that
    /// returns a value.
    /// </summary>
    public event MouseStateQueryHandler WantsToAcquireMouseState;

    Dictionary<State, ControlEventHandler> controlEventHandlers;

    Dictionary<State, ControlEventHandler> ControlEventHandlers
    {
        get
        {
            // Gets a null entry for every state except None, so += and the dispatch lookups always
            // find a key; State.None has no entry, and reading it throws KeyNotFoundException.
            if(controlEventHandlers == null)
            {
                controlEventHandlers = new Dictionary<State, ControlEventHandler>();
                controlEventHandlers.Add(State.MouseDownInside, null);
                controlEventHandlers.Add(State.MouseMovedInside, null);
                controlEventHandlers.Add(State.MouseMovedOutside, null);
                controlEventHandlers.Add(State.MouseUpInside, null);
                controlEventHandlers.Add(State.MouseUpOutside, null);
                controlEventHandlers.Add(State.MouseCanceled, null);
                controlEventHandlers.Add(State.ValueChanged, null);
            }
            
            return controlEventHandlers;
        }
    }

    UIComponent controlledComponent;
    public UIComponent ControlledComponent
    {
        get
        {
            if(!controlledComponent)
            {
                controlledComponent = GetComponent<UIComponent>();
            }
            
            return controlledComponent;
        }
    }
    
    UIControl ParentControl
    {
        get
        {
            UIComponent parentUIComponent = ControlledComponent.ParentComponent;
            if(parentUIComponent != null)
            {
                // Uses the parent component's first control; a component with no parent has no
                // parent control, which ends the cancel chain.
                return parentUIComponent.FirstControl();
            }
            
            return null;
        }
    }
	
    /// <summary>
    /// Turns on interaction for the component; an override that skips the base call leaves it unset
    /// here.
    /// </summary>
    public virtual void Start()
    {
        ControlledComponent.UserInteractionEnabled = true;
	}
	
	#region Public Interface
	
	public void RegisterMouseEventHandler(ControlEventHandler handler, State state)
	{
	    // Works for every State except None; adding a null handler leaves the list unchanged.
	    ControlEventHandlers[state] += handler;
	}
	
    /// <summary>
    /// Down and cancel are delivered without asking parents, unlike moves and releases.
    /// </summary>
    public void OnMouseDownInside(UIMouseState mouseState)
    {
        ControlEventHandler handler = ControlEventHandlers[State.MouseDownInside];

        // Null means this state has no subscribers.
        if(handler == null)
        {
            return;
        }

        handler(this, new UIMouseStateEventArgs(this, mouseState));
    }

    public void OnMouseMoved(UIMouseState mouseState)
    {        
        // An ancestor that takes over the gesture has already replayed it to itself, so this
        // control gets no move event.
        if(ParentControlDidCancelMouseState(mouseState))
        {
            return;
        }

        bool inside = IsMouseInsideComponent(mouseState);
        ControlEventHandler handler = MouseMovedEventHandler(inside);
        
        if(handler == null)
        {
            return;
        }
        
        handler(this, new UIMouseStateEventArgs(this, mouseState));
    }
    
    bool ParentControlDidCancelMouseState(UIMouseState mouseState)
    {
        if (ParentControl == null)
        {
            return false;
        }
        
        return ParentControl.DidCancelMouseState(mouseState);
    }
    
    ControlEventHandler MouseMovedEventHandler(bool inside)
    {
        return inside ? ControlEventHandlers[State.MouseMovedInside] : ControlEventHandlers[State.MouseMovedOutside];
    }
    
    bool IsMouseInsideComponent(UIMouseState mouseState)
    {
        // The mouse's GUI position is tested against the component's UI rectangle.
        return ControlledComponent.UIRect.Contains(mouseState.GUIPosition);
    }
    
    public void OnMouseUpInOut(UIMouseState mouseState)
    {
        if(ParentControlDidCancelMouseState(mouseState))
        {
            return;
        }
        
        bool inside = IsMouseInsideComponent(mouseState);
        ControlEventHandler handler = MouseUpEventHandler(inside);

        if(handler == null)
        {
            return;
        }
        
        handler(this, new UIMouseStateEventArgs(this, mouseState));
    }
    
    ControlEventHandler MouseUpEventHandler(bool inside)
    {
        return inside ? ControlEventHandlers[State.MouseUpInside] : ControlEventHandlers[State.MouseUpOutside];
    }
    
    public void OnMouseCanceled(UIMouseState mouseState)
    {
        ControlEventHandler handler = ControlEventHandlers[State.MouseCanceled];
        
        if(handler == null)
        {
            return;
        }
        
        handler(this, new UIMouseStateEventArgs(this, mouseState));
    }
    
    public void ValueChanged(UIResponder responder)
    {
        ControlEventHandler handler = ControlEventHandlers[State.ValueChanged];
        
        if(handler == null)
        {
            return;
        }
        
        handler(this, new UIValueChangedEventArgs(this, responder));
    }
    
    public bool DidCancelMouseState(UIMouseState mouseState)
    {
        // With no subscriber or a refusing one, the question passes to the next parent up; the
        // chain ends with false at a control that has no parent.
        if (WantsToAcquireMouseState == null)
        {
            return ParentControlDidCancelMouseState(mouseState);
        }
        
        if(!WantsToAcquireMouseState(this, mouseState))
        {
            return ParentControlDidCancelMouseState(mouseState);
        }
        
        // Saved so the replay below knows where to stop.
        UIMouseState.Phase origPhase = mouseState.CurrentPhase;

        // Dispatched before TrackerControl is changed to this control.
        mouseState.CurrentPhase = UIMouseState.Phase.Canceled;
        mouseState.Dispatch();

        mouseState.TrackerControl = this;
        // Replays each phase from Down up to, but not including, the original one, now with this
        // control as tracker; if the original phase does not come after Down, the loop runs zero
        // times. CurrentPhase is not restored, so it stays at the last replayed phase, or at
        // Canceled.
        for(UIMouseState.Phase phase = UIMouseState.Phase.Down; phase < origPhase; ++phase)
        {
            mouseState.CurrentPhase = phase;
            mouseState.Dispatch();
        }

        // True makes the child drop the event it was about to deliver.
        return true;
    }
	
	#endregion
}
