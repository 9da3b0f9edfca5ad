/*
 * Three tile collider options with implicit values: None 0, Full 1, Polygon 2.
 */
namespace CreativeSpore.SuperTilemapEditor
{
    public enum eTileCollider
    {
        None,
        Full,
        Polygon,
    }
}
