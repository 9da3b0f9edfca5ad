// Stand-in for Unity: AnimationCurve and Keyframe, a curve of Hermite segments. Only the members the game calls; values are computed for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { if (keys != null) this.keys = keys; }
        public AnimationCurve() { }

        // Like Unity, the getter hands out a copy and the setter sorts the keys by time.
        public Keyframe[] keys {
            get { return m_keys.ToArray(); }
            set {
                m_keys.Clear();
                if (value == null) return;
                m_keys.AddRange(value);
                m_keys.Sort((p, q) => p.time.CompareTo(q.time));
            }
        }
        public int length { get { return m_keys.Count; } }
        public Keyframe this[int index] { get { return m_keys[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        // Returns the new key's index, or -1 if a key already sits at that time.
        public int AddKey(Keyframe key) {
            int i = 0;
            while (i < m_keys.Count && m_keys[i].time < key.time) i++;
            if (i < m_keys.Count && m_keys[i].time == key.time) return -1;
            m_keys.Insert(i, key);
            return i;
        }
        // The new key gets smooth tangents: the mean slope to its neighbours.
        public int AddKey(float time, float value) {
            int i = AddKey(new Keyframe(time, value));
            if (i < 0) return i;
            float slope = 0f; int n = 0;
            if (i > 0) { Keyframe p = m_keys[i - 1]; slope += (value - p.value) / (time - p.time); n++; }
            if (i + 1 < m_keys.Count) { Keyframe q = m_keys[i + 1]; slope += (q.value - value) / (q.time - time); n++; }
            if (n > 0) m_keys[i] = new Keyframe(time, value, slope / n, slope / n);
            return i;
        }

        // Hermite interpolation between the keys around `time`, using the first key's outTangent and
        // the second key's inTangent; an infinite tangent holds the first value (a step). Outside
        // the keys the curve holds its end values.
        public float Evaluate(float time) {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            float t2 = t * t, t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f, b = t3 - 2f * t2 + t, c = t3 - t2, d = -2f * t3 + 3f * t2;
            return a * k0.value + b * m0 + c * m1 + d * k1.value;
        }
    }
}
