// Stands in for UnityEngine.Input (with host-side setters), UnityEngine.Touch, UnityEngine.TouchPhase
// and UnityEngine.KeyCode. Button and key presses, releases and scroll set by the host count for the
// next frame only; touches and the mouse position stay until changed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
            fingerId = 0;
        }

        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        LeftShift = 304,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        private static Vector3 _mousePosition;
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<int> _buttonsHeld = new HashSet<int>();
        private static readonly HashSet<int> _buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> _buttonsUp = new HashSet<int>();
        private static readonly HashSet<int> _pendingButtonsDown = new HashSet<int>();
        private static readonly HashSet<int> _pendingButtonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pendingKeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pendingKeysUp = new HashSet<KeyCode>();
        private static Vector2 _scroll;
        private static Vector2 _pendingScroll;

        public static Vector3 mousePosition => _mousePosition;
        public static Vector2 mouseScrollDelta => _scroll;
        public static int touchCount => _touches.Length;

        public static Touch GetTouch(int index) => _touches[index];

        public static bool GetMouseButton(int button) => _buttonsHeld.Contains(button) || _buttonsDown.Contains(button);
        public static bool GetMouseButtonDown(int button) => _buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => _buttonsUp.Contains(button);

        public static bool GetKey(KeyCode key) => _keysHeld.Contains(key) || _keysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        // Host side.
        public static void SetMousePosition(Vector3 position) => _mousePosition = position;

        // Pressed during the next frame; held (GetMouseButton) until SetMouseButtonUp.
        public static void SetMouseButtonDown(int button) => _pendingButtonsDown.Add(button);

        // Released during the next frame.
        public static void SetMouseButtonUp(int button) => _pendingButtonsUp.Add(button);

        public static void SetKeyDown(KeyCode key) => _pendingKeysDown.Add(key);

        public static void SetKeyUp(KeyCode key) => _pendingKeysUp.Add(key);

        public static void SetTouches(params Touch[] touches) => _touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];

        public static void SetScrollDelta(Vector2 delta) => _pendingScroll = delta;

        // Frame start: what the host set becomes current.
        internal static void BeginFrame()
        {
            foreach (int b in _pendingButtonsDown)
            {
                _buttonsDown.Add(b);
                _buttonsHeld.Add(b);
            }
            foreach (int b in _pendingButtonsUp)
            {
                _buttonsUp.Add(b);
                _buttonsHeld.Remove(b);
            }
            foreach (KeyCode k in _pendingKeysDown)
            {
                _keysDown.Add(k);
                _keysHeld.Add(k);
            }
            foreach (KeyCode k in _pendingKeysUp)
            {
                _keysUp.Add(k);
                _keysHeld.Remove(k);
            }
            _pendingButtonsDown.Clear();
            _pendingButtonsUp.Clear();
            _pendingKeysDown.Clear();
            _pendingKeysUp.Clear();
            _scroll = _pendingScroll;
            _pendingScroll = Vector2.zero;
        }

        // Frame end: one-frame values are cleared.
        internal static void EndFrame()
        {
            _buttonsDown.Clear();
            _buttonsUp.Clear();
            _keysDown.Clear();
            _keysUp.Clear();
            _scroll = Vector2.zero;
        }

        internal static void ResetAll()
        {
            EndFrame();
            _buttonsHeld.Clear();
            _keysHeld.Clear();
            _pendingButtonsDown.Clear();
            _pendingButtonsUp.Clear();
            _pendingKeysDown.Clear();
            _pendingKeysUp.Clear();
            _pendingScroll = Vector2.zero;
            _mousePosition = Vector3.zero;
            _touches = new Touch[0];
        }
    }
}
