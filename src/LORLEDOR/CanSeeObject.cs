/*
 * Behavior tree condition that succeeds when an object is inside the agent's view cone and range
 * with no wall in between, storing it in a shared variable. OnStart caches the NPC's target.
 * OnUpdate tests that target directly, or, when there is none, scans a layer mask and keeps the
 * in-sight object closest to the facing direction. The cone is measured against the shared
 * faceDirection rather than the transform's forward, so another task must keep that vector
 * current.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Multiverse.LORLEDOR
{
    [TaskDescription("Check to see if the any objects are within sight of the agent.")]
    [TaskCategory("LORLEDOR")]
    public class CanSeeObject : Conditional
    {
        [Tooltip("The object that we are searching for")]
        GameObject targetObject;

        [Tooltip("The tag of the object that we are searching for")]
        public SharedString targetTag;
        [Tooltip("The LayerMask of the objects that we are searching for")]
        public LayerMask objectLayerMask;
        [Tooltip("The LayerMask of the objects to ignore when performing the line of sight check")]
        public LayerMask ignoreLayerMask = 1 << LayerMask.NameToLayer("Ignore Raycast");
        [Tooltip("The field of view angle of the agent (in degrees)")]
        public SharedFloat fieldOfViewAngle = 90;
        [Tooltip("The distance that the agent can see")]
        public SharedFloat viewDistance = 1000;
        [Tooltip("The object that is within sight")]
        public SharedGameObject returnedObject;
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;

        /// <summary>
        /// Scratch field that LineOfSight overwrites on each raycast hit.
        /// </summary>
        private LORLEDOR_Object hitObject;

        public override void OnStart()
        {
            targetObject = GetComponent<Obj_Base_NPC>().targetObject;
        }

        public override TaskStatus OnUpdate()
        {
            //There is already a object in sight
            if (targetObject != null && !targetObject.GetComponent<PlayerController>().isHiden && !GetComponent<Obj_Base_NPC>().m_isFreeze)
            {
                float temp;
                returnedObject.Value = WithinSight(transform, fieldOfViewAngle.Value, viewDistance.Value, targetObject, out temp, ignoreLayerMask);

            } else if (targetObject == null)
            {

                //target need to reset
                returnedObject.Value = WithinSightByLayerMask();
            }
            else if (!string.IsNullOrEmpty(targetTag.Value))
            {
            }
            // When the cached target is hidden or the NPC is frozen, no branch above writes
            // returnedObject. It keeps its previous value, and this check decides the result.
            if (returnedObject.Value != null && !returnedObject.Value.GetComponent<PlayerController>().isHiden && !GetComponent<Obj_Base_NPC>().m_isFreeze)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        private GameObject WithinSightByLayerMask()
        {
            GameObject _returnedObject = null;
            Collider[] colliders = Physics.OverlapSphere(transform.position, viewDistance.Value, objectLayerMask);
            if (colliders != null && colliders.Length > 0)
            {
                // Starting at infinity lets the first in-sight collider win. Later ones replace it
                // only with a strictly smaller angle, so on a tie the earlier collider is kept.
                float minAngle = Mathf.Infinity;
                for (int i = 0; i < colliders.Length; i++)
                {
                    float tempAngle;
                    GameObject temreturnedObject;
                    if ((temreturnedObject = WithinSight(transform, fieldOfViewAngle.Value, viewDistance.Value, colliders[i].gameObject, out tempAngle, ignoreLayerMask)) != null && tempAngle < minAngle)
                    {
                        minAngle = tempAngle;
                        _returnedObject = temreturnedObject;
                    }
                }
            }

            return _returnedObject;
        }

        // Returns the object that is within sight of the agent.
        public GameObject WithinSight(Transform transform, float fieldOfViewAngle, float viewDistance, GameObject targetObject, out float angle, int ignoreLayerMask)
        {
            if (targetObject == null)
            {
                angle = 0;
                return null;
            }

            Vector3 direction = targetObject.transform.position - transform.position;
            // Height is dropped, so distance and angle are measured on the ground plane; a target
            // 3 units above and 4 across counts as 4 away.
            direction.y = 0;
            angle = Vector3.Angle(direction, faceDirection.Value);
            // Both bounds are strict. With viewDistance 1000 and fieldOfViewAngle 90, a target
            // exactly 1000 away or exactly 45 degrees off faceDirection is out of sight.
            if (direction.magnitude < viewDistance && angle < fieldOfViewAngle * 0.5f)
            {
                if (LineOfSight(transform, targetObject, ignoreLayerMask) != null)
                {
                    return targetObject;
                }
            }
            return null;
        }

        // Perform the raycast from the agent to the object; a wall in between blocks the sight.
        public GameObject LineOfSight(Transform transform, GameObject targetObject, int ignoreLayerMask)
        {
            // The ray covers the full 3D segment from agent to target, and every hit is checked,
            // not only the nearest. Any hit carrying an Obj_Base_Wall component blocks sight; all
            // other objects are passed through.
            foreach (RaycastHit hit in Physics.RaycastAll(transform.position, (targetObject.transform.position - transform.position), Vector3.Distance(targetObject.transform.position, transform.position)))
            {
                hitObject = hit.transform.GetComponent<LORLEDOR_Object>();
                if (hitObject is Obj_Base_Wall)
                {
                    return null;
                }
            }
            return targetObject;
        }

        public override void OnDrawGizmos()
        {
            DrawLineOfSight(Owner.transform, fieldOfViewAngle.Value, 0, viewDistance.Value);
        }

        private void DrawLineOfSight(Transform transform, float fieldOfViewAngle, float angleOffset, float viewDistance)
        {
        }
    }
}
