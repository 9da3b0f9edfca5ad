/*
 * Single-use trap: the first Obj_Base_NPC other than Obj_TyrantDiglett to enter its trigger gets a
 * SteelTrap buff with m_damage passed along, and the trap then destroys itself.
 */
using UnityEngine;
using Multiverse.LORLEDOR;

namespace Multiverse.LORLEDOR
{
    public class SteelTrapEffect : LORLEDOR_Object {
        [SerializeField]
        private int m_damage;

        private void OnTriggerEnter(Collider other) {
            LORLEDOR_Object obj = other.GetComponent<LORLEDOR_Object>();
            if(obj is Obj_Base_NPC&&!(obj is Obj_TyrantDiglett)){
                MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.SteelTrap, other.gameObject,m_damage);
                Destroy(gameObject);
            }
        }
    }
}
