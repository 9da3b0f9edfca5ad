/*
 * Three attack slots, Attack1 to Attack3, with values 0 to 2.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public enum NextAttack
    {
        Attack1,

        Attack2,

        Attack3
    }

}
