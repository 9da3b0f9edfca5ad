/*
 * Two tile color paint modes, Tile at 0 and Vertex at 1.
 */
namespace CreativeSpore.SuperTilemapEditor
{
    public enum eTileColorPaintMode
    {
        Tile,
        Vertex,
    }
}
