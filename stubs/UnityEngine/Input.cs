// Stands in for the Unity engine API: Input (keys, axes, mouse, touches) fed by the host, and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_pendingUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly List<Touch> s_touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static Touch[] touches { get { return s_touches.ToArray(); } }
        public static bool anyKey { get { return s_held.Count > 0; } }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }

        // Host side: a key changes now; GetKeyDown/GetKeyUp answer true during the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down == s_held.Contains(key)) return;
            if (down) { s_held.Add(key); s_pendingDown.Add(key); }
            else { s_held.Remove(key); s_pendingUp.Add(key); }
        }
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetTouches(params Touch[] touches) { s_touches.Clear(); s_touches.AddRange(touches); }

        internal static void NewFrame()
        {
            s_down = new HashSet<KeyCode>(s_pendingDown);
            s_up = new HashSet<KeyCode>(s_pendingUp);
            s_pendingDown.Clear();
            s_pendingUp.Clear();
        }
        internal static void ResetAll()
        {
            s_held.Clear(); s_pendingDown.Clear(); s_pendingUp.Clear(); s_down.Clear(); s_up.Clear();
            s_axes.Clear(); s_touches.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        /// <summary>
        /// Names are matched against KeyCode member names with spaces removed and case ignored, so
        /// "left shift" finds LeftShift. Unity's short names such as "up" or "[1]" find nothing
        /// here, and a digit string like "1" parses as the number 1 rather than Alpha1. An unknown
        /// name gives false, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name) { KeyCode k; return TryKey(name, out k) && GetKey(k); }
        public static bool GetKeyDown(string name) { KeyCode k; return TryKey(name, out k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { KeyCode k; return TryKey(name, out k) && GetKeyUp(k); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Unity reads a virtual button from its input settings, so by default Fire1 follows the
        /// left mouse button and left Ctrl. Here a button is down only while an axis of that name
        /// has been set to a nonzero value, or, for Horizontal and Vertical, while one of their
        /// keys is held.
        /// </summary>
        public static bool GetButton(string name) { return GetAxisRaw(name) != 0f; }

        static bool TryKey(string name, out KeyCode key)
        {
            return System.Enum.TryParse(name.Replace(" ", ""), true, out key);
        }

        // A set value wins; Horizontal/Vertical also follow the arrow and WASD keys as the default axes do.
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        /// <summary>
        /// GetAxis also lands here, so there is none of the smoothing toward the key value that
        /// Unity's GetAxis applies. An axis name that was never set gives 0 here, where Unity
        /// throws.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            float v;
            if (s_axes.TryGetValue(axisName, out v) && v != 0f) return v;
            if (axisName == "Horizontal") return Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }
        static float Keys(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
