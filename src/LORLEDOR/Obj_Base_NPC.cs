/*
 * Base NPC component that ties a Behavior Designer tree to Unity navigation, physics, animation
 * and UI, and treats the tree's shared variables "currentHP", "currentAttackCD",
 * "SpeedCoefficient" and "faceDirection" as the live values it reads and writes. Awake caches
 * components and seeds the tree with its spawn point and target, and FixedUpdate then counts down
 * the attack cooldown. A hit goes through DoDamage, which shows feedback, passes toughness loss to
 * ReduceToughness (which may lead to DoStiffness or DoSuperArmor), and then writes the reduced HP
 * to the tree and the health bar. Stiffness and super armor each keep one coroutine handle, so a
 * later hit can restart or cancel the pending timer.
 */
using System;
using System.Collections;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.AI;

namespace Multiverse.LORLEDOR
{
	/// <summary>
	/// 所有NPC的基类.
	/// </summary>
	public class Obj_Base_NPC : LORLEDOR_Object, ITaskPublisher, IMoveable, IStiffness
	{
		/// <summary>
		/// Seconds between Die and the GameObject being destroyed by BodyDestroy.
		/// </summary>
		public float dieDisappearTime = 4f;
		[HideInInspector] public GameObject targetObject;      // 追踪对象
		/// <summary>
		/// Die clears this flag, and the humanoid subclass only shows head effects while it is
		/// false.
		/// </summary>
		[HideInInspector] public bool m_isRival;		     // 是否为对手(不是对手才可以碰撞)
		[HideInInspector] public bool m_isDead;
		/// <summary>
		/// DoDamage sets this flag on every hit and clears it through a TimeManager callback
		/// scheduled with 0.2f; DoDamage itself does not read it.
		/// </summary>
		[HideInInspector] public bool m_isGod;				// 无敌状态
		// 冰冻减速buff效果
		public float m_slowDownTemperature = -50f;
		/// <summary>
		/// Thresholds used by the subclasses' ChangeTemperature: reaching -100 or less freezes the
		/// NPC, and going below -50 slows it.
		/// </summary>
		public float m_frozenTemperature = -100f;
		public GameObject m_bloodPrefabs;				// 受击时血液特效
		[SerializeField] protected Transform m_bloodBar;			// 血条UI
		public Transform m_HUDTransform;			// HUD的Transform
		/// <summary>
		/// KnockSwing moves only this child transform, so the root, its Rigidbody and its
		/// NavMeshAgent stay in place.
		/// </summary>
		[SerializeField] protected GameObject m_body;                      // 真身(当NPC进行 击退/震颤时只会让真身移动)
		protected Behavior behavior;        // BD组件
		/// <summary>
		/// Local copy of the tree's "currentHP"; DoDamage recomputes it from the tree value, and
		/// UpdateBloodUI draws the bar from it.
		/// </summary>
		protected int currentHP;
		[SerializeField] protected int maxHP;              // 环境最大生命
		private float currentAttackCD;           // 当前CD
		protected Rigidbody m_rigidbody;         // 刚体
		public bool m_isFreeze;				// 是否被冰冻
		public bool m_isSlowDown;				// 是否被减速
		/// <summary>
		/// The value temperature is reset to when a subclass enters the frozen state.
		/// </summary>
		public float m_startFrozenTemperature;
		public int freezeResistance; // 冰冻抗性(直接决定冰冻时间)
		private bool m_isPublisher;													// 是否为该任务的发布者
		private string m_publicTaskID;
		private TaskState m_taskState;
		public bool m_isDizzy;                                                     // 是否晕眩
		public Material defaultMaterial;                                           // 默认材质
		public HeadEffectController headEffectController;                          // 悬浮效果
		public float m_weight;                                                     // 重量(舍弃)
		public float m_escapadeForce;                                              // 逃逸力
		public FreezeType m_freezeType;                                                    // 冰冻状态
		protected NavMeshAgent m_meshAgent;
		/// <summary>
		/// Holds the NavMeshAgent speed saved before DoFreeze or DoDizzy set it to zero;
		/// RevertFromeDizzy writes it back.
		/// </summary>
		protected float m_speed;
		public bool isFourDirection;
		protected AnimationController animationController;
		
		
		/// <summary>
		/// 物体的当前阵营
		/// </summary>
		public NpcType CurrNpcType { get; set; }

		#region 任务相关
		public bool IsPublisher
		{
			get => m_isPublisher;
			set => m_isPublisher = value;
		}

		public string PublishTaskID
		{
			get => m_publicTaskID;
			set => m_publicTaskID = value;
		}

		public TaskState CurrentTaskState
		{
			get => m_taskState;
			set => m_taskState = value;
		}
		#endregion
		#region IMoveable

		public float MoveSpeed
		{
			get => m_speed;
			set => m_speed = value;
		}

		public float EscapadeForce
		{
			get => m_escapadeForce;
			set => m_escapadeForce = value;
		}

		public float Weight
		{
			get => m_weight;
			set => m_weight = value;
		}

		public FreezeType MoveFreezeType
		{
			get => m_freezeType;
			set => m_freezeType = value;
		}

		#endregion

		#region IStiffness
		
		/// <summary>
		/// Hits lower the current value, and DisableSuperArmor resets it to the total once super
		/// armor ends.
		/// </summary>
		[SerializeField] public float m_currToughness = 50f; 													// 当前韧性值
		[SerializeField] public float m_totalToughness = 50f;													// 总的韧性值
		[SerializeField] public float m_stiffnessResistance = 20f;												// 僵直抗性
        [SerializeField] public float m_superArmorTime = 1f;													// 默认霸体时间
        
        public float Toughness
        {
	        get => m_currToughness;
	        set => m_currToughness = value;
        }

        public float StiffnessResistance
        {
	        get => m_stiffnessResistance;
	        set => m_stiffnessResistance = value;
        }

        public float SuperArmorTime
        {
	        get => m_superArmorTime;
	        set => m_superArmorTime = value;
	        
        }

        //是否为霸体状态
        public bool IsSuperArmor { get; set; }
        
        #endregion

        /// <summary>
        /// While true, ReduceToughness returns before any toughness is lost.
        /// </summary>
        private bool IsStiffnessResistance { get; set; } = false;

		/// <summary>
		/// GetComponent results are dereferenced right away (behavior, the SpriteRenderer's
		/// material, the agent's speed), so this GameObject needs a Behavior, a SpriteRenderer and
		/// a NavMeshAgent.
		/// </summary>
		protected virtual void Awake()
		{
			animationController = GetComponent<AnimationController>();
			behavior = GetComponent<Behavior>();
			m_rigidbody = GetComponent<Rigidbody>();
			// Only the C# field is set here; the tree's own "currentHP" variable keeps whatever
			// value the tree asset gives it.
			currentHP = maxHP;			// Init currentHP
			//开始位置以出生地为中心随机漫步
			behavior.SetVariableValue("startSeekPoint", transform.position);
			// Falls back to the player only when no target was assigned in the Inspector.
			if (!targetObject && UIManager.Instance.m_player)
			{
				targetObject = UIManager.Instance.m_player.gameObject;
			}
			
			behavior.SetVariableValue("targetObject", targetObject);
			m_isGod = false;
			m_isDead = false;
			// 取消霸体状态
			IsSuperArmor = false;
			// 获得默认材质
			defaultMaterial = GetComponent<SpriteRenderer>().material;
			// 获得NavMeshAgent组件
			m_meshAgent = GetComponent<NavMeshAgent>();
			// 获得移动速度
			m_speed = m_meshAgent.speed;
		}
		
		/// <summary>
		/// Inside FixedUpdate, Time.deltaTime gives the fixed step. For example, a cooldown of 0.05
		/// with a 0.02 step becomes 0.03, and a cooldown of 0.01 would become -0.01, so it is
		/// written as 0.
		/// </summary>
		protected virtual void FixedUpdate()
		{
			// The cast unboxes the value, so the tree variable must hold a float.
			currentAttackCD = (float)behavior.GetVariable("currentAttackCD").GetValue() - Time.deltaTime;
			if (currentAttackCD <= 0)
			{
				behavior.SetVariableValue("currentAttackCD", 0f);
			}
			else
			{
				behavior.SetVariableValue("currentAttackCD", currentAttackCD);
			}
		}
		
		/// <summary>
		/// 改变NPC温度
		/// </summary>
		/// <param name="_temp"></param>
		public override void ChangeTemperature(float _temp)
		{
			base.ChangeTemperature(_temp);
		}

		/// <summary>
		///   设置开始冰冻的温度
		/// </summary>
		/// <param name="_temp">温度值</param>
		public virtual void SetStartFrozenTemperature(float _temp)
		{
			m_startFrozenTemperature = _temp;
		}

		/// <summary>
		///   注册事件
		/// </summary>
		public virtual void InitEvent()
		{
		}

		/// <summary>
		/// NPC对话
		/// </summary>
		/// <param name="talkType">对话模式</param>
		/// <param name="eventName">事件名</param>
		/// <param name="talkName">对话目标器官名</param>
		public virtual void Talk(TalkType talkType, string eventName, string talkName)
		{
			Debug.Log("Base Talk");
		}

		/// <summary>
		/// 角色死亡
		/// </summary>
		public virtual void Die()
		{
			// "KillNPC" carries no arguments, while "DropItems" gets the dying NPC under "object"
			// and its position under "position".
			MonoSingleton<EventManager>.Instance.DispatchEvent("KillNPC", null);
			Hashtable args = new Hashtable();
			args.Add("object", this);
			args.Add("position", transform.position);
			MonoSingleton<EventManager>.Instance.DispatchEvent("DropItems", args);
			m_isRival = false;
			m_isDead = true;
			// The object stays in the scene for dieDisappearTime seconds (4 by default) before it
			// is destroyed.
			StartCoroutine(BodyDestroy());
		}

		private IEnumerator BodyDestroy()
		{
			yield return new WaitForSeconds(dieDisappearTime);
			Destroy(gameObject);
		}

		/// <summary>
		/// 即时杀死NPC敌人
		/// </summary>
		public void ToDie()
		{
			// This only zeroes the tree variable and redraws the bar; Die is not called here.
			behavior.SetVariableValue("currentHP", 0);
			UpdateBloodUI();
		}
		
		/// <summary>
		/// 角色减速
		/// </summary>
		/// <param name="_speedCoefficient"></param>
		public virtual void SlowDown(float _speedCoefficient)
		{
			// A coefficient of 0 freezes the animator, which DoDizzy relies on; RevertSpeed sets
			// both values back to 1.
			behavior.SetVariableValue("SpeedCoefficient", _speedCoefficient);
			GetComponent<Animator>().speed = _speedCoefficient;
		}
		
		/// <summary>
		/// 恢复角色速度
		/// </summary>
		public void RevertSpeed()
		{
			behavior.SetVariableValue("SpeedCoefficient", 1.0f);
			GetComponent<Animator>().speed = 1.0f;
		}
		
		/// <summary>
		/// 对敌人进行伤害计算
		/// </summary>
		/// <param name="_damageAmount"></param>
		/// <param name="_damageDirection"></param>
		public virtual void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
		{
			m_isGod = true;
			StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(() =>
			{
				m_isGod = false;
			}, 0.2f));
			// The direction is normalized before it is negated for the blood rotation;
			// Vector2.zero stays zero, which GetRotateByVector maps to -90 degrees.
			_damageDirection = _damageDirection.normalized;
			// 创造血液特效

			GameObject blood = Instantiate(m_bloodPrefabs, transform.position,
				Quaternion.Euler(new Vector3(90, 0, GetRotateByVector(-_damageDirection))));
			blood.transform.parent = transform;
			Destroy(blood, 0.5f);
			// 掉血HUD
			MonoSingleton<HUDManager>.Instance.GenerateHUDText(m_HUDTransform, _damageAmount.ToString(), 1, Color.red);
			// Toughness is handled before HP, so a hit can start stiffness or super armor even
			// when the same hit kills.
			ReduceToughness(_toughnessReduction, _stiffness);

			GetComponent<AnimationController>().SetAnimation(AnimationType.Hurt, 1);
			
			// The new HP comes from the tree variable, not the field. For example, 30 HP hit for
			// 50 gives -20, which goes into the death branch and is then clamped to 0.
			currentHP = (int)behavior.GetVariable("currentHP").GetValue() - _damageAmount;
			if (currentHP <= 0 && !m_isDead)
			{
				// On a killing hit, pending stiffness and super armor timers are stopped and the
				// material reset, so no late coroutine acts on a dead NPC.
				if (DisableSuperArmorCoroutine != null)
				{
					StopCoroutine(DisableSuperArmorCoroutine);
					DisableSuperArmorCoroutine = null;
				}

				if (UnFreezeAICoroutine != null)
				{
					StopCoroutine(UnFreezeAICoroutine);
					UnFreezeAICoroutine = null;
				}
				
				animationController.SetDefaultMaterial();
				// The tree is re-enabled in case stiffness had disabled it, so the tree can react
				// to the new HP.
				StartBehavior();
			}
			// HP is clamped at 0 before it is written back, so the tree and the bar never see a
			// negative value.
			currentHP = currentHP >= 0 ? currentHP : 0;
			behavior.SetVariableValue("currentHP", currentHP);
			UpdateBloodUI();
		}

		/// <summary>
		/// 角色收到击退影响
		/// </summary>
		/// <param name="_knockBackDistance"></param>
		/// <param name="_knockBackDirection"></param>
		public virtual void DoKnockBack(float _knockBackDistance, Vector3 _knockBackDirection)
		{
			if (MoveFreezeType.Equals(FreezeType.CanAddForce))
			{
				// VelocityChange ignores mass, so the distance acts as a speed change; direction
				// (1,0,0) with distance 5 adds 5 units per second along x.
				m_rigidbody.AddForce(_knockBackDirection * _knockBackDistance, ForceMode.VelocityChange);
			}
		}

		/// <summary>
		/// 身体挥动
		/// </summary>
		/// <param name="_knockBackDistance"></param>
		/// <param name="_knockBackDirection"></param>
		public virtual void DoKnockSwing(float _knockBackDistance, Vector3 _knockBackDirection)
		{
			// The punch tween moves only m_body, and it runs for 0.2 seconds with a vibrato of 4.
			StartCoroutine(KnockSwing(_knockBackDistance, _knockBackDirection));
		}

		/// <summary>
		/// 启动BD树
		/// </summary>
		public void StartBehavior()
		{
			behavior.EnableBehavior();
		}
		
		/// <summary>
		///  停止BD树行为
		/// </summary>
		public void PauseBehavior()
		{
			// The true argument asks Behavior Designer to pause the tree, whereas DoStiffness
			// calls the overload with no argument.
			behavior.DisableBehavior(true);
		}

		/// <summary>
		///  开启硬直抗性
		/// </summary>
		public void EnableStiffnessResistance()
		{
			IsStiffnessResistance = true;
		}

		/// <summary>
		///  关闭硬直抗性
		/// </summary>
		public void DisableStiffnessResistance()
		{
			IsStiffnessResistance = false;
		}

		/// <summary>
		/// 冰冻NPC(只将移动速度恢复为 0 )
		/// 不因为复杂的设计系统影响效果性能
		/// </summary>
		/// <param name="_freezeType"></param>
		public void DoFreeze(FreezeType _freezeType = FreezeType.CanAddForce)
		{
			// 设置冰冻类型
			MoveFreezeType = _freezeType;
			// 获得移动速度
			m_speed = m_meshAgent.speed;
			// The current agent speed is saved into m_speed before it is zeroed, so a later
			// restore has a value to use.
			m_meshAgent.speed = 0;
		}

		/// <summary>
		/// 角色晕眩
		/// </summary>
		/// <param name="_duration"></param>
		public void DoDizzy(float _duration)
		{
			// 减速移动并停止行为树
			SlowDown(0f);
			// The tree is paused after SlowDown(0) so it cannot move the NPC while the animator is
			// stopped.
			PauseBehavior();
			// The speed is saved before zeroing, only when not already dizzy, so the real speed
			// is kept.
			if (!m_isDizzy)
			{
				m_speed = m_meshAgent.speed;
			}
			m_meshAgent.speed = 0;
			GetComponent<AnimationController>().SetAnimation(AnimationType.Idle, GetComponent<AnimationController>().GetAnimationDirection());
			m_isDizzy = true;
			// Every call starts its own timer, so with overlapping dizzies the first one to expire
			// restores movement.
			StartCoroutine(RevertFromeDizzy(_duration));
		}

		protected IEnumerator KnockSwing(float _knockBackDistance, Vector3 _knockBackDirection)
		{
			// DOPunchPosition returns the body to its starting offset, so waiting for completion
			// leaves m_body where it was.
			Tween tween = m_body.transform.DOPunchPosition(_knockBackDirection * _knockBackDistance, 0.2f, 4);
			yield return tween.WaitForCompletion();
		}
		
		protected IEnumerator RevertFromeDizzy(float _duration)
		{
			yield return new WaitForSeconds(_duration);
			StartBehavior();
			RevertSpeed();
			// The speed saved by DoDizzy is restored after RevertSpeed resets the coefficient and
			// the animator.
			m_meshAgent.speed = m_speed;
			m_isDizzy = false;
		}

		/// <summary>
		/// 更新血条
		/// </summary>
		protected void UpdateBloodUI()
		{
			// maxHP must be positive. For example, 25 of 100 HP gives an x-scale of 0.25 for the
			// bar.
			float bloodScaleX = (float)currentHP / maxHP;
			m_bloodBar.localScale = new Vector3(bloodScaleX, 1, 1);
		}

		/// <summary>
		/// Returns the direction's angle in degrees, counterclockwise from +x, minus 90, with
		/// components within 0.1 of zero snapped to an axis. For example, (1,1) gives 45-90 = -45,
		/// and (-1,1) gives 180-45-90 = 45.
		/// </summary>
		protected float GetRotateByVector(Vector2 _attackDir)
		{
			float ang = 0;
			float angleOfDir = 0;
			// Atan only covers -90 to 90 degrees, so the left half-plane adds 180 below. When x is
			// 0 the result is not used, because the near-axis branch handles that case.
			angleOfDir = Mathf.Atan(_attackDir.y / _attackDir.x);			// 得到方向与左方的夹角
			if (_attackDir != Vector2.zero)
			{
				// 上下右左四个方向特殊判定
				if (Mathf.Abs(_attackDir.x) < 0.1f)
				{
					if (_attackDir.y > 0.1f)
					{
						ang = 90;
					}
					else if (_attackDir.y < -0.1f)
					{
						ang = 270;
					}
				}
				else if (Mathf.Abs(_attackDir.y) < 0.1f)
				{
					if (_attackDir.x > 0.1f)
					{
						ang = 0;
					}
					else if (_attackDir.x < -0.1f)
					{
						ang = 180;
					}
				}
				else
				{
					// 非上下右左四点方向判定
					if (Mathf.Abs(_attackDir.y) > 0.1f && _attackDir.x > 0.1f)
					{
						ang = angleOfDir * Mathf.Rad2Deg;
					}
					else if (Mathf.Abs(_attackDir.y) > 0.1f && _attackDir.x < -0.1f)
					{
						ang = 180 + angleOfDir * Mathf.Rad2Deg;
					}
				}
			}
			// The zero vector, and any case no branch matches, leaves ang at 0, which returns -90.
			return ang - 90;
		}

		#region Task对象
		
		public virtual void InitPublishTask(string _taskID)
		{
			CurrentTaskState = TaskState.UnAccept;
			IsPublisher = true;
			PublishTaskID = _taskID;
			// The task marker is shown here, and FinishRewardTask only swaps its sprites.
			TaskSpriteRenderer.gameObject.SetActive(true);
			TaskSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Publisher");
			TaskMinimapSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Publisher_Minimap");
		}

		public virtual void FinishRewardTask()
		{
			CurrentTaskState = TaskState.Finish;
			TaskSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Finished");
			TaskMinimapSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Finished_Minimap");
		}
		
		#endregion

		
		/// <summary>
		/// 判断是否逃逸成功
		/// </summary>
		/// <param name="_force"></param>
		/// <returns></returns>
		public bool DoEscapade(float _force)
		{
			// Escape succeeds only when the force strictly exceeds EscapadeForce, which reads
			// m_escapadeForce.
			if (_force > EscapadeForce)
			{
				return true;
			}
			return false;
		}

		
		/// <summary>
		/// 使被击飞
		/// </summary>
		/// <param name="_forceAmount"></param>
		/// <param name="_forceMode"></param>
		/// <returns></returns>
		public virtual bool AddForce(Vector3 _forceAmount, ForceMode _forceMode, float _escapdeForce = 0)
		{
			// 具体的AddForce 判定在子类实现
			return true;
		}
		
		public virtual void ReduceToughness(float _amount, float _stiffness)
		{
			// 冰冻状态下取消僵直霸体判定
			if (m_isFreeze || m_isSlowDown)
			{
				return;
			}
			
			// Hits that remove less than 1 toughness, such as DoDamageToSelf's 0, never cause
			// stiffness or super armor.
			if (_amount < 1 || IsSuperArmor || m_isDead)
			{
				return;
			}

			// 硬直抗性开启将不会被减硬直
			if (IsStiffnessResistance)
			{
				return;
			}
			
			Toughness -= _amount;

			// 大于0时进行僵直
			if (Toughness > 0 && !IsSuperArmor)
			{
			    // Stiffness lasts (stiffness - resistance) / 100 seconds. For example, 70 against
			    // 20 gives 0.5 seconds, and any stiffness at or below the resistance gives no
			    // stiffness.
			    float stiffnessTime = (_stiffness - StiffnessResistance) / 100.0f;
				Debug.Log(stiffnessTime);
			    if (stiffnessTime > 0)
			    {
			        
			        DoStiffness(stiffnessTime);
			    }
			}
			else if (Toughness <= 0 && !IsSuperArmor)			// 霸体判定
			{
				// Toughness reaching 0 or below switches to super armor instead of stiffness. For
				// example, with 50 toughness, two hits of 30 give 20 (stiffness) and then -10
				// (armor).
				DoSuperArmor();
			}
			else
			{
				Toughness = m_totalToughness;
			}
		}
		
		/// <summary>
		/// 执行霸体
		/// </summary>
		public virtual void DoSuperArmor()
		{
			Debug.Log("霸体");
			// The tree is re-enabled so an NPC that stiffness had stopped can act again while
			// armored.
			StartBehavior();
			animationController.SetSuperArmorMaterial();
			IsSuperArmor = true;
			// A pending stiffness timer is cancelled so it cannot restart the tree or reset
			// materials during super armor.
			if (UnFreezeAICoroutine != null)
			{
				StopCoroutine(UnFreezeAICoroutine);
				animationController.SetDefaultMaterial();
				UnFreezeAICoroutine = null;
			}
			// The handle is stored so a killing blow in DoDamage can stop this timer.
			DisableSuperArmorCoroutine = DisableSuperArmor(SuperArmorTime);
			StartCoroutine(DisableSuperArmorCoroutine);
		}
		
		/// <summary>
		/// 执行僵直
		/// </summary>
		/// <param name="_time"></param>
		public virtual void DoStiffness(float _time)
		{
		    // If a stiffness timer is already pending, the tree is already disabled, so only the
		    // timer is restarted, counting the new duration from now rather than adding to the old
		    // one.
		    if (UnFreezeAICoroutine != null)
		    {
		        StopCoroutine(UnFreezeAICoroutine);
		        UnFreezeAICoroutine = null;
		        UnFreezeAICoroutine = UnFreezeAIBehavior(_time);					// 重置僵直 (行为树先不关闭,直接执行)
		        StartCoroutine(UnFreezeAICoroutine);
		        Debug.Log("僵直" + _time + "S");
		        return;
		    }

		    Debug.Log("僵直" + _time + "S");
		   	// 停止AI行为(可被外部操纵)
			behavior.DisableBehavior();
			// 获得当前朝向
		    SharedVector3 faceDirection = (SharedVector3)behavior.GetVariable("faceDirection");
		    // The tree's facing is stored in x and z, and it becomes the 2D direction of the idle
		    // animation.
		    Vector2 direction = new Vector2(faceDirection.Value.x, faceDirection.Value.z);
		    
			Animator animator = animationController.GetAnimator();
		    // All three interrupt triggers are set so arm, trunk and weapon animations all stop.
		    animator.SetTrigger("Interrupt_Arm");
		    animator.SetTrigger("Interrupt_Trunk");
		    animator.SetTrigger("Interrupt_Weapon");
			
			animationController.SetFlicherMaterial();               // 闪光材质
			animationController.SetAnimation(AnimationType.Idle, direction);                 // 播放动画
			// The handle is stored so a later hit, super armor or death can find and stop this
			// timer.
			UnFreezeAICoroutine = UnFreezeAIBehavior(_time);
			StartCoroutine(UnFreezeAICoroutine);
		}

		private IEnumerator UnFreezeAIBehavior(float time)
		{
			yield return new WaitForSeconds(time);
			StartBehavior();
			animationController.SetDefaultMaterial();
			Debug.Log("解除僵直");
			// Clearing the handle tells DoStiffness that no stiffness is pending, so the next hit
			// runs the full setup again.
			UnFreezeAICoroutine = null;
		}
		
		private IEnumerator DisableSuperArmor(float time)
		{
			yield return new WaitForSeconds(time);
			IsSuperArmor = false;
			animationController.SetDefaultMaterial();
			// Toughness returns to full only when the armor ends, so hits during the armor do not
			// build toward another one.
			Toughness = m_totalToughness;
			Debug.Log("关闭霸体");
			DisableSuperArmorCoroutine = null;
		}

		protected virtual void DespawnAllHUD()
		{
			// The head effect is returned to its Pooly pool rather than destroyed.
			if (m_headEffect != null)
			{
				Pooly.Despawn(m_headEffect);
			}
		}

		/// <summary>
		/// 生成头上效果
		/// </summary>
		/// <param name="_headEffectType"></param>
		public virtual void GenerateHeadEffect(HeadEffectType _headEffectType)
		{
			
		}
		
		/// <summary>
		///  僵直协程
		/// </summary>
		private IEnumerator UnFreezeAICoroutine;
		/// <summary>
		///  霸体协程
		/// </summary>
		private IEnumerator DisableSuperArmorCoroutine;
		protected Transform m_headEffect;
	}
}
