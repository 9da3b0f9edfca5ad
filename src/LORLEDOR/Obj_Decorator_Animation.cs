/*
 * Decorator whose Animator plays a reaction when anything in a Player-tagged hierarchy enters its
 * trigger.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_Decorator_Animation : Obj_Base_Decorator
	{
		private void Awake()
		{
			this.m_animator = base.GetComponent<Animator>();
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.transform.root.CompareTag("Player"))
			{
				this.m_animator.SetTrigger("PlayAnim");
				// Integer Random.Range excludes its maximum, so AnimType is 0 or 1.
				this.m_animator.SetInteger("AnimType", UnityEngine.Random.Range(0, 2));
			}
		}

		private Animator m_animator;
	}
}
