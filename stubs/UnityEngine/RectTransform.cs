// Stand-in for Unity: RectTransform and RectTransformUtility.
// A RectTransform is a Transform whose localPosition is the position of its pivot in the parent's space
// (relative to the parent's pivot), as in Unity. Its rect and anchoredPosition follow Unity's layout
// rules, computed from the parent's rect:
//   size             = parentSize * (anchorMax - anchorMin) + sizeDelta
//   rect             = (-pivot * size, size)                     (in its own space, around the pivot)
//   anchor reference = parentRect.min + parentSize * lerp(anchorMin, anchorMax, pivot)
//   anchoredPosition = localPosition.xy - anchor reference
// A parent that is not a RectTransform counts as a rect of size zero. localPosition is the stored
// truth: changing the anchors, pivot or size keeps anchoredPosition (as Unity does), but children keep
// their localPosition when their parent's rect changes or when they are re-parented (Unity would move
// stretched or corner-anchored children). A root Canvas in Screen Space Overlay covers the screen, so
// under it world positions are screen pixels (see Canvas).
using System;

namespace UnityEngine {
    public sealed class RectTransform : Transform {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return m_anchorMin; } set { Vector2 a = anchoredPosition; m_anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { Vector2 a = anchoredPosition; m_anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return m_pivot; } set { Vector2 a = anchoredPosition; m_pivot = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

        Rect ParentRect() { return m_parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); }

        Vector2 AnchorReference() {
            Rect pr = ParentRect();
            Vector2 t = new Vector2(Mathf.Lerp(m_anchorMin.x, m_anchorMax.x, m_pivot.x), Mathf.Lerp(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
            return pr.min + Vector2.Scale(pr.size, t);
        }

        public Rect rect {
            get {
                Vector2 size = Vector2.Scale(ParentRect().size, m_anchorMax - m_anchorMin) + m_sizeDelta;
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition {
            get { return (Vector2)m_localPosition - AnchorReference(); }
            set { Vector2 p = AnchorReference() + value; localPosition = new Vector3(p.x, p.y, m_localPosition.z); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size) {
            int i = (int)axis;
            Vector2 s = m_sizeDelta;
            s[i] = size - ParentRect().size[i] * (m_anchorMax[i] - m_anchorMin[i]);
            m_sizeDelta = s;
        }

        /// <summary>Anchors the rect to one edge of its parent, at `inset` from it, with `size` along that axis.</summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size) {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool far = edge == Edge.Top || edge == Edge.Right;
            Vector2 a = anchoredPosition;
            m_anchorMin[i] = far ? 1f : 0f;
            m_anchorMax[i] = far ? 1f : 0f;
            m_sizeDelta[i] = size;
            a[i] = far ? -inset - size * (1f - m_pivot[i]) : inset + size * m_pivot[i];
            anchoredPosition = a;
        }

        /// <summary>The centre of the rect in world space.</summary>
        internal Vector3 WorldCenter() { return TransformPoint(rect.center); }
    }

    public static class RectTransformUtility {
        /// <summary>The point of the rect's plane under a screen point, in the rect's own space. A null
        /// camera means a Screen Space Overlay canvas, where world positions are screen pixels.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
            worldPoint = Vector3.zero;
            Vector3 origin, direction;
            if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, -1000f); direction = Vector3.forward; }
            else { Ray ray = cam.ScreenPointToRay(screenPoint); origin = ray.origin; direction = ray.direction; }
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(normal, direction);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(normal, rect.position - origin) / denom;
            worldPoint = origin + direction * t;
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
