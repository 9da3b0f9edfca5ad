/*
 * Lists two trigger kinds, BossCloseDoor and BossAppear; BossCloseDoor is member zero and the
 * default value.
 */
using DG.Tweening;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public enum TriggerType
	{
		BossCloseDoor,
		BossAppear
	}
}
