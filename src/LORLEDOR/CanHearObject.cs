/*
 * Behavior tree condition that succeeds when an object is within hearing range of the agent and
 * stores that object in a shared variable. OnStart caches the NPC's current target. OnUpdate
 * checks the target's distance when the target is present and not hidden and the NPC is not
 * frozen. Otherwise it falls back to a sphere query on a layer mask.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Multiverse.LORLEDOR
{
    [TaskDescription("Check to see if the any objects are within ear of the agent.")]
    [TaskCategory("LORLEDOR")]
    public class CanHearObject : Conditional
    {
        [Tooltip("The object that we are searching for")]
        GameObject targetObject;

        [Tooltip("The LayerMask of the objects that we are searching for")]
        public LayerMask objectLayerMask;
        [Tooltip("The object that is within sight")]
        public SharedGameObject returnedObject;
        [Tooltip("The distance that the agent can see")]
        public SharedFloat hearDistance = 10f;

        public override void OnStart()
        {
            // The target is read once per task start, so a target change on the NPC is not seen
            // until the task restarts.
            targetObject = GetComponent<Obj_Base_NPC>().targetObject;
        }
           

        public override TaskStatus OnUpdate()
        {
            //There is already a object in sight
            if (targetObject != null && !targetObject.GetComponent<PlayerController>().isHiden && !GetComponent<Obj_Base_NPC>().m_isFreeze)
            {
                // Distance is full 3D and inclusive, so with hearDistance 10 a target exactly 10
                // units away counts. An out-of-range cached target fails outright, without trying
                // the sphere query.
                if (Vector3.Distance(transform.position, targetObject.transform.position) <= hearDistance.Value)
                {
                    returnedObject.Value = targetObject;
                    return TaskStatus.Success;
                }
            }
            else
            {
                //target need to reset
                Collider[] colliders = Physics.OverlapSphere(transform.position, hearDistance.Value, objectLayerMask);
                if (colliders != null && colliders.Length > 0)
                {
                    // The first collider the query returns is taken; colliders are not ordered by
                    // distance.
                    returnedObject.Value = colliders[0].gameObject;
                    return TaskStatus.Success;
                }
            }
            return TaskStatus.Failure;
        }

       
    }
}
