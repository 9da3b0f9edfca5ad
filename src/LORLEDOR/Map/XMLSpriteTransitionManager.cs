/*
 * Singleton holding four serialized int-to-string tables for converting between XML map data and
 * sprites. One table covers the background ground, and three cover static items on the ground and
 * on the first and second layers.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// 管理XML <<-->> Sprite 的轉換
    /// </summary>
    public class XMLSpriteTransitionManager : MonoSingleton<XMLSpriteTransitionManager>
    {
        // Xml-SpriteType
        public BackGroundTransitionDictionary BackGroundTransitionDictionary;
        public StaticItemTransitionDictionary StaticItemOnGroundTransitionDictionary;
        public StaticItemTransitionDictionary StaticItemFirstTransitionDictionary;
        public StaticItemTransitionDictionary StaticItemSecondTransitionDictionary;
    }

    /// <summary>
    /// Named subclasses give each generic dictionary a concrete serializable type that the
    /// Inspector can show.
    /// </summary>
    [System.Serializable]
    public class BackGroundTransitionDictionary : SerializableDictionary<int, string> { }
    [System.Serializable]
    public class StaticItemTransitionDictionary : SerializableDictionary<int, string> { }
}
