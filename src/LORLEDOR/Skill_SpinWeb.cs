/*
 * A web skill that acts on the player's first contact. It deals 20 damage, sets move and dodge
 * speed to zero, stops, and shows the web sprite. After m_webLastTime seconds it sets the speeds
 * to 5 and 330 and destroys itself. Awake does not call base.Awake, so no Animator is used.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;
    using System.Collections;

    /// <summary>
    /// Boss 1 技能 蜘蛛网
    /// </summary>
    public class Skill_SpinWeb : Skill_Base
    {
        [SerializeField]
        private Sprite m_webSprite = null;
        [SerializeField]
        private float m_webLastTime = 0f;


        private PlayerController m_playerController = null;

        private bool isWebbed;


        protected override void Awake()
        {
            isWebbed = false;

            m_skillName = "SpinWeb";
        }

        public override void ReleaseSkill()
        {
        }

        public override void EndSkill()
        {
            skillOwner.DoEndSkill(m_skillName);
        }


        private void OnTriggerEnter(Collider other)
        {
            if (isWebbed)
                return;

            if (other.gameObject.CompareTag("Player"))
            {
                m_playerController = other.gameObject.GetComponent<PlayerController>();

                //受到伤害
                m_playerController.DoDamageToSelf(20, Vector2.zero);
                // The old speeds are not saved. Recovery writes the fixed values 5 and 330, so any
                // other speed the player had is replaced.
                m_playerController.m_moveSpeed = 0f;
                m_playerController.m_dodgeSpeed = 0f;


                //停止运动
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                //贴图
                GetComponent<SpriteRenderer>().sprite = m_webSprite;
                //一段时间后恢复，销毁自身
                StartCoroutine(recoverPlayerSpeed());

                // From here on, every later trigger returns at the top, so the recovery timer
                // starts only once.
                isWebbed = true;

            }
        }

        IEnumerator recoverPlayerSpeed()
        {
            yield return new WaitForSeconds(m_webLastTime);
            m_playerController.m_moveSpeed = 5f;
            m_playerController.m_dodgeSpeed = 330f;
            Destroy(this.gameObject);
        }
    }
}
