/*
 * A flamethrower ranged weapon that follows the player's facing while idle, holds its attack
 * direction while firing, and spawns pooled fire bullets. FixedUpdate fetches the shared attack
 * event and syncs the animator's Direction unless m_isAttacking is set. StartAttack sets that
 * flag; EndAttack clears it and swaps the loop sound for the end sound. DoHoldAttack re-aims the
 * player, the bullet rotation and the animator on each call, and starts the flame loop once per
 * attack through m_isFlame. DoHit spends durability and fires one bullet with rolled damage.
 */
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_Flamer : Obj_Base_RangedWeapon
    {
        private int currDirection;
        private bool m_isAttacking;
        /// <summary>
        /// Ensures repeated DoHoldAttack calls start the loop sound only once per attack. It is
        /// serialized so it shows in the Inspector.
        /// </summary>
        [SerializeField] private bool m_isFlame;

        public Obj_Flamer()
        {
            m_weaponName = "Flamer";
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
                if (!m_isAttacking && currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", currDirection);
                }
            }
        }

        private void OnEnable()
        {
            if (m_attackEvent)
            {
                m_isAttacking = false;
                currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                m_animator.SetFloat("Direction", currDirection);
            }
        }

        public override void StartAttack()
        {
            base.StartAttack();
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 0);
            m_animator.SetFloat("Direction", (int)(m_attackEvent.m_playerCtrl.m_curAttackDir));
            // While this is set, FixedUpdate leaves the attack direction on the animator.
            m_isAttacking = true;
            AudioManager.Instance.PlaySound("Flamer_Attack_start", AudioType.Weapon);
        }

        public override void EndAttack()
        {
            base.EndAttack();
            m_isAttacking = false;
            m_isFlame = false; ;
            Debug.Log("flame stop");
            // Stops the shared weapon source, which cuts the flame loop, before the end sound
            // plays on it.
            AudioManager.Instance.m_weaponAudioSource.Stop();
            AudioManager.Instance.PlaySound("Flamer_Attack_end", AudioType.Weapon);
        }

        public void CheckToRemoveWeapon()
        {
            if (m_canBeDestroyed)
            {
                EndAttack();
            }
        }

        public void DoHoldAttack()
        {
            m_attackEvent.m_playerCtrl.m_lastDir = m_attackEvent.m_playerCtrl.m_curMoveDir;
            m_attackEvent.m_playerCtrl.m_curAttackDir = m_attackEvent.m_playerCtrl.m_lastDir;

            m_attackEvent.m_playerCtrl.FindTarget();
            m_attackEvent.m_playerCtrl.m_weaponTr.localRotation = Quaternion.Euler(Vector3.zero);
            m_attackEvent.m_playerCtrl.m_lastDir = m_attackEvent.m_playerCtrl.m_curAttackDir;
            // Builds a rotation of 90 degrees around x and the eight-direction angle around z, and
            // stores it on the current weapon through SetBulletRotation. DoHit later applies it as
            // each bullet's local rotation.
            Quaternion _direction = Quaternion.Euler(new Vector3(90f, 0f, m_attackEvent.m_playerCtrl.GetEightDirRotateByVector(m_attackEvent.m_playerCtrl.m_attackDir)));
            (m_attackEvent.m_playerCtrl.m_attackEvent.m_weapon as Obj_Base_RangedWeapon).SetBulletRotation
                (_direction, m_attackEvent.m_playerCtrl.transform);
            m_attackEvent.m_playerCtrl.AnimationController.SetDirectionAnimation(m_attackEvent.m_playerCtrl.m_curAttackDir);
            m_animator.SetFloat("Direction", (int)(m_attackEvent.m_playerCtrl.m_curAttackDir));
            if (!m_isFlame)
            {
                m_isFlame = true;
                AudioManager.Instance.PlaySoundLoop("Flamer_Attack_loop", AudioType.Weapon);
            }
        }

        public override void DoHit()
        {
            BUFFType resultBuff = m_buffType;
            // The shot below still fires on the hit that breaks the weapon. CheckToRemoveWeapon
            // then ends the attack.
            m_currItemDurability -= m_durabilityLoss;
            UIManager.Instance.UpdateWeapon(this);
            if (m_currItemDurability <= 0)
            {
                Debug.Log(GetName() + " break!");
                UIManager.Instance.ClearWeapon();
                m_canBeDestroyed = true;
            }
            var _damage = UnityEngine.Random.Range(MinDamage, MaxDamage);
            // The bullet spawns at the muzzle as a child of the weapon, so it moves with it, and
            // its local rotation is then replaced by m_bulletRotation.
            var _bullet = Ez.Pooly.Pooly.Spawn(m_bulletName, m_muzzleFlashPosition.position, transform.rotation, transform);
            _bullet.GetComponent<FireBullet>().Init(resultBuff, m_owner, m_temperatureChange, m_resultTemperature, _damage);
            _bullet.transform.localRotation = m_bulletRotation;
        }
    }
}
