// Stand-in for DOTween Pro (DG.Tweening): the DOTweenAnimation component, a tween set up in the
// inspector (here: by the Host) on its own Transform. Human.cs calls DORestart on it to replay a
// punch. The tween is made at Start (played there if autoPlay) and DORestart replays it from its
// start, making it again if it was killed.
using UnityEngine;

namespace DG.Tweening {
    public enum DOTweenAnimationType { None, Move, LocalMove, Scale, PunchPosition, ShakePosition }

    public class DOTweenAnimation : MonoBehaviour {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public Vector3 endValueV3;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool isRelative;
        public bool autoPlay = true;
        public bool autoKill = true;
        public int vibrato = 10;            // punch and shake
        public float elasticity = 1f;       // punch
        public float randomness = 90f;      // shake

        [System.NonSerialized] public Tween tween;

        void Start() {
            Create();
            if (!autoPlay) tween.Pause();
        }

        void OnDestroy() { tween.Kill(); }

        void Create() {
            Transform t = transform;
            switch (animationType) {
                case DOTweenAnimationType.Move: tween = t.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove:
                    tween = Tweener.Make(t, () => t.localPosition, v => t.localPosition = v, endValueV3, duration, Vector3.LerpUnclamped, (a, b) => a + b);
                    break;
                case DOTweenAnimationType.Scale:
                    tween = Tweener.Make(t, () => t.localScale, v => t.localScale = v, endValueV3, duration, Vector3.LerpUnclamped, (a, b) => a + b);
                    break;
                case DOTweenAnimationType.PunchPosition: tween = t.DOPunchPosition(endValueV3, duration, vibrato, elasticity); break;
                case DOTweenAnimationType.ShakePosition: tween = t.DOShakePosition(duration, endValueV3, vibrato, randomness); break;
                default: tween = null; return;
            }
            if (animationType != DOTweenAnimationType.PunchPosition && animationType != DOTweenAnimationType.ShakePosition) tween.SetEase(easeType);
            tween.SetDelay(delay).SetLoops(loops, loopType).SetRelative(isRelative).SetAutoKill(autoKill);
        }

        /// <summary>Replays the tween from its start (and its delay).</summary>
        public void DORestart() {
            if (tween == null || tween.m_killed) Create();
            tween.Restart();
        }
    }
}
