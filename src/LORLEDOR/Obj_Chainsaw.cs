/*
 * A chainsaw melee weapon. While the player is not attacking, it keeps the animator's Direction
 * parameter matched to the player's facing, and it starts a looping saw sound when an attack
 * begins. FixedUpdate fetches the shared attack event from the UI manager's player controller once
 * that controller exists. StartAttack sets m_isAttacking, which freezes the facing on the animator
 * until EndAttack clears it. DoChainHoldAttack re-aims the player and the animator on each call
 * during a hold. DoHit spends durability and, at zero, clears the weapon from the UI and stops
 * weapon audio, so CheckToRemoveWeapon can then end the attack.
 */
using DG.Tweening;
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_Chainsaw : Obj_Base_MeleeWeapon
    {
        public float m_dashVelocity;
        /// <summary>
        /// Last direction written to the animator, stored as an int cast, so SetFloat is only
        /// called when the player's direction actually changes.
        /// </summary>
        private int m_currDirection;
        /// <summary>
        /// Set between StartAttack and EndAttack. While it is true, FixedUpdate stops following
        /// m_lastDir, so the attack direction chosen at StartAttack stays on the animator.
        /// </summary>
        private bool m_isAttacking;
        private bool m_isSaw;

        public Obj_Chainsaw()
        {
            m_weaponName = "Chainsaw";
        }

        private void FixedUpdate()
        {
            // The attack event is fetched lazily because the player controller may not exist on
            // the first physics steps. Until it is found, no direction syncing happens.
            if (m_attackEvent == null)
            {
                if (UIManager.Instance.m_playerController != null)
                {
                    m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
                }
            }
            else
            {
                if (!m_isAttacking && m_currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    m_currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", m_currDirection);
                }
            }
        }

        private void OnEnable()
        {
            // On re-enable, clear the attacking flag and resync at once so the first frame shows
            // the current facing. This is skipped if the attack event was never fetched.
            if (m_attackEvent)
            {
                m_isAttacking = false;
                m_currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                m_animator.SetFloat("Direction", m_currDirection);
            }
        }

        public override void StartAttack()
        {
            base.StartAttack();
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 0);
            m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.Attack, 0);
            // Uses the current attack direction, not the last facing, so the swing points where
            // the attack was aimed.
            m_animator.SetFloat("Direction", (int)(m_attackEvent.m_playerCtrl.m_curAttackDir));
            m_isAttacking = true;
            Debug.Log("已经攻击了！");
            AudioManager.Instance.PlaySoundLoop("Chainsaw_Loop", AudioType.Weapon);
        }

        public override void EndAttack()
        {
            base.EndAttack();
            m_isAttacking = false;
            m_isSaw = false;
        }

        /// <summary>
        /// Ends the attack only after DoHit has marked the weapon breakable by setting
        /// m_canBeDestroyed. Otherwise it does nothing.
        /// </summary>
        public void CheckToRemoveWeapon()
        {
            if (m_canBeDestroyed)
            {
                EndAttack();
            }
        }

        public void DoChainHoldAttack()
        {
            // Movement direction is copied into both the facing and the attack direction before
            // FindTarget runs. Then the attack direction is written back to the facing, so if
            // FindTarget changes m_curAttackDir, the facing follows it.
            m_attackEvent.m_playerCtrl.m_lastDir = m_attackEvent.m_playerCtrl.m_curMoveDir;
            m_attackEvent.m_playerCtrl.m_curAttackDir = m_attackEvent.m_playerCtrl.m_lastDir;

            m_attackEvent.m_playerCtrl.FindTarget();
            m_attackEvent.m_playerCtrl.m_weaponTr.localRotation = Quaternion.Euler(Vector3.zero);
            m_attackEvent.m_playerCtrl.m_lastDir = m_attackEvent.m_playerCtrl.m_curAttackDir;
            Debug.Log(new Vector3(90, 0, m_attackEvent.m_playerCtrl.GetEightDirRotateByVector(m_attackEvent.m_playerCtrl.m_attackDir)));

            m_attackEvent.m_playerCtrl.AnimationController.SetDirectionAnimation(m_attackEvent.m_playerCtrl.m_curAttackDir);
            m_animator.SetFloat("Direction", (int)(m_attackEvent.m_playerCtrl.m_curAttackDir));
            if (!m_isSaw)
            {
                m_isSaw = true;
            }
        }
        public void DoHit()
        {
            Debug.Log("issssaw" + m_isSaw);
            BUFFType resultBuff = m_buffType;
            // Each hit subtracts m_durabilityLoss and the break check is <= 0. For example,
            // durability 10 with loss 3 goes 7, 4, 1, -2 and breaks on the fourth hit.
            m_currItemDurability -= m_durabilityLoss;
            UIManager.Instance.UpdateWeapon(this);
            if (m_currItemDurability <= 0)
            {
                Debug.Log(GetName() + " break!");
                UIManager.Instance.ClearWeapon();
                m_canBeDestroyed = true;
                // Stopping the shared weapon audio source also stops the saw loop started in
                // StartAttack.
                AudioManager.Instance.m_weaponAudioSource.Stop();
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);
            var _lorledorObj = other.transform.GetComponent<LORLEDOR_Object>();
            if (_lorledorObj is Obj_Base_Wall)
            {
                // The pooled wall effect is returned after one second by a coroutine on
                // TimeManager, so disabling this weapon does not cancel the despawn.
                Transform hitWallEffect = Pooly.Spawn("HitWallEffect", other.transform.position, Quaternion.identity);
                TimeManager.Instance.StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
                {
                    Pooly.Despawn(hitWallEffect);
                }
                , 1f));
            }
            if (m_durabilityChanged)
            {
                m_durabilityChanged = false;
            }
        }
    }
}
