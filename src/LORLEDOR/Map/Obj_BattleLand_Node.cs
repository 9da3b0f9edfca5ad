/*
 * Concrete node view whose arrival and leave hooks do nothing, leaving only base behaviour.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class Obj_BattleLand_Node : Obj_Base_Node
    {
        protected override void OnArrivalHere()
        {
        }

        protected override void OnLeaveHere()
        {
        }
    }
}
