// Stands in for the engine's UnityEngine.Input (keys, virtual buttons, axes and mouse, as the host sets them for each frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Input state of the current frame; the host sets what is held, Down/Up compare with the previous frame.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> s_pendingAxes = new Dictionary<string, float>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static readonly HashSet<string> s_pendingButtons = new HashSet<string>();
        private static HashSet<string> s_buttons = new HashSet<string>();
        private static HashSet<string> s_previousButtons = new HashSet<string>();
        private static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_previousKeys = new HashSet<KeyCode>();
        private static Vector3 s_pendingMousePosition;
        private static Vector3 s_mousePosition;
        private static string[] s_joystickNames = new string[0];

        /// <summary>The mouse position in pixels (origin bottom left).</summary>
        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        /// <summary>True while any key, button or mouse button is held.</summary>
        public static bool anyKey
        {
            get { return s_keys.Count > 0 || s_buttons.Count > 0; }
        }

        /// <summary>True in the frame any key, button or mouse button was pressed.</summary>
        public static bool anyKeyDown
        {
            get { return !s_keys.IsSubsetOf(s_previousKeys) || !s_buttons.IsSubsetOf(s_previousButtons); }
        }

        /// <summary>The value of the axis (-1..1), 0 when the host set none.</summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return s_axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>The axis value without smoothing.</summary>
        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        /// <summary>True while the virtual button is held.</summary>
        public static bool GetButton(string buttonName)
        {
            return s_buttons.Contains(buttonName);
        }

        /// <summary>True in the frame the virtual button was pressed.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            return s_buttons.Contains(buttonName) && !s_previousButtons.Contains(buttonName);
        }

        /// <summary>True in the frame the virtual button was released.</summary>
        public static bool GetButtonUp(string buttonName)
        {
            return !s_buttons.Contains(buttonName) && s_previousButtons.Contains(buttonName);
        }

        /// <summary>True while the key is held.</summary>
        public static bool GetKey(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        /// <summary>True in the frame the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key) && !s_previousKeys.Contains(key);
        }

        /// <summary>True in the frame the key was released.</summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return !s_keys.Contains(key) && s_previousKeys.Contains(key);
        }

        /// <summary>True while the named key ("a", "space", "left shift", "up", "1"...) is held.</summary>
        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        /// <summary>True in the frame the named key was pressed.</summary>
        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        /// <summary>True in the frame the named key was released.</summary>
        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        /// <summary>True while the mouse button (0 left, 1 right, 2 middle) is held.</summary>
        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        /// <summary>True in the frame the mouse button was pressed.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        /// <summary>True in the frame the mouse button was released.</summary>
        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        /// <summary>The names of the pads plugged in.</summary>
        public static string[] GetJoystickNames()
        {
            return (string[])s_joystickNames.Clone();
        }

        /// <summary>The key code for an engine key name; None when unknown.</summary>
        private static KeyCode KeyFromName(string name)
        {
            string key = name.Trim().ToLowerInvariant();
            if (key.Length == 1 && key[0] >= 'a' && key[0] <= 'z')
            {
                return KeyCode.A + (key[0] - 'a');
            }
            if (key.Length == 1 && key[0] >= '0' && key[0] <= '9')
            {
                return KeyCode.Alpha0 + (key[0] - '0');
            }
            switch (key)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter;
                case "[+]": return KeyCode.KeypadPlus;
                case "[-]": return KeyCode.KeypadMinus;
                case "+": return KeyCode.Plus;
                case "-": return KeyCode.Minus;
                case "=": return KeyCode.Equals;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
            }
            KeyCode code;
            return Enum.TryParse(key.Replace(" ", ""), true, out code) ? code : KeyCode.None;
        }

        internal static void SetAxis(string name, float value)
        {
            s_pendingAxes[name] = value;
        }

        internal static void SetButton(string name, bool held)
        {
            if (held)
            {
                s_pendingButtons.Add(name);
            }
            else
            {
                s_pendingButtons.Remove(name);
            }
        }

        internal static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_pendingKeys.Add(key);
            }
            else
            {
                s_pendingKeys.Remove(key);
            }
        }

        internal static void SetMouseButton(int button, bool held)
        {
            SetKey(KeyCode.Mouse0 + button, held);
        }

        internal static void SetMousePosition(Vector3 position)
        {
            s_pendingMousePosition = position;
        }

        internal static void SetJoystickNames(string[] names)
        {
            s_joystickNames = names ?? new string[0];
        }

        /// <summary>Takes what the host set as this frame's state; the last frame's becomes the previous one.</summary>
        internal static void BeginFrame()
        {
            s_previousKeys = s_keys;
            s_keys = new HashSet<KeyCode>(s_pendingKeys);
            s_previousButtons = s_buttons;
            s_buttons = new HashSet<string>(s_pendingButtons);
            s_axes.Clear();
            foreach (KeyValuePair<string, float> axis in s_pendingAxes)
            {
                s_axes[axis.Key] = axis.Value;
            }
            s_mousePosition = s_pendingMousePosition;
        }

        internal static void Reset()
        {
            s_pendingAxes.Clear();
            s_axes.Clear();
            s_pendingButtons.Clear();
            s_buttons = new HashSet<string>();
            s_previousButtons = new HashSet<string>();
            s_pendingKeys.Clear();
            s_keys = new HashSet<KeyCode>();
            s_previousKeys = new HashSet<KeyCode>();
            s_pendingMousePosition = Vector3.zero;
            s_mousePosition = Vector3.zero;
            s_joystickNames = new string[0];
        }
    }
}
