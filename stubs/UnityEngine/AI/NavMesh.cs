// Stand-in for Unity: UnityEngine.AI's NavMesh, NavMeshHit and NavMeshAgent, on a flat plane with no
// obstacles (nothing builds a navmesh from the level). SamplePosition answers the point itself;
// NavMesh.Raycast never meets an edge. An agent walks in a straight line toward its destination at
// its speed, on the x/z plane (it keeps its height), once a frame after Update (Engine.AfterUpdate),
// from wherever its transform is then (so a Rigidbody push or a moved transform carries it, as in
// Unity), and stops there. No acceleration: its velocity is its speed toward the
// destination while it walks, zero otherwise. With updateRotation (Unity's default) it turns about
// the y axis toward where it walks at angularSpeed degrees a second, replacing the transform's
// rotation as Unity does. It stops too where its next step would leave the area that a
// NavMeshSurface baked (stubs/NavMeshSurface).
using System;

namespace UnityEngine.AI {
    public struct NavMeshHit {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh {
        public const int AllAreas = -1;

        /// <summary>The plane is everywhere: the nearest point of it is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
            hit = new NavMeshHit { position = sourcePosition, distance = 0f, hit = true };
            return maxDistance >= 0f;
        }

        /// <summary>No edge is ever met on the way: false, with the hit at the target.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask) {
            hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition), hit = false };
            return false;
        }
    }

    public class NavMeshAgent : Behaviour {
        float m_speed = 3.5f;
        float m_angularSpeed = 120f;
        bool m_updateRotation = true;
        [NonSerialized] bool m_isStopped, m_hasPath;
        [NonSerialized] Vector3 m_destination, m_velocity;

        static bool s_hooked;
        public NavMeshAgent() {
            if (s_hooked) return;
            s_hooked = true;
            Engine.AfterUpdate += StepAll;
        }

        public float speed { get { return m_speed; } set { m_speed = value; } }
        public float angularSpeed { get { return m_angularSpeed; } set { m_angularSpeed = value; } }
        public bool updateRotation { get { return m_updateRotation; } set { m_updateRotation = value; } }
        public bool isStopped { get { return m_isStopped; } set { m_isStopped = value; } }
        public bool pathPending { get { return false; } }
        public Vector3 destination { get { return m_hasPath ? m_destination : transform.position; } set { SetDestination(value); } }
        public Vector3 velocity { get { return m_velocity; } }
        /// <summary>The next corner of the path: the destination itself on the open plane.</summary>
        public Vector3 steeringTarget { get { return m_hasPath ? m_destination : transform.position; } }
        /// <summary>Distance left to the destination along the plane; 0 without a path.</summary>
        public float remainingDistance { get { return m_hasPath ? Flat(m_destination - transform.position).magnitude : 0f; } }

        public bool SetDestination(Vector3 target) {
            if (!isActiveAndEnabled) {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        public void ResetPath() { m_hasPath = false; m_velocity = Vector3.zero; }

        /// <summary>Puts the agent (its transform) at a point and drops its path.</summary>
        public bool Warp(Vector3 newPosition) {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        static void StepAll() {
            float dt = Time.deltaTime;
            foreach (Object o in Engine.FindAll(typeof(NavMeshAgent), false)) {
                var agent = (NavMeshAgent)o;
                if (agent.m_enabled) agent.Walk(dt);
            }
        }

        void Walk(float dt) {
            m_velocity = Vector3.zero;
            if (!m_hasPath || m_isStopped || dt <= 0f) return;
            Transform t = transform;
            Vector3 to = Flat(m_destination - t.position);
            float left = to.magnitude;
            if (left <= 1e-5f) return;
            Vector3 dir = to.normalized;
            float step = Mathf.Min(m_speed * dt, left);
            if (step <= 0f || !NavMeshSurface.Walkable(t.position + dir * step)) return;
            t.position += dir * step;
            m_velocity = dir * (step / dt);
            if (m_updateRotation && m_angularSpeed > 0f)
                t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(dir), m_angularSpeed * dt);
        }
    }
}
