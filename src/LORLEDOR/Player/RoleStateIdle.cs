/*
 * Standing state: entering plays the idle animation toward the role's last facing direction and
 * zeroes the body's velocity, so no leftover motion carries in.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    public class RoleStateIdle : RoleStateAbstract
    {
        public RoleStateIdle(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        { }

        public override void OnEnter()
        {
            base.OnEnter();
            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Idle, CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir, 0);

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
