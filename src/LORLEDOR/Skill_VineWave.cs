/*
 * A vine wave that replays its animation like the other vine skills. On player contact it deals
 * m_damage and knocks the player directly away from the skill owner.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Skill_VineWave : Skill_Base
    {
        public int m_damage = 20;
        public float m_knockBackPower = 5f;

        protected override void Awake()
        {
            base.Awake();
            m_skillName = "VineWave";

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


        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                //受到伤害
                other.gameObject.GetComponent<PlayerController>().DoDamageToSelf(m_damage, Vector2.zero);

                //受到击退
                other.gameObject.GetComponent<Rigidbody>().AddForce(
                    (other.transform.position - skillOwner.transform.position).normalized * m_knockBackPower, ForceMode.VelocityChange
                );
            }
        }
    }
}
