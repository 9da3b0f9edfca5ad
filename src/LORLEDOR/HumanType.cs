/*
 * Character categories with Null at 0, so an unset field holds Null.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR{
	public enum HumanType{
		Null,
		Enemy,
		Boss,
		Npc
	}
}
