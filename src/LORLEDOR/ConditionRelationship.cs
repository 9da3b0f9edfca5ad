/*
 * Condition relationships starting at Null = 1, so zero matches no member.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public enum ConditionRelationship
{
	Null = 1,
	And,
	Or,
	Line,
}
}
