/*
 * Bit flags, each a distinct power of two, so modes combine with bitwise OR.
 */
using System;

namespace CreativeSpore.SuperTilemapEditor
{
    [Flags]
    public enum eAutotilingMode
    {
        Self = 1,
        Other = 2,
        Group = 4,
        EmptyCells = 8,
        TilemapBounds = 16,
    }
}
