/*
 * Combinable flags: None is zero and each other member is one bit, so rotation and both flips can
 * be set together.
 */
using System;

namespace CreativeSpore.SuperTilemapEditor
{
    [Flags]
    public enum eTileFlags
    {
        None = 0,
        Updated = 1,
        Rot90 = 2,
        FlipV = 4,
        FlipH = 8,
    }
}
