/*
 * A Behavior Designer conditional that succeeds when the number of entries in a shared GameObject
 * list stands in the chosen relation to a shared integer, and fails otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;

[TaskDescription("Compare shared gameobjectlist count with int.")]
[TaskCategory("LORLEDOR")]
public class CompareGameObjectListNum : Conditional
{
    public enum Operation
    {
        LessThan, LessThanOrEqualTo, EqualTo, NotEqualTo, GreaterThanOrEqualTo, GreaterThan
    };

    public SharedGameObjectList objectList;
    public Operation operation;
    public SharedInt Number;
    private int count;
    public override void OnStart ()
	{
        // The count is taken once per task start, so entries added or removed while the task keeps
        // running are not seen until it starts again. A null list throws here.
        count = objectList.Value.Count;
    }

	public override TaskStatus OnUpdate()
	{
        switch (operation)
        {
            case Operation.LessThan:
                return count < Number.Value ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.LessThanOrEqualTo:
                return count <= Number.Value ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.EqualTo:
                return count == Number.Value ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.NotEqualTo:
                return count != Number.Value ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.GreaterThanOrEqualTo:
                return count >= Number.Value ? TaskStatus.Success : TaskStatus.Failure;
            case Operation.GreaterThan:
                return count > Number.Value ? TaskStatus.Success : TaskStatus.Failure;
        }
        // Reached only for an operation value outside the six named members, such as an integer
        // cast to Operation.
        return TaskStatus.Failure;
	}
}
