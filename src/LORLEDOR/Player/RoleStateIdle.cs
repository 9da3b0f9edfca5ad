namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    /// <summary>
    /// Idle shows the idle animation facing the last direction and stops the body.
    /// </summary>
    public class RoleStateIdle : RoleStateAbstract
    {
        private int m_dirToInt;

        public RoleStateIdle(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        { }

        public override void OnEnter()
        {
            base.OnEnter();
            m_dirToInt = (int)CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir;

            // The direction goes through int and back, so any value of m_lastDir is passed on
            // unchanged.
            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Idle, (CurrentDir)m_dirToInt, 0);

            // Zeroing velocity stops any drift left over from the previous state.
            CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = Vector3.zero;

        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnLeave()
        {
            base.OnLeave();
        }
    }
}
