/*
 * Scales a button's controlled component while it is highlighted, listening to HighlightedEvent
 * from the required UIButton. Highlighting applies highlightedButtonScale and un-highlighting
 * always sets Vector3.one, not whatever scale the object had before.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UIButtonHighlightedAppearance : MonoBehaviour
{
    #region Instance fields
    [SerializeField]
    Vector3 highlightedButtonScale;
    UIButton button;
    #endregion

    #region Instance methods
    public UIButton Button
    {
        get
        {
            if(button == null)
            {
                // The lookup runs only while the cache is null; after that, the stored reference
                // is returned.
                button = GetComponent(typeof(UIButton)) as UIButton;
            }
            return button;
        }
    }

    public void Awake()
    {
        Button.HighlightedEvent += OnButtonHighlighted;
    }

    public void OnButtonHighlighted(UIButton button, bool highlighted)
    {
        Button.TargetControl.ControlledComponent.transform.localScale = ScaleForButtonHighlighted(highlighted);
    }

    private Vector3 ScaleForButtonHighlighted(bool highlighted)
    {
        if(highlighted)
        {
            return highlightedButtonScale;
        }
        return Vector3.one;
    }
    #endregion
}
