using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class SpitFire_Fire : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            if(other.CompareTag("Enemy") || other.CompareTag("NPC"))
            {
                // Enemies and NPCs take the buff on the collider's object, the player on the
                // collider's parent.
                MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire,other.gameObject,5);
            }
            if (other.CompareTag("Player"))
            {
                MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire, other.transform.parent.gameObject, 5);
            }
        }
    }
}
