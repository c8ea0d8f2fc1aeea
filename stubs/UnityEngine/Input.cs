// Stands in for UnityEngine.Input (with host-side setters), UnityEngine.Touch, UnityEngine.TouchPhase
// and UnityEngine.KeyCode. Button and key presses and scroll set by the host count for the next frame
// only; touches and the mouse position stay until changed.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Began, Moved and Stationary exist here, while Unity's TouchPhase also has Ended and
    /// Canceled, so a touch in this stub never reports being lifted.
    /// </summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2
    }

    public struct Touch
    {
        public Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only three key codes are defined, with the same values Unity gives them, while Unity's
    /// KeyCode has many more.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97
    }

    public static class Input
    {
        private static Vector3 _mousePosition;
        private static Touch[] _touches = new Touch[0];
        private static HashSet<int> _buttonsDown = new HashSet<int>(), _pendingButtonsDown = new HashSet<int>();
        private static HashSet<KeyCode> _keysUp = new HashSet<KeyCode>(), _pendingKeysUp = new HashSet<KeyCode>();
        private static Vector2 _scroll;
        private static Vector2 _pendingScroll;

        public static Vector3 mousePosition => _mousePosition;
        public static Vector2 mouseScrollDelta => _scroll;
        public static int touchCount => _touches.Length;

        public static Touch GetTouch(int index) => _touches[index];

        public static bool GetMouseButtonDown(int button) => _buttonsDown.Contains(button);
        // No host releases a button.
        public static bool GetMouseButtonUp(int button) => false;

        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        // Host side.
        public static void SetMousePosition(Vector3 position) => _mousePosition = position;

        // Pressed during the next frame.
        public static void SetMouseButtonDown(int button) => _pendingButtonsDown.Add(button);

        public static void SetKeyUp(KeyCode key) => _pendingKeysUp.Add(key);

        public static void SetTouches(params Touch[] touches) => _touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];

        public static void SetScrollDelta(Vector2 delta) => _pendingScroll = delta;

        // Frame start: what the host set becomes current.
        internal static void BeginFrame()
        {
            Swap(ref _buttonsDown, ref _pendingButtonsDown);
            Swap(ref _keysUp, ref _pendingKeysUp);
            _scroll = _pendingScroll;
            _pendingScroll = Vector2.zero;
        }

        // Frame end: one-frame values are cleared.
        internal static void EndFrame()
        {
            _buttonsDown.Clear();
            _keysUp.Clear();
            _scroll = Vector2.zero;
        }

        internal static void ResetAll()
        {
            EndFrame();
            _pendingButtonsDown.Clear();
            _pendingKeysUp.Clear();
            _pendingScroll = Vector2.zero;
            _mousePosition = Vector3.zero;
            _touches = new Touch[0];
        }

        private static void Swap<T>(ref HashSet<T> current, ref HashSet<T> pending)
        {
            HashSet<T> cleared = current;
            cleared.Clear();
            current = pending;
            pending = cleared;
        }
    }
}
