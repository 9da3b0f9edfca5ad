/*
 * Lists the three task categories, Main, Reward and Boss; Main is the default value.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public enum TaskType
	{
		Main,
		Reward,
		Boss
	}
}
