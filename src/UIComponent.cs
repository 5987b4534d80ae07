/*
 * Lays out a tree of rectangular UI elements whose bounds come from each element's BoxCollider.
 * Children are collected from ChildComponentsTransform, sorted by name and laid out recursively,
 * which sets their parent link, hidden state and render queue. Autoresize scales a collider,
 * recomputes margins and position inside the parent, rescales and anchors the content, then
 * recurses into the children. Update re-runs layout when NeedsLayout is set and resizes fullscreen
 * components when the screen aspect ratio changes. Hidden and interaction flags propagate through
 * the tree, and hit testing returns the deepest matching component under a point.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class UIComponent : MonoBehaviour
{
    /// <summary>
    /// FirstAnchored and LastAnchored alias Left and BottomLeft, so the eight anchoring modes form
    /// one contiguous range that UIContentController.IsRequiredForContentMode tests; a member
    /// inserted between them would count as anchored.
    /// </summary>
    public enum ContentModes
    {
        None,
        Stretch,
        Fit,
        Fill,
        FirstAnchored,
        Left = FirstAnchored,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        LastAnchored,
        BottomLeft = LastAnchored
    }

    private delegate Vector3 ContentScaleDelegate();
    public delegate void AutoresizeDelegate(UIComponent component, Vector2 previousSize);
    public event AutoresizeDelegate AutoresizeEvent;

    /// <summary>
    /// Flexible flags let autoresizing change the collider on that axis; rigid flags keep that
    /// margin's length fixed (see HorizontalScaleFactor and AutoresizedMargin).
    /// </summary>
    [SerializeField]
    private bool flexibleWidth;
    [SerializeField]
    private bool flexibleHeight;
    [SerializeField]
    private bool rigidLeftMargin;
    [SerializeField]
    private bool rigidTopMargin;
    [SerializeField]
    private bool rigidRightMargin;
    [SerializeField]
    private bool rigidBottomMargin;
    [SerializeField]
    private bool fullscreen;
    [SerializeField]
    private ContentModes contentMode;
    private Dictionary<ContentModes, ContentScaleDelegate> contentScaleDelegates;
    [SerializeField]
    private Transform childComponentsTransform;
    private List<UIComponent> childComponents;
    [SerializeField]
    private Transform contentTransform;
    /// <summary>
    /// Starts at 0, so the first AutoresizeIfNeeded on a fullscreen component never matches it and
    /// goes on to compare aspect ratios.
    /// </summary>
    private float lastResizeScreenAspectRatio;
    private RenderQueueController renderQueueController;

    /// <summary>
    /// NaN means not yet captured; SetOriginalSizeIfNeeded records the collider size before the
    /// first autoresize, and every content scale is a ratio against it.
    /// </summary>
    private Vector2 originalSize = new Vector2(float.NaN, float.NaN);
    public ContentModes ContentMode { get { return contentMode; } }
    /// <summary>
    /// Built on first use. None has no entry, so ContentScale returns Vector3.one for it, and every
    /// anchored mode shares the fitting scale.
    /// </summary>
    private Dictionary<ContentModes, ContentScaleDelegate> ContentScaleDelegates
    {
        get
        {
            if (contentScaleDelegates == null)
            {
                contentScaleDelegates = new Dictionary<ContentModes, ContentScaleDelegate>();
                contentScaleDelegates[ContentModes.Stretch] = StretchedContentScale;
                contentScaleDelegates[ContentModes.Fill] = FilledContentScale;
                contentScaleDelegates[ContentModes.Fit] = FittingContentScale;
                contentScaleDelegates[ContentModes.Left] = FittingContentScale;
                contentScaleDelegates[ContentModes.TopLeft] = FittingContentScale;
                contentScaleDelegates[ContentModes.Top] = FittingContentScale;
                contentScaleDelegates[ContentModes.TopRight] = FittingContentScale;
                contentScaleDelegates[ContentModes.Right] = FittingContentScale;
                contentScaleDelegates[ContentModes.BottomRight] = FittingContentScale;
                contentScaleDelegates[ContentModes.Bottom] = FittingContentScale;
                contentScaleDelegates[ContentModes.BottomLeft] = FittingContentScale;
            }
            return contentScaleDelegates;
        }
    }

    public Transform ChildComponentsTransform { get { return childComponentsTransform; } }
    /// <summary>
    /// Built once from the transform children of ChildComponentsTransform and sorted by GameObject
    /// name, so names decide layout and render queue order. Later changes must go through
    /// AddChildComponent and RemoveChildComponent, because the list is not rebuilt from the
    /// hierarchy.
    /// </summary>
    public List<UIComponent> ChildComponents
    {
        get
        {
            if (childComponents == null)
            {
                childComponents = new List<UIComponent>();
                foreach (Transform childTransform in ChildComponentsTransform)
                {
                    childComponents.Add(childTransform.GetComponent<UIComponent>());
                }

                SortChildComponents();
            }
            return childComponents;
        }
    }

    public Transform ContentTransform { get { return contentTransform; } }
    public RenderQueueController RenderQueueController
    {
        get
        {
            if (renderQueueController == null)
            {
                renderQueueController = ContentTransform.GetComponent<RenderQueueController>();
            }

            return renderQueueController;
        }
    }

    private UIComponent parentComponent;
    /// <summary>
    /// Assigning a parent recomputes all four margins against the parent's current bounds, and
    /// passes an enabled interaction state up to the parent chain.
    /// </summary>
    public UIComponent ParentComponent
    {
        get { return parentComponent; }
        set
        {
            parentComponent = value;
            SetupMargins();
            EnableParentComponentUserInteractionIfNeeded();
        }
    }

    /// <summary>
    /// Distance from each edge of this collider to the matching edge of the parent's collider,
    /// positive when inside. A parent centered at x 0 and 10 wide, with a child at x -2 and 2 wide,
    /// gives left 2 and right 6.
    /// </summary>
    private float leftMargin;
    private float topMargin;
    private float rightMargin;
    private float bottomMargin;

    /// <summary>
    /// Boundaries combine the world position with the collider's local size, so a transform scale
    /// on the component does not change them.
    /// </summary>
    public float LeftBoundary { get { return transform.position.x - BoxCollider.size.x * 0.5f; } }
    public float TopBoundary { get { return transform.position.y + BoxCollider.size.y * 0.5f; } }
    public float RightBoundary { get { return transform.position.x + BoxCollider.size.x * 0.5f; } }
    public float BottomBoundary { get { return transform.position.y - BoxCollider.size.y * 0.5f; } }

    private Rect uiRect;
    public Rect UIRect
    {
        get
        {
            uiRect.Set(LeftBoundary, BottomBoundary, BoxCollider.size.x, BoxCollider.size.y);
            return uiRect;
        }
    }

    private BoxCollider boxCollider;
    public BoxCollider BoxCollider
    {
        get
        {
            if (boxCollider == null)
            {
                boxCollider = collider as BoxCollider;
            }
            return boxCollider;
        }
    }

    private bool needsLayout;
    /// <summary>
    /// Setting true also marks every ancestor, so the root's next Update lays out its whole
    /// subtree; setting false affects only this component.
    /// </summary>
    public bool NeedsLayout
    {
        get { return needsLayout; }
        set
        {
            needsLayout = value;
            if (needsLayout && ParentComponent != null)
            {
                ParentComponent.NeedsLayout = true;
            }
        }
    }

    private bool userInteractionEnabled;
    /// <summary>
    /// Enabling turns interaction on for each ancestor, and disabling turns it off for each
    /// descendant. Through this setter, an enabled component therefore never sits under a disabled
    /// one.
    /// </summary>
    public bool UserInteractionEnabled
    {
        get { return userInteractionEnabled; }
        set
        {
            userInteractionEnabled = value;
            EnableParentComponentUserInteractionIfNeeded();
            DisableChildComponentsUserInteractionIfNeeded();
        }
    }

    private void EnableParentComponentUserInteractionIfNeeded()
    {
        if (!userInteractionEnabled || ParentComponent == null)
        {
            return;
        }

        ParentComponent.UserInteractionEnabled = true;
    }

    private void DisableChildComponentsUserInteractionIfNeeded()
    {
        if (userInteractionEnabled)
        {
            return;
        }

        foreach (var childComponent in ChildComponents)
        {
            childComponent.UserInteractionEnabled = false;
        }
    }

    [SerializeField]
    private bool hidden;
    public bool Hidden
    {
        get { return hidden; }
        set
        {
            hidden = value;
            UpdateHiding();
        }
    }

    private bool parentHidden;
    private bool ParentHidden
    {
        get { return parentHidden; }
        set
        {
            parentHidden = value;
            UpdateHiding();
        }
    }

    /// <summary>
    /// The effective state is this component's flag or the inherited one. It toggles every Renderer
    /// under ContentTransform and is pushed to each child as ParentHidden, which recurses down the
    /// tree, so unhiding a child of a hidden parent keeps it invisible.
    /// </summary>
    private void UpdateHiding()
    {
        var actuallyHidden = ActuallyHidden;
        SetContentRenderersEnabled(!actuallyHidden);
        foreach (var childComponent in ChildComponents)
        {
            childComponent.ParentHidden = actuallyHidden;
        }
    }

    private bool ActuallyHidden { get { return Hidden || ParentHidden; } }

    private void SetContentRenderersEnabled(bool enabled)
    {
        if (ContentTransform == null)
        {
            return;
        }

        var contentRenderers = ContentTransform.GetComponentsInChildren<Renderer>();
        if (contentRenderers == null)
        {
            return;
        }

        foreach (var contentRenderer in contentRenderers)
        {
            contentRenderer.enabled = enabled;
        }
    }

    public Vector2 UISize
    {
        get
        {
            var r = UIRect;
            return new Vector2(r.width, r.height);
        }
        set
        {
            var currentSize = UISize;
            // Converts a target size into per-axis ratios for Autoresize; going from 4x3 to 8x3
            // gives (2, 1). Flexibility and rigid margins can still override either ratio.
            Autoresize(new Vector2(value.x / currentSize.x, value.y / currentSize.y));
        }
    }

    /// <summary>
    /// Finds the UIContentController on the content transform and adds one only for anchored modes.
    /// The added controller's collider is given originalSize, so its size describes the unscaled
    /// content. Other modes return whatever is already there, which may be null.
    /// </summary>
    private UIContentController ContentController
    {
        get
        {
            var contentController = ContentTransform.GetComponent<UIContentController>();

            if (contentController == null && UIContentController.IsRequiredForContentMode(contentMode))
            {
                contentController = ContentTransform.gameObject.AddComponent<UIContentController>();
                var contentBoxCollider = contentController.GetComponent<BoxCollider>();
                contentBoxCollider.size = new Vector3(originalSize.x, originalSize.y, 1.0f);
            }

            return contentController;
        }
    }

    public UIComponent RootComponent
    {
        get
        {
            var component = this;
            while (component.parentComponent != null)
            {
                component = component.parentComponent;
            }

            return component;
        }
    }

    /// <summary>
    /// The dispatcher is looked up on the root component, not on this one.
    /// </summary>
    public UIInputDispatcher InputDispatcher { get { return RootComponent.GetComponent<UIInputDispatcher>(); } }

    /// <summary>
    /// Order matters: margins are computed against the current parent (zero when there is none),
    /// layout wires the children and their render queues, a fullscreen component may then resize,
    /// and reassigning Hidden applies the serialized flag to renderers and children.
    /// </summary>
    public virtual void Awake()
    {
        SetupMargins();
        LayoutChildComponents();
        AutoresizeIfNeeded();
        Hidden = hidden;
    }

    private void SetupMargins()
    {
        leftMargin = ComputeLeftMargin();
        topMargin = ComputeTopMargin();
        rightMargin = ComputeRightMargin();
        bottomMargin = ComputeBottomMargin();
    }

    private float ComputeLeftMargin()
    {
        if (ParentComponent != null)
        {
            return transform.position.x - BoxCollider.size.x * 0.5f - ParentComponent.LeftBoundary;
        }

        return 0.0f;
    }

    private float ComputeTopMargin()
    {
        if (ParentComponent != null)
        {
            return ParentComponent.TopBoundary - transform.position.y - BoxCollider.size.y * 0.5f;
        }

        return 0.0f;
    }

    private float ComputeRightMargin()
    {
        if (ParentComponent != null)
        {
            return ParentComponent.RightBoundary - transform.position.x - BoxCollider.size.x * 0.5f;
        }

        return 0.0f;
    }

    private float ComputeBottomMargin()
    {
        if (ParentComponent != null)
        {
            return transform.position.y - BoxCollider.size.y * 0.5f - ParentComponent.BottomBoundary;
        }

        return 0.0f;
    }

    /// <summary>
    /// The last ratio is compared with exact equality, while Mathf.Approximately decides whether
    /// the collider already matches. The ratio is stored before that check, so a matching collider
    /// is not retested until the screen changes again.
    /// </summary>
    public void AutoresizeIfNeeded()
    {
        if (!fullscreen)
        {
            return;
        }

        var screenAspectRatio = (float)Screen.width / Screen.height;
        if (screenAspectRatio == lastResizeScreenAspectRatio)
        {
            return;
        }

        lastResizeScreenAspectRatio = screenAspectRatio;

        var componentAspectRatio = BoxCollider.size.x / BoxCollider.size.y;
        if (Mathf.Approximately(screenAspectRatio, componentAspectRatio))
        {
            return;
        }
        
        Autoresize(AutoresizeDelta(screenAspectRatio, componentAspectRatio));
    }

    /// <summary>
    /// Scales a single axis to reach the desired ratio: the width when the screen is square or
    /// wider, the height when it is portrait. A 16:9 screen (1.78) against a 4:3 collider (1.33)
    /// gives (1.33, 1); a 9:16 screen (0.5625) against 3:4 (0.75) gives (1, 1.33).
    /// </summary>
    private Vector2 AutoresizeDelta(float desiredAspectRatio, float currentAspectRatio)
    {
        if (desiredAspectRatio < 1.0f)
        {
            return new Vector2(1.0f, currentAspectRatio / desiredAspectRatio);
        }
        
        return new Vector2(desiredAspectRatio / currentAspectRatio, 1.0f);
    }

    public virtual void Start()
    {

    }

    public virtual void Update()
    {
        LayoutIfNeeded();
        AutoresizeIfNeeded();
    }

    public void LayoutIfNeeded()
    {
        if (!NeedsLayout)
        {
            return;
        }

        LayoutChildComponents();
    }

    /// <summary>
    /// Returns the next free render queue offset. It starts at 1, and each child takes the current
    /// offset, then advances it by its own subtree result plus one. Under queue Q, two childless
    /// children get Q+1 and Q+3, and the method returns 5.
    /// </summary>
    public virtual int LayoutChildComponents()
    {
        NeedsLayout = false;

        var childComponentRenderQueueIndex = 1;
        foreach (var childComponent in ChildComponents)
        {
            childComponentRenderQueueIndex += LayoutChildComponent(childComponent, childComponentRenderQueueIndex);
        }
        
        return childComponentRenderQueueIndex;
    }

    /// <summary>
    /// Replaces the list with a new one ordered by name. It runs inside the ChildComponents getter
    /// after the field is assigned, so its own ChildComponents reads do not rebuild the list.
    /// </summary>
    private void SortChildComponents()
    {
        if (ChildComponents.Count == 0)
        {
            return;
        }

        var sortedChildComponents = from childComponent in ChildComponents
                                    orderby childComponent.name
                                    select childComponent;

        childComponents = new List<UIComponent>();
        foreach (var sortedChildComponent in sortedChildComponents)
        {
            childComponents.Add(sortedChildComponent);
        }
    }

    /// <summary>
    /// Each layout reassigns the parent, which also recomputes the child's margins. The child's
    /// queue is this component's queue plus the offset, and the return value is how many offsets
    /// its subtree used.
    /// </summary>
    private int LayoutChildComponent(UIComponent childComponent, int childComponentRenderQueueIndex)
    {
        childComponent.ParentComponent = this;
        childComponent.ParentHidden = ActuallyHidden;
        childComponent.RenderQueueController.RenderQueue = RenderQueueController.RenderQueue + childComponentRenderQueueIndex;
        return childComponent.LayoutChildComponents() + 1;
    }

    /// <summary>
    /// Removing and re-adding moves the child to the end of the list, so the next layout gives it
    /// the highest offset among its siblings.
    /// </summary>
    public void BringChildComponentToFront(UIComponent childComponent)
    {
        if (!ChildComponents.Contains(childComponent))
        {
            return;
        }

        RemoveChildComponent(childComponent);
        AddChildComponent(childComponent);
    }

    /// <summary>
    /// Steps run in a fixed order. The original size is captured before the collider changes, and
    /// the collider is scaled before margins and content scale read it. Children receive the
    /// applied ratios only after this collider is final, so their rigid-margin factors see the
    /// resized parent. The event receives the size from before the resize.
    /// </summary>
    public virtual void Autoresize(Vector2 sizeDelta)
    {
        SetOriginalSizeIfNeeded();

        var appliedSizeDelta = new Vector2(HorizontalScaleFactor(sizeDelta.x), VerticalScaleFactor(sizeDelta.y));
        var oldSize = new Vector2(BoxCollider.size.x, BoxCollider.size.y);

        BoxCollider.size = Vector3.Scale(BoxCollider.size, new Vector3(appliedSizeDelta.x, appliedSizeDelta.y, 1.0f));

        // Margins take the requested ratios, not the applied ones.
        AutoresizeMargins(sizeDelta);

        SetContentScale(ContentScale());
        SetContentAnchor();

        AutoresizeChildComponents(appliedSizeDelta);

        CallAutoresizeDelegateIfNeeded(oldSize);
    }

    private void SetOriginalSizeIfNeeded()
    {
        if (float.IsNaN(originalSize.x))
        {
            originalSize = new Vector2(BoxCollider.size.x, BoxCollider.size.y);
        }
    }

    /// <summary>
    /// A fixed-width component keeps its width. With both side margins rigid, the factor makes the
    /// width fill the parent between those margins, whatever was requested: a parent now 20 wide,
    /// margins 2 and 6, and width 2 give (20 - 8) / 2 = 6.
    /// </summary>
    private float HorizontalScaleFactor(float sizeDelta)
    {
        if (!flexibleWidth)
        {
            return 1.0f;
        }
        else if (rigidLeftMargin && rigidRightMargin && ParentComponent != null)
        {
            return (ParentComponent.BoxCollider.size.x - leftMargin - rightMargin) / BoxCollider.size.x;
        }

        return sizeDelta;
    }

    /// <summary>
    /// Same rules as HorizontalScaleFactor, applied to the height with the top and bottom margins.
    /// </summary>
    private float VerticalScaleFactor(float sizeDelta)
    {
        if (!flexibleHeight)
        {
            return 1.0f;
        }
        else if (rigidTopMargin && rigidBottomMargin && ParentComponent != null)
        {
            return (ParentComponent.BoxCollider.size.y - topMargin - bottomMargin) / BoxCollider.size.y;
        }

        return sizeDelta;
    }

    /// <summary>
    /// Shares out the free space left in the parent on each axis. The left and bottom margins are
    /// resolved first and their opposites take the remainder. The position is then rebuilt from the
    /// parent's left and bottom boundaries, and z is kept.
    /// </summary>
    private void AutoresizeMargins(Vector2 sizeDelta)
    {
        if (ParentComponent == null)
        {
            return;
        }

        var availableWidth = ParentComponent.BoxCollider.size.x - BoxCollider.size.x;
        leftMargin = AutoresizedMargin(leftMargin, rigidLeftMargin, rightMargin, rigidRightMargin, availableWidth, sizeDelta.x);
        rightMargin = availableWidth - leftMargin;

        var availableHeight = ParentComponent.BoxCollider.size.y - BoxCollider.size.y;
        bottomMargin = AutoresizedMargin(bottomMargin, rigidBottomMargin, topMargin, rigidTopMargin, availableHeight, sizeDelta.y);
        topMargin = availableHeight - bottomMargin;

        transform.position = new Vector3(ParentComponent.LeftBoundary + leftMargin + BoxCollider.size.x * 0.5f, ParentComponent.BottomBoundary + bottomMargin + BoxCollider.size.y * 0.5f, transform.position.z);
    }

    /// <summary>
    /// A rigid margin keeps its length, and a margin facing a rigid one takes the rest. Otherwise
    /// the free space is split in the old proportions: margins 2 and 6 with 12 free give 2 / 8 * 12
    /// = 3. When both margins are about zero, the margin is multiplied by the ratio instead.
    /// </summary>
    private float AutoresizedMargin(float marginLength, bool marginRigid, float oppositeMarginLength, bool oppositeMarginRigid, float availableLength, float lengthDelta)
    {
        if (marginRigid)
        {
            return marginLength;
        }
        else if (oppositeMarginRigid)
        {
            return availableLength - oppositeMarginLength;
        }
        
        var totalMarginLength = marginLength + oppositeMarginLength;
        if (Mathf.Approximately(totalMarginLength, 0.0f))
        {
            return lengthDelta * marginLength;
        }

        return (marginLength / totalMarginLength) * availableLength;
    }

    public virtual void SetContentScale(Vector3 scale)
    {
        contentTransform.localScale = scale;
    }

    public virtual void SetContentAnchor()
    {
        if (ContentController == null)
        {
            return;
        }

        ContentController.SetAnchorInComponent(this);
    }

    public virtual void AutoresizeChildComponents(Vector2 deltaSize)
    {
        foreach (var childComponent in ChildComponents)
        {
            childComponent.Autoresize(deltaSize);
        }
    }

    private void CallAutoresizeDelegateIfNeeded(Vector2 previousSize)
    {
        if (AutoresizeEvent == null)
        {
            return;
        }

        AutoresizeEvent(this, previousSize);
    }

    /// <summary>
    /// With an original size of 4x3 resized to 8x3, Stretch gives (2, 1, 1), Fill takes the larger
    /// ratio (2, 2, 1), and Fit and the anchored modes take the smaller (1, 1, 1).
    /// </summary>
    private Vector3 ContentScale()
    {
        ContentScaleDelegate contentScaleDelegate;
        if (!ContentScaleDelegates.TryGetValue(contentMode, out contentScaleDelegate))
        {
            return Vector3.one;
        }

        return contentScaleDelegate();
    }

    /// <summary>
    /// Reads the boxCollider field directly, so the BoxCollider property must have been read first,
    /// as Autoresize does.
    /// </summary>
    private Vector3 StretchedContentScale()
    {
        return new Vector3(boxCollider.size.x / originalSize.x, boxCollider.size.y / originalSize.y, 1.0f);
    }

    private Vector3 FilledContentScale()
    {
        var contentScale = StretchedContentScale();
        var xyScale = System.Math.Max(contentScale.x, contentScale.y);
        contentScale.x = xyScale;
        contentScale.y = xyScale;
        return contentScale;
    }

    private Vector3 FittingContentScale()
    {
        var contentScale = StretchedContentScale();
        var xyScale = System.Math.Min(contentScale.x, contentScale.y);
        contentScale.x = xyScale;
        contentScale.y = xyScale;
        return contentScale;
    }

    /// <summary>
    /// Appends to the end of the order, reparents the transform, and sets the parent link and
    /// inherited hidden state at once. Render queues wait for the next layout.
    /// </summary>
    public void AddChildComponent(UIComponent childComponent)
    {
        if (childComponent == null)
        {
            return;
        }

        ChildComponents.Add(childComponent);
        childComponent.transform.parent = childComponentsTransform;
        
        childComponent.ParentComponent = this;
        childComponent.ParentHidden = ActuallyHidden;
        NeedsLayout = true;
    }

    /// <summary>
    /// Detaches the transform to the scene root and marks this component for relayout.
    /// </summary>
    public void RemoveChildComponent(UIComponent childComponent)
    {
        if (!ChildComponents.Contains(childComponent))
        {
            return;
        }

        ChildComponents.Remove(childComponent);
        childComponent.transform.parent = null;
        NeedsLayout = true;
    }

    /// <summary>
    /// Destroys each child's GameObject (Unity completes this at the end of the frame) and then
    /// empties the list.
    /// </summary>
    public void RemoveAllChildComponents()
    {
        foreach (var childComponent in ChildComponents)
        {
            Destroy(childComponent.gameObject);
        }

        ChildComponents.Clear();
        NeedsLayout = true;
    }

    /// <summary>
    /// Returns the deepest component whose rect holds the point, trying children through
    /// Helper.ReversedIterator and keeping the first hit, or else this component. It returns null
    /// when the point is outside. With requireUserInteraction, a disabled or effectively hidden
    /// component rejects the point for its whole subtree.
    /// </summary>
    public UIComponent ChildComponentAtGUIPosition(Vector2 position, bool requireUserInteraction = false)
    {
        if (!UIRect.Contains(position) ||
            requireUserInteraction && (!UserInteractionEnabled || ActuallyHidden))
        {
            return null;
        }

        foreach (var childComponent in Helper.ReversedIterator(ChildComponents))
        {
            var childComponentAtPosition = childComponent.ChildComponentAtGUIPosition(position, requireUserInteraction);
            if (childComponentAtPosition != null)
            {
                return childComponentAtPosition;
            }
        }
        
        return this;
    }

    /// <summary>
    /// Checks this GameObject and then each ancestor component for a UIControl, returning the
    /// nearest or null.
    /// </summary>
    public UIControl FirstControl()
    {
        var control = GetComponent<UIControl>();
        if (control != null)
        {
            return control;
        }
        if (ParentComponent != null)
        {
            return ParentComponent.FirstControl();
        }
        return null;
    }
}
