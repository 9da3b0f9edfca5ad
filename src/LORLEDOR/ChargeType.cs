/*
 * Two charge kinds with lower-case names, dash at 0 and fanBrust at 1.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR{
	public enum ChargeType{
		dash,
		fanBrust
	}
}
