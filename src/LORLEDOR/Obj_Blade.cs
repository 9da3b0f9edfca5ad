/*
 * Keeps the blade's animator facing the same way as the player by copying the player's last
 * direction into the "Direction" parameter whenever that direction changes.
 */
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR {
	public class Obj_Blade : Obj_Base_MeleeWeapon {

		public float m_dashVelocity;
		private int m_currDirection;

		public Obj_Blade() {
			m_weaponName = "Blade";
		}

		private void FixedUpdate() {
			// The attack event is fetched lazily once a player controller exists, so the direction
			// sync starts on the first FixedUpdate after that.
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
	}
}
