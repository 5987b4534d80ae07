/*
 * Positions a component's content so that its scaled size lines up with one edge or corner of the
 * owning UIComponent. It lives on the content transform beside a BoxCollider, whose size
 * multiplied by the transform's local scale gives the content's current size. SetAnchorInComponent
 * picks a position function by the component's ContentMode and writes the result to localPosition.
 * Each result is half the size difference between component and content on the anchored axes, with
 * zero on the other axis and on z.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class UIContentController : MonoBehaviour
{
    private delegate Vector3 PositionForAnchoringDelegate(UIComponent component);

    /// <summary>
    /// True for Left through BottomLeft, the values spanned by FirstAnchored and LastAnchored.
    /// </summary>
    public static bool IsRequiredForContentMode(UIComponent.ContentModes contentMode)
    {
        return contentMode >= UIComponent.ContentModes.FirstAnchored &&
               contentMode <= UIComponent.ContentModes.LastAnchored;
    }

    private Dictionary<UIComponent.ContentModes, PositionForAnchoringDelegate> positionForAnchoringDelegates;
    /// <summary>
    /// Built on first use; only the eight anchored modes have entries.
    /// </summary>
    private Dictionary<UIComponent.ContentModes, PositionForAnchoringDelegate> PositionForAnchoringDelegates
    {
        get
        {
            if (positionForAnchoringDelegates == null)
            {
                positionForAnchoringDelegates = new Dictionary<UIComponent.ContentModes, PositionForAnchoringDelegate>();
                positionForAnchoringDelegates[UIComponent.ContentModes.Left] = PositionForAnchoringLeft;
                positionForAnchoringDelegates[UIComponent.ContentModes.TopLeft] = PositionForAnchoringTopLeft;
                positionForAnchoringDelegates[UIComponent.ContentModes.Top] = PositionForAnchoringTop;
                positionForAnchoringDelegates[UIComponent.ContentModes.TopRight] = PositionForAnchoringTopRight;
                positionForAnchoringDelegates[UIComponent.ContentModes.Right] = PositionForAnchoringRight;
                positionForAnchoringDelegates[UIComponent.ContentModes.BottomRight] = PositionForAnchoringBottomRight;
                positionForAnchoringDelegates[UIComponent.ContentModes.Bottom] = PositionForAnchoringBottom;
                positionForAnchoringDelegates[UIComponent.ContentModes.BottomLeft] = PositionForAnchoringBottomLeft;
            }
            return positionForAnchoringDelegates;
        }
    }

    private BoxCollider boxCollider;
    public BoxCollider BoxCollider
    {
        get
        {
            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider>();
            }
            return boxCollider;
        }
    }

    /// <summary>
    /// Content size after scaling. When UIComponent adds this controller, it sets the collider size
    /// from the component's original size.
    /// </summary>
    private Vector2 UISize { get { return new Vector2(BoxCollider.size.x * transform.localScale.x, BoxCollider.size.y * transform.localScale.y); } }

    /// <summary>
    /// Modes without an entry leave localPosition unchanged.
    /// </summary>
    public void SetAnchorInComponent(UIComponent component)
    {
        if (component == null)
        {
            return;
        }

        PositionForAnchoringDelegate positionForAnchoringDelegate;
        if (!PositionForAnchoringDelegates.TryGetValue(component.ContentMode, out positionForAnchoringDelegate))
        {
            return;
        }

        transform.localPosition = positionForAnchoringDelegate(component);
    }

    private Vector3 PositionForAnchoringLeft(UIComponent component)
    {
        return new Vector3(PositionXForAnchoringLeft(component), 0.0f, 0.0f);
    }

    /// <summary>
    /// Shifts the content center left by half the spare width. A component 10 wide with content 4
    /// wide gives -3, so with the local origin at the component's center the content spans -5 to -1
    /// and touches the left edge.
    /// </summary>
    private float PositionXForAnchoringLeft(UIComponent component)
    {
        return (-component.BoxCollider.size.x + UISize.x) * 0.5f;
    }

    private Vector3 PositionForAnchoringTopLeft(UIComponent component)
    {
        return new Vector3(PositionXForAnchoringLeft(component), PositionYForAnchoringTop(component), 0.0f);
    }

    /// <summary>
    /// Positive when the content is shorter than the component, raising it until its top meets the
    /// component's top. The right and bottom variants use the mirrored signs.
    /// </summary>
    private float PositionYForAnchoringTop(UIComponent component)
    {
        return (component.BoxCollider.size.y - UISize.y) * 0.5f;
    }

    private Vector3 PositionForAnchoringTop(UIComponent component)
    {
        return new Vector3(0.0f, PositionYForAnchoringTop(component), 0.0f);
    }

    private Vector3 PositionForAnchoringTopRight(UIComponent component)
    {
        return new Vector3(PositionXForAnchoringRight(component), PositionYForAnchoringTop(component), 0.0f);
    }

    private float PositionXForAnchoringRight(UIComponent component)
    {
        return (component.BoxCollider.size.x - UISize.x) * 0.5f;
    }

    private Vector3 PositionForAnchoringRight(UIComponent component)
    {
        return new Vector3(PositionXForAnchoringRight(component), 0.0f, 0.0f);
    }

    private Vector3 PositionForAnchoringBottomRight(UIComponent component)
    {
        return new Vector3(PositionXForAnchoringRight(component), PositionYForAnchoringBottom(component), 0.0f);
    }

    private float PositionYForAnchoringBottom(UIComponent component)
    {
        return (-component.BoxCollider.size.y + UISize.y) * 0.5f;
    }

    private Vector3 PositionForAnchoringBottom(UIComponent component)
    {
        return new Vector3(0.0f, PositionYForAnchoringBottom(component), 0.0f);
    }

    private Vector3 PositionForAnchoringBottomLeft(UIComponent component)
    {
        return new Vector3(PositionXForAnchoringLeft(component), PositionYForAnchoringBottom(component), 0.0f);
    }
}
