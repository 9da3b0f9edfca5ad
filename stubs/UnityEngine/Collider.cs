// Stand-in for Unity: Collider, BoxCollider, SphereCollider, CapsuleCollider and PhysicMaterial.
// A collider is a plain volume in world space, worked out from its object's transform each time it
// is asked: a box is the axis-aligned box around its local box carried through the transform
// (position, rotation, lossy scale); a sphere is a sphere (centre through the transform, radius
// times the largest scale axis, as Unity does); a capsule is its bounding box. Physics.cs runs the
// queries and the trigger/collision messages on these volumes.
using System;

namespace UnityEngine {
    // Only a field type in the game (ObjectManager.m_dropItemPhysicMaterial); no friction is simulated.
    public class PhysicMaterial : Object { }

    public abstract class Collider : Component {
        bool m_enabled = true;
        bool m_isTrigger;

        protected Collider() { Physics.Hook(); }

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }

        /// <summary>The Rigidbody on this object or the nearest parent; it moves the collider and takes its messages too.</summary>
        public Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t != null; t = t.m_parent)
                    foreach (Component c in t.gameObject.m_components)
                        if (c is Rigidbody rb && !rb.m_destroyed) return rb;
                return null;
            }
        }

        /// <summary>The world-space box around the volume; empty when the collider is off, as in Unity.</summary>
        public Bounds bounds { get { return Live ? WorldBounds() : new Bounds(); } }

        internal bool Live { get { return m_enabled && !m_destroyed && !m_destroying && m_gameObject != null && m_gameObject.activeInHierarchy; } }

        internal abstract Bounds WorldBounds();

        /// <summary>The volume in world space: a sphere for a SphereCollider, else the world box.</summary>
        internal struct Volume {
            public Bounds box;
            public bool isSphere;
            public Vector3 center;
            public float radius;
        }
        internal virtual Volume WorldVolume() { return new Volume { box = WorldBounds() }; }

        internal static bool OverlapsSphere(in Volume v, Vector3 center, float radius) {
            if (v.isSphere) return (v.center - center).sqrMagnitude <= (v.radius + radius) * (v.radius + radius);
            return v.box.SqrDistance(center) <= radius * radius;
        }

        internal static bool Overlaps(in Volume a, in Volume b) {
            if (!a.box.Intersects(b.box)) return false;
            if (b.isSphere) return OverlapsSphere(a, b.center, b.radius);
            if (a.isSphere) return OverlapsSphere(b, a.center, a.radius);
            return true;
        }

        /// <summary>Where a ray (unit direction) first enters the volume; a ray that starts inside does not hit it, as in Unity.</summary>
        internal static bool Raycast(in Volume v, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal) {
            if (v.isSphere) return RaySphere(origin, dir, v.center, v.radius, maxDistance, out distance, out normal);
            return RayBox(origin, dir, v.box, maxDistance, out distance, out normal);
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, float max, out float distance, out Vector3 normal) {
            distance = 0f; normal = Vector3.zero;
            Vector3 m = o - c;
            float cc = m.sqrMagnitude - r * r;
            if (cc < 0f) return false;                      // starts inside
            float b = Vector3.Dot(m, d);
            float disc = b * b - cc;
            if (b > 0f || disc < 0f) return false;
            float t = -b - MathF.Sqrt(disc);
            if (t > max) return false;
            distance = t;
            normal = (o + d * t - c).normalized;
            return true;
        }

        static bool RayBox(Vector3 o, Vector3 d, Bounds box, float max, out float distance, out Vector3 normal) {
            distance = 0f; normal = Vector3.zero;
            Vector3 lo = box.min, hi = box.max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++) {
                if (MathF.Abs(d[i]) < 1e-9f) {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f || tmin > max) return false;   // starts inside, behind, or too far
            distance = tmin;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            normal = n;
            return true;
        }

        /// <summary>The world box around a local box (centre, size) of a transform.</summary>
        internal static Bounds BoxToWorld(Transform t, Vector3 center, Vector3 size) {
            Affine a = Affine.Of(t);
            Vector3 h = size * 0.5f;
            Vector3 ax = a.c0 * h.x, ay = a.c1 * h.y, az = a.c2 * h.z;
            var extents = new Vector3(MathF.Abs(ax.x) + MathF.Abs(ay.x) + MathF.Abs(az.x),
                                      MathF.Abs(ax.y) + MathF.Abs(ay.y) + MathF.Abs(az.y),
                                      MathF.Abs(ax.z) + MathF.Abs(ay.z) + MathF.Abs(az.z));
            return new Bounds(a.Point(center), extents * 2f);
        }

        // A transform's local-to-world map (what Transform.TransformPoint computes, level by level),
        // worked out once for a whole volume: the images of the three axes and of the origin.
        struct Affine {
            public Vector3 c0, c1, c2, t;
            public Vector3 Point(Vector3 p) { return c0 * p.x + c1 * p.y + c2 * p.z + t; }
            Vector3 Vector(Vector3 v) { return c0 * v.x + c1 * v.y + c2 * v.z; }
            public static Affine Of(Transform tr) {
                Quaternion q = tr.m_localRotation;
                Vector3 s = tr.m_localScale;
                var local = new Affine { c0 = q * new Vector3(s.x, 0f, 0f), c1 = q * new Vector3(0f, s.y, 0f), c2 = q * new Vector3(0f, 0f, s.z), t = tr.m_localPosition };
                if (tr.m_parent == null) return local;
                Affine p = Of(tr.m_parent);
                return new Affine { c0 = p.Vector(local.c0), c1 = p.Vector(local.c1), c2 = p.Vector(local.c2), t = p.Point(local.t) };
            }
        }
    }

    public class BoxCollider : Collider {
        Vector3 m_center;
        Vector3 m_size = Vector3.one;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public Vector3 size { get { return m_size; } set { m_size = value; } }

        internal override Bounds WorldBounds() { return BoxToWorld(transform, m_center, m_size); }
    }

    public class SphereCollider : Collider {
        Vector3 m_center;
        float m_radius = 0.5f;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public float radius { get { return m_radius; } set { m_radius = value; } }

        internal override Volume WorldVolume() {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(m_center);
            float r = MathF.Abs(m_radius) * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            return new Volume { box = new Bounds(c, Vector3.one * (2f * r)), isSphere = true, center = c, radius = r };
        }
        internal override Bounds WorldBounds() { return WorldVolume().box; }
    }

    // Treated as its bounding box.
    public class CapsuleCollider : Collider {
        Vector3 m_center;
        float m_radius = 0.5f;
        float m_height = 2f;
        int m_direction = 1;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public float radius { get { return m_radius; } set { m_radius = value; } }
        public float height { get { return m_height; } set { m_height = value; } }
        /// <summary>The axis of the capsule's length: 0 x, 1 y, 2 z.</summary>
        public int direction { get { return m_direction; } set { m_direction = value; } }

        internal override Bounds WorldBounds() {
            float d = 2f * m_radius, length = MathF.Max(m_height, d);
            Vector3 size = new Vector3(d, d, d);
            size[Mathf.Clamp(m_direction, 0, 2)] = length;
            return BoxToWorld(transform, m_center, size);
        }
    }
}
