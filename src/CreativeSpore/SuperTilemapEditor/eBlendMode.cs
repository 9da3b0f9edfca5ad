/*
 * Five blend modes with implicit values from AlphaBlending at 0 to Divide at 4.
 */
namespace CreativeSpore.SuperTilemapEditor
{
    public enum eBlendMode
    {
        AlphaBlending,
        Additive,
        Subtractive,
        Multiply,
        Divide,
    }
}
