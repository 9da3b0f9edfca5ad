/*
 * Collider choice of none, 2D or 3D; the underscores are needed because C# names can't start with
 * a digit.
 */
namespace CreativeSpore.SuperTilemapEditor
{
    public enum eColliderType
    {
        None,
        _2D,
        _3D,
    }
}
