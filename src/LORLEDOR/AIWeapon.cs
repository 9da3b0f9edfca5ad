/*
 * Two AI weapon kinds, Swords at 0 and Punch at 1.
 */
using UnityEngine;
namespace Multiverse.LORLEDOR{
	public enum AIWeapon{
		Swords,
		Punch
	}
}
