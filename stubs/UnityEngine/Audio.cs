// Stand-in for Unity: AudioSource and AudioClip. No sound: a source records what it was asked to play.
// A clip has a length (a placeholder is 1 s); a source plays from Play until Stop, or, without loop,
// until its clip's length has passed (in real time divided by the pitch, as audio ignores timeScale).
// PlayOneShot plays alongside, also for the clip's length.
using System;

namespace UnityEngine {
    public class AudioClip : Object {
        [SerializeField] float m_length = 1f;

        /// <summary>A blank 1 s clip.</summary>
        public AudioClip() { }
        /// <summary>A blank clip of that name and length in seconds (for the Host).</summary>
        public AudioClip(string name, float length = 1f) { this.name = name; m_length = length; }

        public float length { get { return m_length; } }
    }

    public class AudioSource : Behaviour {
        [SerializeField] AudioClip m_clip;
        [SerializeField] bool m_loop;
        [SerializeField] float m_volume = 1f;
        [SerializeField] float m_pitch = 1f;
        [NonSerialized] bool m_playing;
        [NonSerialized] double m_playEnd, m_oneShotEnd = -1;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_pitch; } set { m_pitch = value; } }

        double Seconds(AudioClip c) { return c == null ? 0 : c.length / Math.Max(Math.Abs(m_pitch), 1e-6); }

        public bool isPlaying {
            get {
                if (m_playing && (m_loop ? m_clip != null : Time.s_realtime < m_playEnd)) return true;
                return Time.s_realtime < m_oneShotEnd;
            }
        }
        public void Play() {
            m_playing = true;
            m_playEnd = Time.s_realtime + Seconds(m_clip);
        }
        public void PlayOneShot(AudioClip clip) {
            if (clip == null) return;
            m_oneShotEnd = Math.Max(m_oneShotEnd, Time.s_realtime + Seconds(clip));
        }
        public void Stop() {
            m_playing = false;
            m_oneShotEnd = -1;
        }
    }
}
