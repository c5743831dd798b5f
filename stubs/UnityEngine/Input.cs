// Stand-in for Unity: keyboard, mouse and touch input, fed by the Host's queue.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
        PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal sealed class State
        {
            internal readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
            internal readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
            internal readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
            internal Vector3 mouse;
            internal float wheel;
            internal void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
            internal void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
            // Screen pixels with origin top-left, as a user sees them.
            internal void Move(float x, float y) => mouse = new Vector3(x, Screen.height - y, 0);
        }

        static State s = new State();
        static readonly Queue<Action<State>> queue = new Queue<Action<State>>();

        internal static void Enqueue(Action<State> a) => queue.Enqueue(a);
        internal static int QueueLength => queue.Count;
        internal static void ResetState() { s = new State(); queue.Clear(); }

        // Starts a frame: forget last frame's edges, apply the next queued event.
        internal static void BeginFrame()
        {
            s.down.Clear(); s.up.Clear(); s.wheel = 0;
            if (queue.Count > 0) queue.Dequeue()(s);
        }

        public static bool GetKey(KeyCode key) => s.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s.up.Contains(key);
        /// <summary>
        /// Unknown names give false here instead of throwing as Unity does, and names are matched
        /// case-insensitively against KeyCode member names rather than Unity's key names such as
        /// "left shift".
        /// </summary>
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyUp(k);

        static KeyCode? ButtonKey(string name)
        {
            switch (name)
            {
                case "Submit": return KeyCode.Return;
                case "Cancel": return KeyCode.Escape;   // as in Unity's default input settings
                default: return null;
            }
        }
        /// <summary>
        /// Only "Submit" and "Cancel" are mapped; any other button name gives false, where Unity
        /// throws ArgumentException for a button not defined in its input settings.
        /// </summary>
        public static bool GetButton(string name) => ButtonKey(name) is KeyCode k && GetKey(k);
        public static bool GetButtonDown(string name) => ButtonKey(name) is KeyCode k && GetKeyDown(k);
        public static bool GetButtonUp(string name) => ButtonKey(name) is KeyCode k && GetKeyUp(k);

        /// <summary>
        /// Only "Mouse ScrollWheel" is read; every other axis gives 0 instead of a value or Unity's
        /// exception for an undefined axis.
        /// </summary>
        public static float GetAxis(string name) => name == "Mouse ScrollWheel" ? s.wheel : 0f;
        public static float GetAxisRaw(string name) => GetAxis(name);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static Vector3 mousePosition => s.mouse;
        public static Vector2 mouseScrollDelta => new Vector2(0, s.wheel);
        public static bool anyKey => s.held.Count > 0;
        public static bool anyKeyDown => s.down.Count > 0;
        /// <summary>
        /// No touches are ever reported and touchSupported is always false, whatever the device.
        /// </summary>
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool touchSupported => false;
        public static bool mousePresent => true;
    }
}
