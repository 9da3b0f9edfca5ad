// Stand-in for Unity: UnityEngine.UI Graphic, Text and Image, and CanvasRenderer (UnityEngine).
// Nothing is drawn: a graphic holds what it would display (colour, text, sprite, fill) and takes part
// in raycasts (GraphicRaycaster) through its rect. CrossFadeAlpha fades the alpha its CanvasRenderer
// draws it with (separate from color.a) on the frame loop, after Update; a fade asked for on an
// inactive graphic, or with no duration, lands at once.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
    /// <summary>What draws a graphic: here only the alpha it would be drawn with.</summary>
    public sealed class CanvasRenderer : Component {
        [NonSerialized] float m_alpha = 1f;
        public float GetAlpha() { return m_alpha; }
        public void SetAlpha(float alpha) { m_alpha = alpha; }
    }
}

namespace UnityEngine.UI {
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour {
        static readonly List<Graphic> s_fading = new List<Graphic>();

        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [NonSerialized] float m_fadeFrom, m_fadeTo, m_fadeDuration, m_fadeElapsed;
        [NonSerialized] bool m_fadeUnscaled;

        static Graphic() { Engine.AfterUpdate += StepFades; }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>The nearest enabled canvas on the object or above it.</summary>
        public Canvas canvas { get { return Canvas.Of(transform); } }
        public CanvasRenderer canvasRenderer { get { return m_gameObject.GetComponent<CanvasRenderer>() ?? m_gameObject.AddComponent<CanvasRenderer>(); } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
            s_fading.Remove(this);
            if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetAlpha(alpha); return; }
            m_fadeFrom = canvasRenderer.GetAlpha(); m_fadeTo = alpha; m_fadeDuration = duration; m_fadeElapsed = 0f; m_fadeUnscaled = ignoreTimeScale;
            s_fading.Add(this);
        }

        static void StepFades() {
            s_fading.RemoveAll(g => g == null);
            foreach (Graphic g in s_fading.ToArray()) {
                g.m_fadeElapsed += g.m_fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(g.m_fadeElapsed / g.m_fadeDuration);
                g.canvasRenderer.SetAlpha(Mathf.Lerp(g.m_fadeFrom, g.m_fadeTo, t));
                if (t >= 1f) s_fading.Remove(g);
            }
        }
    }

    public class Text : Graphic {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>The shown part of a Filled image, 0 to 1.</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}
