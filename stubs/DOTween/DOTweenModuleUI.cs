// Stand-in for DOTween (DG.Tweening), its UI module: the shortcuts the game calls on UI types,
// Text.DOFade (ShowHUD) and RectTransform.DOAnchorPos (MapUIManager).
// It needs the UI stand-ins (UnityEngine.UI.Text, UnityEngine.RectTransform): Stubs.csproj leaves
// this file out of the build until they are in.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class DOTweenModuleUI {
        /// <summary>Fades the Text's colour alpha to endValue.</summary>
        public static Tweener DOFade(this Text target, float endValue, float duration) {
            return Tweener.Make(target, () => target.color.a,
                                a => { Color c = target.color; c.a = a; target.color = c; },
                                endValue, duration, (x, y, t) => x + (y - x) * t, (x, y) => x + y);
        }

        /// <summary>Moves the RectTransform's anchoredPosition to endValue.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
            return Tweener.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                                endValue, duration, Vector2.LerpUnclamped, (x, y) => x + y);
        }
    }
}
