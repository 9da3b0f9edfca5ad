/*
 * Animation-event handlers for the arm: DieHideArm deactivates it, HideArm only moves it far away,
 * and DisplayArm reactivates and repositions it.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class AnimationEvent : MonoBehaviour
	{
		[SerializeField] private GameObject m_arm;

		public void DieHideArm()
		{
			m_arm.SetActive(false);
		}

		public void HideArm()
		{
			m_arm.transform.localPosition = new Vector3(0, 5000, 0);
		}

		public void DisplayArm()
		{
			m_arm.SetActive(true);
			m_arm.transform.localPosition = new Vector3(0, -0.25f, 0);
		}
	}
}
