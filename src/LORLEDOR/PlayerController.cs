/*
 * Drives the player character: UI input handlers and scripted calls check a set of blocking
 * states, then ask the role state machine (CurrRoleFSMMgr) to switch state, while Update and
 * FixedUpdate forward each frame to that machine. Movement, attack and facing directions live in
 * shared fields. Input, auto-aiming and throw aiming write them, and the state machine and
 * animation code read them. HP and money sit in property wrappers whose change callbacks feed the
 * UI, and knockback, brief invulnerability and death are handled here. Awake caches components and
 * registers the event name, and Start builds the state machine and the properties, so most public
 * methods need Start to have run.
 */
using System.Collections;
using UnityEngine;
using Multiverse.LORLEDOR.UI;
using System;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Implements IDistributor through RegisterDistributor and RemoveDistributor, and IMoveable
    /// through MoveSpeed, EscapadeForce, Weight, MoveFreezeType and AddForce; most IMoveable
    /// members pass straight through to the state machine.
    /// </summary>
    public class PlayerController : LORLEDOR_Object, IDistributor , IMoveable
    {
        //拥有的所有状态的引用
        public AnimationController AnimationController;
        [HideInInspector]
        public Rigidbody Rigidbody;

        /// <summary>
        /// Current movement input; ToMove and ScriptControlMove snap it to zero below 0.05
        /// magnitude, and DoDamageToSelf clears it on death.
        /// </summary>
        [HideInInspector]
        public Vector2 m_moveDir;
        /// <summary>
        /// Last non-zero movement input, kept when the input drops into the 0.05 dead zone.
        /// </summary>
        [HideInInspector]
        public Vector2 m_lastMoveDir;
        /// <summary>
        /// Direction for attacks and attack dashes, written by FindTarget, DrawThrowPoint and
        /// HideThrowPoint; its x maps to world x and its y to world z.
        /// </summary>
        [HideInInspector]
        public Vector2 m_attackDir;
        /// <summary>
        /// Eight-way facing derived from m_moveDir; ToIdle restores it from m_lastDir.
        /// </summary>
        public CurrentDir m_curMoveDir;
        public CurrentDir m_curAttackDir;
        /// <summary>
        /// Last facing chosen while moving; GetAnimDirection turns it back into a vector when no
        /// target is found.
        /// </summary>
        public CurrentDir m_lastDir;
        public Player.RoleFSMManager CurrRoleFSMMgr;
        public WeaponType m_currWeaponType;
        public Transform m_weaponTr;
       
        /// <summary>
        /// Set for 0.2 seconds after a non-lethal hit in DoDamageToSelf.
        /// </summary>
        [HideInInspector]
        public bool m_isGod;//无敌
        [SerializeField]
        private Transform m_HUDTransform;
        [HideInInspector]
        public AttackEvent m_attackEvent;
        public GameObject m_bloodEffect;

        [SerializeField]
        private int m_totalHp;
        
        //金钱
        private Player.IntProperty m_money;
        /// <summary>
        /// Created in Start from m_totalHp, so CurrentHp and the HP methods throw a null reference
        /// if used before Start.
        /// </summary>
        private Player.IntProperty m_currentHp;
        private Player.FloatProperty m_luck;

        public float m_moveSpeed = 250f;
        public float m_dodgeSpeed = 300f;
        public bool m_canControl = true;
        public float m_autoAttackDistance = 2f;

        #region 充能攻击
        public bool isChargeComplete = false;
        public float m_chargeTime;
        public Animator m_chargeAnimator;
        #endregion

        #region 与物体交互
        /// <summary>
        /// Last heal dialog shown by ChangeHp, kept so it can be despawned when the next heal shows
        /// a new one.
        /// </summary>
        private Transform m_dialog;
        public PlayerInteractive m_playerInteract;
        #endregion

        /// <summary>
        /// Single-bit mask for the NPC layer, built in Start and used by the OverlapSphere in
        /// FindTarget.
        /// </summary>
        private int findTargetLayerMask;

        public bool isHiden = false;
        /// <summary>
        /// Cached in Awake; GetComponentsInChildren without includeInactive leaves out children
        /// inactive at that moment, so SetHiden and SetNotHiden never touch them.
        /// </summary>
        private SpriteRenderer[] spriteRenderers;

        #region 投掷武器
        [SerializeField]
        private SpriteRenderer m_throwPointSprite;

        /// <summary>
        /// Flattened (y = 0) landing point recorded by HideThrowPoint when aiming ends.
        /// </summary>
        public Vector3 m_endPos;
        #endregion

        #region 吸血相关
        public bool isSuckingBlood;
        public GameObject BloodSuck;
        #endregion

        private HpControl m_hpControl;

        #region Boss相关
        /// <summary>
        /// True from ApplyBeatBack until WaiteForStop sees the body slow below 0.1, or until
        /// StopBeatBackCoroutine cancels it.
        /// </summary>
        public bool isBeatingBack;
        private float m_weight;
        #endregion

        /// <summary>
        /// Event name that Awake registers with EventManager through m_eventType.
        /// </summary>
        public string m_eventName = "Attack";
        public float m_skillTime = 15f;

        [HideInInspector]
        public bool m_isDash;

        [SerializeField]
        private Sprite m_defaultThrowSprite;
        [SerializeField]
        private Sprite m_boomerangThrowSprite;

        /// <summary>
        /// Caches the components that the damage, dash, throw and hiding code read later, and
        /// registers the event name before Start runs.
        /// </summary>
        private void Awake()
        {
            RegisterDistributor();
            Rigidbody = GetComponent<Rigidbody>();
            m_attackEvent = GetComponent<AttackEvent>();
            spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            m_hpControl = GetComponent<HpControl>();
        }

        /// <summary>
        /// Order matters here: the state machine must exist before ToIdle is called, and the HP and
        /// money properties must exist before any HP or money call.
        /// </summary>
        private void Start()
        {
            //初始化参数
            m_moveDir = Vector2.zero;
            m_attackDir = Vector2.zero;

            m_curAttackDir = CurrentDir.Down;
            m_curMoveDir = CurrentDir.Down;

            m_lastDir = CurrentDir.Down;

            //绑定UI事件
            AttachUIEvents();

            //初始化状态机,进入站立状态
            CurrRoleFSMMgr = new Player.RoleFSMManager(this);
            ToIdle();
            EscapadeForce = 0;

            //金钱初始化
            m_money = new Player.IntProperty(0);
            m_luck = new Player.FloatProperty(0);

            // Only money and HP get UI callbacks; luck changes reach no UI from here.
            m_money.OnValueChanged = UIManager.Instance.m_playerAndBossInfoUI.MoneyChange;

            m_currentHp = new Player.IntProperty(m_totalHp);

            m_currentHp.OnValueChanged = UIManager.Instance.m_playerAndBossInfoUI.UpdatePlayerHpUI;

            // Layer index n becomes the mask 1 << n.
            findTargetLayerMask = 1 << LayerMask.NameToLayer("NPC");

            // The throw marker stays hidden until DrawThrowPoint shows it.
            m_throwPointSprite.gameObject.SetActive(false);

            m_isDash = false;
        }

        /// <summary>
        /// Both loops skip work until Start has created the state machine.
        /// </summary>
        private void Update()
        {
            if (CurrRoleFSMMgr != null)
            {
                CurrRoleFSMMgr.OnUpdate();
            }
        }

        private void FixedUpdate()
        {
            if (CurrRoleFSMMgr != null)
            {
                CurrRoleFSMMgr.OnFixedUpdate();
            }
        }

        #region 参数属性
        public int TotalHp
        {
            get { return m_totalHp; }
            set { m_totalHp = value; }
        }

        public int CurrentHp
        {
            get
            {
                return m_currentHp.Value;
            }
            set
            {
                m_currentHp.Value = value;
            }
        }

        public int Money
        {
            get
            {
                return m_money.Value;
            }
            set
            {
                m_money.Value = value;
            }
        }

        public float Luck
        {
            get
            {
                return m_luck.Value;
            }
            set
            {
                m_luck.Value = value;
            }
        }

        /// <summary>
        /// The threshold is strictly above 0.05, while the dead zone zeroes only values below 0.05;
        /// an input of exactly 0.05 is kept but counts as not moving, so it leads to ToIdle.
        /// </summary>
        public bool IsMoving
        {
            get
            {
                return (m_moveDir.magnitude > 0.05f);
            }
        }

        /// <summary>
        /// Alias of m_eventName used by RegisterDistributor.
        /// </summary>
        public string m_eventType { get { return m_eventName; } set { m_eventName = value; } }

        #endregion

        #region InterFace IMoveable Inherit
        /// <summary>
        /// 角色移动速度
        /// </summary>
        public float MoveSpeed { get { return m_moveSpeed; } set { m_moveSpeed = value; } }

        /// <summary>
        /// 最后角色受到的力大小
        /// </summary>
        public float EscapadeForce { get; set; }

        /// <summary>
        /// 角色重量（公斤）
        /// </summary>
        public float Weight { get { return m_weight; } set { m_weight = value; } }

        /// <summary>
        /// 角色移动状态
        /// </summary>

        public FreezeType MoveFreezeType
        {
            // Before Start builds the state machine, reading logs an error and reports
            // CanAddForce, and writing logs an error and drops the value.
            get
            {
                if (CurrRoleFSMMgr != null)
                {
                    return CurrRoleFSMMgr.m_freezeType;
                }
                Debug.LogError("Can not Get MoveFreezeType");
                return FreezeType.CanAddForce;
            }
            set
            {
                if (CurrRoleFSMMgr != null)
                {
                    CurrRoleFSMMgr.m_freezeType = value;
                }
                else
                {
                    Debug.LogError("Can not set MoveFreezeType");
                }
            }
            
        }

        /// <summary>
        /// 尝试对角色施加力
        /// </summary>
        /// <param name="_forceAmount">施加的力的向量</param>
        /// <param name="_forceMode">力的类型</param>
        /// <param name="_escapdeForce">如果浮空需要设置的力大小</param>
        /// <returns></returns>
        public bool AddForce(Vector3 _forceAmount, ForceMode _forceMode, float _escapdeForce = 0)
        {
            // The state machine decides whether the force is applied; before Start this throws a
            // null reference.
            return CurrRoleFSMMgr.AddForceToPlayer(_forceAmount, _forceMode, _escapdeForce);
        }

        #endregion

        #region 操作（派发事件））
        /// <summary>
        /// 角色转待机
        /// </summary>
        public void ToIdle()
        {
            // Ignored while control is off and in the Die, Charge and Dodge states, so other code
            // must end those; on success the facing is restored from m_lastDir.
            if(m_canControl != true)
            {
                return;
            }

            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }

            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Charge))
            {
                return;
            }

            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge))
            {
                return;
            }

            m_curMoveDir = m_lastDir;

            CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
        }

        /// <summary>
        /// 角色转蓄力
        /// </summary>
        /// <param name="_value"></param>
        public void ToCharge(params object[] _value)
        {
            if (m_canControl != true)
            {
                return;
            }

            // Only a StrongAttack weapon can charge; SetAttackType sets m_chargeTime for that
            // type.
            if (m_currWeaponType != WeaponType.StrongAttack)
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge))
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Attack))
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.HoldGun))
            {
                return;
            }
           
            CurrRoleFSMMgr.ChangeRoleState(RoleState.Charge);
        }

        /// <summary>
        /// 角色转移动（输入移动方向）
        /// </summary>
        public void ToMove(params object[] _value)
        {
            if (m_canControl != true)
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }

            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge))
            {
                return;
            }

            // The first argument must be a boxed Vector2; anything else throws
            // InvalidCastException, and an empty array throws IndexOutOfRangeException.
            m_moveDir = (Vector2)_value[0];

            // Dead zone: e.g. input (0.03, 0.02) has magnitude about 0.036 and becomes zero, while
            // m_lastMoveDir keeps the previous real input.
            if (m_moveDir.magnitude < 0.05)
            {
                m_moveDir = Vector2.zero;
            }
            else
            {
                m_lastMoveDir = m_moveDir;
            }

            // During Attack or HoldGun the state stays as it is; only a HoldFire weapon turns the
            // facing, so the player can aim while moving.
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Attack) || CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.HoldGun))
            {
                if (m_currWeaponType.Equals(WeaponType.HoldFire) && IsMoving)
                {
                    m_curMoveDir = AnimationController.GetAnimEightDirByVector(m_moveDir.normalized);
                    m_lastDir = m_curMoveDir;
                }

                return;
            }
              

            // While charging, movement only turns the facing and the Charge state is kept.
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Charge))
            {
                if (IsMoving)
                {
                    m_curMoveDir = AnimationController.GetAnimEightDirByVector(m_moveDir.normalized);
                    m_lastDir = m_curMoveDir;
                }
                else
                {
                   
                }

                return;
            }

            // Switches to Move only if not already in it, so repeated input does not re-enter the
            // state; zero input goes through ToIdle and its checks.
            if (IsMoving)
            {
                m_curMoveDir = AnimationController.GetAnimEightDirByVector(m_moveDir.normalized);
                m_lastDir = m_curMoveDir;
                if (!CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Move))
                {
                    CurrRoleFSMMgr.ChangeRoleState(RoleState.Move);
                }
            }
            else
            {
                ToIdle();
            }
        }

        /// <summary>
        /// 角色转移动（输入移动速度向量）
        /// </summary>
        /// <param name="speed">移动速度，改向量大小范围为0（Idle）-1（Move）</param>
        public void ScriptControlMove(Vector2 speed)
        {
            // Same flow as ToMove but for script-driven motion: it skips the m_canControl check
            // and never turns the facing during Attack or HoldGun. Stopping still goes through
            // ToIdle, which does nothing while m_canControl is false.
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }

            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge))
            {
                return;
            }

            m_moveDir = speed;

            if (m_moveDir.magnitude < 0.05)
            {
                m_moveDir = Vector2.zero;
            }
            else
            {
                m_lastMoveDir = m_moveDir;
            }

            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Attack) || CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.HoldGun))
            {
                return;
            }

            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Charge))
            {
                if (IsMoving)
                {
                    m_curMoveDir = AnimationController.GetAnimEightDirByVector(m_moveDir.normalized);
                    m_lastDir = m_curMoveDir;
                }
                else
                {

                }

                return;
            }

            if (IsMoving)
            {
                m_curMoveDir = AnimationController.GetAnimEightDirByVector(m_moveDir.normalized);
                m_lastDir = m_curMoveDir;
                if (!CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Move))
                {
                    CurrRoleFSMMgr.ChangeRoleState(RoleState.Move);
                }
            }
            else
            {
                ToIdle();
            }
        }

        /// <summary>
        /// 角色转攻击
        /// </summary>
        /// <param name="_value"></param>
        public void ToAttack(params object[] _value)
        {
            if (m_canControl != true)
            {
                return;
            }
            // Only Die, Dodge and Attack block an attack, so one can start from Charge, HoldGun or
            // Hurt.
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge))
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Attack))
            {
                return;
            }
            CurrRoleFSMMgr.ChangeRoleState(RoleState.Attack);
        }

        /// <summary>
        /// 角色转闪避状态
        /// </summary>
        /// <param name="_value"></param>
        public void ToDodge(params object[] _value)
        {
            if (m_canControl != true)
            {
                return;
            }
            // A dodge can start from any state except Die and Dodge; while dodging, DoDamageToSelf
            // ignores hits and the move handlers ignore input.
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge)) // 如果还没运行完或者当前状态
            {
                return;
            }
            CurrRoleFSMMgr.ChangeRoleState(RoleState.Dodge);
        }
        #endregion

                
        /// <summary>
        /// 通过HP攻击对自己伤害处理方法
        /// </summary>
        /// <param name="_damageAmount">伤害数值</param>
        /// <param name="_hitDir">受击方向</param>
        public void DoDamageToSelf(int _damageAmount,Vector2 _hitDir)
        {
            // The global HP lock and the Die and Dodge states make a hit do nothing at all: no
            // effect, text, knockback or HP change.
            if(Common.Instance.m_isLockHp)
            {
                return;
            }

            if(CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }
            if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge))  //闪避
            {
                return;
            }
            // Normalized so both the blood rotation and the knockback force depend only on
            // direction.
            _hitDir = _hitDir.normalized;

            //生成血液特效
            GameObject _currBloodEffect = Instantiate(m_bloodEffect, transform.position, Quaternion.Euler(new Vector3(90, 0, GetRotateByVector(-_hitDir))));
            // The blood effect faces away from the hit. E.g. hit direction (0, 1) is flipped to
            // (0, -1), and GetRotateByVector gives 180, so it turns 180 degrees around Z after the
            // 90-degree X tilt. It follows the player and is destroyed after 0.5 s.
            _currBloodEffect.transform.parent = this.transform;
            Destroy(_currBloodEffect, 0.5f);

            MonoSingleton<HUDManager>.Instance.GenerateHUDText(m_HUDTransform, _damageAmount.ToString(), 1, Color.red);
            // No knockback during an attack dash; otherwise knockback needs a movement state other
            // than Freeze, or a freeze that allows forces.
            if (!m_isDash)
            {
                //非锁定施加力，则不改变角色移动状态
                if (CurrRoleFSMMgr.CurrMoveStateEnum != MoveState.Freeze ||
                    (CurrRoleFSMMgr.CurrMoveStateEnum.Equals(MoveState.Freeze) && CurrRoleFSMMgr.m_freezeType.Equals(FreezeType.CanAddForce)))
                {
                    ApplyBeatBack(_hitDir);
                }
            }         
                       
            // The HP bar animation and screen effect run only for hits the player survives; e.g.
            // HP 5 with damage 5 leaves 0 and skips them.
            if(m_currentHp.Value - _damageAmount > 0)
            {
                m_hpControl.UpdateHP(m_currentHp.Value, m_currentHp.Value - _damageAmount, m_totalHp, true);
                MonoSingleton<ScreenEffect>.Instance.StartScreenEffect();
            }

            // The damage event carries the raw amount even when it exceeds the remaining HP.
            m_currentHp.Value -= _damageAmount;

            Hashtable _struct = new Hashtable();
            _struct.Add("DamageAmount", _damageAmount);
            MonoSingleton<EventManager>.Instance.DispatchEvent("ReceiveDamage", _struct);

            // On death HP is clamped to 0 (e.g. 3 - 10 = -7 becomes 0). The weapon's attack is
            // ended, Die is entered and movement input is cleared.
            if (m_currentHp.Value <= 0)
            {
                MonoSingleton<AudioManager>.Instance.PlaySound("Dead");
                m_currentHp.Value = 0;
                if (m_attackEvent.m_weapon is Obj_Base_Weapon)
                {
                    (m_attackEvent.m_weapon as Obj_Base_Weapon).EndAttack();
                }
                else
                {
                    (m_attackEvent.m_weapon as Obj_Punch).EndAttack();
                }
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Die);
                m_moveDir = Vector2.zero;
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.PlaySound("Hurt1");

                // A charge is not interrupted by Hurt. Invulnerability is then set and cleared 0.2
                // s later through TimeManager's delayed call.
                if(!CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Charge))
                    CurrRoleFSMMgr.ChangeRoleState(RoleState.Hurt);

                m_isGod = true;
                
                StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(delegate(){m_isGod = false;}, 0.2f));
            }
                
        }


        /// <summary>
        /// 添加攻击冲刺
        /// </summary>
        public void AddAttackDash(float _dashVelocity = 0)
        {
            // Cancels any running knockback and freezes movement in a mode that still accepts
            // force. It then applies a velocity change of _dashVelocity along m_attackDir on the
            // X/Z plane, through the AttackEvent's player controller. With the default 0 or a zero
            // m_attackDir the push is zero, but m_isDash still stays set until FinishAttackDash.
            StopBeatBackCoroutine();
            CurrRoleFSMMgr.ChangeToFreeze(FreezeType.CanAddForce);
            m_attackEvent.m_playerCtrl.AddForce((_dashVelocity * new Vector3(m_attackDir.x, 0, m_attackDir.y).normalized), ForceMode.VelocityChange);
            m_isDash = true;
        }

        /// <summary>
        /// 攻击冲刺结束
        /// </summary>
        public void FinishAttackDash()
        {
            // Velocity is zeroed so the dash stops at once, then normal movement is restored.
            Rigidbody.velocity = Vector3.zero;
            m_isDash = false;
            Debug.Log("FinishAttackDash");
            CurrRoleFSMMgr.ChangeToNormal();
        }

        /// <summary>
        /// 尝试浮空角色
        /// </summary>
        /// <param name="_force">浮空力</param>
        /// <returns>浮空是否成功</returns>
        public bool DoEscapade(float _force)
        {
            // The state machine compares _force with EscapadeForce, which Start sets to 0; on
            // success the freeze ends and normal movement returns.
            if (CurrRoleFSMMgr.IsManagedToEscape(_force, EscapadeForce))
            {
                CurrRoleFSMMgr.ChangeToNormal();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 死刑
        /// </summary>
        public void DoBreak()
        {
            Debug.Log("die");
            // HP is set straight to 0 here; the Die state raises UIEvent.Die, as in DoDamageToSelf.
            m_currentHp.Value = 0;

            // Reached from ChangeHp when HP falls to 0 or below. Unlike DoDamageToSelf it plays no
            // sound, also resets isChargeComplete, and ends the attack only for Obj_Base_Weapon,
            // through DieForceEndAttack.
            CurrRoleFSMMgr.ChangeRoleState(RoleState.Die);

            isChargeComplete = false;

            if (m_attackEvent.m_weapon is Obj_Base_Weapon)
                (m_attackEvent.m_weapon as Obj_Base_Weapon).DieForceEndAttack();
            RemoveDistributor();
        }

        #region Interface IDistributor Inherit
        /// <summary>
        /// 注册玩家信息分发的事件，给武器使用的
        /// </summary>
        public void RegisterDistributor()
        {
            // Registers the name held in m_eventName, which defaults to "Attack".
            MonoSingleton<EventManager>.Instance.AddEvent(m_eventType);
        }

        /// <summary>
        /// 移除玩家的信息分发
        /// </summary>
        public void RemoveDistributor()
        {
        }
        #endregion

        #region 交互
        /// <summary>
        /// 通过攻击方向，回复现实世界的旋转参数
        /// </summary>
        /// <param name="_attackDir"></param>
        /// <returns></returns>
        public float GetRotateByVector(Vector2 _attackDir)
        {
            // Turns a 2D direction into a Z rotation in degrees with up (0, 1) as 0: it finds the
            // standard angle from +x, then subtracts 90. E.g. (1, 1) gives 45 - 90 = -45, (-1, 1)
            // gives 180 + (-45) - 90 = 45, (1, 0) gives -90 and (-1, 0) gives 90. Results fall
            // from just above -180 up to 180.
            float _assistRotation = 0;

            float theta = 0;

            // Computed before the zero check; for x = 0 this is a float division by zero, but
            // theta is used only in the diagonal branches, which need |x| > 0.1.
            theta = Mathf.Atan(_attackDir.y / _attackDir.x);

            // A zero vector, or one where both parts are within 0.1, leaves the base at 0 and
            // returns -90; e.g. (0.05, 0.05) returns -90.
            if (_attackDir != Vector2.zero)
            {
                if (Mathf.Abs(_attackDir.x) < 0.1f)
                {
                    if (_attackDir.y > 0.1f)
                    {
                        _assistRotation = 90f;
                    }
                    else if (_attackDir.y < -0.1f)
                    {
                        _assistRotation = 270;
                    }
                }
                else if (Mathf.Abs(_attackDir.y) < 0.1f)
                {
                    if (_attackDir.x > 0.1f)
                    {
                        _assistRotation = 0f;
                    }
                    else if (_attackDir.x < -0.1f)
                    {
                        _assistRotation = 180;
                    }
                }
                else if (Mathf.Abs(_attackDir.y) > 0.1 && _attackDir.x > 0.1)
                {
                    _assistRotation = theta * Mathf.Rad2Deg;
                }
                else if (Mathf.Abs(_attackDir.y) > 0.1 && _attackDir.x < -0.1)
                {
                    _assistRotation = 180 + (theta * Mathf.Rad2Deg);
                }
            }
            return _assistRotation - 90;
        }

        /// <summary>
        /// 通过攻击方向，回复现实世界的旋转参数（八方向）
        /// </summary>
        /// <param name="_attackDir"></param>
        /// <returns></returns>
        public float GetEightDirRotateByVector(Vector2 _attackDir)
        {
            // Snaps the angle to the nearest multiple of 45 using 22.5-degree half-widths. E.g.
            // (1, 0.3) gives an atan of about 16.7, so -73.3, which falls in [-112.5, -67.5) and
            // becomes -90.
            float oriAngle = GetRotateByVector(_attackDir);

            // Angles of 180 or more from GetRotateByVector match no range and come back
            // unchanged.
            if (oriAngle >= -180 && oriAngle < -157.5f)
            {
                oriAngle = -180;
            }
            else if (oriAngle >= -157.5f && oriAngle < -112.5f)
            {
                oriAngle = -135;
            }
            else if (oriAngle >= -112.5f && oriAngle < -67.5f)
            {
                oriAngle = -90f;
            }
            else if (oriAngle >= -67.5f && oriAngle < -22.5f)
            {
                oriAngle = -45;
            }
            else if (oriAngle >= -22.5f && oriAngle < 22.5f)
            {
                oriAngle = 0f;
            }
            else if (oriAngle >= 22.5f && oriAngle < 67.5f)
            {
                oriAngle = 45f;
            }
            else if (oriAngle >= 67.5f && oriAngle < 112.5f)
            {
                oriAngle = 90f;
            }
            else if (oriAngle >= 112.5f && oriAngle < 157.5f)
            {
                oriAngle = 135f;
            }
            else if (oriAngle >= 157.5f && oriAngle <= 180f)
            {
                oriAngle = 180f;
            }

            return oriAngle;
        }


        /// <summary>
        /// 设置武器类型和攻击速度
        /// </summary>
        /// <param name="_weaponType"></param>
        /// <param name="_attackSpeed"></param>
        public void SetAttackType(WeaponType _weaponType, float _attackSpeed, float _delaySpeed, float _chargeTime, bool _isInit = false)
        {
            // Breaks any running attack animation and drops HoldGun or Charge back to Idle before
            // the new type is stored, so the old weapon's state does not carry over.
            AnimationController.BreakAnimation();

            if (CurrRoleFSMMgr != null)
            {
                if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.HoldGun))
                {
                    CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
                }
            }

            if (CurrRoleFSMMgr != null)
            {
                if (CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Charge))
                {
                    CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
                    isChargeComplete = false;
                }
            }
         
            AnimationController.SetAttackAnimationSpeed(_attackSpeed,_delaySpeed);

            m_currWeaponType = _weaponType;


            // Other weapon types keep the previous m_chargeTime; ToCharge allows charging only
            // with StrongAttack.
            if (m_currWeaponType.Equals(WeaponType.StrongAttack))
            {
                m_chargeTime = _chargeTime;
            }
        }

        /// <summary>
        /// 获取当前角色朝向
        /// </summary>
        /// <returns>角色朝向</returns>
        public Vector2 GetAnimDirection()
        {
            // Vector for the last movement facing, used by FindTarget as the fallback attack
            // direction.
            return AnimationController.GetAnimDirection(m_lastDir);
        }


        /// <summary>
        /// 在角色头顶生成信息
        /// </summary>
        /// <param name="_context">信息文本</param>
        public void GenerateHUDOnPlayer(string _context)
        {
            MonoSingleton<HUDManager>.Instance.GenerateDialog(m_HUDTransform, _context, 1);
        }

        #endregion

        #region 资源
        /// <summary>
        /// 改变资源 -- 金钱
        /// </summary>
        /// <param name="_amount">金钱数量（正负关系着收入支出）</param>
        public void ChangeMoney(int _amount)
        {
            // The event and the yellow text report the requested amount, while the stored value is
            // clamped afterwards to 0..998. E.g. 990 + 20 first stores 1010, then 998; 5 - 10
            // becomes 0.
            m_money.Value += _amount;

            Hashtable _struct = new Hashtable();
            _struct.Add("GoldAmount", _amount);
            MonoSingleton<EventManager>.Instance.DispatchEvent("ReceiveGold", _struct);

            //上限
            if (m_money.Value > 998)
            {
                m_money.Value = 998;
            }

            //下限
            if (m_money.Value < 0)
            {
                m_money.Value = 0;
            }
            //播放特效
            MonoSingleton<HUDManager>.Instance.GenerateHUDText(m_HUDTransform, _amount.ToString(), 1, Color.yellow);
        }

        /// <summary>
        /// 改变HP
        /// </summary>
        /// <param name="_value"></param>
        public void ChangeHp(int _value,bool isSuckBlood = false)
        {
            // Zero counts as healing and shows "+0". Normal heals show a dialog and animate the HP
            // bar, while lifesteal heals (isSuckBlood) show only the green number.
            if (_value >= 0)
            {
                if(!isSuckBlood)
                {
                    // Only one heal dialog is kept: the new one is created first, then the
                    // previous one is returned to the Pooly pool.
                    if (m_dialog == null)
                    {
                        m_dialog = MonoSingleton<HUDManager>.Instance.GenerateDialog(m_HUDTransform, "得劲了。。。\n", 2);
                    }
                    else
                    {
                        Transform _dialog = m_dialog;
                        m_dialog = MonoSingleton<HUDManager>.Instance.GenerateDialog(m_HUDTransform, "得劲了。。。\n", 2);
                        if (_dialog != null)
                        {
                            Ez.Pooly.Pooly.Despawn(_dialog);
                        }
                    }

                    // The bar target is not capped; e.g. HP 8 of 10 healed by 5 animates toward
                    // 13, while the stored HP is capped to 10 below.
                    m_hpControl.UpdateHP(m_currentHp.Value, m_currentHp.Value + _value, m_totalHp, false);
                }              

                MonoSingleton<HUDManager>.Instance.GenerateHUDText(m_HUDTransform, "+" + _value.ToString(), 1, Color.green);
            }
            else
            {
                // Damage shows as a red minus number, e.g. -3 prints "-3".
                MonoSingleton<HUDManager>.Instance.GenerateHUDText(m_HUDTransform, "-" + (-_value).ToString(), 1, Color.red);
            }

            // Adds first, then resolves: 0 or below kills through DoBreak, and anything above the
            // maximum is capped to m_totalHp.
            m_currentHp.Value += _value;

            if (m_currentHp.Value <= 0)
            {
                DoBreak();
            }
            else if(m_currentHp.Value >= m_totalHp)
            {
                m_currentHp.Value = m_totalHp;
            }
        }
        #endregion

        #region 控制角色状态
        //使角色脱离控制
        public void OutOfControl(bool isControl)
        {
            // The parameter becomes the new m_canControl. False stops the body, forces Idle and
            // freezes with Immovability; true only ends the freeze. Idle is set directly because
            // ToIdle returns early once m_canControl is false.
            m_canControl = isControl;

            if (isControl == false)
            {
                Rigidbody.velocity = Vector3.zero;
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
                CurrRoleFSMMgr.ChangeToFreeze(FreezeType.Immovability);                
            }
            else
            {
                CurrRoleFSMMgr.ChangeToNormal();
            }
        }
        #endregion

        #region 交互障碍物
        /// <summary>
        /// 设置角色为透明
        /// </summary>
        public void SetHiden()
        {
            // Sprites with an Obj_Punch component keep their color; the others become white at
            // half alpha, replacing any previous tint.
            isHiden = true;

            for (int i = 0; i < spriteRenderers.Length; i++)
            {                
                if (!spriteRenderers[i].transform.GetComponent<Obj_Punch>())
                {
                    // Alpha 0.5 makes the player half transparent. Sprites that have Obj_Punch are
                    // left alone.
                    spriteRenderers[i].color = new Color(1, 1, 1, 0.5f);
                }
            }
        }

        /// <summary>
        /// 设置为非透明
        /// </summary>
        public void SetNotHiden()
        {
            // Restores full opacity as plain white for the same set of sprites.
            isHiden = false;

            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                if (!spriteRenderers[i].transform.GetComponent<Obj_Punch>())
                {
                    spriteRenderers[i].color = new Color(1, 1, 1, 1);
                }
            }
        }
        #endregion

        #region 自动瞄准和自动巡航

        /// <summary>
        /// 主角寻找最近的敌人
        /// </summary>
        public void FindTarget()
        {
            // The search radius comes from the weapon's own auto-find distance; an Obj_Punch
            // weapon keeps the current m_autoAttackDistance.
            if (!(m_attackEvent.m_weapon is Obj_Punch))
            {
                m_autoAttackDistance = (m_attackEvent.m_weapon as Obj_Base_Weapon).m_autoFindTargetDistance;
                Debug.Log("m_autoAttackDistance" + m_autoAttackDistance);
            }
           

            float minDis = m_autoAttackDistance;

            // Gun weapons search farther: e.g. a base of 2 becomes 6 for AutoFire and 4 for
            // HoldFire.
            if (m_currWeaponType.Equals(WeaponType.AutoFire))
            {
                minDis *= 3;
            }
            else if (m_currWeaponType.Equals(WeaponType.HoldFire))
            {
                minDis *= 2;
            }

            // Candidates come only from the NPC layer, and each is then filtered by tag.
            Collider[] colliders = Physics.OverlapSphere(transform.position, minDis, findTargetLayerMask);

            if (colliders.Length == 0)
            {
                m_attackDir = GetAnimDirection();               
            }
            else
            {
                Transform closestTran = null;

                for (int i = 0; i < colliders.Length; i++)
                {
                    // Accepted targets are Enemy-tagged objects and NPC-tagged ones whose parent
                    // Obj_Base_NPC is marked as a rival.
                    if (colliders[i].gameObject.CompareTag("Enemy") || (colliders[i].gameObject.CompareTag("NPC") && colliders[i].gameObject.GetComponentInParent<Obj_Base_NPC>().m_isRival))
                    {
                        float dis = Vector3.Distance(colliders[i].gameObject.transform.position, transform.position);
                        // minDis shrinks to each accepted distance, so a later candidate replaces
                        // the current one only if nearer, leaving the nearest visible target.
                        if (dis < minDis)
                        {
                            RaycastHit _hitInfo;
                            Vector3 rayDir = colliders[i].gameObject.transform.position - CurrRoleFSMMgr.CurrRoleCtrl.transform.position;
                            // The ray is kept horizontal so height differences do not make it
                            // miss.
                            rayDir.y = 0;
                            // Line of sight: the first hit on the NPCCollider or Wall layers must
                            // be the candidate's own object, so a wall or another body in between
                            // rejects it. The extra 1 in the length lets the ray reach past the
                            // centre distance.
                            if (Physics.Raycast(CurrRoleFSMMgr.CurrRoleCtrl.transform.position, rayDir, out _hitInfo, minDis + 1, 1 << LayerMask.NameToLayer("NPCCollider") | 1 << LayerMask.NameToLayer("Wall")))
                            {
                                if (_hitInfo.transform.gameObject == colliders[i].gameObject)
                                {
                                    minDis = dis;
                                    closestTran = colliders[i].gameObject.transform;
                                }
                            }
                        }
                    }
                }

                // With no visible target the player attacks in its facing direction.
                if (closestTran == null)
                {
                    m_attackDir = GetAnimDirection();
                }
                else
                {
                    Vector3 _dir = closestTran.position - transform.position;
                    _dir.Normalize();
                    m_attackDir = new Vector2(_dir.x, _dir.z);
                }
            }

            // Both branches end here, so the eight-way attack facing always matches m_attackDir.
            m_curAttackDir = AnimationController.GetAnimEightDirByVector(m_attackDir);
        }
        #endregion



        #region 投掷类武器的投掷点显示
        /// <summary>
        /// 绘制投掷地，等于设置角色的attackDir == _target
        /// </summary>
        /// <param name="_target">方向向量</param>
        public void DrawThrowPoint(Vector2 _target)
        {
            // _target becomes m_attackDir as given and is mapped onto X/Z.
            m_attackDir = _target;
            Vector3 _point = new Vector3(_target.x, 0, _target.y);
            m_throwPointSprite.gameObject.SetActive(true);
            // The boomerang marker sits 0.8 units out along the normalized direction. It is
            // rotated around Z by its angle from transform.forward, added for x <= 0 and
            // subtracted for x > 0.
            if (GetComponent<AttackEvent>().m_weapon is Obj_Boomerang)
            {
                m_throwPointSprite.sprite = m_boomerangThrowSprite;
                m_throwPointSprite.transform.position = transform.position + (new Vector3(_target.x, 0, _target.y).normalized * 0.8f);
                
                if(_point.x <= 0)
                {
                    m_throwPointSprite.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 90 + Vector3.Angle(transform.forward, _point)));
                }
                else
                {
                    m_throwPointSprite.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 90 - Vector3.Angle(transform.forward, _point)));
                }
                
            }
            else
            {
                // Other throw weapons place the marker at _target times ThrowDistance without
                // normalizing, so a shorter aim vector puts it closer; e.g. (0.5, 0) with distance
                // 4 lands 2 units toward +x.
                float throwDis = (m_attackEvent.m_weapon as Obj_Base_ThrowWeapon).ThrowDistance;
                m_throwPointSprite.sprite = m_defaultThrowSprite;
                m_throwPointSprite.transform.position = transform.position + new Vector3(_target.x, 0, _target.y) * throwDis;
            }
        }

        /// <summary>
        /// 按键放开后，隐藏Sprite
        /// </summary>
        public void HideThrowPoint()
        {
            //计算结束点
            m_endPos = m_throwPointSprite.transform.position;
            // The attack direction is rebuilt from the marker's final position rather than the
            // last input, using its x and z parts.
            m_endPos.y = 0;
            Vector3 _sub = m_endPos - transform.position;
            _sub.Normalize();
            m_attackDir = new Vector2(_sub.x, _sub.z);
            m_curAttackDir = AnimationController.GetAnimEightDirByVector(m_attackDir);
            m_throwPointSprite.gameObject.SetActive(false);
        }
        #endregion

        #region Boss相关
        /// <summary>
        /// 停止击退协程
        /// </summary>
        public void StopBeatBackCoroutine()
        {
            // String-based StopCoroutine stops only coroutines started by name, which is why
            // ApplyBeatBack starts WaiteForStop with a string.
            StopCoroutine("WaiteForStop");
            isBeatingBack = false;
        }

        private IEnumerator WaiteForStop()
        {
            // Waits a frame before checking speed, giving the added velocity a chance to show in
            // Rigidbody.velocity.
            yield return null;
            while(Rigidbody.velocity.magnitude > 0.1f)
            {
                yield return null;
            }
            isBeatingBack = false;
        }

        private void ApplyBeatBack(Vector2 _hitDir)
        {
            isBeatingBack = true;
            // Knockback is an instant velocity change of 15 along the normalized hit direction on
            // the X/Z plane; Weight is not used.
            Rigidbody.AddForce(new Vector3(_hitDir.x, 0, _hitDir.y) * 15, ForceMode.VelocityChange);
            StartCoroutine("WaiteForStop");
        }
        #endregion

        private void OnEnable()
        {
            // Start attaches the handlers on the first enable; this attaches them again after a
            // disable.
            if (CurrRoleFSMMgr != null && UIManager.Instance != null)
            {
                AttachUIEvents();
            }
        }

        /// <summary>
        /// Routes the UI's Move, Fire, Dodge and Charge events to the matching To* methods, and
        /// each handler then applies its own state checks.
        /// </summary>
        private void AttachUIEvents()
        {
            UIManager.Instance.AttachEvent(UIEvent.Move, new UIManager.EventHandler(ToMove));
            UIManager.Instance.AttachEvent(UIEvent.Fire, new UIManager.EventHandler(ToAttack));
            UIManager.Instance.AttachEvent(UIEvent.Dodge, new UIManager.EventHandler(ToDodge));
            UIManager.Instance.AttachEvent(UIEvent.Charge, new UIManager.EventHandler(ToCharge));
        }

        private void OnDisable()
        {
            // Each singleton is checked first, so disabling still works when it no longer exists.
            if(UIManager.Instance != null)
            {
                UIManager.Instance.DetachEvent(UIEvent.Move, new UIManager.EventHandler(ToMove));
                UIManager.Instance.DetachEvent(UIEvent.Fire, new UIManager.EventHandler(ToAttack)); 
                UIManager.Instance.DetachEvent(UIEvent.Dodge, new UIManager.EventHandler(ToDodge));
                UIManager.Instance.DetachEvent(UIEvent.Charge, new UIManager.EventHandler(ToCharge));
            }           
            if (CurrRoleFSMMgr != null && MonoSingleton<EventManager>.Instance != null)
            {
                // This removes the state machine's distributor, not this object's
                // RemoveDistributor.
                CurrRoleFSMMgr.RemoveDistributor();
            }
        }
    }
}
