// Part of the plain stand-in for the Unity engine: Input (values set by the host) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>();
        static Vector2 scroll;

        // stand-in extras: the host sets what the code reads
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) keys.Remove(key);
            else if (keys.Add(key)) keysDown.Add(key);
        }
        public static void SetButton(string buttonName, bool down)
        {
            if (!down) buttons.Remove(buttonName);
            else if (buttons.Add(buttonName)) buttonsDown.Add(buttonName);
        }
        public static void SetMouseScrollDelta(Vector2 delta) { scroll = delta; axes["Mouse ScrollWheel"] = delta.y; }
        internal static void EndFrame() { keysDown.Clear(); buttonsDown.Clear(); if (scroll != Vector2.zero) SetMouseScrollDelta(Vector2.zero); }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static Vector2 mouseScrollDelta => scroll;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        E = 101,
        F = 102,
        Q = 113,
        R = 114,
        LeftShift = 304,
        Mouse0 = 323,
        Mouse1 = 324
    }
}
