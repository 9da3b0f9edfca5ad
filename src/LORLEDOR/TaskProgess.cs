/*
 * Lists task progress stages in declared order, from NoStart through Accept and Complete to
 * Reward.
 */
using UnityEngine;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
	public enum TaskProgess
	{
		NoStart,
		Accept,
		Complete,
		Reward
	}

}
