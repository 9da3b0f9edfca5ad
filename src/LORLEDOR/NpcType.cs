/*
 * NPC kinds, Normal at 0 or Boss at 1; IStiffness.CurrNpcType holds one.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public enum NpcType
    {
        Normal,

        Boss
    }
}
