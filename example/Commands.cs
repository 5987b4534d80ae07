// The example's typed commands: input fed to the engine stand-in, frames run, and the dump of the scene.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Commands
{
    const int MoveFrames = 8;

    /// <summary>Runs one command line; false when it asks to quit.</summary>
    public static bool Execute(string line)
    {
        // Blank lines and lines starting with "#" return before the echo, so comments in a command
        // file never reach the log and never run a frame.
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        // The command is echoed before it runs, so whatever the command logs appears under its own
        // "> " line.
        EngineHost.Log.WriteLine("> " + line);
        var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Every word after the command is parsed as a float, and a word that is not a number
        // becomes 0. So "key Space" gives n = {0} and "click 10 abc" clicks at (10, 0). The
        // invariant culture keeps "." as the decimal point on any machine locale.
        var n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0f).ToArray();
        try
        {
            // words always has a first entry here, because the trimmed line is non-empty and the
            // split drops empty entries.
            switch (words[0])
            {
                // The cast truncates, so "frames 2.9" runs 2 frames.
                case "frames": EngineHost.Frames((int)n[0]); break;
                case "wait": EngineHost.RunSeconds(n[0]); break;
                // The key name is parsed ignoring case, and an unknown name throws
                // ArgumentException, which is caught below. One frame then runs so the press is
                // seen by a frame.
                case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); EngineHost.Step(); break;
                // Too few numbers make n[...] throw IndexOutOfRangeException, which is reported
                // below as bad arguments and does not end the run.
                case "click": Click(new Vector3(n[0], n[1], 0f)); break;
                case "drag": Drag(new Vector3(n[0], n[1], 0f), new Vector3(n[2], n[3], 0f)); break;
                case "swipe": Swipe(new Vector2(n[0], n[1]), new Vector2(n[2], n[3])); break;
                case "tilt": EngineHost.SetAcceleration(new Vector3(n[0], n[1], n[2])); break;
                case "orientation": EngineHost.SetOrientation((ScreenOrientation)Enum.Parse(typeof(ScreenOrientation), words[1], true)); break;
                case "pause": EngineHost.Pause(true); break;
                case "resume": EngineHost.Pause(false); break;
                case "dump": Dump(); break;
                // This is the only path that returns false; the echo above has already been
                // written.
                case "quit": return false;
                default: EngineHost.Log.WriteLine("? unknown command " + words[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Only missing arguments and bad enum names are caught; any other exception leaves
            // Execute.
            EngineHost.Log.WriteLine("? bad arguments: " + line);
        }
        return true;
    }

    /// <summary>
    /// The button goes down in one frame and up in the next at the same position, so a click always
    /// costs two frames.
    /// </summary>
    static void Click(Vector3 position)
    {
        EngineHost.SetMouse(position, true);
        EngineHost.Step();
        EngineHost.SetMouse(position, false);
        EngineHost.Step();
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        EngineHost.SetMouse(from, true);
        EngineHost.Step();
        // i runs from 1 to MoveFrames inclusive, so the last held frame is exactly at `to`.
        // Dragging (0,0) to (80,0) holds at x = 10, 20, …, 80, then releases at 80, ten frames in
        // all.
        for (var i = 1; i <= MoveFrames; i++)
        {
            EngineHost.SetMouse(Vector3.Lerp(from, to, (float)i / MoveFrames), true);
            EngineHost.Step();
        }
        EngineHost.SetMouse(to, false);
        EngineHost.Step();
    }

    static void Swipe(Vector2 from, Vector2 to)
    {
        // Swipe moves a touch the way Drag moves the mouse: Began at the start, MoveFrames Moved
        // steps, then Ended at `to`.
        EngineHost.SetTouches(TouchAt(from, TouchPhase.Began));
        EngineHost.Step();
        for (var i = 1; i <= MoveFrames; i++)
        {
            EngineHost.SetTouches(TouchAt(Vector2.Lerp(from, to, (float)i / MoveFrames), TouchPhase.Moved));
            EngineHost.Step();
        }
        EngineHost.SetTouches(TouchAt(to, TouchPhase.Ended));
        EngineHost.Step();
    }

    static Touch TouchAt(Vector2 position, TouchPhase phase)
    {
        var touch = new Touch();
        // Every frame uses finger 0, so the steps form one continuous touch.
        touch.fingerId = 0;
        touch.position = position;
        touch.phase = phase;
        return touch;
    }

    /// <summary>Every active scene object: path, position, text, playing clips, and for UI components their rect and hiding
    /// (a panel's "Children"/"Content" helper only when it shows more than its position).</summary>
    public static void Dump()
    {
        var log = EngineHost.Log;
        log.WriteLine("-- scenes: " + string.Join(", ", EngineHost.LoadedScenes));
        // The scene objects are copied into a list before the loop, so the loop walks that list
        // rather than EngineHost.SceneObjects itself.
        foreach (var gameObject in EngineHost.SceneObjects.ToList())
        {
            if (gameObject == null || !gameObject.active)
            {
                continue;
            }
            var line = new StringBuilder(Path(gameObject.transform)).Append(' ').Append(Format(gameObject.transform.position));
            // This records the length of "path position", so the helper test below can tell
            // whether anything was appended after it.
            var plainLength = line.Length;
            // The default "Untagged" is left out, and so is a null tag.
            if (gameObject.tag != null && gameObject.tag != "Untagged")
            {
                line.Append(" tag=").Append(gameObject.tag);
            }
            var textMesh = gameObject.GetComponent<TextMesh>();
            var guiText = gameObject.GetComponent<GUIText>();
            if (textMesh != null || guiText != null)
            {
                // When an object has both, the TextMesh text is the one shown.
                line.Append(" text=\"").Append(textMesh != null ? textMesh.text : guiText.text).Append('"');
            }
            var component = gameObject.GetComponent<UIComponent>();
            if (component != null)
            {
                var r = component.UIRect;
                // A component counts as hidden by its own flag or by the parentHidden field, read
                // by name through EngineHost.
                var hidden = component.Hidden || EngineHost.GetField<bool>(component, "parentHidden");
                line.Append(string.Format(CultureInfo.InvariantCulture, " rect=({0:0.#},{1:0.#} {2:0.#}x{3:0.#})", r.x, r.y, r.width, r.height));
                line.Append(hidden ? " hidden" : " shown").Append(" queue=").Append(component.RenderQueueController.RenderQueue);
            }
            var animation = gameObject.GetComponent<Animation>();
            if (animation != null)
            {
                // Only enabled animation states are listed, and several may show on one line.
                foreach (AnimationState state in animation)
                {
                    if (state.enabled)
                    {
                        line.Append(" playing=\"").Append(state.name).Append('"');
                    }
                }
            }
            // Rotations whose squared length is at most 1e-4 (about 0.01 degrees) are left out, so
            // unrotated objects print no "rot=".
            if (gameObject.transform.localEulerAngles.sqrMagnitude > 1e-4f)
            {
                line.Append(" rot=").Append(Format(gameObject.transform.localEulerAngles));
            }
            // A panel's "Children" or "Content" object prints only when something was appended,
            // such as a label's text. A bare "Children" object is skipped, even though it has a
            // position.
            var panel = gameObject.transform.parent == null ? null : gameObject.transform.parent.GetComponent<UIComponent>();
            var helper = panel != null && (gameObject.transform == panel.ChildComponentsTransform || gameObject.transform == panel.ContentTransform);
            if (!helper || line.Length > plainLength)
            {
                log.WriteLine(line.ToString());
            }
        }
        log.WriteLine("--");
    }

    static string Path(Transform transform)
    {
        // The path is built recursively from the root down, for example "InGameHUD/Children/Hud".
        return transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;
    }

    static string Format(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    }
}
