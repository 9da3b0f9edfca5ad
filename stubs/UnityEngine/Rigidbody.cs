// Stand-in for Unity: Rigidbody and ForceMode. A body carries its object: each physics step (after
// FixedUpdate) the forces added since the last step change its velocity by their mode, drag damps it
// (v *= 1 / (1 + drag * dt)), and the velocity moves the transform. There is no gravity (the game is
// top-down on a plane: a grenade must stay at y = 0 to land) and no collision response: bodies pass
// through each other and only get the messages. A kinematic body is not moved by velocity or forces.
using System;

namespace UnityEngine {
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component {
        float m_mass = 1f;
        float m_drag;
        bool m_isKinematic;
        [NonSerialized] Vector3 m_velocity;
        [NonSerialized] Vector3 m_pending;      // the velocity change from the forces added since the last step

        public Rigidbody() { Physics.Hook(); }

        public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
        public float drag { get { return m_drag; } set { m_drag = value; } }
        public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }

        /// <summary>Applied at the next physics step, as in Unity (velocity does not change until then).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            if (m_isKinematic) return;
            switch (mode) {
                case ForceMode.Force: m_pending += force / m_mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: m_pending += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: m_pending += force / m_mass; break;
                case ForceMode.VelocityChange: m_pending += force; break;
            }
        }

        internal void Integrate(float dt) {
            if (m_isKinematic) { m_pending = Vector3.zero; return; }
            m_velocity += m_pending;
            m_pending = Vector3.zero;
            m_velocity *= 1f / (1f + m_drag * dt);
            if (m_velocity != Vector3.zero) transform.position += m_velocity * dt;
        }
    }
}
