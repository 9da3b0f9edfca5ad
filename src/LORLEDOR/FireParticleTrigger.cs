/*
 * Applies a fire projectile's effects to whatever enters its trigger, using the values on the
 * FireBullet that Start finds on a parent. Colliders rooted at the owner, or lacking a
 * LORLEDOR_Object, are ignored. Walls and doors are only heated, and only if combustible. Other
 * objects need a clear line from the owner. A Wall-layer hit cancels the effect. Otherwise
 * combustibles are heated, and NPCs that are not gods are knocked back and damaged.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class FireParticleTrigger : MonoBehaviour
	{
		private void Start()
		{
			this.m_fireBullet = base.GetComponentInParent<FireBullet>();
		}

		private void OnTriggerEnter(Collider other)
		{
			// Comparing roots means nothing in the owner's hierarchy, the shooter included, is hit
			// by its own fire.
			if (other.transform.root != this.m_fireBullet.m_owner)
			{
				LORLEDOR_Object hitObject = other.transform.GetComponent<LORLEDOR_Object>();
				if (hitObject == null)
				{
					return;
				}
				if (hitObject is Obj_Base_Wall || hitObject is Obj_Base_Door)
				{
					if (hitObject is ICombustible)
					{
						(hitObject as ICombustible).ChangeStartTemperature(this.m_fireBullet.m_resultTemperature);
						hitObject.ChangeTemperature(this.m_fireBullet.m_temperatureChange);
						Debug.Log("oooooooo");
						return;
					}
				}
				else
				{
					Vector3 toTarget;
					if (other is BoxCollider)
					{
						toTarget = other.transform.position + new Vector3((other as BoxCollider).center.x, 0f, (other as BoxCollider).center.y) - base.transform.root.position;
					}
					else
					{
						toTarget = other.transform.position - base.transform.root.position;
					}
					// The direction is kept horizontal, and the ray stops at the target's
					// distance, so walls beyond the target don't block it.
					toTarget.y = 0f;
					RaycastHit raycastHit;
					if (Physics.Raycast(this.m_fireBullet.m_owner.position, toTarget, out raycastHit, toTarget.magnitude, (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Wall"))))
					{
						return;
					}
					if (hitObject is ICombustible)
					{
						(hitObject as ICombustible).ChangeStartTemperature(this.m_fireBullet.m_resultTemperature);
						hitObject.ChangeTemperature(this.m_fireBullet.m_temperatureChange);
					}
					if (hitObject is Obj_Base_NPC && !(hitObject as Obj_Base_NPC).m_isGod)
					{
						// The push runs from the trigger box's world centre to the NPC, driving it
						// away from the flame; the damage call reuses that direction.
						Vector3 knockBackDir = hitObject.transform.position - this.m_boxCollider.transform.TransformPoint(this.m_boxCollider.center);
						knockBackDir.Normalize();
						Debug.Log("dir" + knockBackDir.ToString());
						(hitObject as Obj_Base_NPC).DoKnockBack(this.m_knockBackPower, knockBackDir);
						(hitObject as Obj_Base_NPC).DoDamage(this.m_fireBullet.m_damage, knockBackDir, 0f, 0f);
					}
				}
			}
		}

		private FireBullet m_fireBullet;

		[SerializeField]
		private BoxCollider m_boxCollider;

		public float m_knockBackPower = 3f;
	}
}
