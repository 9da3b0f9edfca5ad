/*
 * A spear built on Obj_Base_MeleeWeapon that dashes on each attack and swaps stat sets. Normal
 * attacks dash with m_normalDartleVelocity and load the normal damage, knockback, toughness and
 * stiffness values. Strong attacks dash with m_strongDartleVelocity and load the strong set, and
 * ending a strong attack restores the normal set. FixedUpdate copies the player's last facing into
 * the animator's Direction once the attack event is found.
 */
using UnityEngine;
using Multiverse.LORLEDOR.UI;
namespace Multiverse.LORLEDOR
{
    public class Obj_RocketSpear : Obj_Base_MeleeWeapon
    {
        private int currDirection;

        private int m_noramlMaxDamage;
        private int m_noramlMinDamage;


        public Obj_RocketSpear()
        {
            m_weaponName = "RocketSpear";
        }


        /// <summary>
        /// Loads the normal set after base.Start, so the first hit uses normal values.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            MinDamage = m_minNormalDamage;
            MaxDamage = m_maxNormalDamage;
            m_knockBackDistance = m_normalBackDistance;
            m_toughnessReduction = m_normalToughnessReduction;
            m_stiffness = m_normalStiffness;
        }

        /// <summary>
        /// Until the player controller exists, each step only tries to cache its attack event.
        /// After that, the animator is updated only when the facing changes.
        /// </summary>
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
            // Each normal attack reloads the normal set, so values left by a strong attack that
            // ended some other way do not carry over.
            m_attackEvent.m_playerCtrl.AddAttackDash(m_normalDartleVelocity);
            SetNormalAttack();
        }

        public override void EndAttack()
        {
            base.EndAttack();
            // Stops the dash after the base cleanup, the reverse of the order in StartAttack.
            m_attackEvent.m_playerCtrl.FinishAttackDash();
        }

        /// <summary>
        /// 用于 PlayerController 中的 AttackEvent
        /// </summary>
        public override void StartCharge()
        {
            // Charging adds nothing beyond the base class.
            base.StartCharge();
        }


        /// <summary>
        /// 用于 PlayerController 中的 AttackEvent
        /// </summary>
        public override void EndCharge()
        {
            base.EndCharge();
        }

        public override void StartStrongAttack()
        {
            base.StartStrongAttack();

            // The strong dash speed and strong stats apply only until EndStrongAttack.
            m_attackEvent.m_playerCtrl.AddAttackDash(m_strongDartleVelocity);
            SetStrongAttack();
        }

        public override void EndStrongAttack()
        {
            base.EndStrongAttack();
            // Stops the dash, then drops back to the normal set for the next attack.
            m_attackEvent.m_playerCtrl.FinishAttackDash();
            SetNormalAttack();
        }

        #region 武器属性变化

        // 设置普通攻击的武器属性
        public void SetNormalAttack()
        {
            //动态数据修改
            MinDamage = m_minNormalDamage;
            MaxDamage = m_maxNormalDamage;
            m_knockBackDistance = m_normalBackDistance;
            m_toughnessReduction = m_normalToughnessReduction;
            m_stiffness = m_normalStiffness;
        }

        // 设置蓄力攻击的武器属性
        public void SetStrongAttack()
        {
            //动态数据修改
            MinDamage = m_minStrongDamage;
            MaxDamage = m_maxStrongDamage;
            m_knockBackDistance = m_strongBackDistance;
            m_toughnessReduction = m_strongToughnessReduction;
            m_stiffness = m_strongStiffness;
        }

        #endregion

    }
}
