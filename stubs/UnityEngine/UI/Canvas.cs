// Stand-in for Unity: Canvas, RenderMode (UnityEngine) and CanvasScaler (UnityEngine.UI).
// A root canvas in Screen Space Overlay covers the screen: its RectTransform is driven to the screen's
// centre, with a size of the screen divided by the scale factor and that scale, so that under it
// world positions are screen pixels (what the game assumes when it writes
// Camera.WorldToScreenPoint(...) into a UI transform's position). It is driven when it is created,
// when its scaler changes, and at the start of each frame. Simplification: a Screen Space Camera
// canvas is laid out and raycast the same way (no camera); a World Space canvas is left as built.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour {
        RenderMode m_renderMode;

        static Canvas() { Engine.FrameStarted += DriveAll; }
        public Canvas() { Drive(); }

        public RenderMode renderMode { get { return m_renderMode; } set { m_renderMode = value; Drive(); } }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }

        /// <summary>The CanvasScaler's scale on a root screen-space canvas, else 1.</summary>
        public float scaleFactor {
            get {
                var scaler = m_gameObject.GetComponent<CanvasScaler>();
                return isRootCanvas && m_renderMode != RenderMode.WorldSpace && scaler != null && scaler.enabled ? scaler.ComputeScale() : 1f;
            }
        }

        public bool isRootCanvas { get { return Parent() == null; } }
        public Canvas rootCanvas { get { Canvas c = this; while (c.Parent() != null) c = c.Parent(); return c; } }
        internal bool IsScreenSpace { get { return rootCanvas.m_renderMode != RenderMode.WorldSpace; } }

        Canvas Parent() {
            for (Transform t = transform.parent; t != null; t = t.parent) {
                var c = t.gameObject.GetComponent<Canvas>();
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>The nearest enabled canvas on the object or above it.</summary>
        internal static Canvas Of(Transform t) {
            for (; t != null; t = t.parent) {
                var c = t.gameObject.GetComponent<Canvas>();
                if (c != null && c.enabled) return c;
            }
            return null;
        }

        internal void Drive() {
            if (m_gameObject == null || !(transform is RectTransform rt) || !isRootCanvas || m_renderMode == RenderMode.WorldSpace) return;
            float s = scaleFactor;
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            rt.localScale = new Vector3(s, s, s);
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        static void DriveAll() {
            foreach (Object o in Engine.FindAll(typeof(Canvas), false)) ((Canvas)o).Drive();
        }
    }
}

namespace UnityEngine.UI {
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; Changed(); } }
        /// <summary>The scale in ConstantPixelSize mode.</summary>
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); Changed(); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; Changed(); } }
        /// <summary>In ScaleWithScreenSize mode: 0 follows the width, 1 the height, in between a blend (in log space).</summary>
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = Mathf.Clamp01(value); Changed(); } }

        internal float ComputeScale() {
            if (m_UiScaleMode == ScaleMode.ConstantPixelSize || m_ReferenceResolution.x <= 0 || m_ReferenceResolution.y <= 0) return m_ScaleFactor;
            float logWidth = Mathf.Log((float)Screen.width / m_ReferenceResolution.x, 2f);
            float logHeight = Mathf.Log((float)Screen.height / m_ReferenceResolution.y, 2f);
            return Mathf.Pow(2f, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
        }

        void Changed() { m_gameObject?.GetComponent<Canvas>()?.Drive(); }
    }
}
