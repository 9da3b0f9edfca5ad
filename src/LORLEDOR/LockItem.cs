/*
 * Calls LockItem on the Obj_TyrantDiglett component once when the task starts, then succeeds on
 * its first update.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Multiverse.LORLEDOR
{
    public class LockItem : Action
    {
        private Obj_TyrantDiglett m_obj_TyrantDiglett;

        public override void OnStart()
        {
            m_obj_TyrantDiglett = transform.GetComponent<Obj_TyrantDiglett>();
            m_obj_TyrantDiglett.LockItem();
        }
        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }

}
