/*
 * Hurts the player on contact. A Player-tagged collider entering this trigger takes 20 damage with
 * a zero direction, plus an impulse of 5 pushing it away from the trigger.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class NPCAttackTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                Debug.Log("crabattack!");
                other.gameObject.GetComponent<PlayerController>().DoDamageToSelf(20, Vector2.zero);
                other.gameObject.GetComponent<Rigidbody>().AddForce((other.transform.position - transform.position).normalized * 5,ForceMode.Impulse);
            }
        }
    }
}
