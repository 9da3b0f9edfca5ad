/*
 * Level trigger keyed by a TriggerType. In edit mode, Start tints the sprite green for
 * BossCloseDoor and red for any other type. In play, a collider rooted at a Player-tagged object
 * runs the matching ActionManager action at the trigger's position. The trigger then destroys
 * itself, so each fires once. Other types do nothing on contact.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_Trigger : LORLEDOR_Object
	{
		private void Start()
		{
			if (MonoSingleton<global::Multiverse.LORLEDOR.Map.MapEditor>.Instance.m_editPattern)
			{
				if (this.triggerType == TriggerType.BossCloseDoor)
				{
					base.GetSpriteRenderer().color = Color.green;
				}
				else
				{
					base.GetSpriteRenderer().color = Color.red;
				}
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.transform.root.CompareTag("Player") && this.triggerType == TriggerType.BossCloseDoor)
			{
				MonoSingleton<global::Multiverse.LORLEDOR.ActionManager>.Instance.ActionBossOneCloseDoor(base.transform.position);
				Destroy(base.gameObject);
			}
			if (other.transform.root.CompareTag("Player") && this.triggerType == TriggerType.BossAppear)
			{
				MonoSingleton<global::Multiverse.LORLEDOR.ActionManager>.Instance.ActionBossAppear(base.transform.position);
				Destroy(base.gameObject);
			}
		}

		public TriggerType triggerType;
	}
}
