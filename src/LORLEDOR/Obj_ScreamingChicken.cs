/*
 * A melee weapon whose animator follows the player. FixedUpdate caches the attack event once the
 * player controller exists and copies the player's last facing into Direction when it changes.
 * Each StartAttack moves the weapon onto the attack hand and sets WeaponStatus to 0. It then sets
 * Direction from the current attack direction and plays the weapon sound.
 */
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    /* 尖叫鸡Script
     * 武器攻击时，计算方位时需要考虑到 2D描图 和武器的逆向
     */
    public class Obj_ScreamingChicken : Obj_Base_MeleeWeapon
    {
        //突进速度
        public float m_dashVelocity;

        /// <summary>
        /// Last facing written to the animator; it starts at 0.
        /// </summary>
        private int m_currDirection;

        public Obj_ScreamingChicken()
        {
            m_weaponName = "ScreamingChicken";
        }

        private void FixedUpdate()
        {
            if (m_attackEvent == null)
            {
                if (UIManager.Instance.m_playerController != null)
                {
                    m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
                }
            }
            else
            {
                if (m_currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    m_currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", m_currDirection);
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
            // Uses the attack direction, not the facing. The next FixedUpdate overwrites it if the
            // facing differs from m_currDirection.
            m_animator.SetFloat("Direction", (int)m_attackEvent.m_playerCtrl.m_curAttackDir);
            MonoSingleton<AudioManager>.Instance.PlaySound("ScreamingChicken",AudioType.Weapon);
        }
    }
}
