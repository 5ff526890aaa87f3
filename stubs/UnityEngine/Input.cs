// Stand-in for Unity's legacy Input: keys, mouse, axes and touches, fed by the start's actions (Press, Release, SetMouse...).
// The "Mouse X"/"Mouse Y" axes give the pointer's move in the frame, scaled by the input manager's 0.1 sensitivity.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<string> joysticks = new List<string>();
        static Vector3 mouseDelta;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName)
        {
            // Axis values come only from SetAxis and are returned as stored, unlike Unity's
            // default input manager: holding keys does not move axes such as "Horizontal" and
            // there is no smoothing.
            if (axes.TryGetValue(axisName, out float v)) return v;
            if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
            if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
            // An axis name that was never set gives 0 here, where Unity throws an
            // ArgumentException for an axis the input manager does not define.
            return 0f;
        }
        public static string[] GetJoystickNames() { return joysticks.ToArray(); }

        // ---- the start's feed (not Unity API) ----
        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }
        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }
        public static void SetMouse(Vector3 position)
        {
            mouseDelta += position - mousePosition;
            mousePosition = position;
        }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetTouches(params Touch[] value) { touches = value; }
        public static void ConnectJoystick(string name) { joysticks.Add(name); }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseDelta = Vector3.zero;
        }

        internal static void ResetAll()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear(); joysticks.Clear();
            touches = new Touch[0];
            mousePosition = mouseDelta = Vector3.zero;
        }
    }
}
