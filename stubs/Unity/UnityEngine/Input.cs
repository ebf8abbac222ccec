// Stand-in for UnityEngine.Input (Unity engine): keyboard, mouse and touch state; the host or a test sets it, frames read it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds key, mouse and touch state that a host or test sets and frames read; SetKey changes
    /// take effect only at the next BeginFrame, so the Down and Up checks compare this frame's keys
    /// with the last.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_PreviousKeys = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PreviousKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_Keys.Contains(key) && s_PreviousKeys.Contains(key);
        public static bool GetKey(string name) => GetKey(ToKeyCode(name));
        public static bool GetKeyDown(string name) => GetKeyDown(ToKeyCode(name));
        public static bool GetKeyUp(string name) => GetKeyUp(ToKeyCode(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// Unset axes read 0 here, while Unity throws an ArgumentException for an axis not set up
        /// in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Stand-in only: presses or releases a key (or mouse button) from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) s_PendingKeys.Add(key);
            else s_PendingKeys.Remove(key);
        }

        /// <summary>Stand-in only: presses or releases a mouse button from the next frame on.</summary>
        public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);

        /// <summary>Stand-in only: sets the touches the game reads.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        /// <summary>Stand-in only: sets an axis value such as "MouseScrollWheel".</summary>
        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        internal static void BeginFrame()
        {
            s_PreviousKeys = s_Keys;
            s_Keys = new HashSet<KeyCode>(s_PendingKeys);
        }

        internal static void Reset()
        {
            s_PendingKeys.Clear();
            s_Keys = new HashSet<KeyCode>();
            s_PreviousKeys = new HashSet<KeyCode>();
            s_Axes.Clear();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        private static KeyCode ToKeyCode(string name)
        {
            if (string.IsNullOrEmpty(name)) return KeyCode.None;
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
            }
            // Other names throw here, though Unity also accepts names such as "up" or "left
            // shift".
            if (name.Length > 1 && name[0] == 'f' && int.TryParse(name.Substring(1), out int f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }
}
