/*
 * Adds m_incrementing to the shared int m_btIntParam on each update and succeeds at once; a
 * negative value counts down.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class IntIncrementing : Action
    {
        public SharedInt m_btIntParam;
        public int m_incrementing;

        public override TaskStatus OnUpdate()
        {
            m_btIntParam.Value += m_incrementing;
            return TaskStatus.Success;
        }
    }

}
