// Stand-in for BehaviorDesigner: namespaces that the game imports without using anything from them
// (CompareGameObjectListNum.cs and DistanceCompare.cs import BehaviorDesigner.Runtime.Tasks.Unity and
// BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject), so they must exist. Nothing else is here.
namespace BehaviorDesigner.Runtime.Tasks.Unity {
    internal static class UnityTasks { }
}

namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject {
    internal static class UnityGameObjectTasks { }
}
