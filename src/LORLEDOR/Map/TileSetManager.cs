/*
 * Resolves sprite names to the tile sets that own their atlases. Init fills a dictionary keyed by
 * atlas name from m_tileSetArray and marks every set visible. GetTileSetBySpriteName takes the
 * second underscore-separated token of a sprite name as that key. GetSpritesInTileSet concatenates
 * the sprites of all atlases in a set. Init must run before any lookup.
 */
namespace Multiverse.LORLEDOR.Map
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.U2D;

    [Serializable]
    public class TileSet
    {
        public String name;
        [HideInInspector]
        public Boolean m_isVisiable;
        public SpriteAtlas[] m_spriteAtlasArray;
    }

    public class TileSetDictionary : SerializableDictionary<String, TileSet>
    {
    }

    public class TileSetManager : MonoSingleton<TileSetManager>
    {
        public TileSet[] m_tileSetArray;

        private Dictionary<String, TileSet> m_tileSetDictionary;

        public void Init()
        {
            // Keys are atlas names; Dictionary.Add throws if two atlases share a name, even across
            // different tile sets.
            m_tileSetDictionary = new TileSetDictionary();

            foreach (var _tempTileSet in m_tileSetArray)
            {
                _tempTileSet.m_isVisiable = true;

                foreach (var _tempAtlas in _tempTileSet.m_spriteAtlasArray)
                {
                    m_tileSetDictionary.Add(_tempAtlas.name, _tempTileSet);
                }
            }
        }

        public List<Sprite> GetSpritesInTileSet(TileSet _tileSet)
        {
            List<Sprite> _tempList = new List<Sprite>();
            foreach (var _tempAtlas in _tileSet.m_spriteAtlasArray)
            {
                _tempList.AddRange(GetSpritesInSpriteAtlas(_tempAtlas).ToList());
            }

            return _tempList;
        }

        public TileSet GetTileSetBySpriteName(String _spriteName)
        {
            // Empty names and names without an underscore return null without logging.
            if (String.Empty != _spriteName && _spriteName.Contains('_'))
            {
                // For a name like "a_b_c", Split gives ["a","b","c"] and "b" is looked up; an
                // unknown key logs an error and falls through to return null.
                if (m_tileSetDictionary.TryGetValue(_spriteName.Split('_')[1], out TileSet _tempTileSet))
                {
                    return _tempTileSet;
                }
                else
                {
                    Debug.LogError("Cannot find tile set by sprite name——" + _spriteName);
                }
            }

            return null;
        }

        private Sprite[] GetSpritesInSpriteAtlas(SpriteAtlas _spriteAtlas)
        {
            // The array is sized from spriteCount, and GetSprites then fills it with the atlas's
            // sprites.
            Sprite[] _spriteArray = new Sprite[_spriteAtlas.spriteCount];
            _spriteAtlas.GetSprites(_spriteArray);

            return _spriteArray;
        }
    }
}
