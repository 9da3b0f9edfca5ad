/*
 * A charge-capable hammer built on Obj_Base_MeleeWeapon that swaps between two stat sets.
 * SetNormalAttack copies the normal damage, knockback, toughness and stiffness fields into the
 * live values, and SetStrongAttack copies the strong ones. Start and every normal attack load the
 * normal set, a strong attack loads the strong set, and EndStrongAttack restores the normal one.
 * FixedUpdate keeps the animator's Direction in step with the player's last facing. StartDartle
 * and StartStrongDartle push the player along the attack direction.
 */
using UnityEngine;
using Multiverse.LORLEDOR.UI;
namespace Multiverse.LORLEDOR
{
    public class Obj_RocketHammer : Obj_Base_MeleeWeapon
    {
        /// <summary>
        /// Starts at 0, so a facing that casts to 0 is not written to the animator until the player
        /// has faced another way first.
        /// </summary>
        private int currDirection;
        [SerializeField]
        private Sprite m_weaponSprite;

        [SerializeField]
        private SpriteRenderer m_hammerSpriteRenderer;

        public Obj_RocketHammer()
        { 
            m_weaponName = "RocketHammer";
        }

        /// <summary>
        /// Loads the normal set after base.Start, so the live values match it before the first hit.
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

        private void FixedUpdate()
        {
            // Polls each physics step until the player controller exists, then caches its attack
            // event. The facing check only runs on later steps.
            if (m_attackEvent == null)
            {
                if (UIManager.Instance.m_playerController != null)
                {
                    m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
                }
            }
            else
            {
                // Writes to the animator only when the facing changes. The enum is cast to int and
                // passed as a float parameter.
                if (currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", currDirection);
                }
            }
        }


        public override void StartStrongAttack()
        {
            base.StartStrongAttack();
            //转身
            m_attackEvent.m_playerCtrl.m_weaponTr.localRotation = (Quaternion.Euler(new Vector3(0, 0, m_attackEvent.m_playerCtrl.GetRotateByVector(m_attackEvent.m_playerCtrl.m_lastMoveDir))));
            m_attackEvent.m_playerCtrl.AddAttackDash(m_strongDartleVelocity);
            SetStrongAttack();
        }

        public override void EndStrongAttack()
        {
            // Stops the dash before the base cleanup, restores the idle sprite and reloads the
            // normal set.
            m_attackEvent.m_playerCtrl.FinishAttackDash();
            base.EndStrongAttack();
            m_hammerSpriteRenderer.sprite = m_weaponSprite;
            SetNormalAttack();
        }
        public override void StartAttack()
        {
            base.StartAttack();
            // Cancels any running beat-back and puts the player's state machine into the
            // CanAddForce freeze.
            m_attackEvent.m_playerCtrl.StopBeatBackCoroutine();
            // 硬直
            m_attackEvent.m_playerCtrl.CurrRoleFSMMgr.ChangeToFreeze(FreezeType.CanAddForce);

            SetNormalAttack();
        }

        public void StartDartle()
        {
            MonoSingleton<AudioManager>.Instance.PlaySound("RocketHammer_Attack", AudioType.Weapon);
            // Flattens the 2D attack direction onto x/z, normalises it and applies the normal
            // speed as an instant velocity change. For example, direction (3,4) at speed 10 gives
            // (6,0,8). A zero direction normalises to zero and gives no push.
            m_attackEvent.m_playerCtrl.AddForce(new Vector3(m_attackEvent.m_playerCtrl.m_attackDir.x, 0, m_attackEvent.m_playerCtrl.m_attackDir.y).normalized * m_normalDartleVelocity, ForceMode.VelocityChange, 0);
        }

        public void StartStrongDartle()
        {
            // Same push as StartDartle, but at the strong speed.
            m_attackEvent.m_playerCtrl.AddForce(new Vector3(m_attackEvent.m_playerCtrl.m_attackDir.x, 0, m_attackEvent.m_playerCtrl.m_attackDir.y).normalized * m_strongDartleVelocity, ForceMode.VelocityChange, 0);
        }

        public override void EndAttack()
        {
            m_attackEvent.m_playerCtrl.FinishAttackDash();
            base.EndAttack();
            // Ends the dash before the base cleanup, then puts back the idle sprite.
            m_hammerSpriteRenderer.sprite = m_weaponSprite;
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
