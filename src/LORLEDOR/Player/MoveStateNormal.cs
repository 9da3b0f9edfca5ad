/*
 * Drives walking with no inertia: each physics step rereads the input direction and the current
 * speed and writes velocity directly, so a speed change takes effect at once.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    /// <summary>
    /// 角色处于正常状态
    /// </summary>
    public class MoveStateNormal : MoveStateAbstract
    {
        private Vector2 move_dir;
        private float m_speed;

        /// <summary>
        /// 正常的构造函数
        /// </summary>
        /// <param name="roleFSMMgr">角色状态机管理器.</param>
        public MoveStateNormal(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        { }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }


        public override void OnLeave()
        {
            base.OnLeave();
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();

            // 限定移动速度无惯性
            move_dir = CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir;
            m_speed = CurrRoleFSMMgr.CurrRoleCtrl.MoveSpeed + CurrRoleFSMMgr.AccelerationAmount;

            // A speed of zero or less returns early and leaves the body's existing velocity in
            // place.
            if (m_speed <= 0)
            {
                return;
            }
            // Input shorter than 0.35 moves at half speed and longer input at full speed, both
            // after normalizing. With speed 5, a 0.2 stick gives 2.5 and a 0.8 stick gives 5.
            // During knockback neither branch runs, so the pushback is not overwritten.
            if (move_dir.magnitude < 0.35f && !CurrRoleFSMMgr.CurrRoleCtrl.isBeatingBack)
            {
                move_dir = move_dir.normalized;
                CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = new Vector3(move_dir.x, 0, move_dir.y) * m_speed * 0.5f;
            }
            else if (move_dir.magnitude >= 0.35f && !CurrRoleFSMMgr.CurrRoleCtrl.isBeatingBack)
            {
                move_dir = move_dir.normalized;
                CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = new Vector3(move_dir.x, 0, move_dir.y) * m_speed;
            }
            else
            {

            }
        }
    }
}
