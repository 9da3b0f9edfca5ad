/*
 * Breakable wall that starts at 50 durability and patches the walls around it when its Break
 * coroutine runs. After a 0.05-second wait, it asks ObjectManager for the object at four points
 * around itself. Each wall found gets the edge sprite facing this one replaced with a broken
 * variant, drawn at that wall's parent sorting order. It then plays the break sound, spawns the
 * WallBroken effect and destroys itself.
 */
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_CementWall : Obj_Base_Wall_Breakable
	{
		private void Start()
		{
			// Both values are overwritten here, so whatever was set before Start is replaced by
			// 50.
			this.m_durability = 50;
			this.m_currDurability = 50;
		}

		protected IEnumerator Break()
		{
			yield return new WaitForSeconds(0.05f);
			Vector3 position = base.transform.position;
			position.z += 0.5f;
			// The +x neighbour gets its left edge broken; for a wall at (3, 0, 4) the probe is (4,
			// 0, 4.5).
			position.x += 1f;
			LORLEDOR_Object neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_left.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_left.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_left");
			}
			position = base.transform.position;
			position.z += 0.5f;
			// The -x neighbour gets its right edge broken, probed at (2, 0, 4.5) for the same
			// wall.
			position.x -= 1f;
			neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_right.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_right.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_right");
			}
			position = base.transform.position;
			// A probe 1.5 ahead on z finds the wall whose bottom edge is broken.
			position.z += 1.5f;
			neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_bottom.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_bottom.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_bottom");
			}
			position = base.transform.position;
			// A probe 0.5 behind on z finds the wall whose top edge is broken.
			position.z -= 0.5f;
			neighbour = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(position, this);
			if (neighbour != null)
			{
				(neighbour as Obj_Base_Wall).m_top.sortingOrder = (neighbour as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
				(neighbour as Obj_Base_Wall).m_top.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_top");
			}
			MonoSingleton<AudioManager>.Instance.PlaySound("StoneWallBreak");
			MonoSingleton<FXManager>.Instance.CreateFX("WallBroken", base.transform.position);
			Destroy(base.gameObject);
			yield break;
		}
	}
}
