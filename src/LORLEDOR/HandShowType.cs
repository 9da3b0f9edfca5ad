/*
 * Hand visibility choices, BothShow explicitly 0, then 1 to 4 through RandomHide.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public enum HandShowType
	{
		BothShow = 0,
		HideRight ,
		HideLeft ,
		BothHide ,
		RandomHide,
	}
}
