/*
 * Breakable objects track maximum and current integer durability, take damage and break.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public interface IBreakable {

	int m_durability{get; set;} // 耐久度
	int m_currDurability{get; set;} // 当前耐久度

	// 给自身造成伤害
	void DoDamageToSelf(int _damageAmount);
	// 物品破损
	void DoBreak();
}
}
