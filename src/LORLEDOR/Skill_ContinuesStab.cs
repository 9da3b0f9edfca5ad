/*
 * A stab skill that replays its animation through the ReStart trigger and deals 20 damage to the
 * player on contact. EndSkill only freezes and destroys the object without telling the owner.
 * LastStabEndSkill also reports the skill, so only the last stab ends the owner's skill.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Skill_ContinuesStab : Skill_Base
    {
        private Animator animator;
        protected override void Awake()
        {
            base.Awake();
            m_skillName = "ContinuesStab";
        }

        public override void ReleaseSkill()
        {
            base.ReleaseSkill();
            //使用interrupt控制动画
            m_animator.SetTrigger("ReStart");
        }

        public override void EndSkill()
        {
            m_animator.speed = 0f;
            Destroy(gameObject);
        }

        public void LastStabEndSkill()
        {
            m_animator.speed = 0f;
            skillOwner.DoEndSkill(m_skillName);
            Destroy(gameObject);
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
