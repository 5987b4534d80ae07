// UI layout, UI controls, content scroller, content rotator (with the tween functions).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks how UIComponent trees lay out, hide, hit-test and order their drawing. Each test starts
/// from World.Clean and builds its objects inside World.Scene, so every component's Awake sees
/// fields the builder has already set.
/// </summary>
public class UILayoutTests
{
    /// <summary>
    /// Reads the render queue of the material on the component's content renderer; the render-queue
    /// test compares these numbers to check draw order.
    /// </summary>
    static float Queue(UIComponent component)
    {
        return component.ContentTransform.renderer.material.renderQueue;
    }

    // A fullscreen root follows the screen; children keep rigid margins, share free ones.
    [Fact]
    public void FullscreenRootFollowsTheScreenAndChildrenKeepTheirMargins()
    {
        // The engine is one static world shared by all tests, so each test resets it on a fresh
        // preferences file first.
        World.Clean();
        UIComponent root = null, left = null, right = null, bar = null, free = null;
        World.Scene(() =>
        {
            // The root is 480×320, centred at (240, 160), fullscreen and flexible both ways. The
            // children are built in name order A to D.
            root = Build.Root("Root", 240f, 160f, 480f, 320f, "fullscreen", true, "flexibleWidth", true, "flexibleHeight", true);
            left = Build.UI("A Left", root, 40f, 160f, 40f, 40f, "rigidLeftMargin", true);
            right = Build.UI("B Right", root, 440f, 160f, 40f, 40f, "rigidRightMargin", true);
            bar = Build.UI("C Bar", root, 240f, 300f, 400f, 20f, "flexibleWidth", true, "rigidLeftMargin", true, "rigidRightMargin", true);
            free = Build.UI("D Free", root, 130f, 160f, 40f, 40f);
        });
        // The screen is wider than the root's 3:2 ratio. One Step runs a frame so the layout
        // follows the new screen.
        EngineHost.SetScreen(640, 320);
        EngineHost.Step();

        // The root grows to 640 wide about its unchanged centre 240, so its left edge is 240 − 320
        // = −80.
        ComponentWorld.AssertRect(-80f, 0f, 640f, 320f, root.UIRect);
        // The rigid left margin of 20 (edge 20 against the old root edge 0) is kept from the new
        // edge −80, giving −60. y is 160 − 20 = 140.
        ComponentWorld.AssertRect(-60f, 140f, 40f, 40f, left.UIRect);
        // The rigid right margin of 20 (old right edge 460 against 480) is kept from the new right
        // edge 560, so the left edge is 560 − 20 − 40 = 500.
        ComponentWorld.AssertRect(500f, 140f, 40f, 40f, right.UIRect);
        // Both 40 margins are rigid and the width is flexible, so the bar spans −80 + 40 to 560 −
        // 40, which is 560 wide. y is 300 − 10 = 290.
        ComponentWorld.AssertRect(-40f, 290f, 560f, 20f, bar.UIRect);
        // Free margins 110 and 330 share the 600 left over in the same proportion: 150 and 450.
        ComponentWorld.AssertRect(70f, 140f, 40f, 40f, free.UIRect);
    }

    /// <summary>
    /// A 320×480 screen is portrait, so the width stays 480 and the height grows to 480 × 480 / 320
    /// = 720. A 960×640 screen has the root's 3:2 ratio, so nothing changes.
    /// </summary>
    [Theory]
    [InlineData(320, 480, 480f, 720f)]   // portrait: height grows
    [InlineData(960, 640, 480f, 320f)]   // same aspect ratio: untouched
    public void RootAutoresizesToTheScreenAspectRatio(int screenWidth, int screenHeight, float width, float height)
    {
        World.Clean();
        UIComponent root = null;
        World.Scene(() => root = Build.Root("Root", 240f, 160f, 480f, 320f, "fullscreen", true, "flexibleWidth", true, "flexibleHeight", true));
        EngineHost.SetScreen(screenWidth, screenHeight);
        EngineHost.Frames(2);

        // Sizes are compared to two decimal places.
        Assert.Equal(width, root.UISize.x, 2);
        Assert.Equal(height, root.UISize.y, 2);
    }

    // A 4x2 panel resized; anchored modes scale like Fit and place the content against their edges.
    [Theory]
    [InlineData(UIComponent.ContentModes.None, 8f, 3f, 1f, 1f, 0f, 0f)]
    [InlineData(UIComponent.ContentModes.Stretch, 8f, 3f, 2f, 1.5f, 0f, 0f)]
    [InlineData(UIComponent.ContentModes.Fill, 8f, 3f, 2f, 2f, 0f, 0f)]
    [InlineData(UIComponent.ContentModes.Fit, 8f, 3f, 1.5f, 1.5f, 0f, 0f)]
    [InlineData(UIComponent.ContentModes.Left, 8f, 3f, 1.5f, 1.5f, -1f, 0f)]
    [InlineData(UIComponent.ContentModes.Right, 8f, 3f, 1.5f, 1.5f, 1f, 0f)]
    [InlineData(UIComponent.ContentModes.TopLeft, 6f, 6f, 1.5f, 1.5f, 0f, 1.5f)]
    [InlineData(UIComponent.ContentModes.BottomRight, 6f, 6f, 1.5f, 1.5f, 0f, -1.5f)]
    public void ContentFollowsTheContentMode(UIComponent.ContentModes mode, float width, float height, float scaleX, float scaleY, float x, float y)
    {
        // The panel is 4×2 at the origin. Resized to 8×3, the scale is 2 by 1.5: Stretch uses
        // both, Fill the larger (2), and Fit and the anchored modes the smaller (1.5).
        World.Clean();
        UIComponent panel = null;
        World.Scene(() => panel = Build.UI("Panel", null, 0f, 0f, 4f, 2f, "flexibleWidth", true, "flexibleHeight", true, "contentMode", mode));

        // No frame is stepped before the assertions, so the resize is expected to lay out the
        // content at once.
        panel.UISize = new Vector2(width, height);

        // The rect stays centred on the origin. Left, for example, scales the 4 wide content to 6
        // inside the 8 wide panel, so its centre sits at −4 + 3 = −1.
        ComponentWorld.AssertRect(-width / 2f, -height / 2f, width, height, panel.UIRect);
        var content = panel.ContentTransform;
        Assert.Equal(scaleX, content.localScale.x, 3);
        Assert.Equal(scaleY, content.localScale.y, 3);
        Assert.Equal(x, content.localPosition.x, 3);
        Assert.Equal(y, content.localPosition.y, 3);
    }

    [Fact]
    public void HidingReachesEveryDescendantAndUnhidingKeepsTheirOwnState()
    {
        World.Clean();
        UIComponent root = null, child = null, grandchild = null, spare = null;
        World.Scene(() =>
        {
            root = ComponentWorld.Drawn(Build.Root("Root", 240f, 160f, 480f, 320f));
            child = ComponentWorld.Drawn(Build.UI("Child", root, 240f, 160f, 200f, 200f));
            grandchild = ComponentWorld.Drawn(Build.UI("Grandchild", child, 240f, 160f, 50f, 50f));
            spare = ComponentWorld.Drawn(Build.UI("Spare", null, 100f, 100f, 20f, 20f));
        });
        // A component counts as drawn when the renderer on its content transform is enabled.
        Func<UIComponent, bool> drawn = c => c.ContentTransform.renderer.enabled;

        // Hiding the root hides the whole subtree.
        root.Hidden = true;
        Assert.False(drawn(root) || drawn(child) || drawn(grandchild));
        // The child is hidden on its own before the root is shown again. That own flag keeps the
        // child and grandchild hidden after the root reappears.
        child.Hidden = true;
        root.Hidden = false;
        Assert.True(drawn(root));
        Assert.False(drawn(child) || drawn(grandchild));
        child.Hidden = false;
        Assert.True(drawn(child) && drawn(grandchild));

        // A component added under a hidden one is hidden at once.
        child.Hidden = true;
        // Spare was built with no parent. Adding it under the hidden child must hide it straight
        // away.
        child.AddChildComponent(spare);
        Assert.False(drawn(spare));
    }

    [Fact]
    public void HitTestFindsTheDeepestTopmostComponentAndRespectsInteraction()
    {
        World.Clean();
        UIComponent root = null, a = null, b = null, b1 = null;
        World.Scene(() =>
        {
            root = Build.UI("Root", null, 240f, 160f, 480f, 320f);
            a = Build.UI("A", root, 150f, 160f, 200f, 200f);
            b = Build.UI("B", root, 300f, 160f, 200f, 200f);
            b1 = Build.UI("B1", b, 350f, 160f, 40f, 40f);
        });
        // Wraps the hit test with a GUI point and a flag that asks only for components taking
        // input. A covers x 50..250, B covers 200..400, and B1 covers 330..370 by 140..180.
        Func<float, float, bool, UIComponent> at = (x, y, interaction) => root.ChildComponentAtGUIPosition(new Vector2(x, y), interaction);

        Assert.Same(a, at(100f, 100f, false));
        Assert.Same(b, at(225f, 100f, false));      // overlap: B is later by name, so on top
        Assert.Same(b1, at(350f, 160f, false));
        // The point (450, 300) misses every child, so the root itself is found. The point (500,
        // 100) is outside the 480 wide root, so the result is null.
        Assert.Same(root, at(450f, 300f, false));
        Assert.Null(at(500f, 100f, false));
        // Bringing A to the front makes it win the overlapping band 200..250 that B won before.
        root.BringChildComponentToFront(a);
        Assert.Same(a, at(225f, 100f, false));

        Assert.Null(at(350f, 160f, true));           // nothing takes input yet
        b1.UserInteractionEnabled = true;            // switches its ancestors on
        Assert.Same(b1, at(350f, 160f, true));
        Assert.Same(root, at(100f, 100f, true));     // A still takes no input
        b.Hidden = true;
        Assert.Same(root, at(350f, 160f, true));     // a hidden component blocks its subtree
        // With the root switched off, B1 also stops taking input, even once B is shown again.
        root.UserInteractionEnabled = false;         // switches every descendant off
        b.Hidden = false;
        Assert.Null(at(350f, 160f, true));
        Assert.False(b1.UserInteractionEnabled);
    }

    [Fact]
    public void RenderQueuesFollowTheTreeOrderAndARelayoutAfterBringingToFront()
    {
        World.Clean();
        UIComponent root = null, a = null, b = null, b1 = null, c = null;
        World.Scene(() =>
        {
            root = ComponentWorld.Drawn(Build.UI("Root", null, 240f, 160f, 480f, 320f));
            a = ComponentWorld.Drawn(Build.UI("A", root, 100f, 160f, 50f, 50f));
            b = ComponentWorld.Drawn(Build.UI("B", root, 200f, 160f, 50f, 50f));
            b1 = ComponentWorld.Drawn(Build.UI("B1", b, 200f, 160f, 20f, 20f));
            c = ComponentWorld.Drawn(Build.UI("C", root, 300f, 160f, 50f, 50f));
        });

        // Queues rise from 2000 in tree order: root, A, B, its child B1, then C.
        Assert.Equal(new float[] { 2000, 2001, 2003, 2004, 2007 }, new[] { root, a, b, b1, c }.Select(Queue));

        // Bringing A to the front only marks the root as needing layout. The queues change on the
        // next frame's layout, which puts A last.
        root.BringChildComponentToFront(a);
        Assert.True(root.NeedsLayout);
        EngineHost.Step();
        Assert.Equal(new float[] { 2001, 2002, 2005, 2007 }, new[] { b, b1, c, a }.Select(Queue));
    }
}

/// <summary>
/// Drives buttons through pointer press, move and release, and checks what they highlight and which
/// messages their actions send.
/// </summary>
public class UIControlTests
{
    /// <summary>A root with a button whose UIAction sends "Tapped" to a ComponentMessageLog on mouse up inside.</summary>
    static UIButton ButtonScene(out ComponentMessageLog log, params UIControl.State[] phaseStates)
    {
        UIButton button = null;
        ComponentMessageLog receiver = null;
        World.Scene(() =>
        {
            var root = Build.Root("Root", 240f, 160f, 480f, 320f);
            receiver = Build.Add<ComponentMessageLog>(Build.Object("Receiver"));
            button = Build.Button("Button", root, 240f, 160f, 100f, 50f, receiver.gameObject, "Tapped");
            // A second action sends "Phase" to the same receiver, but only for the control states
            // passed in. With none passed it never fires.
            Build.Action(receiver.gameObject, button.gameObject, "Phase", phaseStates);
        });
        // One frame runs before any input is simulated.
        EngineHost.Step();
        log = receiver;
        return button;
    }

    // The button lights while the pointer is on it; release inside acts.
    [Fact]
    public void ButtonHighlightsWhilePressedAndActsOnReleaseInside()
    {
        World.Clean();
        // No phase states are passed, so only the button's own "Tapped" message can reach the log.
        var button = ButtonScene(out var log);
        var appearance = Build.Add<UIButtonHighlightedAppearance>(button.gameObject);
        // A highlighted button is scaled to 1.2, so the transform scale shows the highlight.
        EngineHost.SetField(appearance, "highlightedButtonScale", new Vector3(1.2f, 1.2f, 1f));
        var scale = button.transform;

        ComponentWorld.Press(240f, 160f);
        Assert.True(button.Highlighted);
        Assert.Equal(1.2f, scale.localScale.x, 3);
        // The point (400, 300) lies outside the button's 190..290 by 135..185 rect, so the
        // highlight drops while the press is held.
        ComponentWorld.Move(400f, 300f);
        Assert.False(button.Highlighted);
        Assert.Equal(1f, scale.localScale.x, 3);
        ComponentWorld.Move(250f, 170f);
        Assert.True(button.Highlighted);
        // Releasing inside sends exactly one call. Its arguments carry the button's target control
        // and the release point.
        ComponentWorld.Release(250f, 170f);
        Assert.False(button.Highlighted);
        var args = Assert.IsType<UIMouseStateEventArgs>(Assert.Single(log.Calls));
        Assert.Same(button.TargetControl, args.Control);
        Assert.Equal(new Vector2(250f, 170f), args.MouseState.GUIPosition);

        // Released outside: no action.
        ComponentWorld.Press(240f, 160f);
        ComponentWorld.Move(400f, 300f);
        ComponentWorld.Release(400f, 300f);
        Assert.Single(log.Calls);
        Assert.False(button.Highlighted);
    }

    [Fact]
    public void ActionForwardsOnlyItsChosenPhases()
    {
        World.Clean();
        // Only MouseDownInside and MouseUpOutside forward "Phase".
        ButtonScene(out var log, UIControl.State.MouseDownInside, UIControl.State.MouseUpOutside);

        ComponentWorld.Press(240f, 160f);
        ComponentWorld.Move(400f, 300f);
        ComponentWorld.Release(400f, 300f);
        // Pressing inside and releasing outside gives two "Phase" messages.
        Assert.Equal(new[] { "Phase", "Phase" }, log.Names);
        ComponentWorld.Press(240f, 160f);
        ComponentWorld.Release(240f, 160f);
        // Pressing and releasing inside gives one more "Phase" for the press. The release then
        // sends only "Tapped", because MouseUpInside was not chosen.
        Assert.Equal(new[] { "Phase", "Phase", "Phase", "Tapped" }, log.Names);
    }

    [Fact]
    public void AScrollingAncestorTakesOverADragStartedOnAButton()
    {
        World.Clean();
        UIButton button = null;
        UIContentScroller scroller = null;
        ComponentMessageLog log = null;
        World.Scene(() =>
        {
            var root = Build.Root("Root", 240f, 160f, 480f, 320f);
            var list = Build.UI("List", root, 240f, 160f, 400f, 200f);
            Build.Add<UIControl>(list.gameObject);
            // The 400×400 content inside the 200 tall list leaves 200 of vertical room, so a
            // vertical drag can scroll.
            scroller = Build.Add<UIContentScroller>(list.gameObject, "contentSize", new Vector2(400f, 400f));
            log = Build.Add<ComponentMessageLog>(Build.Object("Receiver"));
            button = Build.Button("Button", list, 240f, 160f, 100f, 40f, log.gameObject, "Tapped");
        });
        EngineHost.Step();

        ComponentWorld.Press(240f, 160f);
        Assert.True(button.Highlighted);
        Assert.False(scroller.Dragging);
        // A 30 px vertical move hands the drag to the scroller. The button's press is cancelled,
        // and the content moves 30.
        ComponentWorld.Move(240f, 190f);
        Assert.False(button.Highlighted);      // canceled by the take-over
        Assert.True(scroller.Dragging);
        Assert.Equal(30f, scroller.ContentOffset.y, 3);
        ComponentWorld.Release(240f, 190f);
        Assert.False(scroller.Dragging);
        // Because the button's press was cancelled, releasing sends no "Tapped".
        Assert.Empty(log.Calls);
    }
}

/// <summary>
/// Checks dragging, clamping, bouncing and interrupting for UIContentScroller, both on the booted
/// example's leaderboard and on scrollers built alone.
/// </summary>
public class UIContentScrollerTests
{
    /// <summary>
    /// Finds the leaderboard screen by its tag, then the ranking list under its Children.
    /// </summary>
    static Transform Ranking()
    {
        return GameObject.FindWithTag(MainMenuController.LeaderboardMenuName).transform.Find("Children/Ranking");
    }

    // The leaderboard's ranking list scrolls by dragging, overscrolls while held and springs back.
    [Fact]
    public void RankingListScrollsOverscrollsAndBouncesBack()
    {
        World.ToTitle();
        // The click at (336, 20) on the title screen opens the leaderboard. Five frames let it
        // appear before Ranking looks it up.
        Commands.Execute("click 336 20");
        EngineHost.Frames(5);
        var rows = Ranking().Find("Children");
        var scroller = Ranking().GetComponent<UIContentScroller>();

        // A 100 px downward drag moves the rows by 100.
        Commands.Execute("drag 240 100 240 200");
        Assert.Equal(100f, rows.localPosition.y, 2);

        ComponentWorld.Press(240f, 100f);
        // Starting from offset 100, a 300 px move would reach 400, so it is held at the overscroll
        // limit. The 140 px horizontal move has no room and leaves x at 0.
        ComponentWorld.Move(100f, 400f);
        Assert.Equal(300f, scroller.ContentOffset.y, 2);   // 400 content - 200/2 overscroll limit
        Assert.Equal(0f, scroller.ContentOffset.x, 2);     // no horizontal room, no horizontal bounce
        ComponentWorld.Release(100f, 400f);
        // Releasing past the hard range starts a bounce. After half a second the rows rest at 200,
        // the hard limit of 400 content in a 200 tall view.
        Assert.True(scroller.Bouncing);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(200f, rows.localPosition.y, 2);
        Assert.Equal(0f, rows.localPosition.x, 2);
    }

    // Content 500 with insets 10 in a 300-wide view: hard range 0..220, overscroll range -150..370.
    [Theory]
    [InlineData(300f, true, 220f)]
    [InlineData(400f, false, 370f)]
    public void OffsetIsClampedToTheContentOrTheOverscrollRange(float offset, bool snap, float expected)
    {
        World.Clean();
        UIContentScroller scroller = null;
        World.Scene(() =>
        {
            var list = Build.UI("List", null, 150f, 50f, 300f, 100f);
            Build.Add<UIControl>(list.gameObject);
            scroller = Build.Add<UIContentScroller>(list.gameObject, "contentSize", new Vector2(500f, 0f), "contentInset", new Vector2(10f, 0f));
        });

        // Both trailing flags are given the snap value. With true, 300 is clamped to the hard
        // maximum 500 + 10 + 10 − 300 = 220. With false, 400 is clamped to the overscroll maximum
        // 370.
        scroller.SetContentOffsetAnimated(new Vector2(offset, 0f), false, snap, snap);

        Assert.Equal(expected, scroller.ContentOffset.x, 3);
        Assert.Equal(0f, scroller.ContentOffset.y, 3);     // no vertical content: the vertical offset stays put
        // The child container sits at the inset minus the offset, for example 10 − 220 = −210.
        Assert.Equal(10f - expected, scroller.ScrollingComponent.ChildComponentsTransform.localPosition.x, 3);
    }

    [Fact]
    public void GrabbingStopsAnAnimatedScrollWhereItIs()
    {
        World.Clean();
        UIContentScroller scroller = null;
        World.Scene(() =>
        {
            var root = Build.Root("Root", 240f, 160f, 480f, 320f);
            var list = Build.UI("List", root, 240f, 160f, 400f, 200f);
            Build.Add<UIControl>(list.gameObject);
            // 1000 of content in a 200 tall view allows the 400 offset to be animated to.
            scroller = Build.Add<UIContentScroller>(list.gameObject, "contentSize", new Vector2(400f, 1000f));
        });
        EngineHost.Step();
        var content = scroller.ScrollingComponent.ContentTransform;

        scroller.SetContentOffsetAnimated(new Vector2(0f, 400f), true);
        EngineHost.Frames(3);
        // After three frames of the animated scroll, the pointer grabs the content.
        ComponentWorld.Press(240f, 160f);
        var held = content.localPosition.y;
        EngineHost.Frames(20);

        // The held position must lie strictly between start and target, so the scroll was caught
        // mid-way. It must then stay there for 20 frames.
        Assert.InRange(held, 1f, 399f);
        Assert.Equal(held, content.localPosition.y, 3);
        Assert.Equal(held, scroller.ContentOffset.y, 3);
    }
}

/// <summary>
/// Checks the drag and flick turning of UIContentRotator, and the values of each tween preset from
/// the factory.
/// </summary>
public class UIContentRotatorTests
{
    /// <summary>
    /// The angle a rotation turns about any axis is 2·acos(|w|), in degrees. Taking the absolute
    /// value makes q and −q equal, and Min keeps rounding from pushing acos past 1.
    /// </summary>
    static float TurnedDegrees(Transform content)
    {
        return (float)(2.0 * Math.Acos(Math.Min(1.0, Math.Abs(content.localRotation.w))) * 180.0 / Math.PI);
    }

    // The help screen's model turns with a drag (0.01 rad per pixel), then a flick carries it on along the tween.
    [Fact]
    public void HelpModelTurnsWithADragAndAFlickCarriesItOn()
    {
        World.ToTitle();
        // The click at (432, 20) opens the help screen. Five frames let it show before its model's
        // content is looked up.
        Commands.Execute("click 432 20");
        EngineHost.Frames(5);
        var content = GameObject.FindWithTag(MainMenuController.HelpMenuName).transform.Find("Children/Model/Content");

        Commands.Execute("drag 200 150 280 150");
        // The 80 px drag alone turns 0.8 rad. The bound reaches 1.7 rad because the flick may
        // already be under way.
        Assert.InRange(TurnedDegrees(content), 0.8f * Mathf.Rad2Deg, 1.7f * Mathf.Rad2Deg);
        // One and a half seconds lets the flick's tween finish.
        EngineHost.RunSeconds(1.5f);

        // 80 px dragged + 300 px/s × 0.3 flicked = 170 px, about the up axis.
        Assert.True(Quaternion.AngleAxis(-1.7f * Mathf.Rad2Deg, Vector3.up) == content.localRotation, "rotation " + content.localEulerAngles);
    }

    [Fact]
    public void SlowReleaseDoesNotFlickAndGrabbingStopsAFlick()
    {
        World.Clean();
        UIContentRotator rotator = null;
        World.Scene(() =>
        {
            var root = Build.Root("Root", 240f, 160f, 480f, 320f);
            var model = Build.UI("Model", root, 240f, 160f, 200f, 160f);
            Build.Add<UIControl>(model.gameObject);
            // The rotator turns 0.01 rad per pixel, a flick runs for 1 s, and only release speeds
            // of 1000 px/s or more flick.
            rotator = Build.Add<UIContentRotator>(model.gameObject, "offsetToRotationFactor", 0.01f, "tweenAnimationDuration", 1f,
                "swipeGestureMouseSpeedThreshold", 1000f);
        });
        EngineHost.Step();
        var content = rotator.RotatingComponent.ContentTransform;

        ComponentWorld.Press(200f, 160f);
        ComponentWorld.Move(240f, 160f);      // 40 px in one frame: 1200 px/s would flick
        ComponentWorld.Move(250f, 160f);      // 10 px: 300 px/s, below the threshold
        ComponentWorld.Release(250f, 160f);
        EngineHost.RunSeconds(1.5f);
        // No flick happens, so the turn is the 50 px dragged × 0.01 = 0.5 rad, checked to one
        // decimal.
        Assert.Equal(0.5f * Mathf.Rad2Deg, TurnedDegrees(content), 1);

        // A near-zero threshold makes the next release flick.
        EngineHost.SetField(rotator, "swipeGestureMouseSpeedThreshold", 0.0001f);
        ComponentWorld.Press(200f, 160f);
        ComponentWorld.Move(240f, 160f);
        ComponentWorld.Release(240f, 160f);   // flick of 1200 × 0.3 = 360 px over 1 s
        // Six frames into the one-second flick, the content is grabbed again.
        EngineHost.Frames(6);
        ComponentWorld.Press(240f, 160f);
        var held = TurnedDegrees(content);
        EngineHost.RunSeconds(1.5f);
        // The new 40 px drag adds 0.4 rad to the 0.5 already turned, giving 0.9 rad. The full
        // flick would add 3.6 rad, ending at 4.5. A margin of one degree each side shows the grab
        // stopped it between the two.
        Assert.InRange(held, 0.9f * Mathf.Rad2Deg + 1f, 4.5f * Mathf.Rad2Deg - 1f);
        Assert.Equal(held, TurnedDegrees(content), 2);
    }

    // Value(10, 20, t): every preset through the factory.
    [Theory]
    [InlineData(UITweenFunctionFactory.Preset.Linear, 0.5f, 20f)]
    [InlineData(UITweenFunctionFactory.Preset.QuadraticEaseIn, 0.5f, 15f)]
    [InlineData(UITweenFunctionFactory.Preset.QuadraticEaseOut, 0.5f, 25f)]
    [InlineData(UITweenFunctionFactory.Preset.QuadraticEaseInOut, 0.25f, 12.5f)]
    [InlineData(UITweenFunctionFactory.Preset.QuadraticEaseInOut, 0.75f, 27.5f)]
    [InlineData(UITweenFunctionFactory.Preset.ElasticEaseOut, 0.5f, 28.125f)]
    [InlineData(UITweenFunctionFactory.Preset.BackIn, 0.5f, 5f)]
    [InlineData(UITweenFunctionFactory.Preset.OutBack, 0.5f, 35f)]
    public void TweenFunctionsRunFromBeginningToBeginningPlusChange(UITweenFunctionFactory.Preset preset, float t, float expected)
    {
        // Every preset must return the begin value 10 at t = 0 and begin plus change, 30, at t =
        // 1, to four decimals. For example, QuadraticEaseIn at 0.5 gives 10 + 20 × 0.25 = 15.
        var function = UITweenFunctionFactory.FunctionWithPreset(preset);

        Assert.Equal(10f, function.Value(10f, 20f, 0f), 4);
        Assert.Equal(expected, function.Value(10f, 20f, t), 4);
        Assert.Equal(30f, function.Value(10f, 20f, 1f), 4);
    }

    [Fact]
    public void FactoryGivesNothingForAnUnknownPreset()
    {
        // A value outside the enum's presets yields null rather than an exception.
        Assert.Null(UITweenFunctionFactory.FunctionWithPreset((UITweenFunctionFactory.Preset)99));
    }
}
