// Stand-in for Unity: Input (keys, mouse, touches), Touch, TouchPhase, and GUIUtility. There is no
// device: the state is what the Host fed in through InputFeed, applied at the start of each frame, so
// the game's Update sees it in that frame. GetKeyDown/GetKeyUp and GetMouseButtonDown/Up are true
// during the one frame in which the key or button changed; a touch is Began in its first frame,
// Moved in a frame where it moved, Stationary otherwise, Ended in its last frame, then gone.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
        internal static readonly bool[] s_buttons = new bool[3], s_buttonsDown = new bool[3], s_buttonsUp = new bool[3];
        internal static readonly List<Touch> s_touches = new List<Touch>();
        internal static Vector3 s_mousePosition;

        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static bool GetMouseButton(int button) { return Button(s_buttons, button); }
        public static bool GetMouseButtonDown(int button) { return Button(s_buttonsDown, button); }
        public static bool GetMouseButtonUp(int button) { return Button(s_buttonsUp, button); }
        static bool Button(bool[] state, int button) {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index.");
            return button < state.Length && state[button];
        }

        /// <summary>"Mouse ScrollWheel": the Host has no wheel, so it never scrolls.</summary>
        public static float GetAxis(string axisName) {
            if (axisName == "Mouse ScrollWheel") return 0f;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static int touchCount { get { return s_touches.Count; } }
        public static Touch[] touches { get { return s_touches.ToArray(); } }
        public static Touch GetTouch(int index) {
            if (index < 0 || index >= s_touches.Count) throw new ArgumentException("Index out of bounds.");
            return s_touches[index];
        }

        /// <summary>Start of a frame: the one-frame flags end, Ended touches go, the others stand still.</summary>
        internal static void NewFrame() {
            s_keysDown.Clear(); s_keysUp.Clear();
            Array.Clear(s_buttonsDown, 0, 3); Array.Clear(s_buttonsUp, 0, 3);
            s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_touches.Count; i++) {
                Touch t = s_touches[i];
                t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
                s_touches[i] = t;
            }
        }

        internal static void Clear() {
            s_keys.Clear(); Array.Clear(s_buttons, 0, 3);
            s_touches.Clear();
            NewFrame();
        }

        internal static void SetKey(KeyCode key, bool down) {
            if (down && s_keys.Add(key)) s_keysDown.Add(key);
            if (!down && s_keys.Remove(key)) s_keysUp.Add(key);
        }

        internal static void SetButton(int button, bool down) {
            if (s_buttons[button] == down) return;
            s_buttons[button] = down;
            (down ? s_buttonsDown : s_buttonsUp)[button] = true;
        }

        /// <summary>Finger 0 goes down, moves to a position, or lifts.</summary>
        internal static void SetTouch(Vector2 position, TouchPhase phase) {
            int i = s_touches.FindIndex(t => t.fingerId == 0);
            if (phase == TouchPhase.Began) {
                if (i >= 0) s_touches.RemoveAt(i);
                s_touches.Insert(0, new Touch { fingerId = 0, position = position, phase = TouchPhase.Began });
                return;
            }
            if (i < 0) return;
            Touch t = s_touches[i];
            if (phase == TouchPhase.Moved) {
                t.deltaPosition += position - t.position;
                t.position = position;
                if (t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
            } else t.phase = phase;
            s_touches[i] = t;
        }
    }
}
