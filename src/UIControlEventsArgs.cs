using System;

/// <summary>
/// UIControlEventsArgs are passed to all UIControl events.
/// </summary>
public class UIControlEventsArgs : EventArgs {

	/// <summary>
	/// Stores the control as given; null is accepted without a check.
	/// </summary>
	public UIControlEventsArgs(UIControl control) {
		Control=control;
	}

	/// <summary>
	/// Gets or sets the UIControl.
	/// </summary>
	/// <value>The control.</value>
	public UIControl Control {
		get;
		set;
	}
}
