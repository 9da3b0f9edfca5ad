/*
 * Turns attack-button presses into player actions through UIManager. When the player's animation
 * is neither Attack nor AttackDelay, the action fires at once; otherwise an attack is queued as an
 * input sequence. PlayerCtrl must be set before any handler runs, because every handler reads it.
 */
using UnityEngine;
using System;

namespace Multiverse.LORLEDOR.UI
{
	public class AttackButton : MonoBehaviour
	{
		private PlayerController m_playerCtrl;

		void Update()
		{

		}

		public PlayerController PlayerCtrl
		{
			get
			{
				return m_playerCtrl;
			}
			set
			{
				m_playerCtrl = value;
			}
		}

		/// <summary>
		/// 攻击按钮
		/// </summary>
		public void DoAttack()
		{
			if (!m_playerCtrl.AnimationController.IsAnimationType(AnimationType.Attack) && !m_playerCtrl.AnimationController.IsAnimationType(AnimationType.AttackDelay))
			{
				MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.Fire);
			}
            else
            {
                MonoSingleton<UIManager>.Instance.AddInputSequence(InputSequence.Attack);
            }
		}

		/// <summary>
		/// 攻击长按
		/// </summary>
		public void DoHoldAttack()
		{
			// Long presses are ignored for HoldFire weapons; their attack is ended by EndHold on
			// release.
			if (m_playerCtrl.m_currWeaponType.Equals(WeaponType.HoldFire))
			{
				return;            
			}

			if (!m_playerCtrl.AnimationController.IsAnimationType(AnimationType.Attack) && !m_playerCtrl.AnimationController.IsAnimationType(AnimationType.AttackDelay))
			{
				MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.Fire);
			}
			else
			{
				MonoSingleton<UIManager>.Instance.AddInputSequence(InputSequence.Attack);
			}		
		}

		/// <summary>
		/// 蓄力
		/// </summary>
		public void DoCharge()
		{
			// Charging is refused while already charging, or while an attack animation or its
			// delay is playing. Unlike attacks, nothing is queued.
			if (m_playerCtrl.CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Charge))
			{
				return;
			}

			if (m_playerCtrl.AnimationController.IsAnimationType(AnimationType.Attack) || m_playerCtrl.AnimationController.IsAnimationType(AnimationType.AttackDelay))
			{
				return;
			}
			
			MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.Charge);		
		}

        /// <summary>
        /// 点此放手
        /// </summary>
        public void EndHold()
        {
            // Only a HoldFire weapon has an attack to end on release, and the weapon is reached
            // through the player's attack event.
            if (m_playerCtrl.m_currWeaponType.Equals(WeaponType.HoldFire))
            {
                (m_playerCtrl.m_attackEvent.m_weapon as Obj_Base_Weapon).EndAttack();
            }
            else
            {
                return;
            }
        }

		public void EquipeWeapon(LORLEDOR_Object _object)
		{
			if (_object != null)
			{
				// During an attack the weapon waits on UIManager's arm stack instead of being
				// equipped. AttackDelay does not count here, unlike in the attack handlers.
				if (m_playerCtrl.AnimationController.IsAnimationType(AnimationType.Attack))
				{
					MonoSingleton<UIManager>.Instance.AddWeaponInArmStack(_object);

				}
				else
				{
					MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.EquipWeapon, _object);
				}
			}
		}		

	}
}
