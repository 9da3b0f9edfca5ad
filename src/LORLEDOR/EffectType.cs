/*
 * Effect kinds; Dizzy is the only member, so it is also the default value.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public enum EffectType
{
	Dizzy,
}
}
