/*
 * Runs two state machines for one player side by side: a role state (idle, move, attack, die,
 * hurt, dodge, hold-gun, charge) and a move state (normal, acceleration, freeze). The constructor
 * builds one instance of every state, each holding a back-reference to this manager, and later
 * switches only change which instance is current. Frame and physics ticks go to the role state
 * first, then to the move state. Role states drive the move state themselves, entering
 * Acceleration or Freeze on enter and calling ChangeToNormal on leave, and the stored freeze type
 * decides which later freeze requests and forces are allowed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Multiverse.LORLEDOR.Player
{
    public class RoleFSMManager
    {
        public RoleFSMManager(PlayerController currRoleCtrl)
        {
            m_freezeType = FreezeType.CanAddForce;
            m_accelerationAmount = 0;
            CurrRoleCtrl = currRoleCtrl;
            m_RoleStateDic = new Dictionary<RoleState, RoleStateAbstract>();
            m_MoveStateDic = new Dictionary<MoveState, MoveStateAbstract>();

            m_RoleStateDic[RoleState.Idle] = new RoleStateIdle(this);
            m_RoleStateDic[RoleState.Move] = new RoleStateMove(this);
            m_RoleStateDic[RoleState.Attack] = new RoleStateAttack(this);
            m_RoleStateDic[RoleState.Die] = new RoleStateDie(this);
            m_RoleStateDic[RoleState.Hurt] = new RoleStateHurt(this);
            m_RoleStateDic[RoleState.Dodge] = new RoleStateDodge(this);
            m_RoleStateDic[RoleState.HoldGun] = new RoleStateHoldGun(this);
            m_RoleStateDic[RoleState.Charge] = new RoleStateCharge(this);

            m_MoveStateDic[MoveState.Normal] = new MoveStateNormal(this);
            m_MoveStateDic[MoveState.Acceleration] = new MoveStateAcceleration(this);
            m_MoveStateDic[MoveState.Freeze] = new MoveStateFreeze(this);

            // Both enum properties start at their zero-valued member, so whichever state that is
            // becomes current here without its OnEnter running, and a later switch to that same
            // value is a no-op.
            if (m_RoleStateDic.ContainsKey(CurrRoleStateEnum))
            {
                m_CurrRoleState = m_RoleStateDic[CurrRoleStateEnum];
            }

            if (m_MoveStateDic.ContainsKey(CurrMoveStateEnum))
            {
                m_CurrMoveState = m_MoveStateDic[CurrMoveStateEnum];
            }
        }

        #region 字段
        private RoleStateAbstract m_CurrRoleState;
        private MoveStateAbstract m_CurrMoveState;
        private Dictionary<RoleState, RoleStateAbstract> m_RoleStateDic;
        private Dictionary<MoveState, MoveStateAbstract> m_MoveStateDic;
        /// <summary>
        /// Stored freeze priority. ChangeToNormal resets it to CanAddForce, ChangeToFreeze accepts
        /// only a request whose enum value is at least this one, and AddForceToPlayer and
        /// IsManagedToEscape read it only while the move state is Freeze.
        /// </summary>
        public FreezeType m_freezeType;

        //移动速度
        private float m_accelerationAmount;

        public float AccelerationAmount
        {
            get { return m_accelerationAmount; }
            set { m_accelerationAmount = value; }
        }

        #endregion

        #region 属性

        public PlayerController CurrRoleCtrl
        {
            get;
            private set;
        }

        public RoleState CurrRoleStateEnum
        {
            get;
            private set;
        }

        public MoveState CurrMoveStateEnum
        {
            get;
            private set;
        }

        #endregion

        #region 方法
        public void OnUpdate()
        {
            if (m_CurrRoleState != null)
            {
                m_CurrRoleState.OnUpdate();
            }

            if (m_CurrMoveState != null)
            {
                m_CurrMoveState.OnUpdate();
            }
        }

        public void OnFixedUpdate()
        {
            if (m_CurrRoleState != null)
            {
                m_CurrRoleState.OnFixedUpdate();
            }

            if (m_CurrMoveState != null)
            {
                m_CurrMoveState.OnFixedUpdate();
            }
        }

        //切换角色状态
        public void ChangeRoleState(RoleState _newState)
        {
            // Switching to the current state does nothing and OnEnter is not rerun, so
            // AttackFinish asking for Idle while already Idle is ignored.
            if (CurrRoleStateEnum == _newState)
            {
                return;
            }

            // The old state's OnLeave runs while CurrRoleStateEnum still names it and before the
            // new OnEnter; RoleStateCharge relies on this by setting isChargeComplete in OnLeave
            // for the attack state's OnEnter to read.
            if (m_CurrRoleState != null)
            {
                m_CurrRoleState.OnLeave();
            }

            CurrRoleStateEnum = _newState;
            // A value with no registered instance throws KeyNotFoundException here, after the old
            // state has already left.
            m_CurrRoleState = m_RoleStateDic[_newState];
            m_CurrRoleState.OnEnter();
        }

        //切换到正常运动状态
        public void ChangeToNormal()
        {
            if (CurrMoveStateEnum == MoveState.Normal)
            {
                return;
            }

            // The freeze priority goes back to CanAddForce before leaving, so later freeze
            // requests are compared against that rather than the last freeze.
            m_freezeType = FreezeType.CanAddForce;

            if (m_CurrMoveState != null)
            {
                m_CurrMoveState.OnLeave();
            }

            CurrMoveStateEnum = MoveState.Normal;
            m_CurrMoveState = m_MoveStateDic[MoveState.Normal];
            m_CurrMoveState.OnEnter();
        }

        //切换到冲锋状态
        public void ChangeToAcceleration(bool _canChangeDir)
        {
            // There is no same-state guard: calling this while already accelerating runs OnLeave
            // and then OnEnter again on the same instance with the new direction flag.
            if (m_CurrMoveState != null)
            {
                m_CurrMoveState.OnLeave();
            }

            CurrMoveStateEnum = MoveState.Acceleration;
            m_CurrMoveState = m_MoveStateDic[MoveState.Acceleration];
            m_CurrMoveState.OnEnter(_canChangeDir);
        }

        //切换到冻结状态
        public bool ChangeToFreeze(FreezeType _freezeType)
        {
            if (m_CurrMoveState == null)
            {
                CurrMoveStateEnum = MoveState.Freeze;
                m_CurrMoveState = m_MoveStateDic[MoveState.Freeze];
                m_CurrMoveState.OnEnter(_freezeType);
                return true;
            }
            else
            {
                // Compares the enums' underlying values: an equal or higher request replaces the
                // stored type and re-enters Freeze even if already frozen, while a lower one
                // returns false and changes nothing.
                if (m_freezeType <= _freezeType)
                {
                    m_freezeType = _freezeType;
                    m_CurrMoveState.OnLeave();
                    CurrMoveStateEnum = MoveState.Freeze;
                    m_CurrMoveState = m_MoveStateDic[MoveState.Freeze];
                    m_CurrMoveState.OnEnter(_freezeType);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        //影响移动速度的系数
        public void IncreaseSpeed(float _amount)
        {
            // Additive, so each caller must undo its own change; a dodge takes 0 to 2 and its
            // OnLeave brings it back to 0.
            m_accelerationAmount += _amount;
        }

        //增加给玩家的力
        public bool AddForceToPlayer(Vector3 _forceAmount, ForceMode _forceMode, float _escapadeForce = 0f)
        {
            // Returns whether the force was applied. Outside Freeze it always goes through; inside
            // Freeze, CanAddForce allows it, CanEscapade needs _escapadeForce strictly above the
            // controller's EscapadeForce (threshold 5: 6 applies, 5 is refused), and any other
            // freeze type refuses.
            if (CurrMoveStateEnum != MoveState.Freeze)
            {
                CurrRoleCtrl.Rigidbody.AddForce(_forceAmount, _forceMode);
                return true;
            }
            else
            {
                if (m_freezeType.Equals(FreezeType.CanAddForce))
                {
                    CurrRoleCtrl.Rigidbody.AddForce(_forceAmount, _forceMode);
                    return true;
                }
                else if(m_freezeType.Equals(FreezeType.CanEscapade))
                {
                    if(_escapadeForce > CurrRoleCtrl.EscapadeForce)
                    {
                        CurrRoleCtrl.Rigidbody.AddForce(_forceAmount, _forceMode);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        //解冻人是否成功
        public bool IsManagedToEscape(float _force, float _escapade)
        {
            // Fails only while frozen under Immovability, or under CanEscapade with _force below
            // _escapade; equal values succeed, so force 3 against escapade 3 returns true. This
            // compares the two arguments, not the controller's EscapadeForce.
            if (CurrMoveStateEnum.Equals(MoveState.Freeze))
            {
                if(m_freezeType.Equals(FreezeType.CanEscapade) && _force < _escapade)
                {
                    return false;
                }
                else if(m_freezeType.Equals(FreezeType.Immovability))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        //移除状态注册的事件
        public void RemoveDistributor()
        {
            (m_RoleStateDic[RoleState.Attack] as RoleStateAttack).RemoveDistributor();
        }

        #endregion
    }
}
