// Stand-in for Unity: ParticleSystem with its MainModule and MinMaxCurve. No particles: the system
// records whether it plays. As in Unity, MinMaxCurve is a value: changing a copy changes nothing until
// it is assigned back through the module.
using System;

namespace UnityEngine {
    public class ParticleSystem : Component {
        [Serializable]
        public struct MinMaxCurve {
            [SerializeField] float m_constant;
            [SerializeField] float m_curveMultiplier;

            public MinMaxCurve(float constant) { m_constant = constant; m_curveMultiplier = 0f; }
            public float constant { get { return m_constant; } set { m_constant = value; } }
            public float curveMultiplier { get { return m_curveMultiplier; } set { m_curveMultiplier = value; } }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>A view on the system's main settings: reads and writes go to the system.</summary>
        public struct MainModule {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public MinMaxCurve startSize { get { return m_system.m_startSize; } set { m_system.m_startSize = value; } }
            public MinMaxCurve startSpeed { get { return m_system.m_startSpeed; } set { m_system.m_startSpeed = value; } }
            public MinMaxCurve startLifetime { get { return m_system.m_startLifetime; } set { m_system.m_startLifetime = value; } }
        }

        [SerializeField] MinMaxCurve m_startSize = 1f;
        [SerializeField] MinMaxCurve m_startSpeed = 5f;
        [SerializeField] MinMaxCurve m_startLifetime = 5f;
        [NonSerialized] bool m_playing, m_stopped = true;

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return m_stopped; } }

        public void Play() { m_playing = true; m_stopped = false; }
        public void Stop() { m_playing = false; m_stopped = true; }
        /// <summary>Removes the particles already emitted (there are none here); whether it plays is unchanged.</summary>
        public void Clear() { }
    }
}
