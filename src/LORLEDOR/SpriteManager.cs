/*
 * Loads sprites from SpriteAtlas assets under Resources and caches them by sprite name in one
 * shared dictionary. GetSpriteById turns the id into a SpriteType name, and the two-argument
 * GetSpriteByName loads from m_spriteAtlasPath plus the atlas name. The one-argument overload only
 * reads the cache.
 */
using LumenWorks.Framework.IO.Csv;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace Multiverse.LORLEDOR {
    public class SpriteManager : MonoSingleton<SpriteManager> {
        [SerializeField]
        private string m_spriteAtlasPath;

        private Dictionary<string, Sprite> m_spriteBuffer = new Dictionary<string, Sprite>();

        public Sprite GetSpriteById(int _spriteId) {
            SpriteType spriteType = (SpriteType)_spriteId;
            string spriteName = spriteType.ToString();

            Sprite sprite;
            if (m_spriteBuffer.TryGetValue(spriteName, out sprite)) {
                return sprite;
            }

            // The atlas name is the text before the first underscore, loaded without the
            // m_spriteAtlasPath prefix. For example, "Tree_Big" loads atlas "Tree".
            string spriteAtlasName = spriteName.Split('_')[0];
            SpriteAtlas spriteAtlas = Resources.Load<SpriteAtlas>(spriteAtlasName);

            if (spriteAtlas != null) {
                sprite = spriteAtlas.GetSprite(spriteName);
                m_spriteBuffer.Add(spriteName, sprite);
                return sprite;
            }

            Debug.LogError("spriteAtlasName not found");
            return null;
        }

        public Sprite GetSpriteByName(string _spriteName) {
            Sprite sprite;
            if (m_spriteBuffer.TryGetValue(_spriteName, out sprite)) {
                return sprite;
            }

            return null;
        }

        public Sprite GetSpriteByName(string _spriteAtlasName, string _spriteName) {
            Sprite sprite;
            // The cache key is the sprite name alone, so the same sprite name in two atlases
            // returns whichever was loaded first.
            if (m_spriteBuffer.TryGetValue(_spriteName, out sprite)) {
                return sprite;
            }

            SpriteAtlas spriteAtlas = Resources.Load<SpriteAtlas>(m_spriteAtlasPath + _spriteAtlasName);
            if (spriteAtlas != null) {
                sprite = spriteAtlas.GetSprite(_spriteName);
                m_spriteBuffer.Add(_spriteName, sprite);
                return sprite;
            }

            Debug.LogError(string.Format("spriteAtlasName ‘{0}’ not found", _spriteAtlasName));
            return null;
        }
    }
}
