// Stand-in for Unity's input devices: what the Host feeds in (its typed commands), for Input and the
// EventSystem. Each call is queued and takes effect in the next frame played: the device state (keys,
// mouse, touches) at the start of the frame, so the game's Update sees it; the UI events (pointer
// down/up/click, drags, the end of an edit) after that frame's Update, once the frame's Start calls
// have run, as Unity's EventSystem does from its own Update.
// A pointer press is a finger: it also makes touch 0 (Began, Moved, Ended) at the pointer's position.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
    public static class InputFeed {
        static readonly List<Action> s_device = new List<Action>(), s_ui = new List<Action>();
        static readonly List<Action> s_uiNow = new List<Action>();
        static int s_lastFrame;

        static InputFeed() {
            Engine.FrameStarted += FrameStarted;
            Engine.AfterUpdate += AfterUpdate;
        }

        static void FrameStarted() {
            if (Time.frameCount <= s_lastFrame) { Input.Clear(); PointerInput.Clear(); }   // the world was reset
            s_lastFrame = Time.frameCount;
            Input.NewFrame();
            Action[] device = s_device.ToArray();
            s_device.Clear();
            foreach (Action a in device) a();
            s_uiNow.AddRange(s_ui);
            s_ui.Clear();
        }

        static void AfterUpdate() {
            Action[] ui = s_uiNow.ToArray();
            s_uiNow.Clear();
            foreach (Action a in ui) {
                try { a(); } catch (Exception e) { Engine.LogException(e); }
            }
        }

        // ---- device ----
        public static void Key(KeyCode key, bool down) { s_device.Add(() => Input.SetKey(key, down)); }
        public static void MousePosition(float x, float y) { s_device.Add(() => Input.s_mousePosition = new Vector3(x, y, 0f)); }
        /// <summary>Button 0 left, 1 right, 2 middle.</summary>
        public static void MouseButton(int button, bool down) {
            if (button < 0 || button > 2) throw new ArgumentOutOfRangeException(nameof(button), "mouse buttons are 0, 1 and 2");
            s_device.Add(() => Input.SetButton(button, down));
        }
        /// <summary>Finger 0 touches the screen at a position (a bare touch: no UI event).</summary>
        public static void TouchBegin(Vector2 position) { s_device.Add(() => Input.SetTouch(position, TouchPhase.Began)); }
        public static void TouchEnd() { s_device.Add(() => Input.SetTouch(Vector2.zero, TouchPhase.Ended)); }

        // ---- UI (EventSystem) ----
        /// <summary>A finger goes down on a UI object: pointer down on it (at its screen position), touch 0 Began.</summary>
        public static void PointerDown(GameObject target) {
            Vector2 position = ScreenPosition(target);
            TouchBegin(position);
            s_ui.Add(() => PointerInput.Down(target, position));
        }
        /// <summary>Begin drag on the pressed object's drag handler.</summary>
        public static void PointerBeginDrag() { s_ui.Add(PointerInput.BeginDrag); }
        /// <summary>The finger moves by a delta in pixels: touch 0 Moved, a drag event.</summary>
        public static void PointerMove(Vector2 delta) {
            s_device.Add(() => {
                Vector2? p = PointerInput.Position;
                int i = Input.s_touches.FindIndex(t => t.fingerId == 0);
                Vector2 from = p ?? (i >= 0 ? Input.s_touches[i].position : Vector2.zero);
                Input.SetTouch(from + delta, TouchPhase.Moved);
            });
            s_ui.Add(() => PointerInput.Move(delta));
        }
        /// <summary>The finger lifts: pointer up, click or drop, end drag; touch 0 Ended.</summary>
        public static void PointerUp() {
            TouchEnd();
            s_ui.Add(PointerInput.Up);
        }
        /// <summary>Types a text into an InputField and ends the edit (onValueChanged if it changed, then onEndEdit).</summary>
        public static void EndEdit(InputField field, string text) {
            s_ui.Add(() => {
                if (field == null || !field.IsActive() || !field.IsInteractable()) return;
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            });
        }

        /// <summary>Where an object is on the screen: the centre of its rect for a UI object (a Screen Space
        /// canvas's world positions are pixels), else its position seen by the main camera.</summary>
        public static Vector2 ScreenPosition(GameObject go) {
            if (go.transform is RectTransform rt) {
                Vector3 world = rt.WorldCenter();
                Canvas canvas = Canvas.Of(rt);
                if (canvas == null || canvas.IsScreenSpace) return world;
                Camera cam = canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
                return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : (Vector2)world;
            }
            Camera main = Camera.main;
            return main != null ? (Vector2)main.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }
    }
}
