// Stand-in for Unity: UnityEngine.UI GraphicRaycaster. Raycast lists the graphics of its canvas that
// are active and enabled, marked raycastTarget, and whose rect contains the pointer's position,
// topmost (drawn last: later in the hierarchy) first. Graphics under a nested canvas belong to that
// canvas (and to its own raycaster, if it has one).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster {
        Canvas Canvas { get { return m_gameObject.GetComponent<Canvas>(); } }

        /// <summary>Null for a screen-space canvas (its world positions are screen pixels).</summary>
        public override Camera eventCamera {
            get { Canvas c = Canvas; return c == null || c.IsScreenSpace ? null : c.worldCamera != null ? c.worldCamera : Camera.main; }
        }

        internal override int sortOrder { get { Canvas c = Canvas; return c != null ? c.rootCanvas.sortingOrder : 0; } }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
            Canvas canvas = Canvas;
            if (canvas == null || !canvas.enabled) return;
            Camera cam = eventCamera;
            Graphic[] graphics = m_gameObject.GetComponentsInChildren<Graphic>();
            var hits = new List<RaycastResult>();
            for (int i = 0; i < graphics.Length; i++) {
                Graphic g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.canvas != canvas) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                hits.Add(new RaycastResult { gameObject = g.gameObject, module = this, depth = i, screenPosition = eventData.position });
            }
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            for (int i = 0; i < hits.Count; i++) { RaycastResult r = hits[i]; r.index = resultAppendList.Count; resultAppendList.Add(r); }
        }
    }
}
