/*
 * A component that links its trigger collider to a Behavior tree and an Obj_TyrantDiglett through
 * two inspector-assigned fields. Its OnTriggerEnter handler has no statements.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace Multiverse.LORLEDOR {
    /// <summary>
    /// Tyrant diglett trigger.
    /// </summary>
    public class TyrantDiglettTrigger : MonoBehaviour
    {
        [SerializeField]
        private Behavior m_behavior;
        
        [SerializeField]
        private Obj_TyrantDiglett m_tyrantDiglett;

        private void OnTriggerEnter(Collider other) {
            
        }
    }
}
