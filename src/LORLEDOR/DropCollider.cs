/*
 * Each frame pulls the parent to this object's world position, then zeroes its own local offset.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class DropCollider : MonoBehaviour
	{
		private void Update()
		{
			base.transform.parent.position = base.transform.position;
			this.transform.localPosition = Vector3.zero;
		}

		public Transform parent;

		public float time;

		public float time2;
	}
}
