// Engine stand-in: the host side of the Unity engine (its editor data loading and player loop), not the engine.
// A host program (the example, the tests) registers scenes and prefabs, feeds input and runs frames here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Length of one frame in seconds (unscaled).</summary>
        public const float FixedStep = 1f / 30f;

        /// <summary>Where the engine log goes (scene loads, music, sounds, URLs, preference saves, Debug.Log).</summary>
        public static System.IO.TextWriter Log = Console.Out;

        /// <summary>Destroys every object, forgets scenes, prefabs, resources, input and pending loads; time back to 0.</summary>
        public static void Reset() { Engine.Reset(); }

        /// <summary>A scene: when loaded, the builder runs; objects created in it join the scene, and Awake of their
        /// components runs after the builder returns (as if deserialized), Start before their first Update.</summary>
        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        /// <summary>Runs the builder with every object it creates kept out of the scene as a prefab: never updated,
        /// never found, no Awake. Returns the builder's root.</summary>
        public static GameObject BuildPrefab(Func<GameObject> build) { return Engine.BuildPrefab(build); }

        /// <summary>What Resources.Load(path) returns (a prefab, a clip...).</summary>
        public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; }

        /// <summary>Loads a scene at once (as Application.LoadLevel does at the end of a frame).</summary>
        public static void LoadScene(string name) { Engine.RequestLoad(name, false); Engine.ProcessLoads(); }

        /// <summary>One frame: Start, Update, coroutines, Invoke, animations, NavMeshAgents, triggers, then destroys and loads.</summary>
        public static void Step() { Engine.Step(); }
        public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }
        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void RunSeconds(float seconds) { Frames((int)Math.Ceiling(seconds / FixedStep - 1e-3)); }

        /// <summary>Sets a serialized field (public or private, declared on the class or a base class) by name.</summary>
        public static void SetField(object target, string field, object value)
        {
            var f = Engine.FindField(target.GetType(), field);
            if (value is IConvertible && !f.FieldType.IsInstanceOfType(value) && (f.FieldType.IsPrimitive || f.FieldType.IsEnum))
                value = f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture);
            f.SetValue(target, value);
        }
        public static T GetField<T>(object target, string field) { return (T)Engine.FindField(target.GetType(), field).GetValue(target); }

        #region Input, screen and application, fed by the host
        /// <summary>The key is down in the next frame only (GetKeyDown and anyKeyDown true there).</summary>
        public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }
        /// <summary>Mouse state from the next frame on; button transitions give GetMouseButtonDown/Up for one frame.</summary>
        public static void SetMouse(Vector3 position, bool leftButtonDown) { Input.pendingMouse = position; Input.pendingButton = leftButtonDown; }
        /// <summary>Touches for the next frame only (Input.touchCount / GetTouch).</summary>
        public static void SetTouches(params Touch[] touches) { Input.pendingTouches = (Touch[])touches.Clone(); }
        public static void SetAcceleration(Vector3 acceleration) { Input.accel = acceleration; }
        public static void SetScreen(int width, int height) { Screen.screenWidth = width; Screen.screenHeight = height; }
        public static void SetOrientation(ScreenOrientation orientation) { Screen.screenOrientation = orientation; }
        /// <summary>Sends OnApplicationPause(paused) to every active behaviour.</summary>
        public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }
        /// <summary>True once Application.Quit has run.</summary>
        public static bool QuitRequested { get { return Application.quitRequested; } }
        #endregion

        /// <summary>Every live scene object (active or not), roots first then children, for dumps.</summary>
        public static IEnumerable<GameObject> SceneObjects { get { return Engine.SceneObjects(); } }
        /// <summary>Names of the scenes loaded (last full load, then the additive ones).</summary>
        public static IList<string> LoadedScenes { get { return Engine.loadedScenes.AsReadOnly(); } }
    }
}
