/*
 * Buff kinds with Null at zero, so a default-initialised field holds Null.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public enum BUFFType {

	Null,
	Fire,
	Poison,
	SteelTrap,
	Freeze

}
}
