// Part of the plain stand-in for the Unity engine: Input (values set by the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>();

        // stand-in extras: the host sets what the code reads
        public static void SetButton(string buttonName, bool down)
        {
            if (!down) buttons.Remove(buttonName);
            else if (buttons.Add(buttonName)) buttonsDown.Add(buttonName);
        }
        public static void SetMouseScrollDelta(Vector2 delta) => axes["Mouse ScrollWheel"] = delta.y;
        internal static void EndFrame() { buttonsDown.Clear(); axes["Mouse ScrollWheel"] = 0f; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
    }
}
