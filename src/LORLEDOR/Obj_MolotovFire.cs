/*
 * A fire area that heats combustible objects it touches and turns its own BoxCollider off soon
 * after a collision. Trigger and collision contacts both set the target's start temperature to
 * m_resultTemperature and then apply m_temperatureChange. The BoxCollider is disabled on spawn, on
 * despawn, and 0.2 seconds after each collision.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_MolotovFire : MonoBehaviour
    {
        public BUFFType m_buffType;
        public Transform m_owner;
        public float m_temperatureChange;
        public float m_resultTemperature;

        protected void OnTriggerEnter(Collider other)
        {
            var _lorledorObj = other.transform.GetComponent<LORLEDOR_Object>();
            Debug.Log("MolotovFire Trigger! " + _lorledorObj);
            // Only objects implementing ICombustible are affected. GetComponent looks only at the
            // hit transform itself, not its parents.
            if (_lorledorObj is ICombustible)
            {
                (_lorledorObj as ICombustible).ChangeStartTemperature(m_resultTemperature);
                _lorledorObj.ChangeTemperature(m_temperatureChange);
            }
        }

        protected void OnCollisionEnter(Collision collision)
        {
            var _lorledorObj = collision.transform.GetComponent<LORLEDOR_Object>();
            if (_lorledorObj is ICombustible)
            {
                Debug.Log("Fire Molotov");
                (_lorledorObj as ICombustible).ChangeStartTemperature(m_resultTemperature);
                _lorledorObj.ChangeTemperature(m_temperatureChange);
            }
            if (transform.GetComponent<BoxCollider>())
            {
                // The delay runs as a coroutine on this object, so deactivating the object stops
                // it. OnDespawned disables the collider in that case anyway.
                StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
                {
                    transform.GetComponent<BoxCollider>().enabled = false;
                },
                0.2f));
            }
        }

        private void OnSpawned()
        {
            // Spawned instances start with the BoxCollider off.
            if (transform.GetComponent<BoxCollider>())
            {
                transform.GetComponent<BoxCollider>().enabled = false;
            }
        }

        private void OnDespawned()
        {
            if (transform.GetComponent<BoxCollider>())
            {
                transform.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }
}
