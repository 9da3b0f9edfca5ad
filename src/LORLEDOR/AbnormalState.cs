/*
 * Base for timed status effects shown through an Animator. StartState sets the bool parameter
 * named by effectName, and a coroutine clears it after the duration given to SetDuration.
 * SetDuration must be called first, because the wait is created as soon as StartState runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class AbnormalState : LORLEDOR_Object
    {
        protected float m_duration;
        public Animator m_animator;
        public string effectName;

        public virtual void SetDuration(float _duration)
        {
            m_duration = _duration;
        }

        public virtual void RestartState()
        {

        }

        public virtual void StartState()
        {
            Debug.Log("start" + effectName);
            m_animator.SetBool(effectName, true);
            StartCoroutine(StopState());
        }

        public virtual IEnumerator StopState()
        {
            yield return new WaitForSeconds(m_duration);
            m_animator.SetBool(effectName, false);
        }
    }
}
