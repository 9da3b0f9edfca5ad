/*
 * Consumable healing item with durability. DoUse does nothing while the UIManager's player is
 * dead. If the given player's HP is below its maximum, it heals by m_cureAmount and spends
 * m_durabilityLoss durability. Otherwise it only shows a HUD message on the UIManager's player.
 */
using System;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_AidKit : Obj_Base_Item, IUsable, IDurable
	{
		public int m_itemDurability
		{
			get
			{
				return this.m_totalDurability;
			}
			set
			{
				this.m_totalDurability = value;
			}
		}

		public int m_currItemDurability
		{
			get
			{
				return this.m_currDurability;
			}
			set
			{
				// Current durability is capped at the total: with a total of 5, assigning 8 stores
				// 5. Lower values, including negatives, are stored as given.
				if (value >= this.m_totalDurability)
				{
					this.m_currDurability = this.m_totalDurability;
					return;
				}
				this.m_currDurability = value;
			}
		}

		private void Awake()
		{
			this.m_name = "AidKit";
		}

		public void DoUse(PlayerController _playerCtrl, Action<LORLEDOR_Object> buttonCallBack = null)
		{
			if (MonoSingleton<global::Multiverse.LORLEDOR.UI.UIManager>.Instance.m_playerController.CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
			{
				return;
			}
			if (_playerCtrl.CurrentHp != _playerCtrl.TotalHp)
			{
				_playerCtrl.ChangeHp(this.m_cureAmount, false);
				this.m_currItemDurability -= this.m_durabilityLoss;
				return;
			}
			MonoSingleton<global::Multiverse.LORLEDOR.UI.UIManager>.Instance.m_playerController.GenerateHUDOnPlayer("血量已到达上限");
		}

		[SerializeField]
		private int m_totalDurability;

		[SerializeField]
		private int m_currDurability;

		[SerializeField]
		private int m_durabilityLoss;

		[SerializeField]
		private int m_cureAmount;
	}
}
