/*
 * A nail gun ranged weapon whose animator tracks the player's facing on every physics step.
 * FixedUpdate fetches the attack event from the UI manager and updates Direction only when the
 * player's last direction changes, and OnEnable resyncs it at once. StartAttack aims the shot
 * along the attack direction and plays the shot sound. DOHoldGun switches the player's state
 * machine to HoldGun.
 */
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_NailGun : Obj_Base_RangedWeapon
    {
        private int currDirection;

        public Obj_NailGun()
        {
            m_weaponName = "NailGun";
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
                if (currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", currDirection);
                }
            }
        }

        public override void StartAttack()
        {
            base.StartAttack();
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 0);
            // With no attacking guard, FixedUpdate returns the animator to m_lastDir as soon as
            // that value differs from the stored direction.
            m_animator.SetFloat("Direction", (int)(m_attackEvent.m_playerCtrl.m_curAttackDir));
            AudioManager.Instance.PlaySound("NailGun_Attack", AudioType.Weapon);
        }

        public override void EndAttack()
        {
            base.EndAttack();
        }

        public void DOHoldGun()
        {
            // Goes through the UI manager's player controller rather than m_attackEvent, so it
            // works before FixedUpdate has fetched the event.
            UIManager.Instance.m_playerController.CurrRoleFSMMgr.ChangeRoleState(RoleState.HoldGun);
        }

        private void OnEnable()
        {
            if (m_attackEvent)
            {
                currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                m_animator.SetFloat("Direction", currDirection);
            }
        }
    }
}
