/*
 * Drives a three-part chain-anchor attack through animator integers. AttackDirection is 0 while
 * charge starts, 1 after that animation, 2 after the charge loop and -1 when reset, and
 * WeaponStatus is -1 when the object is disabled. Looping calls to EndLooping add up animation
 * length in a static counter and end the strong attack once it passes 1.2 seconds. The weapon
 * keeps its handle, chain and anchor sprites sorted with the hand sprite and mirrors the player's
 * facing into the animator.
 */
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR {
	// 锁链锚三段攻击
	public class Obj_ChainAnchor : Obj_Base_MeleeWeapon {
		/// <summary>
		/// Static, so all chain anchors share one loop timer.
		/// </summary>
		private static float s_countLooping = 0;
		#region 构造函数
		public Obj_ChainAnchor() {
			m_weaponName = "ChainAnchor";
		}
		#endregion

		public float m_dashVelocity;
		private int m_currDirection;
		public GameObject m_chainSprite;

		public int m_maxChainDamage;
		public int m_minChainDamage;

		//降低动态层级关系
		public SpriteRenderer m_handleSpriteRenderer;
		public SpriteRenderer m_chainSpriteRenderer;
		public SpriteRenderer m_anchorSpriteRenderer;

		protected override void Start() {
			base.Start();
			// Knockback is reset to the normal distance at start.
			m_knockBackDistance = m_normalBackDistance;
		}

		private void FixedUpdate() {
			if (m_attackEvent == null) {
				if (MonoSingleton<UIManager>.Instance.m_playerController != null) {
					m_attackEvent = MonoSingleton<UIManager>.Instance.m_playerController.m_attackEvent;
				}
			}
			else {
				if (m_currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir) {
					m_currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
					m_animator.SetFloat("Direction", m_currDirection);
				}
			}
		}
		// 降低动态层级关系
		void Update() {
			// Runs only while the weapon has a parent and its own SpriteRenderer, giving each
			// assigned part the hand's sorting order every frame.
			if (transform.parent && transform.GetComponent<SpriteRenderer>() ) {
				if (m_handleSpriteRenderer != null) {
					m_handleSpriteRenderer.sortingOrder = m_handSpriteRenderer.sortingOrder;
				}
				if (m_chainSpriteRenderer != null) {
					m_chainSpriteRenderer.sortingOrder = m_handSpriteRenderer.sortingOrder;
				}
				if (m_anchorSpriteRenderer != null) {
					m_anchorSpriteRenderer.sortingOrder = m_handSpriteRenderer.sortingOrder;
				}
			}			
		}
		#region 重写父类方法
		public override void StartAttack() {
			base.StartAttack();
			// Any running knockback on the player is stopped first, then the player is frozen in a
			// state that still accepts added force.
			m_attackEvent.m_playerCtrl.StopBeatBackCoroutine(); // 停下玩家可能的击退动作
			m_attackEvent.m_playerCtrl.CurrRoleFSMMgr.ChangeToFreeze(FreezeType.CanAddForce);
		}

		public override void EndAttack() {
			base.EndAttack();
			m_attackEvent.m_playerCtrl.FinishAttackDash();
		}

		public override void StartCharge() {
			base.StartCharge();
			// 蓄力的时候 不会产生动态碰撞体 造成伤害
			m_animator.SetInteger("AttackDirection", 0);
		}

		public override void EndCharge() {
			base.EndCharge();
			// 如果没有切除武器 更新UI
			MonoSingleton<UIManager>.Instance.UpdateWeapon(this);
			m_animator.SetInteger("AttackDirection", -1);
		}

		public override void StartStrongAttack() {
			base.StartStrongAttack();
			m_attackEvent.m_playerCtrl.AddAttackDash(m_dashVelocity);

		}

		public override void EndStrongAttack() {
			base.EndStrongAttack();
			m_animator.SetInteger("AttackDirection", -1);
			Debug.Log(m_attackEvent.m_playerCtrl.m_weaponTr.position);
			// Returns the weapon transform to the right hand once the strong attack ends.
			m_attackEvent.m_playerCtrl.m_weaponTr.position = m_attackEvent.m_rightHand.transform.position; // 强A结束 切换武器模式为空手
			m_attackEvent.m_playerCtrl.FinishAttackDash();
	
		}
		#endregion
		#region 三段攻击动画相关
		public void EndStartCharging() {	
				m_animator.SetInteger("AttackDirection", 1);
				m_animator.SetInteger("WeaponStatus", 0);
		}

		public void EndChargeLoop() {
			m_animator.SetInteger("AttackDirection", 2);
		}

		/// <summary>
		/// Durability drops once per call, because the flag set here is cleared again at the end,
		/// unless the flag was already set when the call began.
		/// </summary>
		public void ChainDoHit() {
			if (!m_durabilityChanged) {
				m_durabilityChanged = true;
				m_currItemDurability -= m_durabilityLoss;
				MonoSingleton<UIManager>.Instance.UpdateWeapon(this);
			}
			// 检查武器是否破碎
			if (m_currItemDurability <= 0) {
				Debug.Log(GetName() + " break!");
				MonoSingleton<UIManager>.Instance.ClearWeapon();
				m_canBeDestroyed = true;
			}
			if (m_durabilityChanged) {
				m_durabilityChanged = false;
			}
		}

		// 锁链锚特殊技能----循环蓄力
		bool m_isStrongAttack = true; // 什么时候处于强力攻击中
		private bool m_isLooping = true; // 循环蓄力状态
		public void EndLooping() {
			m_isStrongAttack = true;
			// Each call adds the current clip length until the total passes 1.2, e.g. clips of 0.5
			// give 0.5, 1.0 and 1.5, and the fourth call ends the strong attack and resets the
			// counter.
			if (s_countLooping > 1.2) {
				m_isStrongAttack = false;
				EndStrongAttack();
				s_countLooping = 0;
			}
			else {
				s_countLooping += m_animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}
		#endregion

		void OnDisable() {
			m_animator.SetInteger("WeaponStatus", -1);
		}
	}
}
