// Stand-in for DOTween (DG.Tweening): the Transform shortcuts the game calls (DOMove, DOLocalMoveY,
// DOScaleX, DOScaleY, DOShakePosition, DOPunchPosition). Each returns a Tweener that targets the
// Transform, so it dies silently when the Transform is destroyed.
using UnityEngine;
using DG.Tweening.Plugins;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        static Vector3 LerpV3(Vector3 a, Vector3 b, float t) { return Vector3.LerpUnclamped(a, b, t); }
        static Vector3 AddV3(Vector3 a, Vector3 b) { return a + b; }
        static float LerpF(float a, float b, float t) { return a + (b - a) * t; }
        static float AddF(float a, float b) { return a + b; }

        /// <summary>Moves the world position to endValue.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) {
            return Tweener.Make(target, () => target.position, v => target.position = v, endValue, duration, LerpV3, AddV3);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) {
            return Tweener.Make(target, () => target.localPosition.y,
                                v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; },
                                endValue, duration, LerpF, AddF);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) {
            return Tweener.Make(target, () => target.localScale.x,
                                v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; },
                                endValue, duration, LerpF, AddF);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) {
            return Tweener.Make(target, () => target.localScale.y,
                                v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; },
                                endValue, duration, LerpF, AddF);
        }

        /// <summary>
        /// Shakes the local position around where it is when the tween starts, by a decaying random
        /// offset up to strength (see TweenMath.ShakePoints), and ends exactly there. Linear ease.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f) {
            var tw = new Tweener(target, duration) { m_ease = Ease.Linear };
            Vector3 start = Vector3.zero;
            Vector3[] points = null;
            tw.m_startup = () => { start = target.localPosition; points = TweenMath.ShakePoints(duration, strength, vibrato, randomness); };
            tw.m_apply = f => target.localPosition = start + TweenMath.ShakeOffset(points, f);
            return tw;
        }

        /// <summary>
        /// Punches the local position out along punch and back, vibrato half-swings that shrink
        /// (see TweenMath.PunchOffset), ending exactly where it started. Linear ease.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) {
            var tw = new Tweener(target, duration) { m_ease = Ease.Linear };
            Vector3 start = Vector3.zero;
            tw.m_startup = () => start = target.localPosition;
            tw.m_apply = f => target.localPosition = start + TweenMath.PunchOffset(punch, vibrato, elasticity, f);
            return tw;
        }
    }
}
