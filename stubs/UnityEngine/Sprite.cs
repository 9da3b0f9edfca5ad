// Stand-in for Unity: Sprite. No pixels: a rectangle of a texture measured in pixels, a pivot (in
// pixels from the rectangle's bottom-left corner) and pixels per unit, from which bounds are computed.
// A blank placeholder (as Resources and unregistered atlases hand out) is 1 x 1 world unit, pivot centred.
namespace UnityEngine {
    public class Sprite : Object {
        [SerializeField] Rect m_rect = new Rect(0f, 0f, 100f, 100f);
        [SerializeField] Vector2 m_pivot = new Vector2(50f, 50f);
        [SerializeField] float m_pixelsPerUnit = 100f;

        /// <summary>A blank 1 x 1 unit sprite.</summary>
        public Sprite() { }
        /// <summary>A blank 1 x 1 unit sprite with a name (for the Host).</summary>
        public Sprite(string name) { this.name = name; }
        /// <summary>A blank sprite of width x height world units, pivot centred (for the Host).</summary>
        public Sprite(string name, float width, float height) : this(name) {
            m_rect = new Rect(0f, 0f, width * m_pixelsPerUnit, height * m_pixelsPerUnit);
            m_pivot = m_rect.size * 0.5f;
        }

        public Rect rect { get { return m_rect; } }
        public Vector2 pivot { get { return m_pivot; } }
        /// <summary>The local box around the pivot, in world units.</summary>
        public Bounds bounds {
            get {
                Vector2 size = m_rect.size / m_pixelsPerUnit;
                Vector2 center = (m_rect.size * 0.5f - m_pivot) / m_pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        /// <summary>A copy of this sprite under another name (what an atlas hands out).</summary>
        internal Sprite Copy(string newName) {
            return new Sprite(newName) { m_rect = m_rect, m_pivot = m_pivot, m_pixelsPerUnit = m_pixelsPerUnit };
        }
    }
}
