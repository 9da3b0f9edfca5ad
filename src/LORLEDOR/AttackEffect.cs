/*
 * Two attack effect kinds with implicit values 0 and 1 in declaration order.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR{
	public enum AttackEffect{
		// 击退效果
		KnockBack,
		// 扰动效果
		KnockSwing
	}
}
