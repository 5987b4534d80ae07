// The example's builders: what the engine's editor and scene files would create (objects, components, fields, clips).
using UnityEngine;

public static class Build
{
    /// <summary>Z of every UI object: UI is laid out in screen pixels on x-y, far from the maze.</summary>
    public const float UIDepth = -1000f;

    public static GameObject Object(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.parent = parent;
        }
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    /// <summary>Adds a component, then sets its serialized fields from name/value pairs.</summary>
    public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        return SetFields(gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>(), fields);
    }

    public static T SetFields<T>(T target, params object[] fields)
    {
        for (var i = 0; i + 1 < fields.Length; i += 2)
        {
            EngineHost.SetField(target, (string)fields[i], fields[i + 1]);
        }
        return target;
    }

    public static T Set<T>(T target, string field, object value)
    {
        EngineHost.SetField(target, field, value);
        return target;
    }

    public static BoxCollider Box(GameObject gameObject, Vector3 size, bool trigger = false)
    {
        var box = Add<BoxCollider>(gameObject);
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static GameObject Wall(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var wall = Object(name, parent, position);
        Box(wall, size);
        return wall;
    }

    /// <summary>A UI panel centred at (x, y) in screen pixels, w × h, with its "Children" and "Content"
    /// transforms (placeholder art: a renderer on the content); a child goes under its parent's ChildComponentsTransform. Extra name/value pairs set UIComponent fields.</summary>
    public static UIComponent UI(string name, UIComponent parent, float x, float y, float w, float h, params object[] fields)
    {
        var gameObject = Object(name, parent != null ? parent.ChildComponentsTransform : null);
        gameObject.transform.position = new Vector3(x, y, UIDepth);
        Box(gameObject, new Vector3(w, h, 1f));
        var children = Object("Children", gameObject.transform);
        var content = Object("Content", gameObject.transform);
        Add<MeshRenderer>(content);
        Add<RenderQueueController>(content);
        return SetFields(Add<UIComponent>(gameObject, "childComponentsTransform", children.transform, "contentTransform", content.transform), fields);
    }

    /// <summary>A root panel with the input dispatcher.</summary>
    public static UIComponent Root(string name, float x, float y, float w, float h, params object[] fields)
    {
        var root = UI(name, null, x, y, w, h, fields);
        Add<UIInputDispatcher>(root.gameObject);
        return root;
    }

    /// <summary>A button: panel + UIControl + UIButton (grows while pressed); a UIAction on the receiver sends it message on mouse up inside.</summary>
    public static UIButton Button(string name, UIComponent parent, float x, float y, float w, float h, GameObject receiver, string message, string label = null)
    {
        var component = UI(name, parent, x, y, w, h);
        Add<UIControl>(component.gameObject);
        var button = Add<UIButton>(component.gameObject);
        Add<UIButtonHighlightedAppearance>(component.gameObject, "highlightedButtonScale", new Vector3(1.1f, 1.1f, 1f));
        if (label != null)
        {
            Label(component, label);
        }
        if (receiver != null)
        {
            Action(receiver, component.gameObject, message, UIControl.State.MouseUpInside);
        }
        return button;
    }

    public static UIAction Action(GameObject receiver, GameObject control, string message, params UIControl.State[] states)
    {
        return SetFields(receiver.AddComponent<UIAction>(), "uiControlGameObject", control, "states", states, "messageName", message);
    }

    /// <summary>Text drawn in a panel's content: TextMesh + UITextController.</summary>
    public static UITextController Label(UIComponent component, string text)
    {
        var content = component.ContentTransform.gameObject;
        Add<TextMesh>(content).text = text;
        return Add<UITextController>(content);
    }

    public static UITextController Text(string name, UIComponent parent, float x, float y, float w, float h, string text = "")
    {
        return Label(UI(name, parent, x, y, w, h), text);
    }

    /// <summary>A clip of that length; with an event function, the event fires at its end (with the string parameter if given).</summary>
    public static AnimationClip Clip(string name, float length, WrapMode wrapMode = WrapMode.Once, string endEvent = null, string parameter = null)
    {
        var clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        clip.wrapMode = wrapMode;
        if (endEvent != null)
        {
            var animationEvent = new AnimationEvent();
            animationEvent.time = length;
            animationEvent.functionName = endEvent;
            if (parameter != null)
            {
                animationEvent.stringParameter = parameter;
            }
            clip.AddEvent(animationEvent);
        }
        return clip;
    }

    /// <summary>An Animation with these clips; the first is the default clip.</summary>
    public static Animation Animation(GameObject gameObject, params AnimationClip[] clips)
    {
        var animation = Add<Animation>(gameObject);
        foreach (var clip in clips)
        {
            animation.AddClip(clip, clip.name);
        }
        if (clips.Length > 0)
        {
            animation.clip = clips[0];
        }
        return animation;
    }

    public static AudioClip Audio(string name)
    {
        var clip = new AudioClip();
        clip.name = name;
        return clip;
    }
}
