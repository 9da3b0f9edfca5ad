/*
 * Item durability pair: a maximum and a current value, both integers.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public interface IDurable
{
	int m_itemDurability{get; set;} // 道具耐久度
	int m_currItemDurability{get; set;} // 道具当前耐久度
}
}
