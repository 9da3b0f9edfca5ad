// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence. A tween's clock (m_elapsed) counts
// from its start, delay included; Goto(time) puts it in the state it has at that time: start values
// are read when it first leaves its delay, loops restart or go back (Yoyo), the callbacks fire
// (onUpdate each render, onComplete once at the end), and a finished root tween is killed unless
// SetAutoKill(false). A Sequence places its tweens on a timeline and renders each at its own time.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins;

namespace DG.Tweening {
    public abstract class Tween {
        public TweenCallback onComplete;
        public TweenCallback onKill;
        public TweenCallback onUpdate;

        internal object m_target;             // a UnityEngine.Object: the tween dies silently with it
        internal float m_delay;
        internal int m_loops = 1;             // -1: forever
        internal LoopType m_loopType = LoopType.Restart;
        internal Ease m_ease = Ease.Unset;
        internal bool m_unscaled, m_autoKill = true, m_relative;
        internal Sequence m_sequence;         // set when nested in a Sequence, which then drives it

        internal float m_elapsed;
        internal int m_loop;
        internal bool m_playing = true, m_started, m_complete, m_killed;

        internal Tween() { TweenRunner.Add(this); }

        /// <summary>Length of one loop, without the delay.</summary>
        internal abstract float Duration { get; }
        /// <summary>Reads the start values (first time the tween leaves its delay).</summary>
        internal abstract void Startup();
        /// <summary>Puts the target where it is at this eased fraction of one loop.</summary>
        internal abstract void Apply(float eased, bool loopChanged);

        /// <summary>Delay plus every loop (infinite for endless loops).</summary>
        internal float FullDuration { get { return m_loops < 0 ? float.PositiveInfinity : m_delay + Duration * Math.Max(1, m_loops); } }

        internal bool TargetDestroyed { get { return m_target is UnityEngine.Object o && o == null; } }

        internal void Goto(float elapsed) {
            if (m_killed) return;
            m_elapsed = elapsed;
            if (elapsed < m_delay) return;
            if (!m_started) {
                m_started = true;
                try { Startup(); }
                catch (Exception e) { Engine.LogException(e); m_killed = true; return; }
            }
            float d = Duration, t = elapsed - m_delay;
            int loops = m_loops < 0 ? int.MaxValue : Math.Max(1, m_loops);
            bool done = m_loops >= 0 && (d <= 0f || t >= d * loops - 1e-6f);
            int loop;
            float local;
            if (done) { loop = loops - 1; local = d; }
            else { loop = d > 0f ? (int)(t / d) : 0; local = t - loop * d; }
            bool loopChanged = loop != m_loop;
            m_loop = loop;
            float frac = d > 0f ? Mathf.Clamp01(local / d) : 1f;
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1f - frac;
            try { Apply(TweenMath.Evaluate(m_ease, frac), loopChanged); }
            catch (Exception e) { Engine.LogException(e); m_killed = true; return; }
            TweenRunner.Fire(onUpdate);
            bool wasComplete = m_complete;
            m_complete = done;
            if (!done || wasComplete) return;
            TweenRunner.Fire(onComplete);
            if (m_sequence == null) {
                m_playing = false;
                if (m_autoKill) DoKill(false);
            }
        }

        internal void DoKill(bool complete) {
            if (m_killed) return;
            if (complete) DoComplete();
            if (m_killed) return;
            m_killed = true;
            m_playing = false;
            KillNested();
            TweenRunner.Fire(onKill);
        }
        internal virtual void KillNested() { }

        internal void DoComplete() {
            if (m_killed || m_complete || m_loops < 0) return;
            Goto(FullDuration);
        }

        /// <summary>Back to the start (values read at the first start are kept), playing.</summary>
        internal void DoRestart(bool includeDelay) {
            if (m_killed) return;
            Rewind();
            m_playing = true;
            Goto(includeDelay ? 0f : m_delay);
        }

        internal virtual void Rewind() {
            m_elapsed = 0f;
            m_loop = 0;
            m_complete = false;
        }
    }

    /// <summary>A tween of one value between its start (read at startup) and an end value.</summary>
    public class Tweener : Tween {
        internal float m_duration;
        internal Action m_startup;
        internal Action<float> m_apply;

        internal Tweener(object target, float duration) { m_target = target; m_duration = Mathf.Max(0f, duration); }

        internal override float Duration { get { return m_duration; } }
        internal override void Startup() { m_startup?.Invoke(); }
        internal override void Apply(float eased, bool loopChanged) { m_apply?.Invoke(eased); }

        /// <summary>A tween from getter() to end through setter, with the lerp and add of the value's type.</summary>
        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T end, float duration,
                                        Func<T, T, float, T> lerp, Func<T, T, T> add) {
            var tw = new Tweener(target, duration);
            T start = default(T), to = end;
            tw.m_startup = () => { start = getter(); to = tw.m_relative ? add(start, end) : end; };
            tw.m_apply = f => setter(lerp(start, to, f));
            return tw;
        }
    }

    /// <summary>A timeline of tweens, intervals and callbacks that plays as one tween.</summary>
    public sealed class Sequence : Tween {
        internal sealed class Entry { public Tween tween; public float start; }
        internal readonly List<Entry> m_entries = new List<Entry>();
        internal float m_duration, m_lastStart;

        internal Sequence() { m_ease = Ease.Linear; }

        internal override float Duration { get { return m_duration; } }
        internal override void Startup() { }

        internal override void Apply(float eased, bool loopChanged) {
            if (loopChanged && m_loopType == LoopType.Restart) {
                Render(m_duration);                       // finish the loop that just ended
                foreach (Entry e in m_entries) e.tween.Rewind();
            }
            Render(eased * m_duration);
        }

        void Render(float time) {
            foreach (Entry e in m_entries.ToArray()) {
                Tween t = e.tween;
                if (t.m_killed) continue;
                if (t.TargetDestroyed) { t.m_killed = true; continue; }
                float local = time - e.start;
                if (local < 0f && !t.m_started) continue;
                t.Goto(Mathf.Max(0f, Mathf.Min(local, t.FullDuration)));
            }
        }

        internal void Add(Tween t, float start) {
            if (t == null || t == this || t.m_killed) return;
            if (t.m_sequence != null) { Debug.LogWarning("DOTween: this tween is already nested in a Sequence"); return; }
            t.m_sequence = this;
            t.m_playing = false;
            m_entries.Add(new Entry { tween = t, start = start });
            m_lastStart = start;
            float full = t.m_loops < 0 ? t.m_delay + t.Duration : t.FullDuration;
            m_duration = Mathf.Max(m_duration, start + full);
        }

        internal void AddCallback(TweenCallback callback, float at) {
            var cb = new Tweener(null, 0f) { onComplete = callback };
            cb.m_sequence = this;
            cb.m_playing = false;
            m_entries.Add(new Entry { tween = cb, start = at });
            m_duration = Mathf.Max(m_duration, at);
        }

        internal void Prepend(float interval) {
            foreach (Entry e in m_entries) e.start += interval;
            m_lastStart += interval;
            m_duration += interval;
        }

        internal override void KillNested() { foreach (Entry e in m_entries) e.tween.m_killed = true; }

        internal override void Rewind() {
            base.Rewind();
            foreach (Entry e in m_entries) e.tween.Rewind();
        }
    }

    /// <summary>What WaitForCompletion yields: a coroutine waits on it until the tween completes or is killed.</summary>
    internal sealed class WaitForTweenCompletion : CustomYieldInstruction {
        readonly Tween m_tween;
        internal WaitForTweenCompletion(Tween t) { m_tween = t; }
        public override bool keepWaiting { get { return m_tween != null && !m_tween.m_killed && !m_tween.m_complete; } }
    }
}
