/*
 * Attaches status effects above an NPC's head. AddEffect fetches an effect object from
 * EffectManager by the EffectType name, parents it here and starts it. A coroutine then destroys
 * that effect once its duration has passed. Only the latest effect is tracked in curEffect, and an
 * older one is removed early only when the new type does not rank above it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class HeadEffectController : MonoBehaviour
    {
        public Obj_Base_NPC NPC;
        private AbnormalState curEffect;

        private float m_duration;
        // Use this for initialization
        void Start()
        {

        }

        public void AddEffect(EffectType _effect, float _duration)
        {
            m_duration = _duration;
            GameObject newEffect = null;
            Debug.Log(_effect.ToString());
            if ((newEffect = MonoSingleton<EffectManager>.Instance.GetEffectByName(_effect.ToString()))!=null)
            {
                // Enum order decides precedence. A new effect whose EffectType value is lower than
                // or equal to the current one destroys the current one at once. A higher-valued
                // new effect leaves the old one running until its own removal coroutine ends.
                if (curEffect != null && _effect <= (EffectType)Enum.Parse(typeof(EffectType), curEffect.effectName))
                {
                    Destroy(curEffect.gameObject);
                }
                curEffect = newEffect.GetComponent<AbnormalState>();
                curEffect.transform.parent = this.transform;
				curEffect.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                curEffect.transform.localPosition = Vector3.zero;
                curEffect.effectName = _effect.ToString();
                curEffect.SetDuration(m_duration);
                curEffect.StartState();
                Debug.Log(curEffect.name);
                StartCoroutine(RemoveEffect());
            }
            else
            {
                Debug.LogError("No such effect");
            }
        }

        /// <summary>
        /// The wait length is fixed when this starts. The object destroyed is whatever curEffect
        /// refers to when this starts.
        /// </summary>
        IEnumerator RemoveEffect() {
            AbnormalState effect = curEffect;
            yield return new WaitForSeconds(m_duration);

            if (effect != null)
            {
                Destroy(effect.gameObject);
            }
		}

}
}
