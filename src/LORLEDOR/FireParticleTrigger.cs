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

		/// <summary>
		/// Ignores the owner's own colliders. Walls and doors are only heated; other objects are
		/// hit only when no wall lies between the owner and them.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (other.transform.root != this.m_fireBullet.m_owner)
			{
				LORLEDOR_Object lorledor_Object = other.transform.GetComponent<LORLEDOR_Object>();
				if (lorledor_Object == null)
				{
					return;
				}
				if (lorledor_Object is Obj_Base_Wall || lorledor_Object is Obj_Base_Door)
				{
					if (lorledor_Object is ICombustible)
					{
						(lorledor_Object as ICombustible).ChangeStartTemperature(this.m_fireBullet.m_resultTemperature);
						lorledor_Object.ChangeTemperature(this.m_fireBullet.m_temperatureChange);
						Debug.Log("oooooooo");
						return;
					}
				}
				else
				{
					Vector3 vector;
					if (other is BoxCollider)
					{
						// The collider centre's y is used as the world z offset.
						vector = other.transform.position + new Vector3((other as BoxCollider).center.x, 0f, (other as BoxCollider).center.y) - base.transform.root.position;
					}
					else
					{
						vector = other.transform.position - base.transform.root.position;
					}
					vector.y = 0f;
					RaycastHit raycastHit;
					if (Physics.Raycast(this.m_fireBullet.m_owner.position, vector, out raycastHit, vector.magnitude, (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Wall"))))
					{
						return;
					}
					if (lorledor_Object is ICombustible)
					{
						(lorledor_Object as ICombustible).ChangeStartTemperature(this.m_fireBullet.m_resultTemperature);
						lorledor_Object.ChangeTemperature(this.m_fireBullet.m_temperatureChange);
					}
					// NPCs flagged m_isGod take no knockback or damage.
					if (lorledor_Object is Obj_Base_NPC && !(lorledor_Object as Obj_Base_NPC).m_isGod)
					{
						Vector3 vector2 = lorledor_Object.transform.position - this.m_boxCollider.transform.TransformPoint(this.m_boxCollider.center);
						vector2.Normalize();
						Debug.Log("dir" + vector2.ToString());
						(lorledor_Object as Obj_Base_NPC).DoKnockBack(this.m_knockBackPower, vector2);
						(lorledor_Object as Obj_Base_NPC).DoDamage(this.m_fireBullet.m_damage, vector2, 0f, 0f);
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
