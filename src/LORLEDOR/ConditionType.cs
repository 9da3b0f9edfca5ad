/*
 * Condition kinds numbered from 1: Normal is 1 and LimiteTime is 2.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public enum ConditionType
{
	Normal = 1,
	LimiteTime,
}
}
