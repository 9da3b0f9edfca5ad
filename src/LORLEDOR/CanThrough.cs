/*
 * Behavior tree condition that checks whether a dash toward the NPC's target is clear of blocking
 * map objects. OnStart fixes a flat unit direction to the target and two start points offset to
 * either side. OnUpdate casts three parallel rays of dash length, from the centre and from both
 * sides. It fails on the first water, wall, tree, steel trap, box or boundary hit.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Multiverse.LORLEDOR
{
    [TaskDescription("Check to see if the any objects are stunning in the way.")]
    [TaskCategory("LORLEDOR")]
    public class CanThrough : Conditional
    {
        [Tooltip("dash distance")]
        public SharedFloat dashDistance;
        private GameObject targetObject;
        private LORLEDOR_Object hitObject;

        private Vector3 direction;
        private Vector3 startPointRight;
        
        private Vector3 startPointLeft;

        

        public override void OnStart()
        {
            // Target, direction and side points are sampled once at start, so the rays follow
            // where the target was then, not where it moves later.
            targetObject = GetComponent<Obj_Base_NPC>().targetObject;
            if (targetObject == null)
            {
                return;
            }
            Vector3 tempDirection = targetObject.transform.position - transform.position;
            direction = new Vector3(tempDirection.x, 0, tempDirection.z).normalized;

            // (z, 0, -x) is the direction rotated 90 degrees in the ground plane. For direction
            // (0,0,1), the right point sits 0.21 units along +x and the left point 0.21 along -x,
            // checking a lane 0.42 wide.
            startPointRight = transform.position + new Vector3(direction.z, 0, -direction.x) * 0.21f;
            startPointLeft = transform.position + new Vector3(-direction.z, 0, direction.x) * 0.21f;
        }

        public override TaskStatus OnUpdate()
        {
            if (targetObject != null)
            {
              
                // Every hit is tested, because RaycastAll returns hits in no fixed order and any
                // one of them can block.
                foreach (RaycastHit hit in Physics.RaycastAll(transform.position, direction, dashDistance.Value))
                {
                    hitObject = hit.transform.GetComponent<LORLEDOR_Object>();
                    if (hitObject is Obj_Water || hitObject is Obj_Base_Wall || hitObject is LORLEDOR.Map.Obj_Tree || hitObject is Obj_SteelTrap || hitObject is Obj_Box || hitObject is Obj_Boundary)
                    {
                        return TaskStatus.Failure;
                    }
                }

                foreach (RaycastHit hit in Physics.RaycastAll(startPointLeft, direction, dashDistance.Value))
                {
                    hitObject = hit.transform.GetComponent<LORLEDOR_Object>();
                    if (hitObject is Obj_Water || hitObject is Obj_Base_Wall || hitObject is LORLEDOR.Map.Obj_Tree || hitObject is Obj_SteelTrap || hitObject is Obj_Box || hitObject is Obj_Boundary)
                    {
                        return TaskStatus.Failure;
                    }
                }

                foreach (RaycastHit hit in Physics.RaycastAll(startPointRight, direction, dashDistance.Value))
                {
                    hitObject = hit.transform.GetComponent<LORLEDOR_Object>();
                    if (hitObject is Obj_Water || hitObject is Obj_Base_Wall || hitObject is LORLEDOR.Map.Obj_Tree || hitObject is Obj_SteelTrap || hitObject is Obj_Box || hitObject is Obj_Boundary)
                    {
                        return TaskStatus.Failure;
                    }
                }
                return TaskStatus.Success;
            }
            // With no target there is nowhere to dash, so the check fails.
            return TaskStatus.Failure;
        }
    }
}
