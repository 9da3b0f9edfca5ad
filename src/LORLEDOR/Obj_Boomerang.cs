/*
 * Throws a boomerang by hiding the held sprite and spawning a separate flying object that carries
 * the damage, speed, target point and owner. m_isFly blocks a second throw and weapon switching
 * while that object is out.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR {/// <summary>
						 /// 回旋镖
						 /// 发射后可穿墙，速度恒定
						 /// 会对接触到的第一个敌人造成伤害，并返回
						 /// 返回过程中碰到其他非因飞镖到达终点而消失的异质物体会击落其中的掉落物
						 /// </summary>
	public class Obj_Boomerang : Obj_Base_ThrowWeapon {
		[SerializeField]
		private float m_speed;
		public string m_boomerangFlyPrefabName;
		[SerializeField]
		private GameObject boomerangFlyPrefab;
		public  SpriteRenderer sprite;
		public bool m_isFly;
		public GameObject m_boomerangFly;

		public Obj_Boomerang() { }

		public override void DoHit(Transform _owner, Quaternion _rotate, Vector2 _dir, Vector3 _endPos) {
			if (!m_isFly) {
				canSwitch = false;
				m_isFly = true;
				sprite.enabled = false;
				Debug.Log("DoHit");
				base.DoHit(_owner, _rotate, _dir, _endPos);
				// The damage is rolled once at throw time and passed to the flying object through
				// Init.
				int damage = Random.Range(MinDamage, MaxDamage);
				GameObject go = GameObject.Instantiate(boomerangFlyPrefab, transform.position, transform.rotation);
				// The flying object gets a back-reference to this weapon.
				go.GetComponent<Boomerang_Fly>().m_boomerang = this;
				go.GetComponent<Boomerang_Fly>().Init(damage, m_speed, _endPos, _owner);
				go.transform.localRotation = _rotate;
			}
		}
	}
}
