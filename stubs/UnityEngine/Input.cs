// Engine stand-in: the Unity engine's Input and Screen, fed by the host (EngineHost) each frame, not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>
    /// There is no Stationary (2) member, which Unity defines, so a touch that has not moved can
    /// only be reported as Moved.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Input
    {
        internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        internal static Vector3 pendingMouse, mouse;
        internal static bool pendingButton, button, buttonDown, buttonUp;
        internal static Touch[] pendingTouches = new Touch[0], currentTouches = new Touch[0];
        internal static Vector3 accel = new Vector3(0, 0, -1);

        internal static void Reset()
        {
            pendingKeys.Clear(); keysDown.Clear();
            pendingMouse = mouse = Vector3.zero;
            pendingButton = button = buttonDown = buttonUp = false;
            pendingTouches = new Touch[0]; currentTouches = new Touch[0];
            accel = new Vector3(0, 0, -1);
        }

        /// <summary>Start of a frame: what the host fed becomes this frame's input.</summary>
        internal static void BeginFrame()
        {
            keysDown = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            buttonDown = pendingButton && !button;
            buttonUp = !pendingButton && button;
            button = pendingButton;
            mouse = pendingMouse;
            currentTouches = pendingTouches;
            pendingTouches = new Touch[0];
        }

        public static bool GetKeyDown(KeyCode key) { return MouseKey(key, buttonDown) ?? keysDown.Contains(key); }
        /// <summary>
        /// Only the left button is tracked: Mouse1 and Mouse2 are always false here, and
        /// GetMouseButton, GetMouseButtonDown and GetMouseButtonUp are false for any button but 0,
        /// while Unity reports the right and middle buttons.
        /// </summary>
        static bool? MouseKey(KeyCode key, bool state) { return key == KeyCode.Mouse0 ? state : key == KeyCode.Mouse1 || key == KeyCode.Mouse2 ? false : (bool?)null; }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonDown; } }

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int b) { return b == 0 && button; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && buttonUp; }

        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static Vector3 acceleration { get { return accel; } }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is a fixed 480 by 320 until the host calls SetScreen, rather than the
        /// real display's size as in Unity.
        /// </summary>
        internal static int screenWidth = 480, screenHeight = 320;
        internal static ScreenOrientation screenOrientation = ScreenOrientation.LandscapeLeft;
        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
        public static ScreenOrientation orientation { get { return screenOrientation; } }

        internal static void Reset() { screenWidth = 480; screenHeight = 320; screenOrientation = ScreenOrientation.LandscapeLeft; }
    }
}
