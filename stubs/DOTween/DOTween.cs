// Stand-in for DOTween (DG.Tweening): the static DOTween entry points (To, Sequence, KillAll), the
// delegates and enums the game names (TweenCallback, DOGetter/DOSetter, Ease, LoopType), and the
// tween runner that advances every live tween on Engine.AfterUpdate.
// Eases: Linear is exact; OutQuad is the standard 1-(1-t)^2 and is the default when no SetEase is
// called (as DOTween's default ease). The game only names Ease.Linear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset = 0, Linear = 1, OutQuad = 2 }
    public enum LoopType { Restart = 0, Yoyo = 1 }

    public static class DOTween {
        /// <summary>Tweens a float from the getter's value (read when the tween starts) to endValue through the setter.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
            return Tweener.Make(null, () => getter(), v => setter(v), endValue, duration,
                                (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>Kills every live tween (completing it first if asked); returns how many were killed.</summary>
        public static int KillAll(bool complete = false) { return TweenRunner.KillAll(complete); }
    }

    /// <summary>Advances the root tweens once a frame, after Update (Engine.AfterUpdate).</summary>
    internal static class TweenRunner {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static int s_lastFrame;

        static TweenRunner() { Engine.AfterUpdate += Update; }

        // Tweens outlive Engine.Reset() (they are not objects of the world); a clock that went back
        // means a new world, so the old tweens go.
        static void CheckReset() {
            if (Time.frameCount < s_lastFrame) {
                foreach (Tween t in s_tweens) t.m_killed = true;
                s_tweens.Clear();
            }
            s_lastFrame = Time.frameCount;
        }

        internal static void Add(Tween t) {
            CheckReset();
            s_tweens.Add(t);
        }

        static void Update() {
            CheckReset();
            foreach (Tween t in s_tweens.ToArray()) {
                if (t.m_killed || t.m_sequence != null) continue;
                if (t.TargetDestroyed) { t.m_killed = true; continue; }   // silently, as DOTween's safe mode
                if (!t.m_playing) continue;
                t.Goto(t.m_elapsed + (t.m_unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
            }
            s_tweens.RemoveAll(t => t.m_killed || t.m_sequence != null);
        }

        internal static int KillAll(bool complete) {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray()) {
                if (t.m_killed || t.m_sequence != null) continue;
                t.Kill(complete);
                n++;
            }
            s_tweens.RemoveAll(t => t.m_killed);
            return n;
        }

        internal static void Fire(TweenCallback callback) {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Engine.LogException(e); }
        }
    }
}
