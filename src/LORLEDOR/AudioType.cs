/*
 * Eight audio categories with implicit values from Weapon at 0 to Charge at 7.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public enum AudioType
{
	Weapon,
	NPC,
	Fire,
	Box,
	Hook,
	PockFlowerVine,
	TyrantDiglett,
	Charge,
}
}
