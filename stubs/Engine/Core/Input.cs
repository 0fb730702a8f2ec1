// Unity engine stand-in (core): Input, fed by the host: the pointer position, mouse buttons and keys pressed for
// one frame (SetMousePosition, SetMouseButton, PressKey are the stand-in's own).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 s_MousePosition = new Vector3(540f, 960f, 0f);
        static readonly bool[] s_ButtonHeld = new bool[3];
        static readonly bool[] s_ButtonDown = new bool[3];
        static readonly bool[] s_ButtonUp = new bool[3];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool multiTouchEnabled { get; set; }

        public static bool touchSupported { get { return true; } }

        public static bool mousePresent { get { return false; } }

        /// <summary>Stand-in: moves the pointer (screen pixels, origin bottom-left).</summary>
        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

        /// <summary>Stand-in: presses (true) or releases (false) a mouse button; Down/Up read true until the next frame ends.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (s_ButtonHeld[button] == pressed) return;
            s_ButtonHeld[button] = pressed;
            if (pressed) s_ButtonDown[button] = true;
            else s_ButtonUp[button] = true;
        }

        /// <summary>Stand-in: a key pressed and released within the next frame (GetKeyDown, GetKey, GetKeyUp read true).</summary>
        public static void PressKey(KeyCode key)
        {
            s_KeysDown.Add(key);
            s_KeysHeld.Add(key);
            s_KeysUp.Add(key);
        }

        /// <summary>End of a frame: the one-frame Down/Up states are over.</summary>
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_ButtonDown[i] = false;
                s_ButtonUp[i] = false;
            }
            if (s_KeysDown.Count > 0 || s_KeysUp.Count > 0)
            {
                s_KeysDown.Clear();
                s_KeysUp.Clear();
                s_KeysHeld.Clear();
            }
        }

        public static bool GetMouseButton(int button) { return s_ButtonHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return s_ButtonDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_ButtonUp[button]; }

        public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        public static bool anyKey { get { return s_KeysHeld.Count > 0 || s_ButtonHeld[0]; } }
        public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_ButtonDown[0]; } }

        public static float GetAxis(string axisName) { return 0f; }

        public static int touchCount { get { return s_ButtonHeld[0] || s_ButtonDown[0] || s_ButtonUp[0] ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            Touch touch = new Touch();
            touch.fingerId = 0;
            touch.position = new Vector2(s_MousePosition.x, s_MousePosition.y);
            touch.phase = s_ButtonDown[0] ? TouchPhase.Began : s_ButtonUp[0] ? TouchPhase.Ended : TouchPhase.Stationary;
            touch.tapCount = 1;
            return touch;
        }

        public static Touch[] touches
        {
            get { return touchCount == 0 ? new Touch[0] : new Touch[] { GetTouch(0) }; }
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
