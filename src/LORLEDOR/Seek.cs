/*
 * Runs a Behavior Designer action that steers a NavMeshAgent toward target, or toward
 * targetPosition when target is null. It succeeds once within arriveDistance and otherwise
 * refreshes the destination, facing and move animation on every update. On an Obj_TyrantDiglett it
 * also drops a target with no LORLEDOR_Object, or one already picked up, and fails. It then aims
 * 0.3 units along +z from the target and snaps onto that point when it arrives.
 */
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	using UnityEngine.AI;
	using BehaviorDesigner.Runtime.Tasks;
	using BehaviorDesigner.Runtime;
	using UnityEngine.Serialization;

	[TaskCategory("LORLEDOR")]
	[TaskDescription("Seek the target specified using the Unity NavMesh.")]
	public class Seek : Action
	{
		[Tooltip("The GameObject that the agent is seeking")]
		public SharedGameObject target;
        [Tooltip("If target is null then use the target position")]
        public SharedVector3 targetPosition;
		[Tooltip("The object is forward")]
		public SharedVector3 faceDirection;
		[Tooltip("The speedCoefficient of the agent")]
		public SharedFloat speedCoefficient;
		[Tooltip("The speed of the agent")]
		public SharedFloat speed = 10;
		[Tooltip("The angular speed of the agent")]
		public SharedFloat angularSpeed = 120;
		[Tooltip("The agent has arrived when the destination is less than the specified amount")]
		public SharedFloat arriveDistance = 0.2f;
		/// <summary>
		/// When true, facing points at target instead of along the path, so target must then be
		/// non-null.
		/// </summary>
		[Tooltip("The speedCoefficient of the agent")]
		public bool isFaceToPlayer;
		// Internal references to the attached component
		private NavMeshAgent navMeshAgent;

		/// <summary>
		/// Shared by OnStart and OnUpdate, which both work out the facing in the same way.
		/// </summary>
		Vector3 direction;

		public override void OnStart()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
			navMeshAgent.speed = speed.Value * speedCoefficient.Value;
            navMeshAgent.angularSpeed = angularSpeed.Value;
            navMeshAgent.isStopped = false;

            // The destination is set before steeringTarget is read, so the first facing uses the
            // new path.
            navMeshAgent.SetDestination(Target());

			if (isFaceToPlayer)
			{
				direction = target.Value.transform.position - transform.position;
			}
			else
			{
				direction = navMeshAgent.steeringTarget - transform.position;
			}
			// Flattened to the XZ plane; a zero result leaves faceDirection as it was.
			direction = (new Vector3(direction.x, 0, direction.z)).normalized;
			if (direction != Vector3.zero)
			{
				faceDirection.Value = direction;
			}

			Vector2 tempvector = new Vector2(direction.x, direction.z);

			GetComponent<AnimationController>().SetAnimation(AnimationType.Move, tempvector, 0);
		}

        // Seek the destination. Return success once the agent has reached the destination.
        // Return running if the agent hasn't reached the destination yet
        public override TaskStatus OnUpdate()
        {
            // 判断 是否丢失 跟 随宠物
            if (GetComponent<Obj_TyrantDiglett>() && target.Value != null)
            {
                // A target with no LORLEDOR_Object component is dropped, and the task fails.
                LORLEDOR_Object temp = target.Value.transform.GetComponent<LORLEDOR_Object>();
                if (temp == null)
                {
                    target.Value = null;
                    navMeshAgent.isStopped = true;
                    return TaskStatus.Failure;
                }
                // Items and weapons with hasPicked set are dropped as targets; any other
                // LORLEDOR_Object stays a valid target.
                if (temp is Obj_Base_Item)
                {
                    if ((temp as Obj_Base_Item).hasPicked)
                    {
                        target.Value = null;
                        navMeshAgent.isStopped = true;
                        return TaskStatus.Failure;
                    }
                }
                else if (temp is Obj_Base_Weapon)
                {
                    if ((temp as Obj_Base_Weapon).hasPicked)
                    {
                        target.Value = null;
                        navMeshAgent.isStopped = true;
                        return TaskStatus.Failure;
                    }
                }
            }

            //到达目标
            if (HasArrived())
            {
                navMeshAgent.isStopped = true;

                if (GetComponent<Obj_TyrantDiglett>() && target.Value != null)
                {
                    // Snaps the agent onto the same +z offset point that Target aims for.
                    transform.position = target.Value.transform.position + Vector3.forward * 0.3f;
                }
                return TaskStatus.Success;
            }

			// The agent is restarted here, and its destination is set again on every update, so a
			// moving target is tracked.
			navMeshAgent.isStopped = false;
			navMeshAgent.SetDestination(Target());

			if (isFaceToPlayer)
			{
				direction = target.Value.transform.position - transform.position;
			}
			else
			{
				direction = navMeshAgent.steeringTarget - transform.position;
			}
			direction = (new Vector3(direction.x, 0, direction.z)).normalized;
			if (direction != Vector3.zero)
			{
				faceDirection.Value = direction;
			}

			Vector2 tempvector = new Vector2(direction.x, direction.z);

			GetComponent<AnimationController>().SetAnimation(AnimationType.Move, tempvector, 0);
			return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            navMeshAgent.isStopped = true;
        }

        /// <summary>
        /// A pending path counts as infinitely far, so the task cannot succeed on the frame a new
        /// destination is set.
        /// </summary>
        private bool HasArrived()
        {
            var remainingDistance = 0.0f;

            if (navMeshAgent.pathPending)
            {
                remainingDistance = float.PositiveInfinity;
            }
            else
            {
                remainingDistance = navMeshAgent.remainingDistance;
            }

            return remainingDistance <= arriveDistance.Value;
        }

        //当前目标点，target任务变量优先级高
        private Vector3 Target()
        {
            if (target.Value != null)
            {
                // The 0.3 offset along world +z is used only when this object's LORLEDOR_Object is
                // an Obj_TyrantDiglett.
                if (transform.GetComponent<LORLEDOR_Object>() is Obj_TyrantDiglett)
                {
                    return target.Value.transform.position + Vector3.forward * 0.3f;
                }
                else
                {
                    return target.Value.transform.position;
                }
            }

            // Used only when target is null; a zero targetPosition sends the agent to the world
            // origin.
            return targetPosition.Value;
        }
    }
}
