/*
 * Lists the four kinds of talk; Interact is member zero and the default value.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public enum TalkType
	{
		Interact,
		Soliloquize,
		React,
		Quest
	}

}
