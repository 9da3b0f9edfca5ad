/*
 * Four attack kinds valued 0 to 3: Normal, StrongAttack, AutoFire and Throw.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR{
	public enum AttackType{
		Normal,
		StrongAttack,
		AutoFire,
		Throw
	}
}
