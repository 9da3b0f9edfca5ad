/*
 * Animator state behaviour for the end of a melee attack. On entry it clears Attack, IsAttacking
 * and IsShooting, raises IsAttackDelaying, and broadcasts AttackAnimationFinish with the current
 * AttackType. On exit it clears IsShooting and IsAttackDelaying, so the delay flag is set only
 * while this state plays.
 */
using System.Collections;
using UnityEngine;
using Multiverse.LORLEDOR;

namespace Multiverse.LORLEDOR
{
    public class MeleeAttackEnd : StateMachineBehaviour
    {
        public string m_eventName = "AttackAnimationFinish";
        public string m_eventType
        {
            get { return m_eventName; }
            set { }
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetBool("Attack", false);
            animator.SetBool("IsAttacking", false);
            animator.SetBool("IsAttackDelaying", true);
            animator.SetBool("IsShooting", false);
            Hashtable hash = new Hashtable();
            hash.Add("AttackType", animator.GetInteger("AttackType"));
            // The name is a literal, so m_eventName affects only m_eventType, not the dispatched
            // event.
            MonoSingleton<EventManager>.Instance.DispatchEvent("AttackAnimationFinish", hash);
        }

        public void RegisterDistributor()
        {
        }

        public void RemoveDistributor()
        {
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetBool("IsShooting", false);
            animator.SetBool("IsAttackDelaying", false);
        }
    }
}
