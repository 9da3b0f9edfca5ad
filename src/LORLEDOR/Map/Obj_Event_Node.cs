/*
 * Concrete node view; both hooks are empty, so it behaves exactly like the base.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class Obj_Event_Node : Obj_Base_Node
    {
        protected override void OnArrivalHere()
        {
        }

        protected override void OnLeaveHere()
        {
        }
    }
}
