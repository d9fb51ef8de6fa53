// Stand-in for the engine's Input: mouse, touches, keys, axes and sensors, whose state the host sets before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Escape = 27, A = 97, D = 100, UpArrow = 273, RightArrow = 275, LeftArrow = 276 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRateUnbiased { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        const int Mouse = 1000;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool compensateSensors { get; set; } = true;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        public static bool GetMouseButton(int button) => held.Contains(Mouse + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(Mouse + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(Mouse + button);
        public static bool GetKey(KeyCode key) => held.Contains((int)key);
        public static bool GetKeyDown(KeyCode key) => down.Contains((int)key);
        /// <summary>
        /// An axis the host never set reads as 0 here, while Unity throws an ArgumentException for
        /// an axis name not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        // Host side: press or release a mouse button or key for the coming frame; set an axis.
        public static void SetMouseButton(int button, bool pressed) => Set(Mouse + button, pressed);
        public static void SetKey(KeyCode key, bool pressed) => Set((int)key, pressed);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        static void Set(int code, bool pressed)
        {
            if (pressed && held.Add(code)) down.Add(code);
            if (!pressed && held.Remove(code)) up.Add(code);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
            touches = new Touch[0];
            gyro = new Gyroscope();
        }
    }
}

namespace UnityEngine
{
    // The desktop player has no on-screen keyboard.
    public static class TouchScreenKeyboard
    {
        public static bool visible => false;
        public static Rect area => new Rect(0, 0, 0, 0);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
