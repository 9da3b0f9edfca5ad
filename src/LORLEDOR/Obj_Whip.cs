/*
 * A melee whip whose damage grows with the distance between the holder and what it hits.
 * OnTriggerEnter records that distance before passing on to the base weapon, and DoHit turns it
 * into damage. While an attack event exists and the player is moving, the player animator's
 * ActionStatus is kept at 1, and EndAttack resets it to 0.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_Whip : Obj_Base_MeleeWeapon
    {
        /// <summary>
        /// 鞭子攻击时，角色的冲刺速度
        /// </summary>
        public float m_dashVelocity;
        /// <summary>
        /// Distance from the holder's root to the last enemy, NPC or breakable non-wall struck. It
        /// keeps its previous value when other objects are hit.
        /// </summary>
        int currDirection;

        float m_attackDistance;

        public float m_minAttackDistance;

        public Obj_Whip()
        {
            m_weaponName = "Whip";
        }

        void FixedUpdate()
        {
            // Re-applied every physics step, so moving during an attack keeps the moving-attack
            // animation.
            if (m_attackEvent && m_attackEvent.m_playerCtrl.IsMoving)
            { m_attackEvent.m_playerCtrl.AnimationController.GetAnimator().SetInteger("ActionStatus", 1); ; }
        }

        public override void StartAttack()
        {
            base.StartAttack();
            MoveToAttackHand();

            // WeaponStatus 0 is set on the whip's own animator, and ActionStatus on the player's
            // animator.
            m_animator.SetInteger("WeaponStatus", 0);
            if (m_attackEvent.m_playerCtrl.IsMoving == true)
            m_attackEvent.m_playerCtrl.AnimationController.GetAnimator().SetInteger("ActionStatus", 1);
            MonoSingleton<AudioManager>.Instance.PlaySound("Whip_Attack", AudioType.Weapon);
        }

        public override void EndAttack()
        {
            base.EndAttack();
            m_attackEvent.m_playerCtrl.AnimationController.GetAnimator().SetInteger("ActionStatus", 0);
        }

        protected override void DoHit(out int _damage, out BUFFType _buffType)
        {
            base.DoHit(out _damage, out _buffType);
            // Damage is distance divided by 2.265, times MaxDamage, rounded and floored at
            // MinDamage. For example, distance 4.53 and MaxDamage 10 give round(2 × 10) = 20. A
            // distance at or below m_minAttackDistance always yields 1.
            if (m_minAttackDistance < m_attackDistance)
            {
                _damage = Convert.ToInt32(Math.Round(m_attackDistance / 2.265 * MaxDamage));
                if (_damage < MinDamage)
                {
                    _damage = MinDamage;
                }
            }
            else
            {
                _damage = 1;
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            // An unpicked whip lying in the world deals nothing.
            if (!hasPicked)
                return;
            if (other.gameObject != transform.root)
            {
                LORLEDOR_Object currObj = other.transform.GetComponentInParent<LORLEDOR_Object>();
                // Distances are recorded only when the whip's root carries the Player tag.
                if (transform.root.gameObject.CompareTag("Player"))//如果武器的持有人是玩家
                {
                    if (other.transform.CompareTag("Enemy")||other.transform.CompareTag("NPC"))//如果碰撞物体是怪物
                    {
                        m_attackDistance = (other.transform.position - transform.root.position).magnitude;//鞭子打到别的物体时记录被攻击者距离玩家的距离，单方向距离向量magnitude一定为正
                    }
                    // Walls are excluded even though breakable, so hitting one leaves the last
                    // recorded distance unchanged.
                    if (currObj is IBreakable && !(currObj is Obj_Base_Wall))//如果碰撞物体是可以攻击的物体
                    {
                        m_attackDistance = (other.transform.position - transform.root.position).magnitude;
                    }
                }
            }
            // The distance is recorded before the base handler runs, so anything it triggers sees
            // the new value.
            base.OnTriggerEnter(other);
            Debug.Log("The Attack Distance is " + m_attackDistance);
        }
    }
}
