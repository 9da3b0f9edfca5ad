// Stand-in for Unity: the EventSystem's input module (and ExecuteEvents), driven by the Host through
// InputFeed instead of a device. One pointer (finger 0) at a time:
// - down: pointer down goes to the nearest object, from the target up its parents, that handles it
//   (or else the nearest click handler becomes the pressed object); the nearest drag handler becomes
//   the drag object;
// - begin drag / drag: to the drag object; the pointer's current raycast follows the topmost graphic
//   under it (none if nothing is there); a pressed object that is not the drag object gets its pointer
//   up when the drag begins and loses the click;
// - up: pointer up to the pressed object, then a click if the pointer is still over the pressed object's
//   click handler, else a drop on what lies under it after a drag, then end drag to the drag object.
// Handlers are called through their interface, on every active and enabled component of the object
// that implements it; an exception is logged, as Unity does, and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    internal static class PointerInput {
        static PointerEventData s_data;

        static bool Valid(Component c) { return c != null && (!(c is Behaviour b) || b.isActiveAndEnabled); }

        static bool Handles<T>(GameObject go) {
            foreach (Component c in go.GetComponents<Component>()) if (c is T && Valid(c)) return true;
            return false;
        }

        /// <summary>Calls the handler on every component of the object that implements it; false if none does.</summary>
        static bool Execute<T>(GameObject go, Action<T> call) where T : class {
            if (go == null || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.GetComponents<Component>()) {
                if (!(c is T handler) || !Valid(c)) continue;
                any = true;
                try { call(handler); } catch (Exception e) { Engine.LogException(e); }
            }
            return any;
        }

        /// <summary>The object itself or its nearest parent that handles T.</summary>
        static GameObject Handler<T>(GameObject go) {
            if (go == null) return null;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && Handles<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class {
            GameObject h = Handler<T>(go);
            Execute(h, call);
            return h;
        }

        static RaycastResult Under(Vector2 position) {
            var results = new List<RaycastResult>();
            EventSystem.RaycastAllStatic(new PointerEventData(EventSystem.current) { position = position }, results);
            return results.Count > 0 ? results[0] : new RaycastResult();
        }

        static BaseRaycaster RaycasterOf(GameObject go) {
            Canvas c = Canvas.Of(go.transform);
            return c != null ? c.rootCanvas.GetComponent<BaseRaycaster>() : null;
        }

        internal static void Down(GameObject target, Vector2 position) {
            if (s_data != null) Up();
            if (target == null || !target.activeInHierarchy) return;
            var hit = new RaycastResult { gameObject = target, module = RaycasterOf(target), screenPosition = position };
            var d = new PointerEventData(EventSystem.current) {
                pointerId = 0, button = PointerEventData.InputButton.Left, position = position, pressPosition = position,
                delta = Vector2.zero, pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true,
            };
            s_data = d;
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(d));
            d.pointerPress = pressed ?? Handler<IPointerClickHandler>(target);
            d.rawPointerPress = target;
            d.pointerDrag = Handler<IDragHandler>(target);
        }

        internal static void BeginDrag() {
            PointerEventData d = s_data;
            if (d == null || d.pointerDrag == null || d.dragging) return;
            d.delta = Vector2.zero;
            Execute<IBeginDragHandler>(d.pointerDrag, h => h.OnBeginDrag(d));
            d.dragging = true;
            if (d.pointerPress != d.pointerDrag) {
                Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
                d.eligibleForClick = false;
                d.pointerPress = null;
                d.rawPointerPress = null;
            }
        }

        internal static void Move(Vector2 delta) {
            PointerEventData d = s_data;
            if (d == null) return;
            d.delta = delta;
            d.position += delta;
            d.pointerCurrentRaycast = Under(d.position);
            if (d.pointerDrag == null) return;
            if (!d.dragging) BeginDrag();
            Execute<IDragHandler>(d.pointerDrag, h => h.OnDrag(d));
        }

        internal static void Up() {
            PointerEventData d = s_data;
            if (d == null) return;
            s_data = null;
            d.delta = Vector2.zero;
            Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
            GameObject over = d.pointerCurrentRaycast.gameObject;
            GameObject clickHandler = Handler<IPointerClickHandler>(over);
            if (d.pointerPress != null && d.pointerPress == clickHandler && d.eligibleForClick)
                Execute<IPointerClickHandler>(d.pointerPress, h => h.OnPointerClick(d));
            else if (d.pointerDrag != null && d.dragging)
                ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(d));
            if (d.pointerDrag != null && d.dragging) Execute<IEndDragHandler>(d.pointerDrag, h => h.OnEndDrag(d));
            d.dragging = false;
            d.eligibleForClick = false;
            d.pointerPress = null;
            d.rawPointerPress = null;
            d.pointerDrag = null;
        }

        /// <summary>The pointer's screen position, while a press lasts.</summary>
        internal static Vector2? Position { get { return s_data?.position; } }

        internal static void Clear() { s_data = null; }
    }
}
