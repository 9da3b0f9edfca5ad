/*
 * A conditional task that compares this agent's distance to a target with a shared threshold
 * distance. Both sides are compared squared, which avoids a square root: OnStart squares the
 * threshold once, and each update takes the squared length of the offset. The target is the shared
 * GameObject when one is set, and otherwise the shared position.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;

// Compare shared gameobject at this point and distance of shared target.
public class DistanceCompare : Conditional
{
    public enum Operation
    {
        LessThan, LessThanOrEqualTo, EqualTo, NotEqualTo, GreaterThanOrEqualTo, GreaterThan
    };

    public Operation operation;
    /// <summary>
    /// This public field is overwritten in OnStart, so any value set in the Inspector is lost.
    /// Example: a threshold of 3 is stored as 9, and an object 2 units away gives 4, so LessThan
    /// succeeds.
    /// </summary>
    public float m_sqrDistanceNum;
        public SharedFloat m_sharedDistance;
    private float m_sqrDistance;
        public SharedGameObject m_sharedTarget;
        public SharedVector3 m_sharedTargetPosition;
        
        public override void OnStart ()
	{
        // The threshold is squared only once per start, so changes to m_sharedDistance during a
        // run are ignored. Squaring also makes a negative threshold act like its positive value.
        m_sqrDistanceNum = m_sharedDistance.Value * m_sharedDistance.Value;

    }

	public override TaskStatus OnUpdate()
	{
            // Unity's null check also treats a destroyed GameObject as null, so after the target
            // is destroyed the stored position is used instead.
            if(m_sharedTarget.Value != null)
            {
                m_sqrDistance = (m_sharedTarget.Value.transform.position - transform.position).sqrMagnitude;

            }
            else
            {
                m_sqrDistance = (m_sharedTargetPosition.Value - transform.position).sqrMagnitude;

            }
                                
        switch (operation)
        {
            case Operation.LessThan:
                return (m_sqrDistance < m_sqrDistanceNum) ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.LessThanOrEqualTo:
                return (m_sqrDistance <= m_sqrDistanceNum) ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.EqualTo:
                return (m_sqrDistance == m_sqrDistanceNum) ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.NotEqualTo:
                return (m_sqrDistance != m_sqrDistanceNum) ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.GreaterThanOrEqualTo:
                return (m_sqrDistance >= m_sqrDistanceNum) ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.GreaterThan:
                return (m_sqrDistance > m_sqrDistanceNum) ? TaskStatus.Success : TaskStatus.Failure;
        }
        return TaskStatus.Failure;
	}
}
