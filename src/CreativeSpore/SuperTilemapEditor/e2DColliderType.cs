/*
 * Lists two 2D collider kinds, named after Unity's EdgeCollider2D and PolygonCollider2D.
 */
namespace CreativeSpore.SuperTilemapEditor
{
    public enum e2DColliderType
    {
        EdgeCollider2D,
        PolygonCollider2D,
    }
}
