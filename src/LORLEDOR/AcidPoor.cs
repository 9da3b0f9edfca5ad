/*
 * A temporary trigger zone that destroys itself after lastTime seconds. While it exists, a
 * collider tagged Player that enters it gets a Poison buff of 5 and an acid-hurt effect, unless
 * the player's m_isGod flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR {
    public class AcidPoor : MonoBehaviour
    {
        private PlayerController playerController;

        public float lastTime = 3f;
        // Start is called before the first frame update
        private void Start()
        {
            // The coroutine runs independently of trigger contacts, so the zone disappears on
            // schedule even if it is touched many times.
            StartCoroutine(WaitToDestroySelf());
        }

        private IEnumerator WaitToDestroySelf() {
            yield return new WaitForSeconds(lastTime);
            Destroy(gameObject);
        }

        private void OnTriggerEnter(Collider other) {
            if(other.transform.CompareTag("Player")) {
                playerController = other.transform.GetComponent<PlayerController>();
                // A player whose m_isGod flag is set walks through unharmed and sees no effect.
                if(!playerController.m_isGod) {
                    playerController.transform.GetComponent<BuffContainer>().AddBuff(BUFFType.Poison, 5);
                    MonoSingleton<FXManager>.Instance.CreateFX("FX_AcidHurt", playerController.transform.position, playerController.transform);
                }
            }
        }
    }
}
