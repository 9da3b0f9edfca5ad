/*
 * Runs a Behavior Designer action that moves a NavMeshAgent straight away from target. Each
 * destination lies lookAheadDistance beyond the agent on the line from target through it, and must
 * be on the NavMesh. SetDestination also updates faceDirection and the move animation, and
 * schedules the next re-plan half a second later through timer. OnUpdate succeeds once the agent
 * is farther than fleedDistance from target. It fails, taking 20 from fleeHP, if the agent arrives
 * without having moved, can't get a new point, or stops before arriving.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    using UnityEngine.AI;
    using BehaviorDesigner.Runtime.Tasks;
    using BehaviorDesigner.Runtime;

    [TaskCategory("LORLEDOR")]
    [TaskDescription("Control enemy flee.")]
    public class Flee : Action
    {
        [Tooltip("The GameObject that the agent is fleeing from")]
        public SharedGameObject target;
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;
        /// <summary>
        /// Compared against the straight-line distance to target, height included.
        /// </summary>
        [Tooltip("The agent has fleed when the magnitude is greater than this value")]
        public SharedFloat fleedDistance = 20;
        /// <summary>
        /// Shared counter lowered by 20 on every failure path in OnUpdate.
        /// </summary>
        [Tooltip("The agent has fleed when the magnitude is greater than this value")]
        public SharedInt fleeHP = 20;
        [Tooltip("The distance to look ahead when fleeing")]
        public SharedFloat lookAheadDistance = 5;

        [Tooltip("The speedCoefficient of the agent")]
        public SharedFloat speedCoefficient;
        [Tooltip("The speed of the agent")]
        public SharedFloat speed = 10;
        [Tooltip("The angular speed of the agent")]
        public SharedFloat angularSpeed = 120;
        [Tooltip("The agent has arrived when the destination is less than the specified amount")]
        public SharedFloat arriveDistance = 0.2f;

        // True once the agent has started moving toward the current destination
        private bool hasMoved;
        // Internal references to the attached component
        private NavMeshAgent navMeshAgent;

        private Vector2 lastMoveDir;
        /// <summary>
        /// Absolute Time.time at which the next re-plan is due; only SetDestination moves it
        /// forward.
        /// </summary>
        private float timer;

        public override void OnStart()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
            // The NavMeshAgent speed is speed times speedCoefficient, so a zero coefficient leaves
            // the agent unable to move.
            navMeshAgent.speed = speed.Value * speedCoefficient.Value;
            navMeshAgent.angularSpeed = angularSpeed.Value;
            navMeshAgent.isStopped = false;

            hasMoved = false;

            // The result is ignored here; if this first point fails, the agent keeps its previous
            // destination.
            SetDestination(Target());
        }

        public override TaskStatus OnUpdate()
        {
            // 是否逃到安全范围
            if (Vector3.Magnitude(transform.position - target.Value.transform.position) > fleedDistance.Value)
            {
                return TaskStatus.Success;
            }

            // 是否到达目标位置
            if (HasArrived())
            {
                // 没有更远的目标了
                if (!hasMoved)
                {
                    // Arriving while hasMoved is still false means the agent reached the point
                    // without ever showing velocity, so fleeing is treated as cornered.
                    fleeHP.Value -= 20;
                    return TaskStatus.Failure;
                }

                // 没找到逃避点
                if (!SetDestination(Target()))
                {
                    fleeHP.Value -= 20;
                    return TaskStatus.Failure;
                }

                // Cleared so the next check on the fresh destination must first see velocity
                // before a stall counts.
                hasMoved = false;
            }
            else
            {
                //移动中
                float sqrSpeed = navMeshAgent.velocity.sqrMagnitude;
                // A stop after the agent had been moving, before it arrived, is treated as
                // blocked.
                if (hasMoved && sqrSpeed <= 0)
                {
                    fleeHP.Value -= 20;
                    return TaskStatus.Failure;
                }

                hasMoved = sqrSpeed > 0;
            }

            // 每0.5秒换一个逃跑点
            if (Time.time > timer)
            {
                // Because SetDestination only resets timer when sampling succeeds, a failed
                // re-plan is retried on every update.
                Debug.Log("time");
                SetDestination(Target());
            }
            // 逃跑途中
            return TaskStatus.Running;
        }

        private Vector3 Target()
        {
            // Example: agent at (0,0,0), target at (3,0,4), lookAheadDistance 5, gives (-3,0,-4).
            return transform.position + (transform.position - target.Value.transform.position).normalized * lookAheadDistance.Value;
        }

        private bool SetDestination(Vector3 destination)
        {
            // 找不到逃跑点
            if (!SamplePosition(destination)) return false;

            Vector3 dir = destination - transform.position;
            // Flattened to the XZ plane, so faceDirection and the animation ignore height.
            dir = (new Vector3(dir.x, 0, dir.z)).normalized;
            if (dir != Vector3.zero)
            {
                faceDirection.Value = dir;
            }

            Vector2 tempvector = new Vector2(dir.x, dir.z);

            GetComponent<AnimationController>().SetAnimation(AnimationType.Move, tempvector, 0);
            timer = Time.time + 0.5f;
            // The unsampled destination is passed on; the sample only decides whether one exists.
            return navMeshAgent.SetDestination(destination);
        }

        protected bool SamplePosition(Vector3 position)
        {
            NavMeshHit hit;
            // A search radius of float.MaxValue accepts the nearest NavMesh point at any distance,
            // and the hit itself is discarded.
            return NavMesh.SamplePosition(position, out hit, float.MaxValue, NavMesh.AllAreas);
        }

        public override void OnReset()
        {
            base.OnReset();
            // Reset the public properties back to their original values
            fleedDistance = 20;
            lookAheadDistance = 5;
            target = null;
        }

        /// <summary>
        /// A pending path counts as infinitely far, so a destination set this frame is never
        /// reported as already reached.
        /// </summary>
        protected bool HasArrived()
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
    }
}
