/*
 * AI states numbered from 1, Idle = 1 through Back = 5, so zero matches no member.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public enum AIStatus{
		Idle = 1,
		Seek,
		Attack,
		Evade,
		Back
	}
}
