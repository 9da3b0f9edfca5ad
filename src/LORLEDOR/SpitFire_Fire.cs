using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class SpitFire_Fire : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            if(other.CompareTag("Enemy") || other.CompareTag("NPC"))
            {
                // Enemies and NPCs take the buff on the collider's object. The player is no
                // combustible, which a fire buff needs (FireBuff.Begin).
                MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire,other.gameObject,5);
            }
        }
    }
}
