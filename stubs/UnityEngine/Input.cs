// Plain stand-in for the Unity engine: Input, reading a button/key/axis state that the host or a test sets before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<string> buttonsLastFrame = new HashSet<string>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Stand-in setters (host and tests).
        public static void SetButton(string name, bool held)
        {
            if (held) buttons.Add(name);
            else buttons.Remove(name);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static void ReleaseAll()
        {
            buttons.Clear();
            keys.Clear();
            axes.Clear();
        }

        // End of a frame: what is held now is what "was held" for the next frame's down/up edges.
        internal static void AdvanceFrame()
        {
            buttonsLastFrame.Clear();
            buttonsLastFrame.UnionWith(buttons);
        }

        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.Contains(buttonName) && !buttonsLastFrame.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !buttons.Contains(buttonName) && buttonsLastFrame.Contains(buttonName);
        }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }
}
