/*
 * Moves the role at its base speed plus the manager's acceleration amount, either steering with
 * the current input or locked to the direction it had on entry. Speed is fixed when the state is
 * entered, velocity is written again on each physics step, and leaving the state stops the body.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    /// <summary>
    /// 角色处于加速状态下
    /// </summary>
    public class MoveStateAcceleration : MoveStateAbstract
    {
        private Vector2 m_moveDir;
        private float m_speedChange;

        /// <summary>
        /// When false, OnFixedUpdate keeps the entry direction and does not follow input.
        /// </summary>
        private bool m_canChangeDir;

        private float m_speed;

        public MoveStateAcceleration(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        {
            m_canChangeDir = true;
        }

        /// <summary>
        /// 进入的方法需要重写
        /// </summary>
        /// <param name="canChangeDir">If set to <c>true</c> can change dir.</param>
        public override void OnEnter(bool _canChangeDir)
        {
            base.OnEnter(_canChangeDir);

            m_canChangeDir = _canChangeDir;
            m_speed = CurrRoleFSMMgr.CurrRoleCtrl.MoveSpeed + CurrRoleFSMMgr.AccelerationAmount;

            // A role that is standing still has no input direction, so the facing it last showed
            // is used and the burst goes the way the role looks.
            if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
                m_moveDir = CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir;
            else
                m_moveDir = AnimationController.GetAnimDirection(CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir).normalized;
            // Velocity is set right away only in steerable mode; a locked burst first gets its
            // velocity on the next physics step.
            if (m_canChangeDir)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = new Vector3(m_moveDir.x, 0, m_moveDir.y) * m_speed;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

        }

        public override void OnLeave()
        {
            base.OnLeave();
            CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = Vector3.zero;
            Debug.Log("ffffff3");

        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
            if (m_canChangeDir)
            {
                m_moveDir = CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir;
                if (m_speed <= 0)
                {
                    CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = Vector3.zero;
                    Debug.Log("ffffff4");
                }
                // Weak input, below 0.35 in magnitude, moves at half speed; for example, speed 4
                // plus acceleration 2 with input length 0.2 gives a velocity of length 3. During
                // knockback velocity is left alone so the push plays out.
                if (m_moveDir.magnitude < 0.35f && !CurrRoleFSMMgr.CurrRoleCtrl.isBeatingBack)
                {
                    m_moveDir = m_moveDir.normalized;
                    CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = new Vector3(m_moveDir.x, 0, m_moveDir.y) * m_speed * 0.5f;
                }
                else if (m_moveDir.magnitude >= 0.35f && !CurrRoleFSMMgr.CurrRoleCtrl.isBeatingBack)
                {
                    m_moveDir = m_moveDir.normalized;
                    CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = new Vector3(m_moveDir.x, 0, m_moveDir.y) * m_speed;
                }
            }
            else
            {
                CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = new Vector3(m_moveDir.x, 0, m_moveDir.y) * m_speed;
            }
        }


    }
}
