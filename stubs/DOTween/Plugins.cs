// Stand-in for DOTween (DG.Tweening.Plugins): the namespace is imported by UseButton, WeaponInventory
// and WeaponButton without use. It holds the value maths of the stand-in's tweens: the ease curves
// and the shake and punch offsets.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins {
    internal static class TweenMath {
        /// <summary>Eased fraction: Linear is t; OutQuad (also the default) is 1-(1-t)^2.</summary>
        internal static float Evaluate(Ease ease, float t) {
            switch (ease) {
                case Ease.Linear: return t;
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        /// <summary>
        /// The points a shake passes through: about vibrato points a second, on alternate sides of the
        /// start along strength, each turned about the up axis by a random angle within ±randomness
        /// degrees (UnityEngine.Random), shrinking linearly; the last point is the start itself.
        /// </summary>
        internal static Vector3[] ShakePoints(float duration, Vector3 strength, int vibrato, float randomness) {
            int n = Math.Max(2, (int)Math.Round(Math.Max(1, vibrato) * duration));
            var points = new Vector3[n + 1];
            for (int i = 0; i < n; i++) {
                float decay = 1f - (float)i / n;
                Vector3 side = (i % 2 == 0 ? strength : -strength) * decay;
                float angle = UnityEngine.Random.Range(-randomness, randomness);
                points[i] = Quaternion.AngleAxis(angle, Vector3.up) * side;
            }
            points[n] = Vector3.zero;
            return points;
        }

        /// <summary>The shake offset at fraction t: straight lines from the start through the points.</summary>
        internal static Vector3 ShakeOffset(Vector3[] points, float t) {
            if (t >= 1f) return Vector3.zero;
            float x = Mathf.Clamp01(t) * points.Length;
            int i = (int)x;
            Vector3 from = i == 0 ? Vector3.zero : points[i - 1];
            return Vector3.LerpUnclamped(from, points[i], x - i);
        }

        /// <summary>
        /// The punch offset at fraction t: vibrato half-swings of a sine, the first out along punch, the
        /// next back against it (times elasticity), each smaller than the one before; 0 at the end.
        /// One vibrato is a single out-and-back push that reaches the full punch.
        /// </summary>
        internal static Vector3 PunchOffset(Vector3 punch, int vibrato, float elasticity, float t) {
            if (t <= 0f || t >= 1f) return Vector3.zero;
            int n = Math.Max(1, vibrato);
            float x = t * n;
            int k = Math.Min((int)x, n - 1);
            float amplitude = 1f - (float)k / n;
            float side = k % 2 == 0 ? 1f : -Mathf.Clamp01(elasticity);
            return punch * (amplitude * side * Mathf.Sin(Mathf.PI * (x - k)));
        }
    }
}
