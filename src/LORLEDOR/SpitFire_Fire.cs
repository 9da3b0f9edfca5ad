using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class SpitFire_Fire : MonoBehaviour
    {
        public float m_temperatureChange;
        public float m_resultTemperature;

        void OnTriggerEnter(Collider other)
        {
            if(other.CompareTag("Enemy") || other.CompareTag("NPC"))
            {
                // Enemies and NPCs are heated as the molotov's fire heats them, and past their burn
                // point burn from the start temperature. The player is no combustible, which a fire
                // buff needs (FireBuff.Begin).
                other.GetComponent<ICombustible>().ChangeStartTemperature(m_resultTemperature);
                other.GetComponent<LORLEDOR_Object>().ChangeTemperature(m_temperatureChange);
            }
        }
    }
}
