/*
 * Passes straight through: entering the hurt state switches the role at once to Move if it is
 * moving, or to Idle otherwise, so no hurt animation or timing is handled here.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    public class RoleStateHurt : RoleStateAbstract
    {
        public RoleStateHurt(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        { }

        public override void OnEnter()
        {
            base.OnEnter();
            if (CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Attack))
            {
            }

            if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
            {
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Move);
            }
            else
            {
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
            }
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
