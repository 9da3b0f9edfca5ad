/*
 * A torch weapon that heats combustible objects on top of the base melee hit. OnTriggerEnter runs
 * the base hit. Then, while the torch is picked up and the player's animation is an attack, it
 * shifts the touched object's temperature and sets its start temperature. DoAbandon drops the
 * torch onto the static layer at the player's position, restores the pickup collider and ground
 * sprite, and clears the attack event. FixedUpdate then fetches the event again whenever a player
 * controller exists.
 */
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class Obj_TorchLighter : Obj_Base_MeleeWeapon
    {
        //突进速度
        public float m_dashVelocity;

        private int currDirection;
        public Sprite m_sprite;

        public Obj_TorchLighter()
        {
            m_weaponName = "TorchLighter";
        }

        private void FixedUpdate()
        {
            // Caches the attack event lazily. The animator is written only when the facing
            // changes.
            if (m_attackEvent == null)
            {
                if (UIManager.Instance.m_playerController != null)
                {
                    m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
                }
            }
            else
            {
                if (currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", currDirection);
                }
            }
        }

        /// <summary>
        /// 用于 PlayerController 中的 AttackEvent
        /// </summary>
        public override void StartAttack()
        {
            base.StartAttack();
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 0);
            // Uses the attack direction, not the facing, for this swing.
            m_animator.SetFloat("Direction", (int)m_attackEvent.m_playerCtrl.m_curAttackDir);
        }


        /// <summary>
        /// Returns false and changes nothing when the torch is not held.
        /// </summary>
        public override bool DoAbandon(Vector3 _position)
        {
            if(hasPicked)
            {
                //脱离拾取者
                transform.parent = MonoSingleton<ObjectManager>.Instance.m_staticLayer;
                //重置参数
                hasPicked = false;
                // The object is activated and its collider enabled before DropManager.SetCollider,
                // so the dropped torch can be touched again.
                gameObject.SetActive(true);
                m_boxCollider.enabled = true;
                transform.position = UIManager.Instance.m_player.position;
                m_weaponSpriteSetting.enabled = false;
                MonoSingleton<DropManager>.Instance.SetCollider(this);
                //图片修改
                LORLEDOR_Object g = transform.GetComponent<LORLEDOR_Object>();
                // Swaps in the ground sprite and stops the animator, so animation no longer drives
                // the renderer while the torch lies on the ground.
                SpriteRenderer sr = g.GetSpriteRenderer();
                sr.sprite = m_sprite;
                m_animator.SetFloat("Direction", -1);
                m_animator.enabled = false;
                m_attackEvent = null;

                return true;
            }
            Debug.Log("Abandon failed!");
            return false;
        }

        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);
            // Looks for a LORLEDOR_Object only on the collider's own object, not on its parents.
            LORLEDOR_Object hurtedObject = other.transform.GetComponent<LORLEDOR_Object>();

            //如果碰撞对象是ICombustible则改变温度
            if (hurtedObject is ICombustible && hasPicked &&
                m_attackEvent.m_playerCtrl.AnimationController.IsAnimationType(AnimationType.Attack))
            {
                // hasPicked is checked before m_attackEvent, so the && stops before touching the
                // event that DoAbandon clears. The temperature shifts by m_temperatureChange, and
                // the start temperature becomes m_resultTemperature.
                hurtedObject.ChangeTemperature(m_temperatureChange);
                (hurtedObject as ICombustible).ChangeStartTemperature(m_resultTemperature);
            }
        }
    }

}
