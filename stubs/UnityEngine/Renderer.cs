// Stand-in for Unity: Renderer, SpriteRenderer, SpriteDrawMode, TrailRenderer, MeshRenderer and
// MeshFilter. Plain data holders: nothing is drawn; the game reads back what it set.
using System;

namespace UnityEngine {
    public class Renderer : Component {
        [SerializeField] bool m_enabled = true;
        [SerializeField] int m_sortingOrder;
        [SerializeField] Material m_sharedMaterial;
        [NonSerialized] bool m_ownsMaterial;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
        public Material sharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; m_ownsMaterial = false; } }
        /// <summary>As in Unity, the first read makes this renderer its own copy of the shared
        /// material ("Name (Instance)"); later reads answer that copy until another is set.</summary>
        public Material material {
            get {
                if (m_sharedMaterial != null && !m_ownsMaterial) {
                    m_sharedMaterial = new Material(m_sharedMaterial) { name = m_sharedMaterial.name + " (Instance)" };
                    m_ownsMaterial = true;
                }
                return m_sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class SpriteRenderer : Renderer {
        static Material s_default;
        [SerializeField] Sprite m_sprite;
        [SerializeField] Color m_color = Color.white;
        [SerializeField] bool m_flipX;
        [SerializeField] Vector2 m_size = Vector2.one;
        [SerializeField] SpriteDrawMode m_drawMode;

        /// <summary>A new SpriteRenderer holds the built-in sprite material, as in Unity.</summary>
        public SpriteRenderer() {
            if (s_default == null) s_default = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
            sharedMaterial = s_default;
        }

        /// <summary>In Simple mode the size follows the sprite that is set (its bounds in world units).</summary>
        public Sprite sprite {
            get { return m_sprite; }
            set {
                m_sprite = value;
                if (value != null && m_drawMode == SpriteDrawMode.Simple) m_size = value.bounds.size;
            }
        }
        public Color color { get { return m_color; } set { m_color = value; } }
        public bool flipX { get { return m_flipX; } set { m_flipX = value; } }
        public Vector2 size { get { return m_size; } set { m_size = value; } }
        public SpriteDrawMode drawMode { get { return m_drawMode; } set { m_drawMode = value; } }
    }

    public class TrailRenderer : Renderer {
        [SerializeField] float m_time = 5f;

        public float time { get { return m_time; } set { m_time = value; } }
        /// <summary>Drops the trail drawn so far: there are no trail points here, so it only accepts the call.</summary>
        public void Clear() { }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component {
        [SerializeField] Mesh m_mesh;
        public Mesh mesh { get { return m_mesh; } set { m_mesh = value; } }
    }
}
