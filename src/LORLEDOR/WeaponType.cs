/*
 * Lists the five weapon kinds; Normal is member zero and the default value.
 */
using DG.Tweening;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public enum WeaponType
	{
		Normal,
		StrongAttack,
		AutoFire,
		Throw,
		HoldFire,
    }
}
