/*
 * Tags a parameter's value kind: none, bool, int, float, object or string.
 */
namespace CreativeSpore.SuperTilemapEditor
{
    public enum eParameterType
    {
        None,
        Bool,
        Int,
        Float,
        Object,
        String,
    }
}
