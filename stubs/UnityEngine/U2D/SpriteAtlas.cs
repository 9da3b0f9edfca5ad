// Stand-in for Unity: UnityEngine.U2D.SpriteAtlas. An atlas the Host builds holds named sprites; one
// that nobody registered (a Resources placeholder) hands out a blank sprite for any name asked. Like
// Unity, GetSprite and GetSprites hand out new copies named name + "(Clone)".
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.U2D {
    public class SpriteAtlas : Object {
        [SerializeField] List<Sprite> m_sprites = new List<Sprite>();
        [SerializeField] bool m_placeholder = true;

        /// <summary>A blank placeholder: any sprite name is answered with a blank 1 x 1 unit sprite.</summary>
        public SpriteAtlas() { }
        /// <summary>An atlas holding blank 1 x 1 unit sprites of these names (for the Host).</summary>
        public SpriteAtlas(string atlasName, params string[] spriteNames) : this(atlasName, spriteNames.Select(n => new Sprite(n))) { }
        /// <summary>An atlas holding these sprites (for the Host).</summary>
        public SpriteAtlas(string atlasName, IEnumerable<Sprite> sprites) {
            name = atlasName;
            m_sprites.AddRange(sprites);
            m_placeholder = false;
        }

        public int spriteCount { get { return m_sprites.Count; } }

        /// <summary>A copy of the sprite of that name, or null if the atlas holds none (a placeholder atlas holds every name).</summary>
        public Sprite GetSprite(string name) {
            Sprite s = m_sprites.FirstOrDefault(x => x != null && x.name == name);
            if (s == null && m_placeholder) s = new Sprite(name);
            return s == null ? null : s.Copy(s.name + "(Clone)");
        }

        /// <summary>Fills the array with copies of the atlas's sprites, in order; returns how many it wrote.</summary>
        public int GetSprites(Sprite[] sprites) {
            int n = Mathf.Min(sprites.Length, m_sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = m_sprites[i].Copy(m_sprites[i].name + "(Clone)");
            return n;
        }
    }
}
