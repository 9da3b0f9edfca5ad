/*
 * A projectile skill that destroys itself after m_colaLastTime seconds. When it hits the player,
 * it deals 20 damage, stops, switches to the web sprite and is destroyed about 0.01 seconds later.
 * A wall destroys it at once. Awake does not call base.Awake, so no Animator is needed or frozen.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;
    using System.Collections;

    public class Skill_ShootCola : Skill_Base
    {
        [SerializeField]
        private Sprite m_webSprite = null;
        [SerializeField]
        private float m_colaLastTime = 0f;

        private PlayerController m_playerController = null;


        protected override void Awake()
        {
            m_skillName = "Shoot";

            // The lifetime timer starts at creation, using the serialized value.
            StartCoroutine(DestroyThis(m_colaLastTime));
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
            if (other.gameObject.CompareTag("Player"))
            {
                // The Player-tagged object must have a PlayerController, or the next call throws.
                m_playerController = other.gameObject.GetComponent<PlayerController>();

                //受到伤害
                m_playerController.DoDamageToSelf(20, Vector2.zero);


                //停止运动
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                //贴图
                GetComponent<SpriteRenderer>().sprite = m_webSprite;
                //销毁自身
                StartCoroutine(DestroyThis(0.01f));

            }
            else if(other.GetComponent<Obj_Base_Wall>())
            {
                Destroy(gameObject);
            }
        }

        IEnumerator DestroyThis(float _time)
        {
            yield return new WaitForSeconds(_time);
            Destroy(this.gameObject);
        }
    }
}
