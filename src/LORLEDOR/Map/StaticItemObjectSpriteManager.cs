/*
 * Holds, per StaticItemObjectName, how a static item is laid out: its occupied area, sprite
 * offset, location area and an against-wall flag, all in an Inspector-editable dictionary on a
 * singleton.
 */
using UnityEngine;
namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// 通用子类
    /// </summary>
    [System.Serializable]
    public class StaticItemObjectSpriteSetting
    {
        public StaticItemObjectName SpriteName;
        [Tooltip("IntVector2")]
        public Vector2 OccupyAreaSize;
        [Tooltip("IntVector2")]
        public Vector2 SpriteOffset;
        [Tooltip("The location of dynamic object")]
        public StaticItemObjectPositionArea LocationArea;
        public bool isAgainstWall;
    }
    [System.Serializable]
    public class StaticItemObjectSpriteDictionary : SerializableDictionary<StaticItemObjectName, StaticItemObjectSpriteSetting> { }
    /// <summary>
    /// 管理静态物体显示样子的
    /// </summary>
    public class StaticItemObjectSpriteManager : MonoSingleton<StaticItemObjectSpriteManager>
    {
        [SerializeField]
        public StaticItemObjectSpriteDictionary StaticItemObjectSpriteSettingDictionary;
    }
}
