/*
 * Passes every trigger entry on this collider to the Obj_Base_Weapon found on this object or its
 * parents at Awake, through OuterTriggerEnterCall.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class AttackTrigger : MonoBehaviour
    {

        private Obj_Base_Weapon m_OwnerWeapon;

        void Awake()
        {
            m_OwnerWeapon = GetComponentInParent<Obj_Base_Weapon>();
        }

        void OnTriggerEnter(Collider other)
        {
            m_OwnerWeapon.OuterTriggerEnterCall(other);
        }
    }
}
