/*
 * Breakable wall that starts at 30 durability; its Break coroutine follows the same steps as
 * Obj_CementWall's. After 0.05 seconds, it looks up walls at four offsets through ObjectManager.
 * Each one found gets a broken sprite on the edge that faced this wall, matching that neighbour's
 * parent sorting order. Finally it plays the break sound, spawns the WallBroken effect and
 * destroys its GameObject.
 */
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_StoneWall : Obj_Base_Wall_Breakable
	{
		private void Start()
		{
			// Full and current durability both start at 30, replacing any earlier value.
			this.m_durability = 30;
			this.m_currDurability = 30;
		}

		protected IEnumerator Break()
		{
			yield return new WaitForSeconds(0.05f);
			Vector3 position = base.transform.position;
			position.z += 0.5f;
			// +x probe, whose wall loses its left edge; a wall at (0, 0, 0) probes (1, 0, 0.5).
			position.x += 1f;
			LORLEDOR_Object neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_left.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_left.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_left");
			}
			position = base.transform.position;
			position.z += 0.5f;
			// -x probe, at (-1, 0, 0.5) for the same wall; that neighbour loses its right edge.
			position.x -= 1f;
			neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_right.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_right.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_right");
			}
			position = base.transform.position;
			// z + 1.5 probe; that neighbour's bottom edge is broken.
			position.z += 1.5f;
			neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_bottom.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_bottom.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_bottom");
			}
			position = base.transform.position;
			// z - 0.5 probe; that neighbour's top edge is broken.
			position.z -= 0.5f;
			neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_top.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_top.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_top");
			}
			MonoSingleton<AudioManager>.Instance.PlaySound("StoneWallBreak");
			MonoSingleton<FXManager>.Instance.CreateFX("WallBroken", base.transform.position);
			// The GameObject is destroyed only after every neighbour has been patched.
			Destroy(base.gameObject);
			yield break;
		}
	}
}
