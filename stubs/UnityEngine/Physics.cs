// Stand-in for Unity: Physics, Ray, RaycastHit and Collision. Queries are computed against the
// enabled colliders of active objects (the volumes of Collider.cs) with layer masks (1 << go.layer);
// they hit triggers, as Unity does by default. Raycast and Raycast-style masks leave out the
// "Ignore Raycast" layer unless a mask is given; OverlapSphere takes every layer. Raycast returns the
// nearest hit; RaycastAll, whose order Unity leaves undefined, returns its hits nearest first.
// After each FixedUpdate (Engine.PhysicsStep) the bodies move (Rigidbody.cs), then overlapping pairs
// get their messages, following Unity's rule: a pair counts only if one side has a Rigidbody, the
// two are not on the same body and the layer collision matrix (IgnoreLayerCollision) lets their
// layers meet (queries don't consult it); if either is a trigger both get OnTriggerEnter/Stay/Exit(Collider),
// otherwise, if one side has a non-kinematic body, both get OnCollisionEnter/Stay/Exit(Collision).
// Each side's message goes to the collider's object and, when the collider sits on a child, to its
// Rigidbody's object too. Exit is also sent when a collider of a pair is disabled, deactivated or
// destroyed (to the side that is still there).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public struct Ray {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        /// <summary>The Rigidbody's transform if the collider has one, else the collider's, as in Unity.</summary>
        public Transform transform {
            get {
                if (m_Collider == null) return null;
                Rigidbody rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    /// <summary>What the other side of a contact is, for OnCollision*.</summary>
    public class Collision {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : m_Collider?.transform; } }
        public GameObject gameObject { get { return transform?.gameObject; } }
    }

    public static class Physics {
        const int DefaultRaycastLayers = ~(1 << 2);
        const int AllLayers = ~0;

        sealed class Pair {
            public Collider a, b;
            public bool trigger;
        }
        // The pairs that overlapped at the last step, by the instance ids of their colliders.
        static Dictionary<(int, int), Pair> s_pairs = new Dictionary<(int, int), Pair>();
        // The layer collision matrix: per layer, the mask of the layers it does not meet.
        static readonly int[] s_ignored = new int[32];

        public static void IgnoreLayerCollision(int layer1, int layer2) {
            s_ignored[layer1] |= 1 << layer2;
            s_ignored[layer2] |= 1 << layer1;
        }

        static Physics() { Engine.PhysicsStep += Step; }
        /// <summary>Touched by the first collider or body, so that the step runs from then on.</summary>
        internal static void Hook() { }

        static List<Collider> LiveColliders(int layerMask) {
            var list = new List<Collider>();
            foreach (Object o in Engine.FindAll(typeof(Collider), false)) {
                var c = (Collider)o;
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            }
            return list;
        }

        // ---------------- queries ----------------
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in LiveColliders(layerMask))
                if (Collider.Raycast(c.WorldVolume(), origin, d, maxDistance, out float dist, out Vector3 normal))
                    hits.Add(new RaycastHit { m_Collider = c, m_Point = origin + d * dist, m_Normal = normal, m_Distance = dist });
            // Stable: equal distances keep the colliders' order.
            return hits.OrderBy(h => h.m_Distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            var hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return Cast(origin, direction, maxDistance, layerMask).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
            return LiveColliders(layerMask).Where(c => Collider.OverlapsSphere(c.WorldVolume(), position, radius)).ToArray();
        }

        // ---------------- the step ----------------
        static void Step() {
            float dt = Time.fixedDeltaTime;
            foreach (Object o in Engine.FindAll(typeof(Rigidbody), false)) {
                var rb = (Rigidbody)o;
                if (!rb.m_destroying) rb.Integrate(dt);
            }

            List<Collider> all = LiveColliders(AllLayers);
            var bodies = all.Select(c => c.attachedRigidbody).ToArray();
            var volumes = all.Select(c => c.WorldVolume()).ToArray();
            var now = new Dictionary<(int, int), Pair>();
            for (int i = 0; i < all.Count; i++) {
                if (bodies[i] is null) continue;
                for (int j = 0; j < all.Count; j++) {
                    if (j == i || !(bodies[j] is null) && (j < i || ReferenceEquals(bodies[j], bodies[i]))) continue;
                    if ((s_ignored[all[i].gameObject.layer] & (1 << all[j].gameObject.layer)) != 0) continue;
                    if (!Collider.Overlaps(volumes[i], volumes[j])) continue;
                    Collider a = all[i], b = all[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && bodies[i].isKinematic && (bodies[j] is null || bodies[j].isKinematic)) continue;
                    if (a.m_id > b.m_id) { Collider t = a; a = b; b = t; }
                    now[(a.m_id, b.m_id)] = new Pair { a = a, b = b, trigger = trigger };
                }
            }

            Dictionary<(int, int), Pair> before = s_pairs;
            s_pairs = now;
            foreach (var e in before)
                if (!now.TryGetValue(e.Key, out Pair p) || p.trigger != e.Value.trigger) Send(e.Value, "Exit");
            foreach (var e in now)
                Send(e.Value, before.TryGetValue(e.Key, out Pair p) && p.trigger == e.Value.trigger ? "Stay" : "Enter");
        }

        static void Send(Pair p, string phase) {
            string message = (p.trigger ? "OnTrigger" : "OnCollision") + phase;
            Deliver(p.a, p.b, message, p.trigger);
            Deliver(p.b, p.a, message, p.trigger);
        }

        // To the receiver's object and its Rigidbody's object (if another one), about the other collider.
        static void Deliver(Collider receiver, Collider other, string message, bool trigger) {
            if (receiver.m_destroyed || receiver.m_gameObject == null || receiver.m_gameObject.m_destroyed) return;
            object arg = trigger ? (object)other : new Collision { m_Collider = other };
            GameObject go = receiver.m_gameObject;
            Engine.CallMessage(go, message, arg);
            Rigidbody rb = receiver.attachedRigidbody;
            if (rb != null && rb.m_gameObject != go && !rb.m_gameObject.m_destroyed) Engine.CallMessage(rb.m_gameObject, message, arg);
        }
    }
}
