// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (engine not available here; the host sets keys and touches).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static Touch[] touches = new Touch[0];

        static Input()
        {
            Engine.Resetting += () => { keys.Clear(); touches = new Touch[0]; };
        }

        public static int touchCount => touches.Length;

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>Stand-in host API: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        /// <summary>Stand-in host API: the touches seen until the next call (none clears them).</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
