/*
 * Makes a held gun that spawns a pooled bullet and muzzle flash on each shot and moves between the
 * ground, the player's right hand and the inventory. DoPick or DoBuy parents it to the right hand,
 * hides it, shrinks its collider and enables its animator. DoAbandon reverses those steps at the
 * player's position. DoHit fires using the rotation and owner last stored by SetBulletRotation.
 * When durability runs out, DoHit only sets m_canBeDestroyed, and EndAttack destroys the object
 * after the attack animation is wound down.
 */
using DG.Tweening;
using UnityEngine;

namespace Multiverse.LORLEDOR {
	public class Obj_Base_RangedWeapon : Obj_Base_Weapon {
		#region 枪械类型的专属属性
		public string m_bulletName;
		public string m_muzzleFlash;
		[SerializeField]
		protected Transform m_muzzleFlashPosition;
		/// <summary>
		/// Local rotation given to each new bullet after it is spawned as a child of the weapon, so
		/// SetBulletRotation must run before DoHit to aim the shot.
		/// </summary>
		protected Quaternion m_bulletRotation = Quaternion.identity;
		protected Transform m_owner;
		#endregion

		/// <summary>
		/// Kept disabled while the weapon lies on the ground and enabled only while it is held.
		/// </summary>
		protected Animator m_animator;
		[SerializeField]
		private Transform SpriteTransform;
		protected override void Awake() {
			base.Awake();

			// 因为sprite有偏移，所以需要调大判定碰撞体
			m_boxCollider.size = m_boxCollider.size * 1.5f;
			m_animator = GetComponent<Animator>();
			m_animator.enabled = false;
		}

		#region 重写父类方法
		// 重写拾起函数
		public override void DoPick() {
			// A locked weapon only shows a message over the player and resets its highlight
			// material, leaving parent, inventory and colliders untouched.
			if (isLocked) { // 如果要拾起的武器被诅咒了
				MonoSingleton<UI.UIManager>.Instance.m_playerController.GenerateHUDOnPlayer("这把武器被神秘力量承包了");
				GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
				return;
			}

			// 如果物体没有被拾取过并且没有被诅咒
			if (hasPicked == false && isLocked == false) {
				// 如果背包为空
				if(MonoSingleton<UI.UIManager>.Instance.IsInventoryEmpty(this)) {
					
					// Stops any running tween so it cannot keep moving the weapon after it is
					// reparented to the hand.
					m_tween.Kill(false);
					transform.parent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent.m_rightHand.transform; // 把武器物体设置为角色右手的子物体
					m_attackEvent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent;
					Debug.Log("RangeDoPick" + transform.name);
					transform.localPosition = Vector3.zero;
					transform.gameObject.SetActive(false);
					// 更新UI
					MonoSingleton<UI.UIManager>.Instance.UpdateInventory(this);
					Destroy(dropCollider); // 拾取后销毁该物体的Trigger碰撞体 否则会卡在碰撞器上无法交互
					m_boxCollider.size = m_boxCollider.size / 1.5f;
					hasPicked = true; // 武器记住自己已经被拾取

					// 重置武器手动摆放的水平翻转（因拾取方式不同导致）和动画机
					GetSpriteRenderer().flipX = false;
					// Picked-up weapons animate from the hand, while dropped ones keep the
					// animator off so their ground pose stays still.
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
			// Every path that reaches here, whether the weapon is picked up, the inventory is full
			// or pickup is refused, restores the default material.
			GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
		}
		// 重写丢弃函数
		public override bool DoAbandon(Vector3 _position) {
			// 如果武器处于被拾取的状态下
			if(hasPicked == true) {
				// Returns the object to the world layer; it was hidden while in the inventory, so
				// it is also reactivated below.
				transform.parent = MonoSingleton<ObjectManager>.Instance.m_staticLayer; // 把武器物体设置为静态层的子物体
				hasPicked = false; // 武器放弃自己的拾取状态
				transform.gameObject.SetActive(true);
				m_boxCollider.enabled = true;
				transform.position = MonoSingleton<UI.UIManager>.Instance.m_player.position; // 武器按照人物的位置掉落
				m_weaponSpriteSetting.enabled = false;
				// Restores the ground-size collider that DoPick or DoBuy shrank; skipping this
				// would keep shrinking it on each pick and drop cycle.
				m_boxCollider.size = m_boxCollider.size * 1.5f;
				MonoSingleton<DropManager>.Instance.SetCollider(this); // 丢弃后在武器物体上生成一个Collider用作拾取
				SpriteTransform.localRotation = Quaternion.Euler(0f,0f,0f);
				m_animator.enabled = false;
				m_attackEvent = null;
				return true;
			}

			Debug.Log("Abandon failed!");
			return false;
		}
		#region 平A的三个方法
		// 平A出手的时候造成的伤害判定
		public virtual void DoHit() {
			// The upper bound is raised by one because the integer Random.Range excludes its
			// maximum, so MinDamage 3 and MaxDamage 5 give 3, 4 or 5.
			int attack = Random.Range(MinDamage, MaxDamage + 1);
			BUFFType type = m_buffType;
			m_currItemDurability -= m_durabilityLoss;
			MonoSingleton<UI.UIManager>.Instance.UpdateWeapon(this);
			// 检查武器是否破碎
			if(m_currItemDurability <= 0) {
				Debug.Log(GetName() + " break!");
				MonoSingleton<UI.UIManager>.Instance.ClearWeapon();
				m_canBeDestroyed=true;
			}
			Transform bulletTr = Ez.Pooly.Pooly.Spawn(m_bulletName, m_muzzleFlashPosition.position, transform.rotation, transform); // 生成子弹
			bulletTr.GetComponent<BulletController>().Init(attack, type, m_attackEffect, m_knockBackDistance, m_owner);
			bulletTr.transform.localRotation = m_bulletRotation;
			Transform flash = Ez.Pooly.Pooly.Spawn(m_muzzleFlash, m_muzzleFlashPosition.position, transform.rotation); // 生成枪口火焰
			// The flash is spawned without a parent and returned to the pool after 0.3 seconds by
			// a delayed callback run as a coroutine on this object.
			StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(() => Ez.Pooly.Pooly.Despawn(flash), 0.30f));
		}

		public void SetBulletRotation(Quaternion _rotation, Transform _owner) {
			m_bulletRotation = _rotation;
			m_owner = _owner;
		}

		// 移动武器物体到空手处
		public void DoMoveWeaponToAttackHand() {
			MoveToAttackHand();
		}

		public void DoRemoveWeaponFromAttackHand() {
			RemoveFromAttackHand();
		}
		#endregion

		public override void EndAttack() {
			base.EndAttack();
			m_animator.SetInteger("WeaponStatus", -1);
			m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.AttackFinish, 0);
			RemoveFromAttackHand();
			// The object is activated before being destroyed.
			if (m_canBeDestroyed) {
				gameObject.SetActive(true);
				m_canBeDestroyed = false;
				
				Destroy(this.gameObject);
			}
		}



		protected override void OnTriggerEnter(Collider other) {
			base.OnTriggerEnter(other);
		}
		public override void DoBuy() {
			// Buying skips the lock and inventory checks and the tween and flip resets of DoPick,
			// but otherwise leaves the weapon in the same held state.
			transform.parent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent.m_rightHand.transform;
			m_attackEvent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent;
			transform.localPosition = Vector3.zero;
			transform.gameObject.SetActive(false);
			MonoSingleton<UI.UIManager>.Instance.UpdateInventory(this);
			Destroy(dropCollider);
			m_boxCollider.size = m_boxCollider.size / 1.5f;
			hasPicked = true;
			GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
			m_animator.enabled = true;
		}
		#endregion
	}
}
