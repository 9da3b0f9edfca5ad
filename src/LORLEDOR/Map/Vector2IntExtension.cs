/*
 * Compares two Vector2Int values component by component and is true only when both x and y match.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public static class Vector2IntExtension
    {
        public static bool Same(this Vector2Int self, Vector2Int target)
        {
            return self.x == target.x && self.y == target.y;
        }
    }
}
