/*
 * Records a tile change as the tileset and sprite before and after it. Unlike the operations that
 * hold objects, it keeps no LORLEDOR_Object and changes no reference count.
 */
namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Operation_ChangeTile : EditorOperation
            {
                public TileSet m_preTileSet;
                public TileSet m_postTileSet;
                public UnityEngine.Sprite m_preSprite;
                public UnityEngine.Sprite m_postSprite;

                /// <summary>
                /// Each tileset comes before its sprite, with the pre pair first.
                /// </summary>
                public Operation_ChangeTile(TileSet _preTileSet, UnityEngine.Sprite _preSprite, TileSet _postTileSet, UnityEngine.Sprite _postSprite)
                {
                    m_editorOperation = EditorOperationEnum.ChangeTile;

                    m_preTileSet = _preTileSet;
                    m_preSprite = _preSprite;

                    m_postTileSet = _postTileSet;
                    m_postSprite = _postSprite;
                }
            }
        }

    }
}
