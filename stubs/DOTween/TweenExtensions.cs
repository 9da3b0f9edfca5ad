// Stand-in for DOTween (DG.Tweening): the extension methods that set up and control a tween
// (SetEase, SetUpdate, SetLoops, SetDelay, SetAutoKill, SetRelative, OnComplete/OnKill/OnUpdate,
// Play, Pause, Restart, Kill, Complete, IsComplete, WaitForCompletion) and the Sequence builders
// (Append, Join, Insert). Being extension
// methods, they accept a null tween and then do nothing (Kill on a null tween is fine).
using UnityEngine;

namespace DG.Tweening {
    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            if (t != null) t.m_ease = ease;
            return t;
        }
        /// <summary>true: the tween runs on unscaled time (Time.unscaledDeltaTime), so it plays while timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
            if (t != null) t.m_unscaled = isIndependentUpdate;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            if (t == null || t.m_sequence != null || t.m_started) return t;
            t.m_loops = loops < 0 ? -1 : Mathf.Max(1, loops);
            t.m_loopType = loopType;
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            if (t == null || t.m_sequence != null || t.m_started) return t;
            t.m_delay = Mathf.Max(0f, delay);
            return t;
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween {
            if (t != null) t.m_autoKill = autoKillOnCompletion;
            return t;
        }
        /// <summary>The end value is added to the start value read when the tween starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween {
            if (t != null && !t.m_started) t.m_relative = isRelative;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            if (t != null) t.onComplete = action;
            return t;
        }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween {
            if (t != null) t.onKill = action;
            return t;
        }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween {
            if (t != null) t.onUpdate = action;
            return t;
        }

        // ---- Sequence ----
        public static Sequence Append(this Sequence s, Tween t) {
            if (s != null && !s.m_started) s.Add(t, s.m_duration);
            return s;
        }
        /// <summary>Starts together with the tween appended or inserted last.</summary>
        public static Sequence Join(this Sequence s, Tween t) {
            if (s != null && !s.m_started) s.Add(t, s.m_lastStart);
            return s;
        }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) {
            if (s != null && !s.m_started) s.Add(t, Mathf.Max(0f, atPosition));
            return s;
        }
    }

    public static class TweenExtensions {
        public static void Kill(this Tween t, bool complete = false) { t?.DoKill(complete); }
        /// <summary>Jumps to the end: the target gets its end value and onComplete fires.</summary>
        public static void Complete(this Tween t) { t?.DoComplete(); }
        public static T Play<T>(this T t) where T : Tween {
            if (t != null && !t.m_killed && !t.m_complete && t.m_sequence == null) t.m_playing = true;
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween {
            if (t != null && t.m_sequence == null) t.m_playing = false;
            return t;
        }
        public static void Restart(this Tween t, bool includeDelay = true) {
            if (t != null && t.m_sequence == null) t.DoRestart(includeDelay);
        }
        public static bool IsComplete(this Tween t) { return t != null && !t.m_killed && t.m_complete; }
        /// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitForTweenCompletion(t); }
    }
}
