/*
 * Door orientation, Horizontal at 0 or Vertical at 1; the default value is Horizontal.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public enum DoorType
    {
        Horizontal,
        Vertical,
    }
}
