// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode: touches and key presses are
// fed by Host.SetTouches / Host.PressKey and last for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        internal static void EndFrame() { touches = new Touch[0]; keys.Clear(); }
    }
}
