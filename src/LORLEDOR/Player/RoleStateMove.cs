/*
 * Keeps the walking animation matched to the role's current eight-way move direction.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    public class RoleStateMove : RoleStateAbstract
    {
        /// <summary>
        /// Direction last sent to the animation. OnUpdate calls SetAnimation only when the role's
        /// direction differs from it, so an unchanged direction causes no repeated call.
        /// </summary>
        private int m_dir;
        private Vector2 move_dir;

        public RoleStateMove(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        { }

        public override void OnEnter()
        {
            base.OnEnter();

            m_dir = (int)CurrRoleFSMMgr.CurrRoleCtrl.m_curMoveDir;

            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Move, (CurrentDir)m_dir, 0);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (m_dir != (int)CurrRoleFSMMgr.CurrRoleCtrl.m_curMoveDir)
            {

                m_dir = (int)CurrRoleFSMMgr.CurrRoleCtrl.m_curMoveDir;
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Move, (CurrentDir)m_dir, 0);
            }
        }

        /// <summary>
        /// Empty without calling the base hook, and this state sets no velocity.
        /// </summary>
        public override void OnFixedUpdate()
        {
        }

        public override void OnLeave()
        {
            base.OnLeave();
        }
    }
}
