/*
 * Behavior tree action that, on start, moves the agent to a shared target's position plus a fixed
 * offset, then succeeds on its first update.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    public class SetTransformByOBJ : Action
    {
	    public SharedGameObject m_btTarget;
	    public Vector3 m_btOffset;

	    public override void OnStart()
	    {
		    transform.position = m_btTarget.Value.transform.position + m_btOffset;
	    }

	    public override TaskStatus OnUpdate()
	    {
		    return TaskStatus.Success;
	    }
    }
}
