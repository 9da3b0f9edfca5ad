/*
 * Makes a beer-bottle melee weapon with two attack stages: 0 is intact and 1 is broken. The first
 * swing that costs durability also swaps in the broken sprite and switches the weapon to stage 1
 * when the attack finishes. DoHit charges durability at most once per swing through
 * m_durabilityChanged. DoAttackFinish clears that flag and destroys the bottle once durability has
 * run out. OnTriggerEnter does the hit detection itself for a player-held bottle. It blocks hits
 * through walls with a raycast, then damages NPCs and breakables, applies buffs, knockback and
 * life-steal, and dispatches an "Attack" event.
 */
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR {
	public class Obj_BeerBottle : Obj_Base_MeleeWeapon {
		/// <summary>
		/// 0 while the bottle is intact and 1 after it has broken; it never returns to 0 in this
		/// class.
		/// </summary>
		private int m_attackStage;
		private bool m_isChangeStage;
		// 武器破碎时的贴图
		[SerializeField]
		private Sprite m_brokenSprite;
		[SerializeField]
		private SpriteRenderer m_weaponRenderer;
		#region 构造函数
		public Obj_BeerBottle() {
			m_weaponName = "BeerBottle";
		}
		#endregion

		protected override void Awake() {
			base.Awake();
			m_attackStage = 0;
			m_isChangeStage = false;
			// On the ground the sprite lies rotated 90 degrees; pickup and buy set it upright and
			// dropping rotates it back.
			m_weaponRenderer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
		}
		#region 重写父类方法
		// 重写拾起函数
		public override void DoPick() {
			if (isLocked) { // 如果要拾起的武器被诅咒了
				MonoSingleton<UI.UIManager>.Instance.m_playerController.GenerateHUDOnPlayer("这把武器被神秘力量承包了");
				GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
				return;
			}

			// 如果物体没有被拾取过并且没有被诅咒
			if (hasPicked == false && isLocked == false) {
				// 如果背包为空
				if(MonoSingleton<UI.UIManager>.Instance.IsInventoryEmpty(this)) {
					m_weaponRenderer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
					m_attackEvent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent;
					transform.parent = m_attackEvent.m_rightHand.transform; // 把武器物体设置为角色右手的子物体
					Debug.Log("DoPick" + m_weaponName);
					transform.localPosition = Vector3.zero;
					transform.gameObject.SetActive(false);
					// 更新UI
					MonoSingleton<UI.UIManager>.Instance.UpdateInventory(this);
					Destroy(dropCollider); // 拾取后销毁该物体的Trigger碰撞体 否则会卡在碰撞器上无法交互
					// Unlike the ranged weapon, the held bottle keeps its box collider disabled
					// rather than shrunk, and dropping re-enables it.
					m_boxCollider.enabled = false;
					hasPicked = true; // 武器记住自己已经被拾取
					m_animator.enabled = true;
				}
				// 如果背包满了
				else {
					MonoSingleton<UI.UIManager>.Instance.SetText("背包满了", 1.5f);
				}
			}
			else {
				MonoSingleton<UI.UIManager>.Instance.SetText("暂时无法拾取", 1f);
			}
			GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
		}
		// 重写丢弃函数
		public override bool DoAbandon(Vector3 _position) {
			// 如果武器处于被拾取的状态下
			if (hasPicked == true) {
				transform.parent = MonoSingleton<ObjectManager>.Instance.m_staticLayer; // 把武器物体设置为静态层的子物体
				hasPicked = false; // 武器放弃自己的拾取状态
				transform.gameObject.SetActive(true);
				m_boxCollider.enabled = true;
				transform.position = MonoSingleton<UI.UIManager>.Instance.m_player.position; // 武器按照人物的位置掉落
				m_weaponSpriteSetting.enabled = false;
				m_weaponRenderer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				MonoSingleton<DropManager>.Instance.SetCollider(this); // 丢弃后在武器物体上生成一个Collider用作拾取
				// Resets the animator's facing parameter before the animator is switched off, so
				// the bottle lies in a fixed pose while on the ground.
				m_animator.SetFloat("Direction", -1);
				m_animator.enabled = false;
				m_attackEvent = null;

				return true;
			}

			Debug.Log("Abandon failed!");
			return false;
		}

		/// <summary>
		/// Each stab moves the bottle to the attack hand, selects the intact or broken animation
		/// through WeaponStatus, and pushes the player forward by m_normalDartleVelocity.
		/// </summary>
		public override void StartAttack() {
			MoveToAttackHand();

			m_animator.SetInteger("WeaponStatus", m_attackStage);
			m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.Attack, 0);
			m_attackEvent.m_playerCtrl.AddAttackDash(m_normalDartleVelocity);
			MonoSingleton<AudioManager>.Instance.PlaySound("BeerBottle_Stab", AudioType.Weapon);
		}
		public override void EndAttack() {
			// The dash started in StartAttack is finished before the base class ends the attack.
			m_attackEvent.m_playerCtrl.FinishAttackDash();
			base.EndAttack();
		}

		protected override void DoAttackFinish(Hashtable _args) {
			// The bottle breaks only on a swing that actually cost durability. Breaking gives it
			// the broken sprite, drops its strong-attack particle and weakens its dash. It also
			// raises MinDamage to the average of the strong-attack range: strong 10 to 20 gives
			// MinDamage 15.
			if (m_attackStage.Equals(0) && m_durabilityChanged) {
				m_attackStage = 1;
				m_weaponRenderer.sprite = m_brokenSprite;
				SpriteForUI = m_brokenSprite;
				m_tailParticle = null; // 强A粒子特效置空 强A时使用（用于停止强A）
				MinDamage = (m_minStrongDamage + m_maxStrongDamage) / 2;
				// Each stab's dash is cut by 40%, e.g. 5 becomes 3, and the cut happens only once
				// because the stage test above fails afterwards.
				m_normalDartleVelocity *= 0.6f;
			}
			// Both per-swing flags are reset here, so the next swing can again damage a wall once
			// and cost durability once.
			m_canHitWall = true;
			m_durabilityChanged = false;
			if (m_canBeDestroyed) {
				m_canBeDestroyed = false;
				Destroy(gameObject);
			}
		}

		//平A出手的时候造成的伤害判定
		protected override void DoHit(out int _damage, out BUFFType _buffType) {
			_damage = Random.Range(MinDamage, MaxDamage + 1);
			_buffType = m_buffType;

			// Durability is charged only on the first hit of a swing, so striking three enemies in
			// one swing costs m_durabilityLoss once.
			if (!m_durabilityChanged) {
				m_durabilityChanged = true;
				if (m_attackStage.Equals(0)) {
					SpriteForUI = m_brokenSprite;
				}
				m_currItemDurability -= m_durabilityLoss;
				MonoSingleton<UI.UIManager>.Instance.UpdateWeapon(this);
			}
			//检查武器是否破碎
			if (m_currItemDurability <= 0) {
				Debug.Log(GetName() + " break!");
				MonoSingleton<UI.UIManager>.Instance.ClearWeapon();
				m_canBeDestroyed = true;
			}
		}
		#endregion
		protected override void OnTriggerEnter(Collider other) {
			// A bottle lying on the ground deals no damage on contact.
			if (!hasPicked) {
				return;
			}
			//如果敌人撞到的不是自己
			if (other.gameObject != transform.root) {
				LORLEDOR_Object lorledor_obj = other.transform.GetComponentInParent<LORLEDOR_Object>();//获取对方脚本
				string name = transform.root.gameObject.name;
				//如果攻击方为玩家
				if (transform.root.gameObject.CompareTag("Player")) {
					Vector3 dir;
					//计算面前方向
					if (other is BoxCollider) {//如果是方形碰撞体
						// The box collider's center offset is applied on the horizontal plane,
						// with its y used as the z offset, so the ray aims at the collider's
						// center rather than its pivot.
						dir = other.transform.position + new Vector3((other as BoxCollider).center.x, 0, (other as BoxCollider).center.y) - transform.root.position;//方向为碰撞体中心
					}
					else {
						dir = other.transform.position - transform.root.position;
					}
					dir.y = 0;//方向Y=0
					RaycastHit hit;
					//射线检测是否射到墙
					if (Physics.Raycast(transform.root.position, dir, out hit, dir.magnitude, 1 << LayerMask.NameToLayer("Wall"))) {
						// Hitting a wall costs durability only while the bottle is intact, and the
						// wall effect plays at most once per swing through m_canHitWall.
						if (lorledor_obj is Obj_Base_Wall && m_canHitWall) {
							if (m_attackStage.Equals(0)) {
								int damage;
								BUFFType buffType;
								DoHit(out damage, out buffType);
							}

							Transform hitWallEffect = Ez.Pooly.Pooly.Spawn("HitWallEffect", lorledor_obj.transform.position, Quaternion.identity);
							m_canHitWall = false;
							MonoSingleton<TimeManager>.Instance.StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(() => Ez.Pooly.Pooly.Despawn(hitWallEffect), 1f));
						}
						// Any wall in the way ends handling, so nothing behind it is damaged.
						return;
					}
					if (other.transform.CompareTag("Enemy") || other.transform.CompareTag("NPC")) {
						Obj_Base_NPC npc = lorledor_obj.GetComponent<Obj_Base_NPC>();
						// NPCs flagged m_isGod take no damage, no buff and no effects.
						if (npc != null && !npc.m_isGod) {
							int damage;
							BUFFType buffType;
							DoHit(out damage, out buffType);
							switch (m_buffType) {
								case BUFFType.Null:
									break;
								case BUFFType.Fire:
									// Fire, poison and freeze are each attached with the same
									// argument of 5; BUFFType.Null and other values attach
									// nothing.
									MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire, other.gameObject, 5);
									break;
								case BUFFType.Poison:
									MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Poison, other.gameObject, 5);
									break;
								case BUFFType.Freeze:
									MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Freeze, other.gameObject, 5);
									break;
								default:
									break;
							}
							Debug.Log(other.gameObject.name);
							Vector3 temp = other.transform.position - transform.root.position;
							Vector2 knockBackDir = new Vector2(temp.x, temp.z);
							npc.DoDamage(damage, knockBackDir, m_toughnessReduction, m_stiffness);
							if (MonoSingleton<UI.UIManager>.Instance.m_playerController.isSuckingBlood) {
								// Life-steal heals half the damage plus one, truncated: 9 damage
								// gives (int)5.5 = 5 HP.
								MonoSingleton<UI.UIManager>.Instance.m_playerController.ChangeHp((int)(damage * 0.5f + 1), true);
							}
							MonoSingleton<AudioManager>.Instance.PlaySound(((IWeapon)this).Name + "Hit");
							// The hit effect gets a random spin about the vertical axis and is
							// parented to the target so it follows it until it is destroyed after
							// one second.
							float angle = UnityEngine.Random.value * 360;
							Quaternion rotation = Quaternion.Euler(90, angle, 0);
							GameObject hitEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, rotation, other.transform);
							Destroy(hitEffect, 1f);
							MonoSingleton<AudioManager>.Instance.PlaySound("HurtBody");
							if (m_attackEffect == AttackEffect.KnockBack) {
								// Knockback direction is the horizontal part of the
								// player-to-target vector, normalized so that distance comes only
								// from m_knockBackDistance.
								temp = (new Vector3(temp.x, 0, temp.z)).normalized;
								npc.DoKnockBack(m_knockBackDistance, temp);
							}
							else if (m_attackEffect == AttackEffect.KnockSwing) {
								temp = (new Vector3(temp.x, 0, temp.z)).normalized;
								npc.DoKnockSwing(m_knockBackDistance, temp);
							}
							Hashtable args = new Hashtable();
							args.Add("Direction", knockBackDir);
							MonoSingleton<EventManager>.Instance.DispatchEvent("Attack", args);
						}
					}
					else if (other.transform.root != transform.root && lorledor_obj is IBreakable) {
						// Breakables, like walls, cost durability only while the bottle is intact.
						if (m_attackStage.Equals(0)) {
							int damage;
							BUFFType buffType;
							DoHit(out damage, out buffType);
						}

						if (lorledor_obj is Obj_Base_Decorator_Breakable) {
							Vector3 temp = other.transform.position - transform.root.position;
							Vector2 knockBackDir = new Vector2(temp.x, temp.z);
							GameObject hitEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
							Destroy(hitEffect, 1f);
							(lorledor_obj as Obj_Base_Decorator_Breakable).DoDamageToSelf(m_maxDamage);
							Hashtable args = new Hashtable();
							args.Add("Direction", knockBackDir);
							MonoSingleton<EventManager>.Instance.DispatchEvent("Attack", args);
						}
						else {
							// Before damaging it, the player is made visible again through
							// SetNotHiden.
							transform.root.GetComponent<PlayerController>().SetNotHiden();
							if (other.transform.GetComponentInParent<IBreakable>() != null) {
								// This roll uses the integer Random.Range without the +1 used in
								// DoHit, so it lies between MinDamage and MaxDamage - 1.
								other.transform.GetComponentInParent<IBreakable>().DoDamageToSelf(Random.Range(MinDamage, MaxDamage));
								GameObject temp = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
								Destroy(temp, 1f);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Buying puts the bottle into the same held state as DoPick, without the lock and
		/// inventory checks.
		/// </summary>
		public override void DoBuy() {
			m_weaponRenderer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			m_attackEvent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent;
			transform.parent = m_attackEvent.m_rightHand.transform; // 把武器物体设置为角色右手的子物体
			transform.localPosition = Vector3.zero;
			transform.gameObject.SetActive(false);
			// 更新UI
			MonoSingleton<UI.UIManager>.Instance.UpdateInventory(this);
			Destroy(dropCollider); // 拾取后销毁该物体的Trigger碰撞体 否则会卡在碰撞器上无法交互
			m_boxCollider.enabled = false;
			hasPicked = true; // 武器记住自己已经被拾取
			GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
			m_animator.enabled = true;
		}
	}
}
