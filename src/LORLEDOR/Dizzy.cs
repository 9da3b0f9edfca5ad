/*
 * A dizzy status effect: when its duration ends, it clears its animator flag and also resets the
 * dizzy flag on the NPC of the HeadEffectController it is parented under.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Dizzy : AbnormalState
    {
        // Use this for initialization
        void Start()
        {

        }

        public override IEnumerator StopState()
        {
            yield return new WaitForSeconds(m_duration);
            m_animator.SetBool(effectName, false);
            this.transform.parent.GetComponent<HeadEffectController>().NPC.m_isDizzy = false;
        }
    }
}
