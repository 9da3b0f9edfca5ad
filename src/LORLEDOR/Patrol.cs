/*
 * Runs a Behavior Designer action that walks a NavMeshAgent through the waypoints, in order or at
 * random, and returns Running until it is stopped. On each update it moves to a new index after
 * arriving, then faces along the agent's steeringTarget and plays the move animation. It also sets
 * the destination again every update. It fails only when the waypoint list is empty, and OnEnd
 * stops the agent.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;
    using UnityEngine.AI;
    using BehaviorDesigner.Runtime.Tasks;
    using BehaviorDesigner.Runtime;
    using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

    [TaskCategory("LORLEDOR")]
    [TaskDescription("patrol specified using the Unity NavMesh.")]
    public class Patrol : Action
    {
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;
        [Tooltip("The speed of the agent")]
        public SharedFloat speed = 10;
        [Tooltip("The angular speed of the agent")]
        public SharedFloat angularSpeed = 120;
        [Tooltip("The agent has arrived when the destination is less than the specified amount")]
        public SharedFloat arriveDistance = 0.2f;
        [Tooltip("Should the agent patrol the waypoints randomly?")]
        public SharedBool randomPatrol = false;
        [Tooltip("The waypoints to move to")]
        public SharedGameObjectList waypoints;

        // The current index in the waypoints array
        private int waypointIndex;
        // Internal references to the attached components
        private NavMeshAgent navMeshAgent;

        public override void OnStart()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
            navMeshAgent.speed = speed.Value;
            navMeshAgent.angularSpeed = angularSpeed.Value;
            navMeshAgent.isStopped = false;
        }

        public override TaskStatus OnUpdate()
        {
            // 没有巡逻点，失败
            if (waypoints.Value.Count == 0)
            {
                return TaskStatus.Failure;
            }

            // 到达巡逻点
            if (HasArrived())
            {
                if (randomPatrol.Value)
                {
                    // 如果有 1个 巡逻点，巡逻点下标为 0
                    if (waypoints.Value.Count == 1)
                        waypointIndex = 0;
                    else
                    {
                        // 如果到达随机巡逻点和现在巡逻点看一样，重新生成，直到随机不一样的巡逻点为止
                        var newWaypointIndex = waypointIndex;
                        while (newWaypointIndex == waypointIndex)
                        {
                            // Random.Range on ints excludes the upper bound, so any valid index
                            // can be drawn; with two or more waypoints the loop keeps drawing
                            // until it gets an index other than the current one.
                            newWaypointIndex = Random.Range(0, waypoints.Value.Count);
                        }
                        waypointIndex = newWaypointIndex;
                    }
                }
                // Move to the next index
                else
                {
                    // With three waypoints the order is 0, 1, 2, 0, and so on.
                    waypointIndex = (waypointIndex + 1) % waypoints.Value.Count;
                }
            }

            // steeringTarget is the next corner on the agent's current path, so facing follows the
            // path rather than the waypoint itself.
            Vector3 dir = navMeshAgent.steeringTarget - transform.position;
            dir = (new Vector3(dir.x, 0, dir.z)).normalized;
            if (dir != Vector3.zero)
            {
                faceDirection.Value = dir;
            }

            Vector2 tempvector = new Vector2(dir.x, dir.z);
            GetComponent<AnimationController>().SetAnimation(AnimationType.Move, tempvector, 0);

            // Setting the destination on every update keeps the agent heading to the current
            // waypoint even if that waypoint object moves.
            navMeshAgent.SetDestination(Target());

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            navMeshAgent.isStopped = true;
        }

        // 到达巡逻点
        private bool HasArrived()
        {
            var remainingDistance = navMeshAgent.pathPending ? float.PositiveInfinity : navMeshAgent.remainingDistance;
            return remainingDistance <= arriveDistance.Value;
        }

        private Vector3 Target()
        {
            // If the list has shrunk below the current index, the agent's own position is
            // returned, so it counts as arrived at once and a new index is chosen.
            if (waypointIndex >= waypoints.Value.Count) return transform.position;
            return waypoints.Value[waypointIndex].transform.position;
        }
    }
}
