/*
 * A vine stab that restarts its animation through the ReStart trigger, ends through the base
 * behavior, and deals 20 damage to the player on every trigger entry. Unlike ContinuesStab, it is
 * not destroyed when the skill ends.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Skill_VineStab : Skill_Base
    {
        private Animator animator;
        protected override void Awake()
        {
            base.Awake();
            m_skillName = "VineStab";
        }

        public override void ReleaseSkill()
        {
            base.ReleaseSkill();
            //使用interrupt控制动画
            m_animator.SetTrigger("ReStart");
        }

        public override void EndSkill()
        {
            base.EndSkill();
        }

        //碰撞攻击
        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                other.gameObject.GetComponent<PlayerController>().DoDamageToSelf(20, Vector2.zero);
            }
        }
    }
}
